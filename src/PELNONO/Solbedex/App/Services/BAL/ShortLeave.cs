/*
 * Serves the short-leave screens of a mobile client: finding the user's approvers, filling time
 * pickers, submitting requests, listing and viewing them, and recording approve, disapprove and
 * cancel actions. Every public method first compares the request's TokenNo with the token passed
 * in, then checks the required ids. It reports failures through Message and Status on a fresh
 * response object; it throws only where a method has no try/catch around a failing call. Data
 * comes from stored procedures through DataAccess. Each write is followed by e-mail through one of
 * the private mail methods, and then by a push notification and a saved notification row. The
 * date, from-time and to-time lookups each take the previous choice as input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using PELNONO.BaseLibrary;
using PELNONO.Solbedex.BaseLibrary;
using Welleto.LeaveModule;
using System.Data.SqlTypes;

namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Has no fields, so each call is independent: it builds its own parameters and response object
    /// and shares nothing with other calls on the same instance.
    /// </summary>
    public class ShortLeave
    {
        /// <summary>
        /// Reads RM and mobile number for Req.UserID from SELECT_RM, then checks that the approvers
        /// needed by the ShortLeave approval level are set. Status is true only when the procedure
        /// returns a row and none of the three checks match. RMName and MobileNo are copied from
        /// the first row before the checks, so they are filled even when a check then fails.
        /// </summary>
        public SLBasicResList GetBasicDetails(SLBasicReq Req, string tokenNo)
        {
            // A fresh response per call. Each branch below sets Message and Status, except the
            // success path, which sets only Status.
            SLBasicResList objRes = new SLBasicResList();
            // The token test comes before any database work, so a mismatched TokenNo never reaches
            // SELECT_RM. The comparison is ordinal and case-sensitive, as string == is, and two
            // null tokens compare equal.
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // SELECT_RM takes the user id as @UID, not @UserID as most procedures here do.
                    SqlParameter[] param = new SqlParameter[1];
                    param[0] = new SqlParameter("@UID", Req.UserID);

                    // Only the first row is read; any further rows are ignored.
                    DataTable dt = DataAccess.GetDataTable("[dbo].[SELECT_RM]", CommandType.StoredProcedure, param);
                    if (dt.Rows.Count > 0)
                    {
                        objRes.RMName = dt.Rows[0]["RM"].ToString();
                        objRes.MobileNo = dt.Rows[0]["Mobile_no"].ToString();

                        // The checks run in order and the first match returns. Level "2" with RM
                        // and HOD both empty returns the first message. Level "2" with RM set and
                        // HOD empty returns the third. Level "1" tests only RM. Level "2" with an
                        // empty RM and a set HOD matches none of them and reaches Status true. Any
                        // other level skips all three checks. GetApprovalLevel is called again for
                        // each check.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ShortLeave) == "2" && dt.Rows[0]["RM"].ToString() == "" && dt.Rows[0]["HOD"].ToString() == "")
                        {
                            objRes.Message = "Your RM and HOD is not set.";
                            objRes.Status = false;
                            return objRes;
                        }
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ShortLeave) == "1" && dt.Rows[0]["RM"].ToString() == "")
                        {
                            objRes.Message = "Your RM is not set.";
                            objRes.Status = false;
                            return objRes;
                        }
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ShortLeave) == "2" && dt.Rows[0]["HOD"].ToString() == "")
                        {
                            objRes.Message = "Your HOD is not set.";
                            objRes.Status = false;
                            return objRes;
                        }
                        // Message is left unset on success; callers should rely on Status.
                        objRes.Status = true;
                    }
                    else
                    {
                        // An empty result means SELECT_RM has no row for the user, which is
                        // reported with this combined message.
                        objRes.Message = "Your RM or Mobile No is not set.";
                        objRes.Status = false;
                        return objRes;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User ID.";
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
        /// Returns shift times, attendance times and the from-time choices for the date in
        /// Req.Date. The whole body is inside try/catch, so any exception comes back as Status
        /// false with the exception's message as Message.
        /// </summary>
        public SLOnDateSelectionRes GetDataOnDateChange(SLOnDateSelectionReq Req, string TokenNo)
        {
            // Created before the try block, so the catch can still fill it in.
            SLOnDateSelectionRes objRes = new SLOnDateSelectionRes();
            try
            {
                if (Req.TokenNo == TokenNo)
                {
                    if (!string.IsNullOrEmpty(Req.UserID))
                    {
                        if (!string.IsNullOrEmpty(Req.Date))
                        {
                            // Three parameters: the converted date, the user, and an output flag.
                            SqlParameter[] param = new SqlParameter[3];

                            // Dates may arrive with JSON-escaped slashes. Replacing each
                            // backslash-slash pair with a plain slash turns text like dd\/MM\/yyyy
                            // into dd/MM/yyyy before CommonFunction.DateConvert sees it.
                            param[0] = new SqlParameter("@ShLvDate", CommonFunction.DateConvert(Req.Date.Replace("\\/", "/")));
                            param[1] = new SqlParameter("@UserID", Req.UserID);
                            // @Flag is an output parameter of up to 100 characters. Its text
                            // becomes the Message whenever the success test below fails.
                            param[2] = new SqlParameter("@Flag", SqlDbType.VarChar, 100);
                            param[2].Direction = ParameterDirection.Output;

                            DataSet dsSLPolicies = DataAccess.GetDataSet("[dbo].[ShortLeave_Policies_Select]", CommandType.StoredProcedure, param);

                            // Output values are set only once the procedure has run, so flag is
                            // read after GetDataSet. A NULL output is DBNull, whose ToString is
                            // empty, so it reads the same as no flag.
                            string flag = param[2].Value.ToString();

                            // Success needs an empty flag, at least two result tables (the second
                            // is read as the time list), and at least one row in the first. An
                            // empty flag with only one table goes to the else branch and returns
                            // an empty Message with Status false.
                            if (flag == string.Empty && dsSLPolicies.Tables.Count > 1 && dsSLPolicies.Tables[0].Rows.Count > 0)
                            {
                                DataRow dr = dsSLPolicies.Tables[0].Rows[0];

                                // Shift times are formatted as day/month/year and a 24-hour
                                // hour:minute, for example a shift starting at half past nine
                                // shows as dd/MM/yyyy 09:30.
                                objRes.ShiftFromTime = string.Format("{0:dd/MM/yyyy HH:mm}", dr["ShiftInTime"]);
                                objRes.ShiftToTime = string.Format("{0:dd/MM/yyyy HH:mm}", dr["ShiftOutTime"]);
                                // A DBNull attendance time has an empty ToString, so a day without
                                // attendance times shows NA for that side rather than an empty
                                // string.
                                objRes.AttendanceFromTime = dr["AttFrDate"].ToString() == "" ? "NA" : string.Format("{0:dd/MM/yyyy HH:mm}", dr["AttFrDate"]);
                                objRes.AttendanceToTime = dr["AttToDate"].ToString() == "" ? "NA" : string.Format("{0:dd/MM/yyyy HH:mm}", dr["AttToDate"]);


                                // The second table holds the from-time choices. If it is empty,
                                // SLAttendanceTimeList stays unassigned while Status is still
                                // true.
                                DataTable TimeList = dsSLPolicies.Tables[1];
                                if (TimeList.Rows.Count > 0)
                                {
                                    List<SLAttendanceTimeList> AttTimeList = new List<SLAttendanceTimeList>();


                                    // Rows are copied in the order the procedure returns them, so
                                    // that order is the order the client shows.
                                    for (int i = 0; i < TimeList.Rows.Count; i++)
                                    {
                                        AttTimeList.Add(new SLAttendanceTimeList { ShiftFromTimeID = Convert.ToString(TimeList.Rows[i]["ShToTime"]), ShiftFromTimeText = Convert.ToString(TimeList.Rows[i]["ShFrTime"]) });
                                    }
                                    objRes.SLAttendanceTimeList = AttTimeList;

                                }

                                objRes.Status = true;
                                objRes.Message = "Success";
                            }
                            else
                            {
                                objRes.Message = flag;
                                objRes.Status = false;
                            }
                        }
                        else
                        {
                            objRes.Message = "Invalid Date";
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
            }
            catch (Exception ex)
            {
                // Only the exception text reaches the caller; the stack trace is dropped here.
                objRes.Message = ex.Message.ToString();
                objRes.Status = false;
            }
            return objRes;

        }
        /// <summary>
        /// Returns to-time choices for the selected date and from time. There is no try/catch here,
        /// so a database or conversion error propagates to the caller. Only FromDate is validated;
        /// FromTime is passed on as given, null or empty included.
        /// </summary>
        public SLOnTimeSelectionRes GetDataOnTimeChange(SLOnTimeSelectionReq Req, string TokenNo)
        {
            SLOnTimeSelectionRes objRes = new SLOnTimeSelectionRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.FromDate))
                    {

                        // @InTime carries the chosen from time, and @SelDate is the unescaped,
                        // converted date.
                        SqlParameter[] param = new SqlParameter[3];

                        // Uses the same backslash-slash to slash replacement as the other date
                        // inputs before DateConvert.
                        param[0] = new SqlParameter("@SelDate", CommonFunction.DateConvert(Req.FromDate.Replace("\\/", "/")));
                        param[1] = new SqlParameter("@UserID", Req.UserID);
                        param[2] = new SqlParameter("@InTime", Req.FromTime);

                        // Only the first result table is read; any others are ignored.
                        DataSet TimeList = DataAccess.GetDataSet("[dbo].[ShortLeave_Policies_SelectOutTime]", CommandType.StoredProcedure, param);


                        DataTable dt = TimeList.Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            // Each row gives one choice with its DefaultTime, ShToTime and ID, all
                            // kept as strings.
                            List<SLShiftTimeList> ShiftTimeList = new List<SLShiftTimeList>();
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                ShiftTimeList.Add(new SLShiftTimeList { ShiftDefaultTime = Convert.ToString(dt.Rows[i]["DefaultTime"]), ShifttoTime = Convert.ToString(dt.Rows[i]["ShToTime"]), ID = Convert.ToString(dt.Rows[i]["ID"]) });
                            }

                            // ToTime is the first row's DefaultTime, so the row order from the
                            // procedure decides the preselected value. Every row's DefaultTime is
                            // still copied into the list.
                            objRes.ToTime = Convert.ToString(dt.Rows[0]["DefaultTime"]);
                            objRes.SLShiftTimeList = ShiftTimeList;
                            objRes.Status = true;
                            // Success is reported with an empty Message rather than "Success" as
                            // the other lookups use.
                            objRes.Message = "";
                        }
                        else
                        {
                            objRes.Status = false;
                            objRes.Message = "Data Not Found";
                            return objRes;
                        }
                    }
                    else
                    {
                        objRes.Message = "Invalid Date Time";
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
        /// Returns to-time choices for a chosen from-time id through ShortLeave_SelectToTime. No
        /// date is sent: the lookup depends only on the user and FromTimeID. An empty FromTimeID is
        /// reported with the message "Invalid Date".
        /// </summary>
        public SLAttendanceToTimeRes GetDataOnShiftFromTimeChange(SLFromTimeSelectionReq Req, string TokenNo)
        {
            SLAttendanceToTimeRes objResT = new SLAttendanceToTimeRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.FromTimeID))
                    {

                        // Two inputs only: the user id and the from-time id under the name
                        // @ShFrTime.
                        SqlParameter[] param = new SqlParameter[2];

                        param[0] = new SqlParameter("@UserID", Req.UserID);
                        param[1] = new SqlParameter("@ShFrTime", Req.FromTimeID);

                        // Unlike GetDataOnTimeChange this uses GetDataTable, so there is no table
                        // index to pick.
                        DataTable TimeList = DataAccess.GetDataTable("[dbo].[ShortLeave_SelectToTime]", CommandType.StoredProcedure, param);

                        if (TimeList.Rows.Count > 0)
                        {
                            List<SLAttendanceToTimeList> AttTimeToList = new List<SLAttendanceToTimeList>();


                            for (int i = 0; i < TimeList.Rows.Count; i++)
                            {
                                AttTimeToList.Add(new SLAttendanceToTimeList { ShiftToTimeID = Convert.ToString(TimeList.Rows[i]["ShToTime"]), ShiftToTimeText = Convert.ToString(TimeList.Rows[i]["ShFrTime"]) });
                            }
                            // The list is assigned only when rows exist; an empty result returns
                            // Status false with "Data Not Found.".
                            objResT.SLAttendanceToTimeList = AttTimeToList;
                            objResT.Status = true;
                            objResT.Message = "Success";

                            return objResT;

                        }
                        else
                        {
                            objResT.Status = false;
                            objResT.Message = "Data Not Found.";
                            return objResT;
                        }

                    }

                    else
                    {
                        objResT.Message = "Invalid Date";
                        objResT.Status = false;

                    }
                }
                else
                {
                    objResT.Message = "Invalid User Id";
                    objResT.Status = false;
                }
            }
            else
            {
                objResT.Message = "Invalid Token Number.";
                objResT.Status = false;
            }
            return objResT;
        }


        # region Request

        private string IsShLvExists(string Date, string UserID, string fromtime, string totime)
        {
            SqlParameter[] param = new SqlParameter[4];
            param[0] = new SqlParameter("@ShLvDate", CommonFunction.DateConvert(Date));
            param[1] = new SqlParameter("@UserID", UserID);
            param[2] = new SqlParameter("@FromTime", fromtime);
            // The flag is declared as VarChar(100) output, matching the flag size used by
            // GetDataOnDateChange.
            param[3] = new SqlParameter("@Flag", SqlDbType.VarChar, 100);
            param[3].Direction = ParameterDirection.Output;

            // Executed only for its output parameter; no result set is read.
            DataAccess.ExecuteDMLQuery("[dbo].[ShortLeave_Exists]", CommandType.StoredProcedure, param);

            return Convert.ToString(param[3].Value);
        }

        /// <summary>
        /// Submits a request in fixed order: existence check, insert, submission mail, then a push
        /// to the RM. Any non-empty text from IsShLvExists stops the submission and becomes the
        /// Message, so nothing is inserted in that case.
        /// </summary>
        public SLRequestSubmitRes SubmitRequest(SLRequestSubmitReq clientReq, string tokenNo)
        {
            // Failure paths set only Message and Status; RequestNo is filled only on success.
            SLRequestSubmitRes objRes = new SLRequestSubmitRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    // The date is unescaped here and again for @LeaveDate below, so the check and
                    // the insert convert the same date text.
                    string flag = IsShLvExists(clientReq.LeaveDate.Replace("\\/", "/"), clientReq.UserID, clientReq.FromTime, clientReq.ToTime);

                    if (flag != string.Empty)
                    {
                        objRes.Message = flag;
                        objRes.Status = false;
                        return objRes;
                    }

                    // Eleven parameters: nine inputs and two outputs. This path always records a
                    // self-submission, so @Is_Onbehalf is false and @OnBehalfId is NULL.
                    SqlParameter[] param = new SqlParameter[11];
                    param[0] = new SqlParameter("@UserID", clientReq.UserID);
                    param[1] = new SqlParameter("@Is_Onbehalf", false);
                    param[2] = new SqlParameter("@OnBehalfId", DBNull.Value);
                    param[3] = new SqlParameter("@LeaveDate", CommonFunction.DateConvert(clientReq.LeaveDate.Replace("\\/", "/")));
                    param[4] = new SqlParameter("@FromTime", clientReq.FromTime);
                    param[5] = new SqlParameter("@ToTime", clientReq.ToTime);
                    param[6] = new SqlParameter("@ContactNo", clientReq.ContactNo);
                    param[7] = new SqlParameter("@Purpose", clientReq.Purpose);
                    // The approval level saved with the request comes from the
                    // ShortLeave_SUBMISSION setting at submit time. The approval mail later reads
                    // it back from the row as ApprovalLevel when deciding whether to mail the HOD.
                    param[8] = new SqlParameter("@ApprovalLevel", GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ShortLeave_SUBMISSION));
                    // @ReqNo (up to 50 characters) and @ShortLvID are filled by the procedure and
                    // are readable only after ExecuteDMLQuery returns.
                    param[9] = new SqlParameter("@ReqNo", SqlDbType.VarChar, 50);
                    param[9].Direction = ParameterDirection.Output;
                    param[10] = new SqlParameter("@ShortLvID", SqlDbType.Int);
                    param[10].Direction = ParameterDirection.Output;

                    // Must run before SendMail, because the mail body is built from the new
                    // request id returned here.
                    DataAccess.ExecuteDMLQuery("[dbo].[ShortLeave_Insert]", CommandType.StoredProcedure, param);

                    // ReqNo is returned to the client and shown in the message. ReqID is the key
                    // the mail body is built from.
                    string ReqNo = param[9].Value.ToString();
                    string ReqID = param[10].Value.ToString();


                    // Send Mail function
                    SendMail(ReqID, ReqNo, clientReq.UserID);

                    // The submitter's details include the RM's device id (RMDeviceID) and RMID,
                    // which are used for the push below.
                    SqlParameter[] paramUser = new SqlParameter[1];
                    paramUser[0] = new SqlParameter("@UserID", clientReq.UserID);

                    // This lookup runs after SendMail, which catches its own exceptions, so a mail
                    // problem does not stop the push.
                    DataTable dtUser = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, paramUser);
                    if (dtUser.Rows.Count > 0)
                    {
                        // When RMDeviceID is empty or NULL, no push is sent and no notification
                        // row is saved; the submission still reports success.
                        if (!string.IsNullOrEmpty(dtUser.Rows[0]["RMDeviceID"].ToString()))
                        {
                            // The text starts with the submitter's UserName, so a UserName of X
                            // gives "X requested for short leave".
                            string msg = dtUser.Rows[0]["UserName"].ToString() + " requested for short leave";
                            FCMPushNotification.SendPushNotification(dtUser.Rows[0]["RMDeviceID"].ToString(), msg);

                            // The same text is stored against RMID through
                            // MobAPP_SavePushNotificatio with module id "2", the value all four
                            // notification paths in this class pass.
                            SqlParameter[] Pushparam = new SqlParameter[3];
                            Pushparam[0] = new SqlParameter("@UserID", dtUser.Rows[0]["RMID"].ToString());
                            Pushparam[1] = new SqlParameter("@Message", msg);
                            Pushparam[2] = new SqlParameter("@ModuleID", "2");
                            DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, Pushparam);
                        }
                    }

                    // The message has no space after the period; RequestNo carries the number on
                    // its own for the client.
                    objRes.Message = "Submitted Successfully.Your Request No. " + ReqNo;
                    objRes.RequestNo = ReqNo;
                    objRes.Status = true;
                }
                else
                {
                    objRes.Message = "User Id is not valid";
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
        /// Reads the ISRole flag from Users for the given UID. The parameter is typed Int but given
        /// a string, so the conversion happens when the command runs and a non-numeric id fails
        /// there. Rows[0] requires the user to exist. Convert.ToBoolean accepts the "True"/"False"
        /// text a bit column gives through ToString.
        /// </summary>
        private bool IsSuperAdmin(string UserID)
        {
            SqlParameter[] sqlParameter = new SqlParameter[1];
            sqlParameter[0] = new SqlParameter("@UserID", SqlDbType.Int);
            sqlParameter[0].Value = UserID;

            DataTable dt = DataAccess.GetDataTable("SELECT ISRole FROM [dbo].[Users] WHERE UID=@UserID", CommandType.Text, sqlParameter);
            return Convert.ToBoolean(dt.Rows[0]["ISRole"].ToString());
        }

        /// <summary>
        /// Lists the caller's own requests ("UserView") from ShortLeave_Select for the given date
        /// range and request number. It also sets two flags telling the client whether to show the
        /// HOD status and the employee name columns.
        /// </summary>
        public SLGetDataListRes MyRequest(SLGetListReq clientReq, string tokenNo)
        {
            // The same response type is shared with ArchiveRequest and PendingRequest, which leave
            // both visibility flags unset.
            SLGetDataListRes objRes = new SLGetDataListRes();

            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    // The HOD status column is shown only when the ShortLeave_STATUS level is
                    // exactly "2".
                    if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ShortLeave_STATUS) == "2")
                        objRes.IsHODStatusVisable = true;
                    else
                        objRes.IsHODStatusVisable = false;

                    // The employee name column follows IsSuperAdmin, which needs a Users row for
                    // this id.
                    if (IsSuperAdmin(clientReq.UserID))
                        objRes.IsEmpNameVisable = true;
                    else
                        objRes.IsEmpNameVisable = false;

                    // Only an empty request number is replaced with "%", so the procedure always
                    // gets a pattern rather than an empty string. A null ReqNo is not replaced and
                    // goes to the parameter unchanged.
                    string reqno = clientReq.ReqNo;
                    if (reqno == "")
                        reqno = "%";

                    // FromDate and ToDate must be non-null, because Replace is called on them
                    // directly before DateConvert.
                    string fromdate = clientReq.FromDate.Replace("\\/", "/");
                    string todate = clientReq.ToDate.Replace("\\/", "/");

                    SqlParameter[] sqlParameter = new SqlParameter[6];
                    sqlParameter[0] = new SqlParameter("@DateType", clientReq.DateType);
                    sqlParameter[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(fromdate));
                    sqlParameter[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(todate));
                    sqlParameter[3] = new SqlParameter("@UserID", clientReq.UserID);
                    sqlParameter[4] = new SqlParameter("@ReqNo", reqno);
                    // @Type selects the list. ArchiveRequest and PendingRequest call the same
                    // procedure with "Archived" and "Pending" and differ only in this value and
                    // the columns they copy.
                    sqlParameter[5] = new SqlParameter("@Type", "UserView");

                    // Rows come back in the procedure's order, which becomes the list order.
                    DataTable dt = DataAccess.GetDataTable("[dbo].[ShortLeave_Select]", CommandType.StoredProcedure, sqlParameter);
                    if (dt.Rows.Count > 0)
                    {
                        List<SLGetDataRes> objList = new List<SLGetDataRes>();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Each row becomes one SLGetDataRes. Period joins FromTime and ToTime
                            // with " - ", so 10:00 and 11:30 give "10:00 - 11:30". Type is stamped
                            // "UserView", the value ViewRequestDetails tests before showing the
                            // cancel button.
                            objList.Add(new SLGetDataRes()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["SLeaveID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                Period = dt.Rows[i]["FromTime"].ToString() + " - " + dt.Rows[i]["ToTime"].ToString(),
                                ReqDate = Convert.ToString(dt.Rows[i]["ReqDate"]),
                                RMStatus = Convert.ToString(dt.Rows[i]["RMStatus"]),
                                LeaveDate = Convert.ToString(dt.Rows[i]["LeaveDate"]),
                                HODStatus = Convert.ToString(dt.Rows[i]["HODStatus"]),
                                EmpName = Convert.ToString(dt.Rows[i]["EmpName"]),
                                RMName = Convert.ToString(dt.Rows[i]["RMName"]),
                                HODName = Convert.ToString(dt.Rows[i]["HODName"]),
                                Type = "UserView"
                            });
                        }

                        // TotalNoOfRecord is the row count as text. An empty result sets it to "0"
                        // with Status false, so an empty list comes back as a failure with its own
                        // message.
                        objRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        objRes.objSLGetDataRes = objList;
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
        /// Lists archived requests with the same filters and blank-number handling as MyRequest,
        /// but with no visibility flags and no super-admin lookup.
        /// </summary>
        public SLGetDataListRes ArchiveRequest(SLGetListReq clientReq, string tokenNo)
        {
            SLGetDataListRes objRes = new SLGetDataListRes();

            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    // Same rule as MyRequest: an empty request number becomes "%" and null is
                    // passed on unchanged.
                    string reqno = clientReq.ReqNo;
                    if (reqno == "")
                        reqno = "%";

                    string fromdate = clientReq.FromDate.Replace("\\/", "/");
                    string todate = clientReq.ToDate.Replace("\\/", "/");

                    SqlParameter[] sqlParameter = new SqlParameter[6];
                    sqlParameter[0] = new SqlParameter("@DateType", clientReq.DateType);
                    sqlParameter[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(fromdate));
                    sqlParameter[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(todate));
                    sqlParameter[3] = new SqlParameter("@UserID", clientReq.UserID);
                    sqlParameter[4] = new SqlParameter("@ReqNo", reqno);
                    sqlParameter[5] = new SqlParameter("@Type", "Archived");

                    DataTable dt = DataAccess.GetDataTable("[dbo].[ShortLeave_Select]", CommandType.StoredProcedure, sqlParameter);
                    if (dt.Rows.Count > 0)
                    {
                        List<SLGetDataRes> objList = new List<SLGetDataRes>();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // RMStatus here is filled from CommonStatus, and RMName, HODName and
                            // HODStatus are left unset. Each row is stamped "Archived", which
                            // gives neither the cancel nor the approval buttons in
                            // ViewRequestDetails.
                            objList.Add(new SLGetDataRes()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["SLeaveID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                Period = dt.Rows[i]["FromTime"].ToString() + " - " + dt.Rows[i]["ToTime"].ToString(),
                                ReqDate = Convert.ToString(dt.Rows[i]["ReqDate"]),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                RMStatus = dt.Rows[i]["CommonStatus"].ToString(),
                                LeaveDate = Convert.ToString(dt.Rows[i]["LeaveDate"]),
                                Type = "Archived"
                            });
                        }

                        objRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        objRes.objSLGetDataRes = objList;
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
        /// Lists requests waiting for the caller's action, with the same filters as the other two
        /// lists.
        /// </summary>
        public SLGetDataListRes PendingRequest(SLGetListReq clientReq, string tokenNo)
        {
            SLGetDataListRes objRes = new SLGetDataListRes();

            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    string reqno = clientReq.ReqNo;
                    if (reqno == "")
                        reqno = "%";

                    string fromdate = clientReq.FromDate.Replace("\\/", "/");
                    string todate = clientReq.ToDate.Replace("\\/", "/");

                    SqlParameter[] sqlParameter = new SqlParameter[6];
                    sqlParameter[0] = new SqlParameter("@DateType", clientReq.DateType);
                    sqlParameter[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(fromdate));
                    sqlParameter[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(todate));
                    sqlParameter[3] = new SqlParameter("@UserID", clientReq.UserID);
                    sqlParameter[4] = new SqlParameter("@ReqNo", reqno);
                    sqlParameter[5] = new SqlParameter("@Type", "Pending");

                    DataTable dt = DataAccess.GetDataTable("[dbo].[ShortLeave_Select]", CommandType.StoredProcedure, sqlParameter);
                    if (dt.Rows.Count > 0)
                    {
                        List<SLGetDataRes> objList = new List<SLGetDataRes>();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Type comes from each row rather than being fixed. ViewRequestDetails
                            // shows approval buttons only for "Level1" or "Level2", and
                            // ApproveRequest and DisapproveRequest pass the client's Type on to
                            // the mail routing.
                            objList.Add(new SLGetDataRes()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["SLeaveID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                Period = dt.Rows[i]["FromTime"].ToString() + " - " + dt.Rows[i]["ToTime"].ToString(),
                                ReqDate = Convert.ToString(dt.Rows[i]["ReqDate"]),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                RMStatus = dt.Rows[i]["RMStatus"].ToString(),
                                LeaveDate = Convert.ToString(dt.Rows[i]["LeaveDate"]),
                                Type = Convert.ToString(dt.Rows[i]["Type"])
                            });
                        }

                        // Same count and empty-result handling as the other list methods.
                        objRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        objRes.objSLGetDataRes = objList;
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
        /// Builds the detail view for one request id. It reads the request row from
        /// ShortLeave_SelectById and the owner's employee details from UserDetails_Select, then
        /// sets flags that tell the client which sections and buttons to show.
        /// </summary>
        public ViewShortLeaveRes ViewRequestDetails(ViewShortLeaveReq clientReq, string tokenNo)
        {
            ViewShortLeaveRes objRes = new ViewShortLeaveRes();

            if (clientReq.TokenNo == tokenNo)
            {
                // Only ReqID is validated; UserID is not needed, because the owner is read from
                // the request row.
                if (!string.IsNullOrEmpty(clientReq.ReqID))
                {
                    SqlParameter[] sqlParameter = new SqlParameter[1];
                    sqlParameter[0] = new SqlParameter("@ReqID", clientReq.ReqID);

                    // An unknown id gives no row and returns "No Request to Display." with Status
                    // false.
                    DataTable dt = DataAccess.GetDataTable("[dbo].[ShortLeave_SelectById]", CommandType.StoredProcedure, sqlParameter);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];

                        SqlParameter[] sqlUserParameter = new SqlParameter[1];
                        // The owner's id comes from the request row, not from the caller, so an
                        // approver viewing the request sees the applicant's details.
                        sqlUserParameter[0] = new SqlParameter("UserID", dr["UserID"].ToString());

                        DataTable dtUser = DataAccess.GetDataTable("[dbo].[UserDetails_Select]", CommandType.StoredProcedure, sqlUserParameter);
                        // If UserDetails_Select returns no row, the employee fields stay unset but
                        // Status is still true.
                        if (dtUser.Rows.Count > 0)
                        {
                            DataRow dru = dtUser.Rows[0];

                            objRes.EmpCode = dru["EMP_CODE"].ToString();
                            objRes.EmpName = dru["Name"].ToString();
                            objRes.EmpDepartment = dru["DEPT_Name"].ToString();
                            objRes.EmpDesignation = dru["Desg_Desc"].ToString();
                            objRes.EmpLocation = dru["Locn_desc"].ToString();
                            objRes.EmpDOJ = dru["DOJ"].ToString();
                        }

                        // Request fields are copied as text, so dates and times keep whatever
                        // string form the row values give through ToString.
                        objRes.EmpID = dr["UserID"].ToString();
                        objRes.ReqNo = dr["ReqNo"].ToString();
                        objRes.ReqDate = dr["ReqDate"].ToString();
                        objRes.FromTime = dr["FromTime"].ToString();
                        objRes.ToTime = dr["ToTime"].ToString();
                        objRes.ContactNo = dr["ContactNo"].ToString();
                        objRes.Purpose = dr["Purpose"].ToString();
                        objRes.LeaveDate = dr["LeaveDate"].ToString();
                        objRes.ReqID = dr["SLeaveID"].ToString();

                        // An empty OnBehalfCreator, DBNull included, is shown as "Self".
                        if (dr["OnBehalfCreator"].ToString() != "")
                            objRes.SubmitBy = dr["OnBehalfCreator"].ToString();
                        else
                            objRes.SubmitBy = "Self";

                        // A first-approver status of "0" hides the RM section; any other value
                        // shows it, whatever the outcome was.
                        if (dr["Approver1_Status"].ToString() != "0")
                        {
                            objRes.IsFirstApprovalDetailsVisable = true;
                            objRes.RMStatus = dr["RMStatus"].ToString();
                            objRes.Approver1_Date = dr["Approver1_Date"].ToString();
                            objRes.Approver1_Remarks = dr["Approver1_Remarks"].ToString();
                        }
                        // The HOD section needs all three conditions at once: a second status
                        // other than "0", a first status of exactly "1", and the current
                        // ShortLeave_SUBMISSION level being "2". The level is read live, so
                        // changing that setting changes how existing requests display.
                        if (dr["Approver2_Status"].ToString() != "0" && dr["Approver1_Status"].ToString() == "1" && GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ShortLeave_SUBMISSION) == "2")
                        {
                            objRes.IsSecondApprovalDetailsVisable = true;
                            objRes.HODStatus = dr["HODStatus"].ToString();
                            objRes.Approver2_Date = dr["Approver2_Date"].ToString();
                            objRes.Approver2_Remarks = dr["Approver2_Remarks"].ToString();
                        }
                        // isCancel is compared with "True", the text a bit column gives through
                        // ToString; any other value, DBNull included, hides the cancel section.
                        if (dr["isCancel"].ToString() == "True")
                        {
                            objRes.IsCancelDetailsVisable = true;
                            objRes.CancelStatus = dr["CancelStatus"].ToString();
                            objRes.CancelDate = dr["CancelDate"].ToString();
                            objRes.CancelRemarks = dr["CancelRmrk"].ToString();
                        }


                        // The cancel button needs both the "UserView" context sent by the client
                        // and UsrCanStatus "1" from the row.
                        if (clientReq.Type == "UserView" && dr["UsrCanStatus"].ToString() == "1")
                        {
                            objRes.IsCancelButtonVisable = true;
                        }
                        // Approval buttons depend only on the Type the client sends, not on the
                        // row's status.
                        if (clientReq.Type == "Level1" || clientReq.Type == "Level2")
                        {
                            objRes.IsApprovalbuttonVisable = true;
                        }

                        // Success is set whenever the request row exists, even if the employee
                        // lookup found nothing.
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
        /// Records an action through ShortLeave_Update and then mails about it. Callers pass
        /// ActionStatus 1 for approve and 2 for disapprove; Type is the list context from the
        /// client. The update runs first so the mail, which re-reads the row, shows the new status.
        /// </summary>
        private void UpdateDetails(int ActionStatus, string ReqID, string UserID, string Remarks, string Type, string ReqNo)
        {
            // Five inputs, no outputs: this method does not learn whether the update changed a
            // row.
            SqlParameter[] param = new SqlParameter[5];
            param[0] = new SqlParameter("@ReqID", ReqID);
            param[1] = new SqlParameter("@ActionBy", UserID);

            // Empty or null remarks are stored as NULL rather than as an empty string.
            if (!string.IsNullOrEmpty(Remarks))
                param[2] = new SqlParameter("@Remarks", Remarks);
            else
                param[2] = new SqlParameter("@Remarks", DBNull.Value);

            param[3] = new SqlParameter("@Type", Type);
            param[4] = new SqlParameter("@ActionStatus", ActionStatus);

            // No try/catch here, so a database error propagates to ApproveRequest or
            // DisapproveRequest before any mail is sent.
            DataAccess.ExecuteDMLQuery("[dbo].[ShortLeave_Update]", CommandType.StoredProcedure, param);

            // The five-argument SendMail overload catches and logs its own exceptions.
            SendMail(ReqID, ActionStatus, Type, UserID, ReqNo);

        }

        /// <summary>
        /// Approves a request. UserID, ReqID and Type must be non-empty; then UpdateDetails writes
        /// status 1 and sends the mail, and the request owner gets a push. Status true is set once
        /// those calls return, whether or not a push was sent.
        /// </summary>
        public ShortLeaveActionRes ApproveRequest(ShortLeaveActionReq clientReq, string tokenNo)
        {
            ShortLeaveActionRes objRes = new ShortLeaveActionRes();

            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            // ReqNo is passed along only for mail error logging; it is not
                            // validated here.
                            UpdateDetails(1, clientReq.ReqID, clientReq.UserID, clientReq.Remarks, clientReq.Type, clientReq.ReqNo);

                            SqlParameter[] userParam = new SqlParameter[1];
                            // SLeaveID is typed Int but given the string ReqID, so the value is
                            // converted when the query runs.
                            userParam[0] = new SqlParameter("@SLeaveID", SqlDbType.Int);
                            userParam[0].Value = clientReq.ReqID;

                            // The owner is looked up by request id because the client sends only
                            // the request, not its owner.
                            DataTable dtUserId = DataAccess.GetDataTable("SELECT UserID FROM [dbo].[ShortLeave_Details] WHERE SLeaveID=@SLeaveID", CommandType.Text, userParam);
                            if (dtUserId.Rows.Count > 0)
                            {
                                string UserId = dtUserId.Rows[0]["UserID"].ToString();

                                SqlParameter[] paramUser = new SqlParameter[1];
                                paramUser[0] = new SqlParameter("@UserID", UserId);

                                // The same user-details procedure as in SubmitRequest, but here
                                // the owner's own UserDeviceID is used instead of RMDeviceID.
                                DataTable dtUser = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, paramUser);
                                if (dtUser.Rows.Count > 0)
                                {
                                    // An empty device id skips both the push and the saved
                                    // notification row.
                                    if (!string.IsNullOrEmpty(dtUser.Rows[0]["UserDeviceID"].ToString()))
                                    {
                                        // Fixed text; the notification row below stores the same
                                        // string against the owner.
                                        string msg = "Your short leave request approve.";
                                        FCMPushNotification.SendPushNotification(dtUser.Rows[0]["UserDeviceID"].ToString(), msg);

                                        SqlParameter[] Pushparam = new SqlParameter[3];
                                        Pushparam[0] = new SqlParameter("@UserID", UserId);
                                        Pushparam[1] = new SqlParameter("@Message", msg);
                                        Pushparam[2] = new SqlParameter("@ModuleID", "2");
                                        DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, Pushparam);
                                    }
                                }
                            }

                            // The success message does not depend on the owner lookup or the push.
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
        /// Same steps as ApproveRequest, with ActionStatus 2 and a disapproval message. The Type
        /// passed through decides which mails SendMail sends.
        /// </summary>
        public ShortLeaveActionRes DisapproveRequest(ShortLeaveActionReq clientReq, string tokenNo)
        {
            ShortLeaveActionRes objRes = new ShortLeaveActionRes();

            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            // Status 2 makes SendMail word the mails as "Disapproval", and for
                            // "Level1" it mails only the owner, not the HOD.
                            UpdateDetails(2, clientReq.ReqID, clientReq.UserID, clientReq.Remarks, clientReq.Type, clientReq.ReqNo);

                            SqlParameter[] userParam = new SqlParameter[1];
                            userParam[0] = new SqlParameter("@SLeaveID", SqlDbType.Int);
                            userParam[0].Value = clientReq.ReqID;

                            DataTable dtUserId = DataAccess.GetDataTable("SELECT UserID FROM [dbo].[ShortLeave_Details] WHERE SLeaveID=@SLeaveID", CommandType.Text, userParam);
                            if (dtUserId.Rows.Count > 0)
                            {
                                string UserId = dtUserId.Rows[0]["UserID"].ToString();

                                SqlParameter[] paramUser = new SqlParameter[1];
                                paramUser[0] = new SqlParameter("@UserID", UserId);

                                DataTable dtUser = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, paramUser);
                                if (dtUser.Rows.Count > 0)
                                {
                                    if (!string.IsNullOrEmpty(dtUser.Rows[0]["UserDeviceID"].ToString()))
                                    {
                                        // Stored with the same module id "2" as the other
                                        // notifications.
                                        string msg = "Your short leave request disapprove.";
                                        FCMPushNotification.SendPushNotification(dtUser.Rows[0]["UserDeviceID"].ToString(), msg);

                                        SqlParameter[] Pushparam = new SqlParameter[3];
                                        Pushparam[0] = new SqlParameter("@UserID", UserId);
                                        Pushparam[1] = new SqlParameter("@Message", msg);
                                        Pushparam[2] = new SqlParameter("@ModuleID", "2");
                                        DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, Pushparam);
                                    }
                                }
                            }

                            // Reported as success once UpdateDetails returns, independent of the
                            // push.
                            objRes.Message = "Disapproved successfully.";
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
        /// Cancels through LeaveModule.Cancel_ShLeave, which returns a message string rather than a
        /// status. Unlike approve and disapprove, Type is not required.
        /// </summary>
        public ShortLeaveActionRes CancelledRequest(ShortLeaveActionReq clientReq, string tokenNo)
        {
            ShortLeaveActionRes objRes = new ShortLeaveActionRes();

            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqID))
                    {
                        // The cancel, with its remarks, is done by Cancel_ShLeave; no
                        // ShortLeave_Update call is made on this path.
                        string strResult = new LeaveModule().Cancel_ShLeave(clientReq.UserID, clientReq.ReqID, clientReq.Remarks);

                        // Success is judged from the text: a result containing "cancelled" in any
                        // letter case sends the cancel mail and goes on to the push. Any other
                        // text is returned as the Message with Status false, so no mail or push
                        // happens.
                        if (strResult.ToLower().Contains("cancelled"))
                            SendCancelMail(clientReq.ReqID, clientReq.UserID);
                        else
                        {
                            objRes.Message = strResult;
                            objRes.Status = false;
                            return objRes;
                        }

                        SqlParameter[] userParam = new SqlParameter[1];
                        userParam[0] = new SqlParameter("@SLeaveID", SqlDbType.Int);
                        userParam[0].Value = clientReq.ReqID;

                        // The owner lookup and push mirror ApproveRequest; the push goes to the
                        // owner even when the owner is the one cancelling.
                        DataTable dtUserId = DataAccess.GetDataTable("SELECT UserID FROM [dbo].[ShortLeave_Details] WHERE SLeaveID=@SLeaveID", CommandType.Text, userParam);
                        if (dtUserId.Rows.Count > 0)
                        {
                            string UserId = dtUserId.Rows[0]["UserID"].ToString();

                            SqlParameter[] paramUser = new SqlParameter[1];
                            paramUser[0] = new SqlParameter("@UserID", UserId);

                            DataTable dtUser = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, paramUser);
                            if (dtUser.Rows.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(dtUser.Rows[0]["UserDeviceID"].ToString()))
                                {
                                    string msg = "Your short leave request cancelled.";
                                    FCMPushNotification.SendPushNotification(dtUser.Rows[0]["UserDeviceID"].ToString(), msg);

                                    SqlParameter[] Pushparam = new SqlParameter[3];
                                    Pushparam[0] = new SqlParameter("@UserID", UserId);
                                    Pushparam[1] = new SqlParameter("@Message", msg);
                                    Pushparam[2] = new SqlParameter("@ModuleID", "2");
                                    DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, Pushparam);
                                }
                            }
                        }


                        // Reached only after the cancel text check passed, whatever the push
                        // outcome.
                        objRes.Message = "Cancelled successfully.";
                        objRes.Status = true;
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
        /// Sends the submission mails for a new request. The body is the Mail_ShortLeave details
        /// for ReqID wrapped by GetMailFormat. Recipients are the user's own address and the RM and
        /// HOD addresses for that user. Every exception, including a non-numeric UserID in
        /// Convert.ToInt32, is caught here and logged against ReqNo instead of reaching
        /// SubmitRequest.
        /// </summary>
        private void SendMail(string ReqID, string ReqNo, string UserID)
        {
            try
            {
                MailBodyDetails obj = new MailBodyDetails();
                Mail_ShortLeave ShLvMail = new Mail_ShortLeave();
                Mail_LeaveApplication LvMail = new Mail_LeaveApplication();

                // The body is built before any recipient is known, so one body serves every mail
                // sent below.
                string MailBody = obj.GetMailFormat(ShLvMail.GetMailBody(ReqID), 0);
                string ToEmailIds = GeneralFunction.GetEmailID(UserEmailType.AdminEmail, UserID);
                int uid = Convert.ToInt32(UserID);

                // RM and HOD addresses come from Mail_LeaveApplication, keyed by the numeric user
                // id.
                string RMEmailds = LvMail.GetLvRMEmailID(uid);
                string HODEmailids = LvMail.GetLvHODEmailID(uid);

                // Nothing is sent and nothing is logged unless both the user and RM addresses are
                // non-empty and not "0"; "0" counts as missing, just like the empty string. When
                // the test passes, the user always gets a copy from the admin portal address
                // first.
                if ((ToEmailIds != "" && ToEmailIds != "0") && (RMEmailds != "" && RMEmailds != "0"))
                {
                    //Send Mail To User
                    GeneralFunction.SendMailWithService("Short Leave Submission Form From Admin Portal to User - Mobile APP", MailBody, GeneralFunction.GetEmailIDForAdminPortal(), ToEmailIds, "Short Leave Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");

                    // A second mail depends on the addresses. If user, RM and HOD share one
                    // address, the user gets another copy under the approval subject. If only user
                    // and RM match, a mail goes from the user to the HOD, and only at submission
                    // level "2". Otherwise the mail goes from the user to the RM. Example: user A,
                    // RM A, HOD B at level "2" sends one further mail, to B.
                    if (ToEmailIds == RMEmailds && ToEmailIds == HODEmailids)
                    {
                        GeneralFunction.SendMailWithService("Short Leave Approval Mail From Admin Portal to User - Mobile APP", MailBody, GeneralFunction.GetEmailIDForAdminPortal(), ToEmailIds, "Short Leave Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                    }
                    else if (ToEmailIds == RMEmailds)
                    {
                        // With user equal to RM and level "1", only the copy to the user is sent.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.ShortLeave_SUBMISSION) == "2")
                        {
                            //Send Mail From User to HOD
                            if (HODEmailids != "")
                                GeneralFunction.SendMailWithService("Short Leave Submission From User To HOD - Mobile APP", MailBody, ToEmailIds, HODEmailids, "Short Leave Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                        }
                    }
                    else
                    {
                        //Send To RM
                        if (RMEmailds != "")
                            GeneralFunction.SendMailWithService("Short Leave Submission Form User to RM - Mobile APP", MailBody, ToEmailIds, RMEmailds, "Short Leave Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                        else
                            GeneralFunction.SendMail_ErrorLog("Short Leave Form Submission - Mobile APP", "RM/User Email id is not set.", ReqNo);
                    }
                }
            }
            catch (Exception exMail)
            {
                // The log entry is keyed by ReqNo, the number the user sees.
                GeneralFunction.SendMail_ErrorLog("Short Leave Submission Mail", exMail.Message.ToString(), ReqNo);
            }
        }

        /// <summary>
        /// Sends the mails for an approve or disapprove action recorded by UpdateDetails. The
        /// request row is read again so the body shows the stored statuses, and Type together with
        /// ActionStatus picks the recipients. Any exception is caught and logged against ReqNo.
        /// </summary>
        private void SendMail(string ReqID, int ActionStatus, string Type, string UserID, string ReqNo)
        {
            try
            {
                string StatusValue = "";

                // Any value other than 1, including the 2 from DisapproveRequest, is worded as
                // "Disapproval".
                if (ActionStatus == 1)
                {
                    StatusValue = "Approval";
                }
                else
                {
                    StatusValue = "Disapproval";
                }


                MailBodyDetails obj = new MailBodyDetails();
                Mail_ShortLeave ShLvMail = new Mail_ShortLeave();
                StringBuilder Leavebody = new StringBuilder();
                Mail_LeaveApplication LvMail = new Mail_LeaveApplication();

                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@ReqID", ReqID);

                // Only the first table and its first row are used. An unknown ReqID yields no row,
                // so no mail and no log entry.
                DataSet dsRes = DataAccess.GetDataSet("[dbo].[ShortLeave_SelectById]", CommandType.StoredProcedure, param);
                DataTable dt = dsRes.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    // The style fragments are placed where attributes go in the opening table, row
                    // and cell tags.
                    string tableStyle = obj.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.MailFormat_TableCSS);
                    string tableHDRStyle = obj.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.MailFormatTableHeaderCSS);
                    string tableRowStyle = obj.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.MailFormatTableRow);
                    string tableCellStyle = obj.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.MailFormatTableCell);

                    // The approval table is appended after the request details from
                    // Mail_ShortLeave, and the combined HTML is wrapped once by GetMailFormat.
                    Leavebody.Append(ShLvMail.GetMailBody(ReqID));

                    StringBuilder BodySB = new StringBuilder();

                    BodySB.Append("<table " + tableStyle + ">");
                    BodySB.Append("<tr " + tableRowStyle + ">");
                    BodySB.Append("<th COLSPAN=5  " + tableHDRStyle + ">Approval Details</td>");
                    BodySB.Append("</tr>");

                    // Rows are added by status. A cancel row appears only when the request is
                    // cancelled and the first approver has not acted ("0"). An RM row with remarks
                    // appears whenever the first status is not "0", and a HOD row with remarks
                    // whenever the second is not "0". A request with both statuses "0" and no
                    // cancel gets only the header row.
                    if (dt.Rows[0]["isCancel"].ToString() == "True" && dt.Rows[0]["Approver1_Status"].ToString() == "0")
                    {
                        BodySB.Append("<tr " + tableRowStyle + ">");
                        BodySB.Append("<td " + tableCellStyle + "><b>Cancel Status</b></td><td " + tableCellStyle + ">" + dr["CancelStatus"].ToString() + "</td>");
                        BodySB.Append("<td " + tableCellStyle + "><b>Date</b></td><td " + tableCellStyle + ">" + dr["CancelDate"].ToString() + "</td>");
                        BodySB.Append("</tr>");
                    }
                    if (dt.Rows[0]["Approver1_Status"].ToString() != "0")
                    {
                        BodySB.Append("<tr " + tableRowStyle + ">");
                        BodySB.Append("<td " + tableCellStyle + "><b>RM Status</b> </td><td " + tableCellStyle + ">" + dr["RMStatus"].ToString() + "</td>");
                        BodySB.Append("<td " + tableCellStyle + "><b>Date</b></td><td " + tableCellStyle + ">" + dr["Approver1_Date"].ToString() + "</td>");
                        BodySB.Append("</tr>");
                        BodySB.Append("<tr>");
                        BodySB.Append("<td " + tableCellStyle + "><b>Remarks</b></td><td colspan='3' " + tableCellStyle + ">" + dr["Approver1_Remarks"].ToString() + "</td>");
                        BodySB.Append("</tr>");
                    }
                    if (dt.Rows[0]["Approver2_Status"].ToString() != "0")
                    {
                        BodySB.Append("<tr " + tableRowStyle + ">");
                        BodySB.Append("<td " + tableCellStyle + "><b>HOD Status</b></td><td " + tableCellStyle + ">" + dr["HODStatus"].ToString() + "</td>");
                        BodySB.Append("<td " + tableCellStyle + "><b>Date </b></td><td " + tableCellStyle + ">" + dr["Approver2_Date"].ToString() + "</td>");
                        BodySB.Append("</tr>");
                        BodySB.Append("<tr>");
                        BodySB.Append("<td " + tableCellStyle + "><b>Remarks</b></td><td colspan='3' " + tableCellStyle + ">" + dr["Approver2_Remarks"].ToString() + "</td>");
                        BodySB.Append("</tr>");
                    }
                    BodySB.Append("</table>");
                    Leavebody.Append(BodySB);
                    string MailBody = obj.GetMailFormat(Leavebody.ToString(), 0);

                    // Recipient addresses belong to the request owner from the row, while
                    // fromEmailIds is the address of the acting user passed in.
                    string ToEmailIds = GeneralFunction.GetEmailID(UserEmailType.AdminEmail, dr["UserID"].ToString());
                    string RMEmailds = LvMail.GetLvRMEmailID(Convert.ToInt32(dr["UserID"]));
                    string HODEmailids = LvMail.GetLvHODEmailID(Convert.ToInt32(dr["UserID"]));
                    string fromEmailIds = GeneralFunction.GetEmailID(UserEmailType.AdminEmail, UserID);

                    // Routing by Type: "UserView" mails the owner from the admin portal address
                    // and the RM from the actor. "Level1" mails the owner, and on approval may
                    // also mail the HOD. "Level2" mails only the owner. Any other Type sends
                    // nothing.
                    if (Type == "UserView")
                    {
                        if (ToEmailIds != "")
                        {
                            GeneralFunction.SendMailWithService("Short Leave Cancellation Mail From admin Portal To User - Mobile APP", MailBody, GeneralFunction.GetEmailIDForAdminPortal(), ToEmailIds, "Short Leaves Cancelled-(BY " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                        }
                        else
                        {
                            // A missing address is logged against the request number instead of
                            // being sent.
                            GeneralFunction.SendMail_ErrorLog("Short Leave Cancellation Mail To User - Mobile APP", "User Mail is Not Set", dr["ReqNo"].ToString());
                        }
                        if (RMEmailds != "" && fromEmailIds != "")
                        {
                            GeneralFunction.SendMailWithService("Short Leave Cancellation Mail From User To RM - Mobile APP", MailBody, fromEmailIds, RMEmailds, "Short Leave Cancelled-(BY " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Short Leave Cancellation Mail From User To RM - Mobile APP", "User Mail is Not Set", dr["ReqNo"].ToString());
                        }
                    }
                    else if (Type == "Level1" && ActionStatus == 1)
                    {
                        // The RM-to-owner mail needs both the owner's and the actor's addresses.
                        if (ToEmailIds != "" && fromEmailIds != "")
                        {
                            GeneralFunction.SendMailWithService("Short Leave " + StatusValue + " Mail From RM To User - Mobile APP", MailBody, fromEmailIds, ToEmailIds, "Short Leave " + StatusValue + "-(BY " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Short Leave " + StatusValue + " Mail From RM To User - Mobile APP", "User Mail is Not Set", dr["ReqNo"].ToString());
                        }

                        // After an RM approval, the HOD copy is skipped when IsRMHODSame is true
                        // for the owner. Otherwise it is sent only when the row's ApprovalLevel,
                        // the level saved at submission, is "2"; a request saved at level "1"
                        // never mails the HOD from here.
                        if (!GeneralFunction.IsRMHODSame(dr["UserID"].ToString()))
                        {
                            if (dr["ApprovalLevel"].ToString() == "2")
                            {
                                if (HODEmailids != "" && fromEmailIds != "")
                                {
                                    GeneralFunction.SendMailWithService("Short Leave " + StatusValue + " Mail From RM To HOD - Mobile APP", MailBody, fromEmailIds, HODEmailids, "Short Leave " + StatusValue + "-(BY " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                                }
                                else
                                {
                                    GeneralFunction.SendMail_ErrorLog("Short Leave " + StatusValue + " Mail From RM To HOD - Mobile APP", "HOD Mail is Not Set", dr["ReqNo"].ToString());
                                }
                            }
                        }
                    }
                    else if (Type == "Level1" && ActionStatus == 2)
                    {
                        // A first-level disapproval mails only the owner.
                        if (ToEmailIds != "" && fromEmailIds != "")
                        {
                            GeneralFunction.SendMailWithService("Short Leave " + StatusValue + " Mail From RM To User - Mobile APP", MailBody, fromEmailIds, ToEmailIds, "Short Leave " + StatusValue + "-(BY " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Short Leave " + StatusValue + " Mail From RM To User - Mobile APP", "User Mail is Not Set", dr["ReqNo"].ToString());
                        }
                    }
                    else if (Type == "Level2")
                    {
                        // A second-level action mails only the owner, with the subject worded from
                        // StatusValue.
                        if (ToEmailIds != "" && fromEmailIds != "")
                        {
                            GeneralFunction.SendMailWithService("Short Leave " + StatusValue + " Mail From HOD To User - Mobile APP", MailBody, fromEmailIds, ToEmailIds, "Short Leave " + StatusValue + "-(BY " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Short Leave " + StatusValue + " Mail From HOD To User - Mobile APP", "User Mail is Not Set", dr["ReqNo"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Short Leave Approval Mail - Mobile APP", ex.Message.ToString(), ReqNo);
            }
        }

        /// <summary>
        /// Sends the cancellation mails after CancelledRequest has accepted the cancel. The body is
        /// the request details plus a fixed table of CancelStatus, CancelDate and CancelRmrk, read
        /// after the cancel so it shows the stored values. Mails go from the actor's address to the
        /// owner and to the RM. Exceptions are caught and logged against ReqID, since no request
        /// number is passed in.
        /// </summary>
        private void SendCancelMail(string ReqID, string UserID)
        {
            try
            {
                MailBodyDetails obj = new MailBodyDetails();
                Mail_ShortLeave ShLvMail = new Mail_ShortLeave();
                StringBuilder Leavebody = new StringBuilder();
                Mail_LeaveApplication LvMail = new Mail_LeaveApplication();

                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@ReqID", ReqID);

                DataSet dsRes = DataAccess.GetDataSet("[dbo].[ShortLeave_SelectById]", CommandType.StoredProcedure, param);
                DataTable dt = dsRes.Tables[0];
                // An unknown ReqID gives no row, so nothing is sent or logged.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    string tableStyle = obj.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.MailFormat_TableCSS);
                    string tableHDRStyle = obj.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.MailFormatTableHeaderCSS);
                    string tableRowStyle = obj.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.MailFormatTableRow);
                    string tableCellStyle = obj.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.MailFormatTableCell);

                    Leavebody.Append(ShLvMail.GetMailBody(ReqID));


                    StringBuilder BodySB = new StringBuilder();

                    // Unlike the approval mail, this table has no conditional rows; the cancel
                    // fields are always shown, empty or not.
                    BodySB.Append("<table " + tableStyle + ">");
                    BodySB.Append("<tr " + tableRowStyle + ">");
                    BodySB.Append("<th COLSPAN=5 " + tableHDRStyle + ">Cancellation Details</td>");
                    BodySB.Append("</tr>");
                    BodySB.Append("<tr " + tableRowStyle + ">");
                    BodySB.Append("<td " + tableCellStyle + "><b>Reg. Status</b> </td><td " + tableCellStyle + ">" + dr["CancelStatus"].ToString() + "</td>");
                    BodySB.Append("<td " + tableCellStyle + "><b>Cancelled Date</b></td><td " + tableCellStyle + ">" + dr["CancelDate"].ToString() + "</td>");
                    BodySB.Append("</tr>");
                    BodySB.Append("<tr>");
                    BodySB.Append("<td " + tableCellStyle + " ><b>Remarks</b> </td><td " + tableCellStyle + " colspan='3'>" + dr["CancelRmrk"].ToString() + "</td>");
                    BodySB.Append("</tr>");
                    BodySB.Append("</table>");
                    Leavebody.Append(BodySB);
                    string MailBody = obj.GetMailFormat(Leavebody.ToString(), 0);

                    // Addresses are resolved for the owner recorded on the row. When owners cancel
                    // their own request, the first mail's from and to addresses are the same.
                    string ToEmailIds = GeneralFunction.GetEmailID(UserEmailType.AdminEmail, dr["UserID"].ToString());
                    string RMEmailds = LvMail.GetLvRMEmailID(Convert.ToInt32(dr["UserID"]));
                    string HODEmailids = LvMail.GetLvHODEmailID(Convert.ToInt32(dr["UserID"]));
                    string fromEmailIds = GeneralFunction.GetEmailID(UserEmailType.AdminEmail, UserID);


                    // Each mail needs its recipient's address and the actor's address; if either
                    // is missing, the request number is logged instead.
                    if (ToEmailIds != "" && fromEmailIds != "")
                    {
                        GeneralFunction.SendMailWithService("Short Leave Cancellation Mail From User To User - Mobile APP", MailBody, fromEmailIds, ToEmailIds, "Short Leave Cancellation-(BY " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                    }
                    else
                    {
                        GeneralFunction.SendMail_ErrorLog("Short Leave Cancellation Mail From User To User - Mobile APP", "User Mail is Not Set", dr["ReqNo"].ToString());
                    }
                    if (RMEmailds != "" && fromEmailIds != "")
                    {
                        GeneralFunction.SendMailWithService("Short Leave Cancellation Mail From User To RM - Mobile APP", MailBody, fromEmailIds, RMEmailds, "Short Leave Cancellation-(BY " + GeneralFunction.GetUserName(UserNameType.AdminName, UserID) + ")", "", "");
                    }
                    else
                    {
                        GeneralFunction.SendMail_ErrorLog("Short Leave Cancellation Mail From User To RM - Mobile APP", "HOD Mail is Not Set", dr["ReqNo"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Short Leave Approval Mail - Mobile APP", ex.Message.ToString(), ReqID);
            }
        }
        #endregion
    }
}
