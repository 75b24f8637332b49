/*
 * Serves the mobile attendance regularisation flow. An employee checks their approver setup,
 * submits a request, lists and views requests, and cancels them; approvers approve or disapprove
 * requests and rule on cancellation requests. Every public entry point first compares the
 * request's TokenNo with the tokenNo argument, then checks the user or request id, and returns a
 * response object whose Status and Message carry the outcome. Data moves through stored procedures
 * via DataAccess. After a write succeeds, the code builds an HTML mail from the stored row and
 * sends a push notification to the affected person. The class keeps no fields, so calls can come
 * in any order, but approvals and cancellations act on request ids created by SubmitRequest.
 */
using PELNONO.Solbedex.AppServices;
using PELNONO.BaseLibrary;
using Welleto.LeaveModule;
using PELNONO.Solbedex.App.Services.BAL;
using PELNONO.Solbedex.BaseLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace PELNONO.Solbedex.App.Services
{
    /// <summary>
    /// Holds no state; each method builds its own SqlParameter arrays and response object. Apart
    /// from SubmitRequest and the mail helpers, exceptions from data access are not caught here and
    /// reach the caller.
    /// </summary>
    public class AttendanceRegularization
    {
        /// <summary>
        /// Prepares the submission screen. It reads the user's reporting manager and mobile number,
        /// refuses users whose approvers are missing for the configured approval level, and
        /// otherwise returns the active regularisation types. Status is true only when the approver
        /// checks pass and at least one active type exists.
        /// </summary>
        public ARBasicResList GetBasicDetails(ARBasicReq Req, string tokenNo)
        {
            ARBasicResList objRes = new ARBasicResList();
            // The request's TokenNo must equal the tokenNo argument exactly; every public method
            // makes this comparison before anything else.
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] para = new SqlParameter[1];
                    para[0] = new SqlParameter("@UID", Req.UserID);
                    // Only the first row of SELECT_RM is read; an empty result is reported as a
                    // missing RM or mobile number.
                    DataTable dtbasic = DataAccess.GetDataTable("[dbo].[SELECT_RM]", CommandType.StoredProcedure, para);
                    if (dtbasic.Rows.Count > 0)
                    {
                        objRes.MobileNo = dtbasic.Rows[0]["Mobile_no"].ToString();
                        objRes.RMName = dtbasic.Rows[0]["RM"].ToString();
                        // The checks run in this order against the ATTREG approval level: level
                        // "2" with both RM and HOD blank, level "1" with RM blank, then level "2"
                        // with HOD blank. Each failure puts its text in RMName rather than Message
                        // and sets IsRMSet to false.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ATTREG) == "2" && dtbasic.Rows[0]["RM"].ToString() == "" && dtbasic.Rows[0]["HOD"].ToString() == "")
                        {
                            objRes.RMName = "Your RM and HOD is not set.";
                            objRes.Status = false;
                            objRes.IsRMSet = false;
                            return objRes;
                        }
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ATTREG) == "1" && dtbasic.Rows[0]["RM"].ToString() == "")
                        {
                            objRes.RMName = "Your RM is not set.";
                            objRes.Status = false;
                            objRes.IsRMSet = false;
                            return objRes;
                        }
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ATTREG) == "2" && dtbasic.Rows[0]["HOD"].ToString() == "")
                        {
                            objRes.RMName = "Your HOD is not set.";
                            objRes.Status = false;
                            objRes.IsRMSet = false;
                            return objRes;
                        }

                        // Types come back in SortOrder. ID holds the RegularisationType code as
                        // text, and SubmitRequest and HourCalculation later compare that code
                        // against values such as "3", "5" and "8".
                        DataTable dtregtype = DataAccess.GetDataTable("SELECT RegularisationType, Name FROM [DBO].[AR_RegularisationType] WHERE isActive ='1' ORDER BY SortOrder ASC", CommandType.Text, null);
                        if (dtregtype.Rows.Count > 0)
                        {
                            List<ARRegularizationType> objList = new List<ARRegularizationType>();
                            for (int i = 0; i < dtregtype.Rows.Count; i++)
                            {
                                objList.Add(new ARRegularizationType
                                {
                                    ID = Convert.ToString(dtregtype.Rows[i]["RegularisationType"]),
                                    Text = dtregtype.Rows[i]["Name"].ToString()
                                });
                            }
                            objRes.objARRegularizationType = objList;
                            objRes.Status = true;
                        }
                        else
                        {
                            // When no type is active, the list stays unset and failure is reported
                            // with no message.
                            objRes.Status = false;
                            objRes.IsRMSet = false;
                            return objRes;
                        }
                    }
                    else
                    {
                        objRes.Message = "RM or Mobile No not set.";
                        objRes.Status = false;
                        objRes.IsRMSet = false;
                        return objRes;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                    objRes.IsRMSet = false;
                    return objRes;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
                objRes.IsRMSet = false;
                return objRes;
            }
            // Only the successful path reaches here, since every failure branch returns early.
            return objRes;
            }

        /// <summary>
        /// Asks AR_Regularisation_Exists whether the user already has a request that clashes with
        /// the given period; the scalar it returns is the clash message. Dates go through
        /// CommonFunction.DateConvert and times are joined as hour:minute text.
        /// </summary>
        private string IsRegularisation_Exists(string RegularizationTypeID, string FromDate, string ToDate, string fromTimeHour, string fromTimeMin, string toTimeHour, string toTimeMin, string UserID)
        {
            string sqlToDate;
            string toTime = "";
            string existsMessage = "";

            sqlToDate = CommonFunction.DateConvert(ToDate);

            // Types 3, 4, 5 and 8 carry a separate end time. For every other type the end time
            // equals the start, so a request from 09:30 sends 09:30 twice. SubmitRequest applies
            // the same rule when storing ToTime, and the two must stay in step.
            if (RegularizationTypeID == "3" || RegularizationTypeID == "4" || RegularizationTypeID == "5" || RegularizationTypeID == "8")
            {
                toTime = toTimeHour + ":" + toTimeMin;
            }
            else
            {
                toTime = fromTimeHour + ":" + fromTimeMin;
            }

            SqlParameter[] para = new SqlParameter[7];

            para[0] = new SqlParameter("@fromdate", CommonFunction.DateConvert(FromDate));
            para[1] = new SqlParameter("@todate", sqlToDate);
            para[2] = new SqlParameter("@time", fromTimeHour + ":" + fromTimeMin);
            para[3] = new SqlParameter("@ttime", toTime);
            para[4] = new SqlParameter("@uid", UserID);
            para[5] = new SqlParameter("@RegularisationType", RegularizationTypeID);
            // Sent as "0" here, matching the false @Is_Onbehalf that SubmitRequest stores.
            para[6] = new SqlParameter("@IsOnbehalf", "0");

            // Convert.ToString turns a null or DBNull scalar into an empty string, and
            // SubmitRequest treats an empty string as no clash.
            existsMessage=  Convert.ToString(DataAccess.ExecuteScaler("[dbo].[AR_Regularisation_Exists]", CommandType.StoredProcedure, para));

            return existsMessage;
        }

        /// <summary>
        /// Validates and stores a new request. Dates arrive with escaped "\/" separators, which are
        /// replaced before conversion. When an end time is given, a missing ToDate is filled in and
        /// night-shift rosters are checked. The clash check, the insert, the submission mails and
        /// the push to the RM then run in that order. Any exception is caught and its message
        /// returned with Status false.
        /// </summary>
        public AttendanceRegularizationRes SubmitRequest(RegularizationReq Req, string tokenNo)
        {
            AttendanceRegularizationRes objAR = new AttendanceRegularizationRes();
            try
            {
                if (Req.TokenNo == tokenNo)
                {
                    string fromForDate = "";
                    string toForDate = "";
                    string fromdt = "";
                    string todt = "";

                    if (!string.IsNullOrEmpty(Req.UserID))
                    {
                        // ToDate defaulting and the night-shift rules run only when both end-time
                        // parts are non-empty; otherwise ToDate stays as sent.
                        if (Req.ToTimeHour != "" && Req.ToTimeMin != "")
                        {
                            fromForDate = CommonFunction.DateConvert(Req.FromDate.Replace(@"\/", "/"));
                            if (Req.ToDate == "")
                            {
                                // An empty ToDate with a start hour more than six hours after the
                                // end hour is read as an overnight shift ending the next day.
                                // Example: 22 to 6 gives 22 > 6 and 22 - 6 = 16 > 6, so ToDate
                                // becomes FromDate plus one day; 10 to 8 differs by only 2 and
                                // stays on the same day. Convert.ToInt32 throws on non-numeric
                                // hours, and the catch turns that into the response message.
                                if (Convert.ToInt32(Req.FromTimeHour.ToString()) > Convert.ToInt32(Req.ToTimeHour.ToString()) && (Convert.ToInt32(Req.FromTimeHour.ToString()) - Convert.ToInt32(Req.ToTimeHour.ToString())) > 6)
                                {
                                    Req.ToDate = Convert.ToString(Convert.ToDateTime(CommonFunction.DateConvert(Req.FromDate.Replace(@"\/", "/"))).AddDays(1));
                                    // Reorders the text from DateTime.ToString: for a value shaped
                                    // A/B/C followed by a time, it keeps B/A/C and drops
                                    // everything after the first space in the third part. This
                                    // gives the slash form that the rest of this method feeds to
                                    // DateConvert.
                                    Req.ToDate = Req.ToDate.Split('/')[1] + "/" + Req.ToDate.Split('/')[0] + "/" + Req.ToDate.Split('/')[2].Split(' ')[0];
                                    //to calculate hour for night shift emp
                                    toForDate = Req.ToDate;
                                }
                            }
                            // When ToDate is known at this point, todt is the converted end date
                            // plus the end time; the next block covers the still-empty case.
                            if (Req.ToDate != "")
                            {
                                todt = CommonFunction.DateConvert(Req.ToDate.Replace(@"\/", "/")) + " " + Req.ToTimeHour + ":" + Req.ToTimeMin;
                            }

                            // A still-empty ToDate means a same-day request, so it is copied from
                            // FromDate and todt is rebuilt on that date. After this block
                            // Req.ToDate is no longer empty, which the clash check and the insert
                            // rely on.
                            if (Req.ToDate.Replace(@"\/", "/") == "")
                            {
                                Req.ToDate = Req.FromDate.Replace(@"\/", "/");
                                toForDate = CommonFunction.DateConvert(Req.ToDate);
                                todt = toForDate + " " + Req.ToTimeHour + ":" + Req.ToTimeMin;
                            }
                            else
                            {
                                toForDate = CommonFunction.DateConvert(Req.ToDate.Replace(@"\/", "/"));
                            }

                            //Checking the Night Shift
                            fromdt = CommonFunction.DateConvert(Req.FromDate.Replace(@"\/", "/")) + " " + Req.FromTimeHour + ":" + Req.FromTimeMin;

                            // Attendance_Roster_IsNightShift looks at the user's roster on
                            // FromDate. Its scalar goes to Convert.ToBoolean, so a null result
                            // counts as false.
                            SqlParameter[] paraShift = new SqlParameter[2];
                            paraShift[0] = new SqlParameter("@UserID", Req.UserID);
                            paraShift[1] = new SqlParameter("@RosterDate", CommonFunction.DateConvert(Req.FromDate.Replace(@"\/", "/")));

                            if (Convert.ToBoolean(DataAccess.ExecuteScaler("[dbo].[Attendance_Roster_IsNightShift]", CommandType.StoredProcedure, paraShift)))
                            {
                                // On a night-shift roster, types 3, 4 and 8 need the start moment
                                // strictly before the end moment; an equal or later start is
                                // rejected.
                                if ((Req.RegularizationTypeID == "3" || Req.RegularizationTypeID == "4" || Req.RegularizationTypeID == "8"))
                                {
                                    if (Convert.ToDateTime(fromdt) >= Convert.ToDateTime(todt))
                                    {
                                        objAR.Message = "To Time Should be Less Than From Time because night shift.";
                                        objAR.Status = false;
                                        return objAR;
                                    }
                                    else
                                    {
                                        // fromForDate is reused as a 17:00 cut-off on the start
                                        // date, and a start before it is rejected. Example: on a
                                        // night-shift roster a 09:00 start fails, while 20:00 on
                                        // the same date passes.
                                        fromForDate= CommonFunction.DateConvert(Req.FromDate.Replace(@"\/", "/")) + " " + "17:00";
                                        if (Convert.ToDateTime(fromdt) < Convert.ToDateTime(fromForDate))
                                        {
                                            objAR.Message = "Please Select Night Shift Time, Roster Set Night shift";
                                            objAR.Status = false;
                                            return objAR;
                                        }
                                    }
                                }
                            }
                        }

                        // The clash check runs after ToDate may have been filled in or moved to
                        // the next day, so an overnight request is checked across both dates. A
                        // non-empty result stops the submission and is returned as the message.
                        string ExistsResult = IsRegularisation_Exists(Req.RegularizationTypeID, Req.FromDate.Replace(@"\/", "/"), Req.ToDate.Replace(@"\/", "/"), Req.FromTimeHour, Req.FromTimeMin, Req.ToTimeHour, Req.ToTimeMin,Req.UserID);

                        if (ExistsResult != "")
                        {
                            objAR.Message = ExistsResult;
                            objAR.Status = false;
                            return objAR;
                        }

                        string logUserID = Req.UserID; //Current log in user ID

                        // The date variables are cleared and reused: fromForDate gets the
                        // converted start date, and toForDate now holds a time, not a date, for
                        // @ToTime.
                        fromForDate = "";
                        toForDate = "";

                        fromForDate = CommonFunction.DateConvert(Req.FromDate.Replace(@"\/", "/"));

                        // Same end-time rule as IsRegularisation_Exists: only types 3, 4, 5 and 8
                        // keep the given end time.
                        if (Req.RegularizationTypeID == "3" || Req.RegularizationTypeID == "4" || Req.RegularizationTypeID == "5" || Req.RegularizationTypeID == "8")
                        {
                            toForDate = Req.ToTimeHour + ":" + Req.ToTimeMin;
                        }
                        else
                        {
                            toForDate = Req.FromTimeHour + ":" + Req.FromTimeMin;
                        }

                        #region InsertRecoed
                        // AR_Regularisation_Insert receives the request as filed by the user
                        // themself (Is_Onbehalf false, no OnBehalfId), the current ATTREG approval
                        // level, an output @ReqNo of up to 50 characters and the procedure's
                        // integer return value.
                        SqlParameter[] para = new SqlParameter[14];

                        para[0] = new SqlParameter("@UserID", logUserID);
                        para[1] = new SqlParameter("@Is_Onbehalf", false);
                        para[2] = new SqlParameter("@OnBehalfId", DBNull.Value);
                        para[3] = new SqlParameter("@RegularisationType", Req.RegularizationTypeID);
                        para[4] = new SqlParameter("@FromDate", CommonFunction.DateConvert(Req.FromDate.Replace(@"\/", "/")));
                        para[5] = new SqlParameter("@ToDate", CommonFunction.DateConvert(Req.ToDate.Replace(@"\/", "/")));
                        para[6] = new SqlParameter("@FromTime", Req.FromTimeHour + ":" + Req.FromTimeMin);
                        para[7] = new SqlParameter("@ToTime", toForDate);
                        para[8] = new SqlParameter("@ContactNo", Req.ContactNo);

                        // Place is stored only for type 5; other types send DBNull even if the
                        // client supplied a place.
                        if (Req.RegularizationTypeID == "5")
                        {
                            para[9] = new SqlParameter("@Place", Req.Place);
                        }
                        else
                        {
                            para[9] = new SqlParameter("@Place", DBNull.Value);
                        }
                        para[10] = new SqlParameter("@Reason", Req.Reason);
                        // The approval level in force at submission goes with the request;
                        // ViewRequestDetails and MailBody branch on an ApprovalLevel column of the
                        // stored row.
                        para[11] = new SqlParameter("@ApprovalLevel", GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ATTREG));
                        // Output and return-value parameters are read only after the call, once
                        // the procedure has filled them.
                        para[12] = new SqlParameter("@ReqNo", SqlDbType.VarChar, 50);
                        para[12].Direction = ParameterDirection.Output;
                        para[13] = new SqlParameter("ReturnValue", SqlDbType.Int);
                        para[13].Direction = ParameterDirection.ReturnValue;

                        int i = DataAccess.ExecuteDMLQuery("[dbo].[AR_Regularisation_Insert]", CommandType.StoredProcedure, para);

                        // A positive affected-row count is the only success test. Otherwise
                        // nothing is mailed or pushed, and the response keeps whatever Message and
                        // Status it was created with.
                        if (i > 0)
                        {
                            string reqNo = para[12].Value.ToString();
                            // SendMail receives the procedure's return value, not the request
                            // number, as its ReqID argument and hands it to
                            // Mail_ARegularisation.GetMailBody; there ReqNo only tags error logs.
                            SendMail(para[13].Value.ToString(), reqNo, Req.UserID);

                            SqlParameter[] paraGetUsersDetails = new SqlParameter[1];
                            paraGetUsersDetails[0] = new SqlParameter("@UserID", Req.UserID);
                            DataTable dtGetUsersDetails = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, paraGetUsersDetails);

                            // The RM is notified only when MobApp_GetUsersDetails returns a row
                            // with a non-empty RMDeviceID. The push text is also saved against
                            // RMID through MobAPP_SavePushNotificatio with module id "3", the id
                            // every push record in this class uses.
                            if (dtGetUsersDetails.Rows.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(dtGetUsersDetails.Rows[0]["RMDeviceID"].ToString()))
                                {
                                    string msgresult = dtGetUsersDetails.Rows[0]["UserName"].ToString() + " requested for OD.";
                                    FCMPushNotification.SendPushNotification(dtGetUsersDetails.Rows[0]["RMDeviceID"].ToString(), msgresult);
                                    SqlParameter[] paraNotify = new SqlParameter[3];
                                    paraNotify[0] = new SqlParameter("@UserID", dtGetUsersDetails.Rows[0]["RMID"].ToString());
                                    paraNotify[1] = new SqlParameter("@Message", msgresult);
                                    paraNotify[2] = new SqlParameter("@ModuleID", "3");
                                    DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, paraNotify);
                                }
                            }
                            // On success the generated request number is returned both inside the
                            // message and in RequestNo.
                            objAR.Message = "Submitted Successfully.Your Request No. : " + reqNo;
                            objAR.Status = true;
                            objAR.RequestNo = reqNo;
                            return objAR;
                        }
                        #endregion
                    }
                    else
                    {
                        objAR.Message = "User Id is not valid";
                        objAR.Status = false;
                    }
                }
                else
                {
                    objAR.Message = "Invalid Token Number.";
                    objAR.Status = false;
                }
            }
            catch (Exception err)
            {
                // Any failure above becomes the response message with Status false, including
                // parse errors on hours or dates and database errors.
                objAR.Message = err.Message;
                objAR.Status = false;
            }
            return objAR;
        }

        /// <summary>
        /// Reads the ISRole flag of the user row and converts its text to a boolean. The id is
        /// bound as an int parameter; an id with no user row makes Rows[0] throw, and MyRequest
        /// does not catch that.
        /// </summary>
        private bool IsSuperAdmin(string UserID)
        {
            SqlParameter[] para = new SqlParameter[1];
            para[0] = new SqlParameter("@UserID", SqlDbType.Int);
            para[0].Value = UserID;

            DataTable dt = DataAccess.GetDataTable("SELECT ISRole FROM [dbo].[Users] WHERE UID=@UserID", CommandType.Text, para);
            return Convert.ToBoolean(dt.Rows[0]["ISRole"].ToString());
        }
        /// <summary>
        /// Lists the caller's own requests (type UserView) in a date window. It also sets flags
        /// telling the client whether to show the HOD status column and the employee-name column.
        /// </summary>
        public ARGetDataListRes MyRequest(ARGetListReq Req, string tokenNo)
        {
            ARGetDataListRes objRes = new ARGetDataListRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // Sets the initial HOD-column flag from the approval level; the flag is
                    // overwritten below whenever rows come back.
                    if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ATTREG) == "2")
                        objRes.IsHODStatusVisable = true;
                    else
                        objRes.IsHODStatusVisable = false;

                    // Employee names are shown only to users whose ISRole flag is set.
                    if (IsSuperAdmin(Req.UserID))
                        objRes.IsEmpNameVisable = true;
                    else
                        objRes.IsEmpNameVisable = false;

                    string ReqNo = Req.ReqNo;

                    // An empty request number is sent as "%", the SQL LIKE wildcard character;
                    // every list method here makes the same substitution.
                    if (ReqNo == "")
                        ReqNo = "%";

                    // JSON-escaped "\/" separators become plain slashes before DateConvert; a null
                    // FromDate or ToDate throws here.
                    string frdt = (Req.FromDate).Replace(@"\/", "/");
                    string todt = (Req.ToDate).Replace(@"\/", "/");

                    SqlParameter[] para = new SqlParameter[6];
                    para[0] = new SqlParameter("@DateType", Req.DateType);
                    para[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(frdt));
                    para[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(todt));
                    para[3] = new SqlParameter("@UserID", Req.UserID);
                    para[4] = new SqlParameter("@ReqNo", ReqNo);
                    para[5] = new SqlParameter("@Type", "UserView");

                    DataTable dt = DataAccess.GetDataTable("[dbo].[AR_RegularisationDetails_Select]", CommandType.StoredProcedure, para);

                    if (dt.Rows.Count > 0)
                    {
                        // Columns the procedure may omit are added so the reads below find them.
                        // The added columns read back as empty text, so RMStatus and HODStatus
                        // come out blank.
                        if (!dt.Columns.Contains("RMStatus"))
                        {
                            dt.Columns.Add("RMStatus");
                            dt.Columns["RMStatus"].DefaultValue = "";
                        }
                        if (!dt.Columns.Contains("HODStatus"))
                        {
                            dt.Columns.Add("HODStatus");
                            dt.Columns["HODStatus"].DefaultValue = "";
                        }
                        // With rows present, the HOD column is shown only if at least one row has
                        // a non-empty HODStatus, whatever the approval level set above.
                        objRes.IsHODStatusVisable = false;
                        List<ARGetDataRes> objList = new List<ARGetDataRes>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (dt.Rows[i]["HODStatus"].ToString() != "")
                                objRes.IsHODStatusVisable = true;
                            objList.Add(new ARGetDataRes
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["RegularisationID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                RegularisationType = dt.Rows[i]["RegularisationType"].ToString(),
                                Period = dt.Rows[i]["FromDate"].ToString() + " - " + dt.Rows[i]["ToDate"].ToString(),
                                ReqDate = Convert.ToString(dt.Rows[i]["ReqDate"]),
                                CommonStatus = dt.Rows[i]["CommonStatus"].ToString(),
                                RMStatus = dt.Rows[i]["RMStatus"].ToString(),
                                HODStatus = dt.Rows[i]["HODStatus"].ToString(),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                Type = "UserView"
                            });
                        }
                        // Counts go back as text. The list is not paged, so TotalNoOfRecord equals
                        // the number of items returned.
                        objRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        objRes.objARGetDataRes = objList;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        // No rows is reported as Status false with a zero count, not as an empty
                        // success.
                        objRes.TotalNoOfRecord = "0";
                        objRes.Message = "No Request to Display.";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User ID";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }
        public ARGetDataListRes ArchiveRequest(ARGetListReq clientReq, string tokenNo)
        {
            ARGetDataListRes objRes = new ARGetDataListRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    string ReqNo = clientReq.ReqNo;

                    if (ReqNo == "")
                        ReqNo = "%";

                    string frdt = (clientReq.FromDate).Replace(@"\/", "/");
                    string todt = (clientReq.ToDate).Replace(@"\/", "/");

                    SqlParameter[] para = new SqlParameter[6];
                    para[0] = new SqlParameter("@DateType", clientReq.DateType);
                    para[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(frdt));
                    para[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(todt));
                    para[3] = new SqlParameter("@UserID", clientReq.UserID);
                    para[4] = new SqlParameter("@ReqNo", ReqNo);
                    para[5] = new SqlParameter("@Type", "Archived");

                    DataTable dt = DataAccess.GetDataTable("[dbo].[AR_RegularisationDetails_Select]", CommandType.StoredProcedure, para);

                    if (dt.Rows.Count > 0)
                    {
                        List<ARGetDataRes> objList = new List<ARGetDataRes>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            objList.Add(new ARGetDataRes
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["RegularisationID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                Period = dt.Rows[i]["FromDate"].ToString() + " - " + dt.Rows[i]["ToDate"].ToString(),
                                ReqDate = Convert.ToString(dt.Rows[i]["ReqDate"]),
                                RegularisationType = dt.Rows[i]["RegularisationType"].ToString(),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                CommonStatus = dt.Rows[i]["CommonStatus"].ToString(),
                                Type = "Archived"
                            });
                        }
                        objRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        objRes.objARGetDataRes = objList;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        objRes.TotalNoOfRecord = "0";
                        objRes.Message = "No Request to Display.";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }
        public ARGetDataListRes PendingRequest(ARGetListReq clientReq, string tokenNo)
        {
            ARGetDataListRes objRes = new ARGetDataListRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    string ReqNo = clientReq.ReqNo;

                    if (ReqNo == "")
                        ReqNo = "%";

                    string frdt = (clientReq.FromDate).Replace(@"\/", "/");
                    string todt = (clientReq.ToDate).Replace(@"\/", "/");

                    SqlParameter[] para = new SqlParameter[6];
                    para[0] = new SqlParameter("@DateType", clientReq.DateType);
                    para[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(frdt));
                    para[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(todt));
                    para[3] = new SqlParameter("@UserID", clientReq.UserID);
                    para[4] = new SqlParameter("@ReqNo", ReqNo);
                    para[5] = new SqlParameter("@Type", "Pending");

                    DataTable dt = DataAccess.GetDataTable("[dbo].[AR_RegularisationDetails_Select]", CommandType.StoredProcedure, para);

                    if (dt.Rows.Count > 0)
                    {
                        List<ARGetDataRes> objList = new List<ARGetDataRes>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            objList.Add(new ARGetDataRes
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["RegularisationID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                Period = dt.Rows[i]["FromDate"].ToString() + " - " + dt.Rows[i]["ToDate"].ToString(),
                                ReqDate = Convert.ToString(dt.Rows[i]["ReqDate"]),
                                RegularisationType = dt.Rows[i]["RegularisationType"].ToString(),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                CommonStatus = dt.Rows[i]["CommonStatus"].ToString(),
                                Type = dt.Rows[i]["Type"].ToString()
                            });
                        }
                        objRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        objRes.objARGetDataRes = objList;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        objRes.TotalNoOfRecord = "0";
                        objRes.Message = "No Request to Display.";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }
        
        /// <summary>
        /// Loads one request by ReqID for the detail screen, merges in the owner's employee record,
        /// and sets visibility flags for the place, approval, cancellation and button sections. The
        /// caller's Type decides which action buttons appear.
        /// </summary>
        public ViewAttendanceRegularizationRes ViewRequestDetails(ViewRegularizationReq clientReq, string tokenNo)
        {
            ViewAttendanceRegularizationRes objRes = new ViewAttendanceRegularizationRes();

            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.ReqID))
                {
                    SqlParameter[] para = new SqlParameter[1];
                    para[0] = new SqlParameter("@ReqID", clientReq.ReqID);

                    DataTable dt = DataAccess.GetDataTable("[dbo].[AR_Regularisation_Select]", CommandType.StoredProcedure, para);

                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];

                        SqlParameter[] paraUser = new SqlParameter[1];
                        // Employee details come from the owner stored on the request, not from the
                        // caller.
                        paraUser[0] = new SqlParameter("UserID", row["UserID"].ToString());

                        DataTable dtUser = DataAccess.GetDataTable("[dbo].[UserDetails_Select]", CommandType.StoredProcedure, paraUser);

                        // If UserDetails_Select finds no row, the employee fields stay unset while
                        // the request fields are still filled and Status is true.
                        if (dtUser.Rows.Count > 0)
                        {
                            DataRow rowUser = dtUser.Rows[0];

                            objRes.EmpCode = rowUser["EMP_CODE"].ToString();
                            objRes.EmpName = rowUser["Name"].ToString();
                            objRes.EmpDepartment = rowUser["DEPT_Name"].ToString();
                            objRes.EmpDesignation = rowUser["Desg_Desc"].ToString();
                            objRes.EmpLocation = rowUser["Locn_desc"].ToString();
                            objRes.EmpDOJ = rowUser["DOJ"].ToString();
                        }

                        objRes.EmpID = row["UserID"].ToString();
                        objRes.ReqNo = row["ReqNo"].ToString();
                        objRes.ReqDate = row["ReqDate"].ToString();
                        objRes.FromDate = row["FromDate"].ToString();
                        objRes.ToDate = row["ToDate"].ToString();
                        objRes.FromTime = row["FromTime"].ToString();
                        objRes.ToTime = row["ToTime"].ToString();
                        objRes.ContactNo = row["ContactNo"].ToString();
                        objRes.Place = row["Place"].ToString();
                        objRes.Reason = row["Reason"].ToString();
                        objRes.RegularisationType = row["RegularisationType"].ToString();
                        objRes.ReqID = row["RegularisationID"].ToString();
                        objRes.RMName = row["RM_Name"].ToString();
                        objRes.HODName = row["HOD_Name"].ToString();
                        // A non-empty OnBehalfCreator names who filed the request for the
                        // employee; otherwise the request shows as "Self".
                        if (row["OnBehalfCreator"].ToString() != "")
                            objRes.SubmitBy = row["OnBehalfCreator"].ToString();
                        else
                            objRes.SubmitBy = "Self";


                        // The place section shows only for type 5, the only type whose place
                        // SubmitRequest stores.
                        if (row["RegularisationTypeID"].ToString() == "5")
                        {
                            objRes.IsPlaceVisable = true;
                        }
                        else
                        {
                            objRes.IsPlaceVisable = false;
                        }

                        // Approver1_Status "0" hides the first-level block; any other value shows
                        // the RM status, date and remarks.
                        if (row["Approver1_Status"].ToString() != "0")
                        {
                            objRes.IsFirstApprovalDetailsVisable = true;
                            objRes.RMStatus = row["RMStatus"].ToString();
                            objRes.Approver1_Date = row["Approver1_Date"].ToString();
                            objRes.Approver1_Remarks = row["Approver1_Remarks"].ToString();
                        }

                        // The second-level block needs all three conditions: a non-zero
                        // Approver2_Status, Approver1_Status exactly "1" and an ApprovalLevel of
                        // "2". Example: Approver1_Status "2" hides HOD details even on a two-level
                        // request.
                        if (row["Approver2_Status"].ToString() != "0" && row["Approver1_Status"].ToString() == "1" && row["ApprovalLevel"].ToString() == "2")
                        {
                            objRes.IsSecondApprovalDetailsVisable = true;
                            objRes.HODStatus = row["HODStatus"].ToString();
                            objRes.Approver2_Date = row["Approver2_Date"].ToString();
                            objRes.Approver2_Remarks = row["Approver2_Remarks"].ToString();
                        }

                        // isCancel is compared with "True", the text a boolean column gives
                        // through ToString.
                        if (row["isCancel"].ToString() == "True")
                        {
                            objRes.IsCancelDetailsVisable = true;
                            objRes.CancelStatus = row["CancelStatus"].ToString();
                            objRes.CancelDate = row["CancelDate"].ToString();
                            objRes.CancelRemarks = row["CancelRmrk"].ToString();
                        }

                        // Only the owner's view gets a cancel button, and only when UsrCanStatus
                        // is "1".
                        if (clientReq.Type == "UserView" && row["UsrCanStatus"].ToString() == "1")
                        {
                            objRes.IsCancelButtonVisable = true;
                        }

                        // Approve and disapprove buttons appear for the Level1, Level2 and Level3
                        // view types.
                        if (clientReq.Type == "Level1" || clientReq.Type == "Level2" || clientReq.Type == "Level3")
                        {
                            objRes.IsApprovalbuttonVisable = true;
                        }

                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        objRes.Message = "No Request to Display.";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid Request Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }

        /// <summary>
        /// Records an approver's action through AR_RegularisationApprovalAction_Update, then mails
        /// the outcome. Callers pass ActionStatus 1 to approve and 2 to disapprove; empty remarks
        /// are stored as NULL.
        /// </summary>
        private void UpdateDetails(int ActionStatus, string ReqID, string UserID, string Remarks, string Type, string ReqNo)
        {
            SqlParameter[] para = new SqlParameter[5];

            para[0] = new SqlParameter("@ReqID", ReqID);
            para[1] = new SqlParameter("@ActionBy", UserID);

            if (!string.IsNullOrEmpty(Remarks))
                para[2] = new SqlParameter("@Remarks", Remarks);
            else
                para[2] = new SqlParameter("@Remarks", DBNull.Value);

            para[3] = new SqlParameter("@Type", Type);
            para[4] = new SqlParameter("@ActionStatus", ActionStatus);

            // The update must come first. MailBody re-reads the request and builds the approval
            // table from the stored statuses, so reversing the order would mail the old state.
            DataAccess.ExecuteDMLQuery("[dbo].[AR_RegularisationApprovalAction_Update]", CommandType.StoredProcedure, para);
            MailBody(ReqID, ActionStatus, Type, UserID, ReqNo);
        }

        /// <summary>
        /// Approves a request at the level given in Type, then pushes a notice to the request's
        /// owner. Success is reported whenever UpdateDetails returns without throwing; database
        /// exceptions reach the caller.
        /// </summary>
        public RegularizationActionRes ApproveRequest(RegularizationActionReq clientReq, string tokenNo)
        {
            RegularizationActionRes objRes = new RegularizationActionRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            // Remarks may be empty for an approval; UpdateDetails stores them as
                            // NULL.
                            UpdateDetails(1, clientReq.ReqID, clientReq.UserID, clientReq.Remarks, clientReq.Type, clientReq.ReqNo);

                            SqlParameter[] para = new SqlParameter[1];
                            para[0] = new SqlParameter("@RegularisationID", SqlDbType.Int);
                            para[0].Value = clientReq.ReqID;

                            // The owner's id is looked up by RegularisationID, because the caller
                            // here is the approver.
                            DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM [dbo].[AR_Regularisation] WHERE RegularisationID=@RegularisationID", CommandType.Text, para);

                            if (dt.Rows.Count > 0)
                            {
                                string UserID = dt.Rows[0]["UserID"].ToString();

                                SqlParameter[] paraGetUsersDetails = new SqlParameter[1];
                                paraGetUsersDetails[0] = new SqlParameter("@UserID", UserID);
                                DataTable dtGetUsersDetails = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, paraGetUsersDetails);

                                if (dtGetUsersDetails.Rows.Count > 0)
                                {
                                    // No push is sent when the owner has no device id or no
                                    // details row; the approval still counts as successful.
                                    if (!string.IsNullOrEmpty(dtGetUsersDetails.Rows[0]["UserDeviceID"].ToString()))
                                    {
                                        string msgresult = "Your OD request approve.";
                                        FCMPushNotification.SendPushNotification(dtGetUsersDetails.Rows[0]["UserDeviceID"].ToString(), msgresult);
                                        SqlParameter[] paraNotify = new SqlParameter[3];
                                        paraNotify[0] = new SqlParameter("@UserID", UserID);
                                        paraNotify[1] = new SqlParameter("@Message", msgresult);
                                        paraNotify[2] = new SqlParameter("@ModuleID", "3");
                                        DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, paraNotify);
                                    }
                                }
                            }

                            objRes.Message = "Approved successfully.";
                            objRes.Status = true;
                        }
                        else
                        {
                            objRes.Message = "Invalid Type";
                            objRes.Status = false;
                        }
                    }
                    else
                    {
                        objRes.Message = "Invalid Request Id";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }

        /// <summary>
        /// Disapproves a request like ApproveRequest does, but with ActionStatus 2, and requires
        /// non-empty remarks before anything is written.
        /// </summary>
        public RegularizationActionRes DisapproveRequest(RegularizationActionReq clientReq, string tokenNo)
        {
            RegularizationActionRes objRes = new RegularizationActionRes();

            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            // Remarks are checked last, after token, user, request id and type, so
                            // an empty remark returns "Enter Remarks" only when everything else is
                            // valid.
                            if (!string.IsNullOrEmpty(clientReq.Remarks))
                            {
                                UpdateDetails(2, clientReq.ReqID, clientReq.UserID, clientReq.Remarks, clientReq.Type, clientReq.ReqNo);

                                SqlParameter[] para = new SqlParameter[1];
                                para[0] = new SqlParameter("@RegularisationID", SqlDbType.Int);
                                para[0].Value = clientReq.ReqID;

                                DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM [dbo].[AR_Regularisation] WHERE RegularisationID=@RegularisationID", CommandType.Text, para);
                                if (dt.Rows.Count > 0)
                                {
                                    string UserID = dt.Rows[0]["UserID"].ToString();

                                    SqlParameter[] paraGetUsersDetails = new SqlParameter[1];
                                    paraGetUsersDetails[0] = new SqlParameter("@UserID", UserID);
                                    DataTable dtGetUsersDetails = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, paraGetUsersDetails);

                                    if (dtGetUsersDetails.Rows.Count > 0)
                                    {
                                        if (!string.IsNullOrEmpty(dtGetUsersDetails.Rows[0]["UserDeviceID"].ToString()))
                                        {
                                            string msgresult = "Your OD request disapprove.";
                                            FCMPushNotification.SendPushNotification(dtGetUsersDetails.Rows[0]["UserDeviceID"].ToString(), msgresult);
                                            SqlParameter[] paraNotify = new SqlParameter[3];
                                            paraNotify[0] = new SqlParameter("@UserID", UserID);
                                            paraNotify[1] = new SqlParameter("@Message", msgresult);
                                            paraNotify[2] = new SqlParameter("@ModuleID", "3");
                                            DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, paraNotify);
                                        }
                                    }
                                }
                                objRes.Message = "Disapproved Successfully.";
                                objRes.Status = true;
                            }
                            else
                            {
                                objRes.Message = "Enter Remarks";
                                objRes.Status = false;
                            }
                        }
                        else
                        {
                            objRes.Message = "Invalid Type";
                            objRes.Status = false;
                        }
                    }
                    else
                    {
                        objRes.Message = "Invalid Request Id";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }
        /// <summary>
        /// Cancels a request through LeaveModule's Cancel_AttReg, not this class's method of the
        /// same name. Only if the returned message contains "cancelled", in any case, does it mail
        /// the cancellation and push a notice to the owner.
        /// </summary>
        public RegularizationActionRes CancelledRequest(RegularizationActionReq clientReq, string tokenNo)
        {
            RegularizationActionRes objRes = new RegularizationActionRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqID))
                    {
                        // Any other text from the cancel call goes back unchanged as the message
                        // with Status false.
                        string result = new Welleto.LeaveModule.LeaveModule().Cancel_AttReg(clientReq.UserID, clientReq.ReqID, clientReq.Remarks);
                        if (!result.ToLower().Contains("cancelled"))
                        {
                            objRes.Message = result;
                            objRes.Status = false;
                            return objRes;
                        }
                        // The mail goes out before the push. CancelSendMail catches its own
                        // errors, so a mail failure does not stop the push or the success
                        // response.
                        CancelSendMail(clientReq.ReqID, clientReq.UserID);

                        SqlParameter[] para = new SqlParameter[1];
                        para[0] = new SqlParameter("@RegularisationID", SqlDbType.Int);
                        para[0].Value = clientReq.ReqID;

                        DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM [dbo].[AR_Regularisation] WHERE RegularisationID=@RegularisationID", CommandType.Text, para);
                        if (dt.Rows.Count > 0)
                        {
                            string UserID = dt.Rows[0]["UserID"].ToString();

                            SqlParameter[] paraGetUsersDetails = new SqlParameter[1];
                            paraGetUsersDetails[0] = new SqlParameter("@UserID", UserID);
                            DataTable dtGetUsersDetails = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, paraGetUsersDetails);

                            if (dtGetUsersDetails.Rows.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(dtGetUsersDetails.Rows[0]["UserDeviceID"].ToString()))
                                {
                                    string msgresult = "Your OD request cancelled.";
                                    FCMPushNotification.SendPushNotification(dtGetUsersDetails.Rows[0]["UserDeviceID"].ToString(), msgresult);
                                    SqlParameter[] paraNotify = new SqlParameter[3];
                                    paraNotify[0] = new SqlParameter("@UserID", UserID);
                                    paraNotify[1] = new SqlParameter("@Message", msgresult);
                                    paraNotify[2] = new SqlParameter("@ModuleID", "3");
                                    DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, paraNotify);
                                }
                            }
                        }
                        objRes.Message = "Cancelled Successfully.";
                        objRes.Status = true;
                    }
                    else
                    {
                        objRes.Message = "Invalid Request ID";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }
       
        /// <summary>
        /// Sends the submission mails. The body comes from Mail_ARegularisation for the given id.
        /// The user, RM and HOD addresses are compared to pick recipients: the user always gets an
        /// acknowledgement. Then the user gets a second mail if they are their own RM and HOD, the
        /// HOD gets a mail at level "2" if the user is only their own RM, and otherwise the RM gets
        /// a mail. Every exception is logged through SendMail_ErrorLog and swallowed, so mailing
        /// does not fail a submission.
        /// </summary>
        private void SendMail(string ReqID, string ReqNo, string UserID)
        {
            try
            {
                MailBodyDetails objBodyDetails = new MailBodyDetails();
                Mail_ARegularisation mailARBody = new Mail_ARegularisation();
                string bodyStyle = "";
                Mail_LeaveApplication mail_Leave = new Mail_LeaveApplication();

                bodyStyle = objBodyDetails.GetMailFormat(mailARBody.GetMailBody(ReqID), 0);

                string userMAIL = GeneralFunction.GetEmailID(UserEmailType.UserEmailID, UserID);

                // A non-numeric UserID throws here and ends up in the error log below.
                int userId = Convert.ToInt32(UserID);

                string rm_MailID = mail_Leave.GetLvRMEmailID(userId);

                string hod_MailID = mail_Leave.GetLvHODEmailID(userId);

                // An empty address or "0" counts as no user mail, and then nothing is sent at all,
                // not even to the RM.
                if (userMAIL != "" && userMAIL != "0")
                {
                    GeneralFunction.SendMailWithService("Attendance Regularisation Submission Mail From Admin Portal to User - Mobile APP", bodyStyle, GeneralFunction.GetEmailIDForAdminPortal(), userMAIL
                        , "Attendance Regularisation Form -" + "(Submitted By " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");

                    // A user who is their own RM and HOD gets a second mail at their own address,
                    // with no approval link added.
                    if (userMAIL == rm_MailID && userMAIL == hod_MailID)
                    {
                        GeneralFunction.SendMailWithService("Attendance Regularisation Approval Mail From Admin Portal to User - Mobile APP", bodyStyle, GeneralFunction.GetEmailIDForAdminPortal(), userMAIL
                           , "Comp Off Requisition Form -" + "(Submitted By " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                    }

                    else if (userMAIL == rm_MailID)
                    {
                        // When the user is their own RM, the approval link goes to the HOD, but
                        // only at approval level "2" and only if a HOD address exists; at level
                        // "1" no approver mail is sent.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ATTREG) == "2")
                        {
                            bodyStyle = bodyStyle + "<table><tr><td><p><a href='" + GeneralFunction.GetMailURL() + "Admin/'><b>Click here to Approve/Disapprove</b></a></p></td></tr></table>";

                            if (hod_MailID != "")
                                GeneralFunction.SendMailWithService("Attendance Regularisation Submission Mail From  User To HOD - Mobile APP", bodyStyle, userMAIL, hod_MailID
                                    , "Comp Off Requisition -" + "(Submitted By " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                        }
                    }
                    else
                    {
                        // The approval link is appended only for approver mails, after the user's
                        // acknowledgement has already gone out with the plain body.
                        bodyStyle = bodyStyle + "<table><tr><td><p><a href='" + GeneralFunction.GetMailURL() + "Admin/'><b>Click here to Approve/Disapprove</b></a></p></td></tr></table>";

                        if (rm_MailID != "")
                            GeneralFunction.SendMailWithService("Attendance Regularisation Submission Mail From  User to RM - Mobile APP", bodyStyle, userMAIL, rm_MailID
                                , "Attendance Regularisation Submission  Form -" + "(Submitted By " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                        else
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Submission Mail From  User to RM - Mobile APP", "RM/User Email id is not set.", ReqNo);
                    }
                }
                else
                    GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Form Submission - Mobile APP", "RM/User Email id is not set.", ReqNo);

            }
            catch (Exception err)
            {
                // The request number tags the error log entry.
                GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Submission Mail - Mobile APP", err.Message, ReqNo);
            }
        }

        /// <summary>
        /// Mails the result of an approval action. It re-reads the request, appends an
        /// approval-details table to the standard body, then routes by Type. UserView mails the
        /// owner and the RM. A Level1 approval mails the owner and, for a two-level request whose
        /// RM and HOD differ, the HOD. A Level1 disapproval and any Level2 action mail only the
        /// owner. Other Type values, such as Level3, send nothing.
        /// </summary>
        private void MailBody(string ReqID, int ActionStatus, string Type, string UserID, string ReqNo)
        {
            try
            {
                string Approval = "";

                // Any ActionStatus other than 1 is worded as a disapproval.
                if (ActionStatus == 1)
                {
                    Approval = "Approval";
                }
                else
                {
                    Approval = "Disapproval";
                }

                MailBodyDetails objBodyDetails = new MailBodyDetails();
                Mail_ARegularisation mailARBody = new Mail_ARegularisation();
                StringBuilder sb = new StringBuilder();
                Mail_LeaveApplication mail_Leave = new Mail_LeaveApplication();

                SqlParameter[] para = new SqlParameter[1];
                para[0] = new SqlParameter("@ReqID", ReqID);

                DataTable dt = DataAccess.GetDataTable("AR_Regularisation_Select", CommandType.StoredProcedure, para);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];

                    string tableStyle1 = objBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.mMainTable);
                    string tableStyle2 = objBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.mMainTableTh);
                    string tableStyle3 = objBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.mMainTableTR);
                    string tableStyle4 = objBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.mMainTableTd);

                    /*ADD USER DETAILS*/
                    sb.Append(mailARBody.GetMailBody(ReqID));

                    /*ADD APPROVAL DETAILS*/
                    StringBuilder bdVar = new StringBuilder();
                    bdVar.Append("<table " + tableStyle1 + ">");
                    bdVar.Append("<tr " + tableStyle3 + ">");
                    bdVar.Append("<th COLSPAN=5  " + tableStyle2 + ">Approval Details</td>");
                    bdVar.Append("</tr>");

                    // A cancelled request with no first-level action yet shows a cancel row
                    // instead of RM details.
                    if (dt.Rows[0]["isCancel"].ToString() == "True" && dt.Rows[0]["Approver1_Status"].ToString() == "0")
                    {
                        bdVar.Append("<tr " + tableStyle3 + ">");
                        bdVar.Append("<td " + tableStyle4 + "><b>Cancel Status</b></td><td " + tableStyle4 + ">" + row["CancelStatus"].ToString() + "</td>");
                        bdVar.Append("<td " + tableStyle4 + "><b>Date</b></td><td " + tableStyle4 + ">" + row["CancelDate"].ToString() + "</td>");
                        bdVar.Append("</tr>");
                    }

                    // RM and HOD rows appear independently, each only when its status is not "0".
                    if (dt.Rows[0]["Approver1_Status"].ToString() != "0")
                    {
                        bdVar.Append("<tr " + tableStyle3 + ">");
                        bdVar.Append("<td " + tableStyle4 + "><b>RM Status</b> </td><td " + tableStyle4 + ">" + row["RMStatus"].ToString() + "</td>");
                        bdVar.Append("<td " + tableStyle4 + "><b>Date</b></td><td " + tableStyle4 + ">" + row["Approver1_Date"].ToString() + "</td>");
                        bdVar.Append("</tr>");
                        bdVar.Append("<tr>");
                        bdVar.Append("<td " + tableStyle4 + "><b>Remarks</b></td><td colspan='3' " + tableStyle4 + ">" + row["Approver1_Remarks"].ToString() + "</td>");
                        bdVar.Append("</tr>");
                    }
                    if (dt.Rows[0]["Approver2_Status"].ToString() != "0")
                    {
                        bdVar.Append("<tr " + tableStyle3 + ">");
                        bdVar.Append("<td " + tableStyle4 + "><b>HOD Status</b></td><td " + tableStyle4 + ">" + row["HODStatus"].ToString() + "</td>");
                        bdVar.Append("<td " + tableStyle4 + "><b>Date </b></td><td " + tableStyle4 + ">" + row["Approver2_Date"].ToString() + "</td>");
                        bdVar.Append("</tr>");
                        bdVar.Append("<tr>");
                        bdVar.Append("<td " + tableStyle4 + "><b>Remarks</b></td><td colspan='3' " + tableStyle4 + ">" + row["Approver2_Remarks"].ToString() + "</td>");
                        bdVar.Append("</tr>");
                    }

                    bdVar.Append("</table>");

                    sb.Append(bdVar);

                    // GetMailFormat wraps the combined user-details and approval tables into the
                    // final body.
                    string bodyStyle = objBodyDetails.GetMailFormat(sb.ToString(), 0);

                    string user_MailID = GeneralFunction.GetEmailID(UserEmailType.UserEmailID, row["UserID"].ToString());

                    // Convert.ToInt32 throws on a missing owner id, and the catch logs it.
                    int userId = Convert.ToInt32(row["UserID"]);

                    string rm_MailID = mail_Leave.GetLvRMEmailID(userId);

                    string hod_MailID = mail_Leave.GetLvHODEmailID(userId);

                    // mailUserID is the acting user's address and serves as the sender; when it is
                    // empty, approver-sent mails are skipped and logged.
                    string mailUserID = GeneralFunction.GetEmailID(UserEmailType.UserEmailID, UserID);

                    // For UserView the owner's mail always comes from the admin-portal address,
                    // while the RM copy needs both the RM's and the acting user's address.
                    if (Type == "UserView")
                    {
                        if (user_MailID != "")
                        {
                            GeneralFunction.SendMailWithService(" Cancellation Mail From Admin Portal To User - Mobile APP", bodyStyle
                                ,GeneralFunction.GetEmailIDForAdminPortal(),user_MailID, "Attendance Regularisation Cancelled-" + "(BY " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Cancellation Mail To User - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                        }
                        if (rm_MailID != "" && mailUserID != "")
                        {
                            GeneralFunction.SendMailWithService("Attendance Regularisation Cancellation Mail From Users To RM - Mobile APP", bodyStyle, mailUserID, rm_MailID
                                , "Attendance Regularisation Cancelled-" + "(BY " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Cancellation Mail From User To RM - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                        }

                    }

                    if (Type == "Level1" && ActionStatus == 1)
                    {
                        if (user_MailID != "" && mailUserID != "")
                        {
                            GeneralFunction.SendMailWithService("Attendance Regularisation " + Approval + " Mail From RM To User - Mobile APP", bodyStyle, mailUserID, user_MailID
                                , "Attendance Regularisation  " + Approval + "-" + "(BY " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation  " + Approval + " Mail From RM To User - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                        }

                        // After a level-one approval, the HOD is mailed only when IsRMHODSame
                        // reports different people for the owner and the stored ApprovalLevel is
                        // "2". A single-level request, or one whose RM and HOD coincide, stops
                        // here.
                        if (GeneralFunction.IsRMHODSame(row["UserID"].ToString()) == false)
                        {
                            if (row["ApprovalLevel"].ToString() == "2")
                            {
                                if (hod_MailID != "" && mailUserID != "")
                                {
                                    GeneralFunction.SendMailWithService("Attendance Regularisation  " + Approval + " Mail From RM To HOD - Mobile APP", bodyStyle, mailUserID, hod_MailID
                                        ,"Attendance Regularisations  " + Approval + "-" + "(BY " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                                }
                                else
                                {
                                    GeneralFunction.SendMail_ErrorLog("Attendance Regularisation  " + Approval + " Mail From TO To HOD - Mobile APP", "HOD Mail is Not Set", row["ReqNo"].ToString());
                                }
                            }
                        }
                    }
                    else if (Type == "Level1" && ActionStatus == 2)
                    {
                        // A level-one disapproval mails only the owner; the HOD is not told.
                        if (user_MailID != "" && mailUserID != "")
                        {
                            GeneralFunction.SendMailWithService("Attendance Regularisation  " + Approval + " Mail From RM To User - Mobile APP", bodyStyle, mailUserID, user_MailID
                                ,"Attendance Regularisation  " + Approval + "-" + "(BY " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation  " + Approval + " Mail From RM To User - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                        }
                    }
                    // A Level2 action, approve or disapprove, mails only the owner.
                    if (Type == "Level2")
                    {
                        if (user_MailID != "" && mailUserID != "")
                        {
                            GeneralFunction.SendMailWithService("Attendance Regularisation  " + Approval + " Mail From HOD To User - Mobile APP", bodyStyle, mailUserID, user_MailID
                                ,"Attendance Regularisation  " + Approval + "-" + "(BY " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation  " + Approval + " Mail From HOD To User - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are logged against ReqNo as passed in, which ApproveRequest and
                // DisapproveRequest take from the client request.
                GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Approval Mail - Mobile APP", err.Message, ReqNo);
            }
        }

        /// <summary>
        /// Mails a cancellation to the owner and the RM. It re-reads the request so the table shows
        /// the stored cancel status, date and remarks, and it uses the acting user's address as
        /// sender for both mails. Exceptions are logged against ReqID rather than a request number.
        /// </summary>
        private void CancelSendMail(string ReqID, string UserID)
        {
            try
            {
                MailBodyDetails objBodyDetails = new MailBodyDetails();
                Mail_ARegularisation mailARBody = new Mail_ARegularisation();
                StringBuilder sb = new StringBuilder();

                Mail_LeaveApplication mail_Leave = new Mail_LeaveApplication();

                SqlParameter[] para = new SqlParameter[1];
                para[0] = new SqlParameter("@ReqID", ReqID);

                DataTable dt = DataAccess.GetDataTable("[dbo].[AR_Regularisation_Select]", CommandType.StoredProcedure, para);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];

                    string tableStyle1 = objBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.mMainTable);
                    string tableStyle2 = objBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.mMainTableTh);
                    string tableStyle3 = objBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.mMainTableTR);
                    string tableStyle4 = objBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.mMainTableTd);

                    /*ADD USER DETAILS*/
                    sb.Append(mailARBody.GetMailBody(ReqID));

                    /*ADD CANCELLATION DETAILS*/
                    StringBuilder bdVar = new StringBuilder();
                    // The cancellation table always shows all three fields, even when they are
                    // empty.
                    bdVar.Append("<table " + tableStyle1 + ">");
                    bdVar.Append("<tr " + tableStyle3 + ">");
                    bdVar.Append("<th COLSPAN=5 " + tableStyle2 + ">Cancellation Details</td>");
                    bdVar.Append("</tr>");
                    bdVar.Append("<tr " + tableStyle3 + ">");
                    bdVar.Append("<td " + tableStyle4 + "><b>Reg. Status</b> </td><td " + tableStyle4 + ">" + row["CancelStatus"].ToString() + "</td>");
                    bdVar.Append("<td " + tableStyle4 + "><b>Cancelled Date</b></td><td " + tableStyle4 + ">" + row["CancelDate"].ToString() + "</td>");
                    bdVar.Append("</tr>");
                    bdVar.Append("<tr>");
                    bdVar.Append("<td " + tableStyle4 + " ><b>Remarks</b> </td><td " + tableStyle4 + " colspan='3'>" + row["CancelRmrk"].ToString() + "</td>");
                    bdVar.Append("</tr>");
                    bdVar.Append("</table>");

                    sb.Append(bdVar);

                    string bodyStyle = objBodyDetails.GetMailFormat(sb.ToString(), 0);

                    string user_MailID = GeneralFunction.GetEmailID(UserEmailType.UserEmailID, row["UserID"].ToString());

                    int userId = Convert.ToInt32(row["UserID"]);

                    string rm_MailID = mail_Leave.GetLvRMEmailID(userId);

                    string hod_MailID = mail_Leave.GetLvHODEmailID(userId);

                    string mailUserID = GeneralFunction.GetEmailID(UserEmailType.UserEmailID, UserID);

                    // Both mails need the acting user's address; when it is missing, each
                    // recipient's failure is logged separately.
                    if (user_MailID != "" && mailUserID != "")
                    {
                        GeneralFunction.SendMailWithService("Attendance Regularisation Cancellation Mail From User To User - Mobile APP", bodyStyle, mailUserID, user_MailID
                           ,"Attendance Regularisation Cancellation-" + "(BY " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                    }
                    else
                    {
                        GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Cancellation Mail From User To User - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                    }
                    if (rm_MailID != "" && mailUserID != "")
                    {
                        GeneralFunction.SendMailWithService("Attendance Regularisation Cancellation Mail From User To RM - Mobile APP", bodyStyle, mailUserID, rm_MailID
                            , "Attendance Regularisation Cancellation-" + "(BY " + GeneralFunction.GetUserName(UserNameType.UserName, UserID) + ")", "", "");
                    }
                    else
                    {
                        GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Cancellation Mail From User To RM - Mobile APP", "HOD Mail is Not Set", row["ReqNo"].ToString());
                    }
                }
            }
            catch (Exception err)
            {
                GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Approval Mail - Mobile APP", err.Message, ReqID);
            }
        }

        public ARRegCancelRes CancellationReqList(ARRegCancelReq Req, string tokenNo)
        {
            ARRegCancelRes objRes = new ARRegCancelRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string ReqNo = Req.ReqNo;

                    if (ReqNo == "")
                        ReqNo = "%";

                    string frdt = (Req.FromDate).Replace(@"\/", "/");
                    string todt = (Req.ToDate).Replace(@"\/", "/");

                    SqlParameter[] para = new SqlParameter[7];
                    para[0] = new SqlParameter("@DateType", Req.DateType);
                    para[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(frdt));
                    para[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(todt));
                    para[3] = new SqlParameter("@UserID", Req.UserID);
                    para[4] = new SqlParameter("@ReqNo", ReqNo);
                    para[5] = new SqlParameter("@Type", "CancelReq");
                    // This list and CancellationPendingList send a seventh @RegID parameter that
                    // the other list calls omit.
                    para[6] = new SqlParameter("@RegID", "0");

                    DataTable dt = DataAccess.GetDataTable("[dbo].[AR_RegularisationDetails_Select]", CommandType.StoredProcedure, para);

                    if (dt.Rows.Count > 0)
                    {
                        List<ARRegCancelList> objList = new List<ARRegCancelList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            objList.Add(new ARRegCancelList
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["RegularisationID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                ReqType = dt.Rows[i]["RegularisationType"].ToString(),
                                ReqDate = Convert.ToString(dt.Rows[i]["ReqDate"]),
                                FromDate = dt.Rows[i]["FromDate"].ToString(),
                                ToDate = dt.Rows[i]["ToDate"].ToString(),
                                ApprovalStatus = dt.Rows[i]["RMStatus"].ToString()
                            });
                        }

                        objRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        objRes.objARRegCancelList = objList;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        objRes.TotalNoOfRecord = "0";
                        objRes.Message = "No Request to Display.";
                        objRes.Status = false;
                    }

                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }

        /// <summary>
        /// Files a user's request to cancel an earlier regularisation through CreateCancelReq. If
        /// the procedure's output text contains "successfully", in any case, the cancellation mail
        /// is sent and a fixed success message returned; any other text becomes "UnSuccess".
        /// </summary>
        public AttendanceRegularizationRes CancelRequest(ARRegCancelledReq Req, string tokenNo)
        {
            AttendanceRegularizationRes objRes = new AttendanceRegularizationRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string responce = CreateCancelReq(Req.ReqID, Req.Remarks, Req.UserID);
                    if (responce.ToLower().Contains("successfully"))
                    {
                        CancelSendMail(Req.ReqID, Req.UserID);
                        objRes.Message = "Successfully Cancelled.";
                        objRes.Status = true;
                    }
                    else
                    {
                        objRes.Message = "UnSuccess";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }
        public ARRegCancelRes CancellationPendingList(ARRegCancelReq Req, string tokenNo)
        {
            ARRegCancelRes objRes = new ARRegCancelRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string ReqNo = Req.ReqNo;

                    if (ReqNo == "")
                        ReqNo = "%";

                    string frdt = (Req.FromDate).Replace(@"\/", "/");
                    string todt = (Req.ToDate).Replace(@"\/", "/");

                    SqlParameter[] para = new SqlParameter[7];
                    para[0] = new SqlParameter("@DateType", Req.DateType);
                    para[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(frdt));
                    para[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(todt));
                    para[3] = new SqlParameter("@UserID", Req.UserID);
                    para[4] = new SqlParameter("@ReqNo", ReqNo);
                    para[5] = new SqlParameter("@Type", "CancelPen");
                    para[6] = new SqlParameter("@RegID", "5");

                    DataTable dt = DataAccess.GetDataTable("[dbo].[AR_RegularisationDetails_Select]", CommandType.StoredProcedure, para);

                    if (dt.Rows.Count > 0)
                    {
                        List<ARRegCancelList> objList = new List<ARRegCancelList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            objList.Add(new ARRegCancelList
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["RegularisationID"]),
                                EmpCode = Convert.ToString(dt.Rows[i]["EMP_CODE"]),
                                EmpName = Convert.ToString(dt.Rows[i]["EmpName"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                UserReqDate = Convert.ToString(dt.Rows[i]["UsrCancelReqDate"]),
                                ReqType = dt.Rows[i]["RegularisationType"].ToString(),
                                FromDate = dt.Rows[i]["FromDate"].ToString(),
                                ToDate = dt.Rows[i]["ToDate"].ToString(),
                                ApprovalStatus = dt.Rows[i]["UsrCancelReqRmrks"].ToString()
                            });
                        }
                        objRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        objRes.objARRegCancelList = objList;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        objRes.TotalNoOfRecord = "0";
                        objRes.Message = "No Request to Display.";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }
        /// <summary>
        /// Approves a pending cancellation with this class's Cancel_AttReg; success needs the
        /// output text to contain "cancelled", in any case. No mail or push is sent on this path.
        /// </summary>
        public AttendanceRegularizationRes CancellationApprove(ARRegCancelledReq Req, string tokenNo)
        {
            AttendanceRegularizationRes objRes = new AttendanceRegularizationRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string result = Cancel_AttReg(Req.UserID, Req.ReqID, Req.Remarks);
                    if (result.ToLower().Contains("cancelled"))
                    {
                        objRes.Message = "Success";
                        objRes.Status = true;
                    }
                    else
                    {
                        objRes.Message = "Not Approve";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }

        /// <summary>
        /// Rejects a pending cancellation through DisapproveCancelReq; success needs "successfully"
        /// in the output text. No mail or push is sent.
        /// </summary>
        public AttendanceRegularizationRes CancellationDisapprove(ARRegCancelledReq Req, string tokenNo)
        {
            AttendanceRegularizationRes objRes = new AttendanceRegularizationRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string result = DisapproveCancelReq(Req.UserID, Req.ReqID, Req.Remarks);

                    if (result.ToLower().Contains("successfully"))
                    {
                        objRes.Message = "Disapprove Successfully";
                        objRes.Status = true;
                    }
                    else
                    {
                        objRes.Message = "Not Disapprove";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }

        public string Cancel_AttReg(string cancelBy, string attRegID, string remarks)
        {
            SqlParameter[] para = new SqlParameter[4];
            para[0] = new SqlParameter("@CancelBy", cancelBy);
            para[1] = new SqlParameter("@AttRegID", attRegID);
            para[2] = new SqlParameter("@Remarks", remarks);
            para[3] = new SqlParameter("@OutMessage", SqlDbType.VarChar, 300);
            para[3].Direction = ParameterDirection.Output;

            // The returned table is ignored; the call is made for the procedure's side effect and
            // its output parameter.
            DataAccess.GetDataTable("[dbo].[AttReg_UserDetails_EditCancelStatus]", CommandType.StoredProcedure, para);
            return para[3].Value.ToString();
        }

        private String DisapproveCancelReq(string logUserID, string attRegID, string CanRemarks)
        {
            SqlParameter[] para = new SqlParameter[4];
            para[0] = new SqlParameter("@RegID", attRegID);
            para[1] = new SqlParameter("@Remarks", CanRemarks);
            para[2] = new SqlParameter("@CancelBy", logUserID);
            para[3] = new SqlParameter("@OutMessage", SqlDbType.VarChar, 200);
            para[3].Direction = ParameterDirection.Output;

            DataAccess.ExecuteDMLQuery("[dbo].[AR_Regularisation_DisapproveCancelReq]", CommandType.StoredProcedure, para);
            return para[3].Value.ToString();
        }

        private String CreateCancelReq(string RegID, string CanRemarks, string UserID)
        {
            SqlParameter[] para = new SqlParameter[4];
            para[0] = new SqlParameter("@RegID", RegID);
            para[1] = new SqlParameter("@Remarks", CanRemarks);
            para[2] = new SqlParameter("@CancelBy", UserID);
            para[3] = new SqlParameter("@OutMessage", SqlDbType.VarChar, 200);
            para[3].Direction = ParameterDirection.Output;

            DataAccess.ExecuteDMLQuery("[dbo].[AR_Regularisation_EditCancelReq]", CommandType.StoredProcedure, para);
            return para[3].Value.ToString();
        }

        public ARRegCalHourRes HourCalculation(ARRegCalHourReq Req, string tokenNo)
        {
            ARRegCalHourRes objRes = new ARRegCalHourRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if(Req.TypeID == "5")
                    {
                        // GetValidDate swaps the first two slash parts, so a client date 1/2/3
                        // reaches the procedure as 2/1/3 followed by hour:minute.
                        string frdt = GetValidDate(Req.FromDate) + " " + Req.FromTimeHour + ":" + Req.FromTimeMin;
                        string todt = GetValidDate(Req.ToDate) + " " + Req.ToTimeHour + ":" + Req.ToTimeMin;

                        SqlParameter[] para = new SqlParameter[5];
                        para[0] = new SqlParameter("@UserID",Req.UserID);
                        para[1] = new SqlParameter("@FrDate",frdt);
                        para[2] = new SqlParameter("@ToDate",todt);
                        para[3] = new SqlParameter("@IsOnbehalf","0");
                        para[4] = new SqlParameter("@TourHrs",SqlDbType.VarChar,20);
                        para[4].Direction = ParameterDirection.Output;

                        DataAccess.ExecuteDMLQuery("[dbo].[AR_Regularisation_CalOnTourHours]", CommandType.StoredProcedure, para);
                        string result= para[4].Value.ToString();

                        // Any output other than "-1" or "0", however formatted, is passed through
                        // unchanged as the hour text with Status true.
                        if(result != "-1" && result != "0")
                        {
                            objRes.Hour = result;
                            objRes.Status = true;
                            objRes.Message = "Success";
                        }
                        else
                        {
                            if(result == "-1")
                            {
                                objRes.Message = "Out -Duty cannot be apply before yesterday.";
                                objRes.Status = false;
                                return objRes;
                            }
                            else
                            {
                                objRes.Message = "Roster is not set OR Invalid date & time.";
                                objRes.Status = false;
                                return objRes;
                            }
                        }
                    }
                    else
                    {
                        objRes.Message = "Invalid Type ID";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User Id";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }

        /// <summary>
        /// Swaps the first two '/'-separated parts and keeps the third, so "1/2/3" becomes "2/1/3".
        /// Parts after the third are dropped. Input with fewer than three parts returns an empty
        /// string, so HourCalculation then sends only the time.
        /// </summary>
        public string GetValidDate(string Date)
        {
            string ValidDate = "";

            string[] arDate = Date.Split('/');
            if (arDate.Length > 2)
                ValidDate = arDate[1] + "/" + arDate[0] + "/" + arDate[2];

            return ValidDate;
        }
    }
}
