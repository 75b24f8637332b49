/*
 * Serves the attendance-regularisation calls of a mobile app. It reads the setup a user needs
 * before applying, submits a request, and lists the user's own, archived and pending requests. It
 * also shows one request, approves or disapproves it, and raises, lists, approves or disapproves
 * its cancellation. Every public method first compares the token inside the request with the
 * tokenNo argument, then checks the user or request id, and answers with a Message and Status pair
 * for these cases rather than throwing. The database work runs through stored procedures called
 * via ConDataAccess, with output and return values read back by parameter index. After a state
 * change the row is read again to build HTML mails, and where a device id is stored, a push
 * notification is sent and logged.
 */
using PELNONO.Solbedex.AppServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Welleto.LeaveModule;
using PELNONO.Solbedex.App.Services.BAL;
using PELNONO.Solbedex.BaseLibrary;
using PELNONO.BaseLibrary;

namespace PELNONO.Solbedex.App.Services
{
    /// <summary>
    /// Keeps no fields, so one instance can serve any number of calls. Each call makes several
    /// separate database round trips through the static ConDataAccess and GeneralFunction helpers,
    /// and no transaction around them is opened here.
    /// </summary>
    public class ConAttendanceRegularization
    {
        #region Basic Details

        /// <summary>
        /// Returns the requester's mobile number and RM name, plus the active regularisation types
        /// the app can offer. The RM and HOD checks depend on the module's approval level. At level
        /// "1" only an RM is needed; at level "2" the HOD must also be set. When a check fails, the
        /// explanation goes into RMName rather than Message, with Status and IsRMSet both false. A
        /// client reading only Message sees nothing for those cases.
        /// </summary>
        public ARBasicResList GetBasicDetails(ARBasicReq Req, string tokenNo)
        {
            ARBasicResList varResMobAPP = new ARBasicResList();
            // The token check is a plain string equality between the value carried in the request
            // and the tokenNo argument. A mismatch returns at once, without touching the database.
            if (Req.TokenNo == tokenNo)
            {
                // IsNullOrEmpty rejects both null and empty user ids before any query runs.
                // Whitespace-only ids still reach the procedure unchanged.
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] spars ={
                                       new SqlParameter("@UID",Req.UserID),
                                   };
                    // Only row 0 of the SELECT_RM result is read, through its Mobile_no, RM and
                    // HOD columns. Any further rows are ignored.
                    DataTable dtblRes = ConDataAccess.GetDataTable("[dbo].[SELECT_RM]", CommandType.StoredProcedure, spars);
                    if (dtblRes.Rows.Count > 0)
                    {
                        // MobileNo and RMName are copied before the checks below. On a failed
                        // check RMName is overwritten by the error text, while MobileNo keeps the
                        // value from the row.
                        varResMobAPP.MobileNo = dtblRes.Rows[0]["Mobile_no"].ToString();
                        varResMobAPP.RMName = dtblRes.Rows[0]["RM"].ToString();
                        // The combined case is tested first so that, at level "2", a user missing
                        // both RM and HOD gets the message naming both. Otherwise the single-HOD
                        // branch would catch that user with a shorter text. ToString of a DBNull
                        // column gives "", so null and empty names both count as not set.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.AttendanceModule) == "2" && dtblRes.Rows[0]["RM"].ToString() == "" && dtblRes.Rows[0]["HOD"].ToString() == "")
                        {
                            varResMobAPP.RMName = "Your RM and HOD is not set.";
                            varResMobAPP.Status = false;
                            varResMobAPP.IsRMSet = false;
                            return varResMobAPP;
                        }
                        else if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.AttendanceModule) == "1" && (dtblRes.Rows[0]["RM"].ToString() == ""))
                        {
                            // Reached only at approval level "1", where the HOD column is never
                            // looked at. An empty RM alone is enough to stop the call.
                            varResMobAPP.RMName = "Your RM is not set.";
                            varResMobAPP.Status = false;
                            varResMobAPP.IsRMSet = false;
                            return varResMobAPP;
                        }
                        else if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.AttendanceModule) == "2" && (dtblRes.Rows[0]["HOD"].ToString() == ""))
                        {
                            // Reached at level "2" when the HOD column is empty but the combined
                            // check above did not match.
                            varResMobAPP.RMName = "Your HOD is not set.";
                            varResMobAPP.Status = false;
                            varResMobAPP.IsRMSet = false;
                            return varResMobAPP;
                        }
                        // The types come from a fixed text query rather than a procedure. Only
                        // rows with isActive '1' are returned, ordered by SortOrder, so the client
                        // receives them in that order.
                        DataTable dt = ConDataAccess.GetDataTable("SELECT RegularisationType, Name FROM [DBO].[AR_RegularisationType] WHERE isActive ='1' ORDER BY SortOrder ASC", CommandType.Text, null);
                        if (dt.Rows.Count > 0)
                        {
                            List<ARRegularizationType> varARRegularizationType = new List<ARRegularizationType>();
                            // Each row becomes one ARRegularizationType. Its ID is the
                            // RegularisationType column as text and its Text is Name.
                            // Convert.ToString turns a DBNull ID into "", so a row with no id
                            // still produces an item.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                varARRegularizationType.Add(new ARRegularizationType()
                                {
                                    ID = Convert.ToString(dt.Rows[i]["RegularisationType"]),
                                    Text = dt.Rows[i]["Name"].ToString(),
                                });
                            }
                            varResMobAPP.objARRegularizationType = varARRegularizationType;
                            // Status becomes true only on this path. IsRMSet is never set to true
                            // anywhere in this method, so on success it keeps whatever value
                            // ARBasicResList starts with.
                            varResMobAPP.Status = true;
                        }
                        else
                        {
                            // With no active types the call fails with Status and IsRMSet false
                            // and no Message text at all.
                            varResMobAPP.Status = false;
                            varResMobAPP.IsRMSet = false;
                            return varResMobAPP;
                        }
                    }
                    else
                    {
                        // No row from SELECT_RM is reported with a single combined message,
                        // whether the RM or the mobile number is what is missing.
                        varResMobAPP.Message = "RM or Mobile No not set.";
                        varResMobAPP.Status = false;
                        varResMobAPP.IsRMSet = false;
                        return varResMobAPP;
                    }
                }
                else
                {
                    varResMobAPP.Message = "Invalid User Id";
                    varResMobAPP.Status = false;
                    varResMobAPP.IsRMSet = false;
                    return varResMobAPP;
                }
            }
            else
            {
                varResMobAPP.Message = "Invalid Token Number.";
                varResMobAPP.Status = false;
                varResMobAPP.IsRMSet = false;
                return varResMobAPP;
            }
            // Reached only after the types list was filled, since every failure branch above
            // returns early.
            return varResMobAPP;
        }

        #endregion


        #region Regularisation_Exists

        /// <summary>
        /// Asks AR_Regularisation_Exists whether the new request clashes with an existing one and
        /// returns the procedure's scalar as text. An empty string means no clash. Any other text
        /// is a ready-made message that SubmitRequest passes to the user unchanged. The dates
        /// arrive already unescaped and are converted with CommonFunction.DateConvert here.
        /// </summary>
        private string IsRegularisation_Exists(string RegularizationTypeID, string FromDate, string ToDate, string fromTimeHour, string fromTimeMin, string toTimeHour, string toTimeMin, string UserID)
        {
            string StrValToDate = "", timeType = "";
            StrValToDate = CommonFunction.DateConvert(ToDate);
            // For types 3, 4, 5 and 8 the second time sent is the to-time; for every other type
            // @ttime repeats the from-time. Example: type 4 with from 9:30 and to 18:00 sends
            // @time "9:30" and @ttime "18:00". Type 1 with the same input sends "9:30" for both.
            // Hours and minutes are joined exactly as given, so "9" and "5" make "9:5".
            if (RegularizationTypeID == "3" || RegularizationTypeID == "4" || RegularizationTypeID == "5" || RegularizationTypeID=="8")
                timeType = toTimeHour + ":" + toTimeMin;
            else
                timeType = fromTimeHour + ":" + fromTimeMin;
            // @IsOnbehalf is always "0" here. The insert in SubmitRequest likewise sends
            // @Is_Onbehalf false with a null @OnBehalfId, so both calls describe a request made by
            // the user for themselves.
            SqlParameter[] spars ={
                                      new SqlParameter("@fromdate", CommonFunction.DateConvert(FromDate)),
                                      new SqlParameter("@todate", StrValToDate),
                                      new SqlParameter("@time", fromTimeHour + ":" + fromTimeMin),
                                      new SqlParameter("@ttime",timeType),
                                      new SqlParameter("@uid",  UserID),
                                      new SqlParameter("@RegularisationType",  RegularizationTypeID),
                                      new SqlParameter("@IsOnbehalf", "0")
                                  };
            // Convert.ToString yields "" for a null or DBNull scalar, so a procedure that returns
            // nothing counts as no clash.
            return Convert.ToString(ConDataAccess.ExecuteScaler("[dbo].[AR_Regularisation_Exists]", CommandType.StoredProcedure, spars));
        }

        #endregion

        #region SubmitRequest

        /// <summary>
        /// Validates and stores a new regularisation request, then notifies the approvers. The
        /// steps run in a fixed order: complete the to-date and the full date-time strings, apply
        /// the night-shift rules, ask IsRegularisation_Exists for clashes, insert through
        /// AR_Regularisation_Insert, and only after a successful insert send mail and a push
        /// notification. Any exception in this chain is caught and its message returned with Status
        /// false.
        /// </summary>
        public AttendanceRegularizationRes SubmitRequest(RegularizationReq Req, string tokenNo)
        {
            AttendanceRegularizationRes varAttendanceRegularizationRes = new AttendanceRegularizationRes();
            try
            {
                if (Req.TokenNo == tokenNo)
                {
                    // These hold the converted dates and the full "date hour:minute" strings.
                    // strFromDateTime and strToFD are filled only when both to-time parts are
                    // present.
                    string strValFromDate = "";
                    string strValToDate = "";
                    string strFromDateTime = "";
                    string strToFD = "";
                    if (!string.IsNullOrEmpty(Req.UserID))
                    {
                        // The whole date-completion and night-shift block runs only when
                        // ToTimeHour and ToTimeMin are both non-empty. Otherwise Req.ToDate goes
                        // on to the clash check and the insert exactly as received, even if it is
                        // empty.
                        if (Req.ToTimeHour != "" && Req.ToTimeMin != "")
                        {
                            // Escaped "\/" sequences from the JSON payload are turned back into
                            // "/" before every DateConvert call in this method.
                            strValFromDate = CommonFunction.DateConvert(Req.FromDate.Replace("\\/", "/"));
                            // An empty ToDate is filled here only for requests judged to run past
                            // midnight. Same-day requests get their to-date a few steps below.
                            if (Req.ToDate == "")
                            {
                                // A to-hour more than six hours earlier than the from-hour is
                                // taken to end on the next day. Example: from 22 to 6 gives 22 > 6
                                // and 22 − 6 = 16 > 6, so ToDate becomes FromDate plus one day.
                                // From 10 to 8 gives a difference of 2 and stays on the same day.
                                // Non-numeric hours make Convert.ToInt32 throw, and the outer
                                // catch returns that message.
                                if (Convert.ToInt32(Req.FromTimeHour) > Convert.ToInt32(Req.ToTimeHour) && (Convert.ToInt32(Req.FromTimeHour) - Convert.ToInt32(Req.ToTimeHour)) > 6)
                                {
                                    // The converted from-date is parsed and one day is added. The
                                    // result is turned back into text using the current culture's
                                    // default DateTime format, which includes a time part.
                                    Req.ToDate = Convert.ToString(Convert.ToDateTime(CommonFunction.DateConvert(Req.FromDate.Replace("\\/", "/"))).AddDays(1));
                                    // The text is split on "/", its first two parts are swapped,
                                    // and everything after the space in the third part is dropped.
                                    // A value shaped like month/day/year time therefore comes out
                                    // as day/month/year, the order the client sends. This needs
                                    // the formatted text to use "/" with at least three parts;
                                    // otherwise the indexing throws or the fields are mixed up.
                                    Req.ToDate = Req.ToDate.Split('/')[1] + "/" + Req.ToDate.Split('/')[0] + "/" + Req.ToDate.Split('/')[2].Split(' ')[0];
                                    strValToDate = Req.ToDate;
                                }
                            }
                            // strToFD is built here from a to-date that was either sent or
                            // inferred above. The branch below covers the case where ToDate is
                            // still empty.
                            if (Req.ToDate != "")
                            {
                                strToFD = CommonFunction.DateConvert(Req.ToDate.Replace("\\/", "/")) + " " + Req.ToTimeHour + ":" + Req.ToTimeMin;
                            }
                            // A ToDate that is still empty means a same-day request. FromDate is
                            // copied into Req.ToDate, so the clash check and the insert later read
                            // the same day for both ends.
                            if (Req.ToDate.Replace("\\/", "/") == "")
                            {
                                Req.ToDate = Req.FromDate.Replace("\\/", "/");

                                strValToDate = CommonFunction.DateConvert(Req.ToDate);
                                strToFD = strValToDate + " " + Req.ToTimeHour + ":" + Req.ToTimeMin;
                            }
                            else
                            {
                                // With a to-date present, strValToDate is recomputed here from
                                // Req.ToDate, replacing any value set in the next-day branch.
                                strValToDate = CommonFunction.DateConvert(Req.ToDate.Replace("\\/", "/"));
                            }
                            // strFromDateTime has the same "converted date hour:minute" shape as
                            // strToFD, so the two can be parsed and compared below.
                            strFromDateTime = CommonFunction.DateConvert(Req.FromDate.Replace("\\/", "/")) + " " + Req.FromTimeHour + ":" + Req.FromTimeMin;

                            // The roster lookup is keyed on the from-date only. A request crossing
                            // midnight is therefore judged by the shift of its first day.
                            SqlParameter[] spar ={
                                           new SqlParameter("@UserID",Req.UserID),
                                           new SqlParameter("@RosterDate",CommonFunction.DateConvert(Req.FromDate.Replace("\\/", "/"))),
                                       };
                            // The night-shift rules apply only when the roster procedure returns
                            // true and the type is 3, 4 or 8. Type 5 and all other types skip
                            // them, even on a night-shift roster.
                            if (Convert.ToBoolean(ConDataAccess.ExecuteScaler("[dbo].[Attendance_Roster_IsNightShift]", CommandType.StoredProcedure, spar)) && (Req.RegularizationTypeID == "3" || Req.RegularizationTypeID == "4" || Req.RegularizationTypeID == "8"))
                            {
                                // Both strings are parsed by Convert.ToDateTime, and a to-time not
                                // later than the from-time is rejected. Example: 22:00 to 6:00
                                // passes when the next-day branch pushed the to-date forward. The
                                // same hours with a to-date sent equal to the from-date fail.
                                if (Convert.ToDateTime(strFromDateTime) >= Convert.ToDateTime(strToFD))
                                {
                                    varAttendanceRegularizationRes.Message = "To Time Should be Less Than From Time because night shift.";
                                    varAttendanceRegularizationRes.Status = false;
                                    return varAttendanceRegularizationRes;
                                }
                                // strValFromDate is reused to hold a 17:00 threshold on the
                                // from-date. A night-shift from-time before it is rejected.
                                // Example: 16:30 fails, while 17:00 or later passes.
                                strValFromDate = CommonFunction.DateConvert(Req.FromDate.Replace("\\/", "/")) + " 17:00";
                                if (Convert.ToDateTime(strFromDateTime) < Convert.ToDateTime(strValFromDate))
                                {
                                    varAttendanceRegularizationRes.Message = "Please Select Night Shift Time, Roster Set Night shift";
                                    varAttendanceRegularizationRes.Status = false;
                                    return varAttendanceRegularizationRes;
                                }
                            }
                        }
                        // Runs for every request, including those that skipped the block above. A
                        // non-empty answer stops the submission and is returned as the message.
                        string check = IsRegularisation_Exists(Req.RegularizationTypeID, Req.FromDate.Replace("\\/", "/"), Req.ToDate.Replace("\\/", "/"), Req.FromTimeHour, Req.FromTimeMin, Req.ToTimeHour, Req.ToTimeMin, Req.UserID);
                        if (check != "")
                        {
                            varAttendanceRegularizationRes.Message = check;
                            varAttendanceRegularizationRes.Status = false;
                            return varAttendanceRegularizationRes;
                        }
                        string strValToDate1 = "";
                        string timeType = "";
                        // The to-date is converted again from Req.ToDate. By now it holds the sent
                        // date, the inferred next day, or the copied from-date.
                        strValToDate1 = CommonFunction.DateConvert(Req.ToDate.Replace("\\/", "/"));
                        // This choice of @ToTime must stay in step with the one in
                        // IsRegularisation_Exists, so that the clash check and the stored row
                        // describe the same period.
                        if (Req.RegularizationTypeID == "3" || Req.RegularizationTypeID == "4" || Req.RegularizationTypeID == "5" || Req.RegularizationTypeID=="8")
                            timeType = Req.ToTimeHour + ":" + Req.ToTimeMin;
                        else
                            timeType = Req.FromTimeHour + ":" + Req.FromTimeMin;
                        // Parameter order is relied on below: index 12 is the @ReqNo output and
                        // index 13 the procedure's return value. Adding or removing a parameter
                        // before them changes which values are read back. @Place is sent only for
                        // type 5; every other type sends a DBNull place.
                        SqlParameter[] spars ={
                                      new SqlParameter("@UserID", Req.UserID),
                                      new SqlParameter("@Is_Onbehalf", false),
                                      new SqlParameter("@OnBehalfId", System.DBNull.Value),
                                      new SqlParameter("@RegularisationType", Req.RegularizationTypeID),
                                      new SqlParameter("@FromDate", CommonFunction.DateConvert(Req.FromDate.Replace("\\/", "/"))),
                                      new SqlParameter("@ToDate", strValToDate1),
                                      new SqlParameter("@FromTime", Req.FromTimeHour + ":" + Req.FromTimeMin),
                                      new SqlParameter("@ToTime", timeType),
                                      new SqlParameter("@ContactNo", Req.ContactNo),
                                      Req.RegularizationTypeID =="5" ? new SqlParameter("@Place", Req.Place):new SqlParameter("@Place", System.DBNull.Value),
                                      new SqlParameter("@Reason", Req.Reason),
                                      new SqlParameter("@ApprovalLevel", GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.AttendanceModule)),
                                      new SqlParameter("@ReqNo", SqlDbType.VarChar,50),new SqlParameter("ReturnValue",SqlDbType.Int)
                                  };
                        // @ReqNo is declared as VarChar(50), so the request number written back by
                        // the procedure is limited to that length.
                        spars[12].Direction = ParameterDirection.Output;
                        spars[13].Direction = ParameterDirection.ReturnValue;
                        // The affected-row count must be positive for the mail, push and success
                        // message to happen. A zero or negative count falls through to the final
                        // return with nothing set on the response.
                        int i = ConDataAccess.ExecuteDMLQuery("[dbo].[AR_Regularisation_Insert]", CommandType.StoredProcedure, spars);
                        if (i > 0)
                        {
                            // The generated request number is read from the output parameter after
                            // execution, once its Value has been filled.
                            string spOut = spars[12].Value.ToString();

                            // SendMail receives the procedure's return value as its first argument
                            // and the generated request number second. It catches its own
                            // exceptions, so a mail failure neither fails nor undoes the
                            // submission.
                            SendMail(spars[13].Value.ToString(), spOut, Req.UserID);

                            #region PushNotification_RMSendRequest

                            SqlParameter[] U_spars ={
                                           new SqlParameter("@UserID",Req.UserID),
                                       };
                            // MobApp_GetUsersDetails supplies the requester's UserName and the
                            // RMDeviceID used as the push target.
                            DataTable userdt = ConDataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, U_spars);
                            if (userdt.Rows.Count > 0)
                            {
                                // Without a stored RM device id, no push is sent and nothing is
                                // logged, and the request still succeeds.
                                if (!string.IsNullOrEmpty(userdt.Rows[0]["RMDeviceID"].ToString()))
                                {
                                    string msg = userdt.Rows[0]["UserName"].ToString() + " requested for OD.";
                                    // An exception from the push or from logging it is not caught
                                    // here. It reaches the outer catch, which then reports Status
                                    // false although the request row was already inserted.
                                    FCMPushNotification.SendPushNotification(userdt.Rows[0]["RMDeviceID"].ToString(), msg);

                                    SqlParameter[] RegU_spars ={
                                           new SqlParameter("@UserID",Req.UserID),
                                           new SqlParameter("@Message",msg),
                                           new SqlParameter("@ModuleID","3"),
                                       };
                                    // Each push sent is recorded through
                                    // MobAPP_SavePushNotificatio with ModuleID "3", against the
                                    // requester's user id rather than the RM's.
                                    ConDataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, RegU_spars);
                                }
                            }
                            #endregion

                            // On success the generated number appears both inside the message text
                            // and in RequestNo.
                            varAttendanceRegularizationRes.Message = "Submitted Successfully.Your Request No. : " + spOut;
                            varAttendanceRegularizationRes.Status = true;
                            varAttendanceRegularizationRes.RequestNo = spOut;
                            return varAttendanceRegularizationRes;
                        }
                    }
                    else
                    {
                        varAttendanceRegularizationRes.Message = "User Id is not valid";
                        varAttendanceRegularizationRes.Status = false;
                    }
                }
                else
                {
                    varAttendanceRegularizationRes.Message = "Invalid Token Number.";
                    varAttendanceRegularizationRes.Status = false;
                }
            }
            catch (Exception ex)
            {
                // Only the exception's message text is returned; nothing else from the exception
                // is kept by this method.
                varAttendanceRegularizationRes.Message = ex.Message;
                varAttendanceRegularizationRes.Status = false;
            }
            return varAttendanceRegularizationRes;
        }
        #endregion SubmitRequest

        #region MyRequest

        /// <summary>
        /// Reads ISRole for the user straight from the Users table. The id string is bound to an
        /// Int parameter, so a non-numeric id fails when the command runs. An unknown id returns no
        /// row, and Rows[0] then throws. Convert.ToBoolean accepts only "True" or "False" text, in
        /// any letter case. It throws on anything else, including the "" that a null value
        /// produces.
        /// </summary>
        private bool IsSuperAdmin(string UserID)
        {
            SqlParameter[] SaparSuper ={
                                        new SqlParameter("@UserID",SqlDbType.Int){Value=UserID},
                                     };
            DataTable DtSuperAdmin = ConDataAccess.GetDataTable("SELECT ISRole FROM [dbo].[Users] WHERE UID=@UserID", CommandType.Text, SaparSuper);
            return Convert.ToBoolean(DtSuperAdmin.Rows[0]["ISRole"].ToString());
        }

        /// <summary>
        /// Lists the caller's own requests by calling AR_RegularisationDetails_Select with Type
        /// "UserView". It also tells the client which columns to show. EmpName is shown only for
        /// users whose ISRole is true. The HOD status column follows the approval level when
        /// nothing is found, and whether any row carries an HOD status when rows exist.
        /// </summary>
        public ARGetDataListRes MyRequest(ARGetListReq Req, string tokenNo)
        {
            ARGetDataListRes varARGetDataListRes = new ARGetDataListRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // This level-based value is the final answer only when no rows come back; with
                    // rows it is reset further down.
                    if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.AttendanceModule) == "2") varARGetDataListRes.IsHODStatusVisable = true;
                    else varARGetDataListRes.IsHODStatusVisable = false;
                    

                    // IsSuperAdmin throws for an unknown or non-numeric user, and MyRequest has no
                    // catch, so that exception reaches the caller.
                    if (IsSuperAdmin(Req.UserID)) varARGetDataListRes.IsEmpNameVisable = true;
                    else varARGetDataListRes.IsEmpNameVisable = false;
                    
                    string reqNo = Req.ReqNo;
                    // An empty request number is replaced by the SQL wildcard "%" before being
                    // passed on. A null ReqNo is not replaced and goes to the procedure as null.
                    if (reqNo == "") reqNo = "%";

                    // FromDate and ToDate must be non-null, since Replace on null throws before
                    // any query runs. DateType is passed through unchanged.
                    string fromDate = Req.FromDate.Replace("\\/", "/");
                    string toDate = Req.ToDate.Replace("\\/", "/");
                    SqlParameter[] spars ={
                                       new SqlParameter("@DateType",Req.DateType),
                                       new SqlParameter("@FromDate",CommonFunction.DateConvert(fromDate)),
                                       new SqlParameter("@ToDate",CommonFunction.DateConvert(toDate)),
                                       new SqlParameter("@UserID",Req.UserID),
                                       new SqlParameter("@ReqNo",reqNo),
                                       new SqlParameter("@Type","UserView"),
                                   };
                    DataTable dt = ConDataAccess.GetDataTable("[dbo].[AR_RegularisationDetails_Select]", CommandType.StoredProcedure, spars);
                    if (dt.Rows.Count > 0)
                    {
                        // Adding any missing RMStatus or HODStatus column lets the row reads below
                        // return "" instead of throwing. Rows that already exist get DBNull in a
                        // newly added column, and its ToString is also "".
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
                       

                        // From here on, HOD visibility depends only on the data. It turns true as
                        // soon as one row has a non-empty HODStatus, whatever the approval level.
                        varARGetDataListRes.IsHODStatusVisable = false;
                        List<ARGetDataRes> varARGetDataRes = new List<ARGetDataRes>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (dt.Rows[i]["HODStatus"].ToString() != "") varARGetDataListRes.IsHODStatusVisable = true;
                            
                            // Period joins the procedure's FromDate and ToDate text with " - ",
                            // exactly as returned, with no date formatting. Type is fixed to
                            // "UserView", the value ConViewRequestDetails checks before offering
                            // the cancel button.
                            varARGetDataRes.Add(new ARGetDataRes()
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
                                Type = "UserView",
                                
                            });
                        }
                        // TotalNoOfRecord is the row count of this single result, as text.
                        varARGetDataListRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        varARGetDataListRes.objARGetDataRes = varARGetDataRes;
                        varARGetDataListRes.Status = true;
                        varARGetDataListRes.Message = "Success";
                    }
                    else
                    {
                        // An empty result is reported with Status false and a count of "0", the
                        // same as in the other list methods.
                        varARGetDataListRes.TotalNoOfRecord = "0";
                        varARGetDataListRes.Message = "No Request to Display.";
                        varARGetDataListRes.Status = false;
                    }
                }
                else
                {
                    varARGetDataListRes.Message = "Invalid User ID";
                    varARGetDataListRes.Status = false;
                }
            }
            else
            {
                varARGetDataListRes.Message = "Invalid Token Number.";
                varARGetDataListRes.Status = false;
            }
            return varARGetDataListRes;
        }
        #endregion MyRequest

        #region Archieved

        /// <summary>
        /// Same flow as MyRequest with Type "Archived", but without the visibility flags, the
        /// RMStatus and HODStatus fields, or the column-adding step. Every item is tagged
        /// "Archived". ConViewRequestDetails treats that value as neither the owner view nor an
        /// approver level, so neither button is offered from this list.
        /// </summary>
        public ARGetDataListRes ConArchiveRequest(ARGetListReq clientReq, string tokenNo)
        {
            ARGetDataListRes varARGetDataListRes = new ARGetDataListRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    string reqNo = clientReq.ReqNo;
                    // As in MyRequest, an empty request number becomes the wildcard "%".
                    if (reqNo == "") reqNo = "%";

                    string fromDate = clientReq.FromDate.Replace("\\/", "/");
                    string toDate = clientReq.ToDate.Replace("\\/", "/");
                    SqlParameter[] spars ={
                                       new SqlParameter("@DateType",clientReq.DateType),
                                       new SqlParameter("@FromDate",CommonFunction.DateConvert(fromDate)),
                                       new SqlParameter("@ToDate",CommonFunction.DateConvert(toDate)),
                                       new SqlParameter("@UserID",clientReq.UserID),
                                       new SqlParameter("@ReqNo",reqNo),
                                       new SqlParameter("@Type","Archived"),
                                   };
                    // The row reads below need the columns RegularisationID, ReqNo, FromDate,
                    // ToDate, ReqDate, RegularisationType, EmpName and CommonStatus. A missing
                    // column makes DataRow indexing throw an ArgumentException, which this method
                    // does not catch.
                    DataTable dt = ConDataAccess.GetDataTable("[dbo].[AR_RegularisationDetails_Select]", CommandType.StoredProcedure, spars);
                    if (dt.Rows.Count > 0)
                    {
                        List<ARGetDataRes> varARGetDataRes = new List<ARGetDataRes>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            varARGetDataRes.Add(new ARGetDataRes()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["RegularisationID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                Period = dt.Rows[i]["FromDate"].ToString() + " - " + dt.Rows[i]["ToDate"].ToString(),
                                ReqDate = Convert.ToString(dt.Rows[i]["ReqDate"]),
                                RegularisationType = dt.Rows[i]["RegularisationType"].ToString(),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                CommonStatus = dt.Rows[i]["CommonStatus"].ToString(),
                                Type = "Archived",
                            });
                        }
                        varARGetDataListRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        varARGetDataListRes.objARGetDataRes = varARGetDataRes;
                        varARGetDataListRes.Status = true;
                        varARGetDataListRes.Message = "Success";
                    }
                    else
                    {
                        varARGetDataListRes.TotalNoOfRecord = "0";
                        varARGetDataListRes.Message = "No Request to Display.";
                        varARGetDataListRes.Status = false;
                    }
                }
                else
                {
                    varARGetDataListRes.Message = "Invalid User Id";
                    varARGetDataListRes.Status = false;
                }
            }
            else
            {
                varARGetDataListRes.Message = "Invalid Token Number.";
                varARGetDataListRes.Status = false;
            }
            return varARGetDataListRes;
        }

        #endregion Archieved

        #region Pending

        /// <summary>
        /// Same listing flow with Type "Pending". Unlike the other two lists, each item's Type is
        /// taken from the row's own Type column. The procedure therefore decides which view
        /// ConViewRequestDetails opens for that item.
        /// </summary>
        public ARGetDataListRes ConPendingRequest(ARGetListReq clientReq, string tokenNo)
        {
            ARGetDataListRes varARGetDataListRes = new ARGetDataListRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    string reqNo = clientReq.ReqNo;
                    if (reqNo == "") reqNo = "%";

                    string fromDate = clientReq.FromDate.Replace("\\/", "/");
                    string toDate = clientReq.ToDate.Replace("\\/", "/");
                    SqlParameter[] spars ={
                                       new SqlParameter("@DateType",clientReq.DateType),
                                       new SqlParameter("@FromDate",CommonFunction.DateConvert(fromDate)),
                                       new SqlParameter("@ToDate",CommonFunction.DateConvert(toDate)),
                                       new SqlParameter("@UserID",clientReq.UserID),
                                       new SqlParameter("@ReqNo",reqNo),
                                       new SqlParameter("@Type","Pending"),
                                   };
                    DataTable dt = ConDataAccess.GetDataTable("[dbo].[AR_RegularisationDetails_Select]", CommandType.StoredProcedure, spars);
                    if (dt.Rows.Count > 0)
                    {
                        List<ARGetDataRes> varARGetDataRes = new List<ARGetDataRes>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Type is read from the data here, so a result without a Type column
                            // throws on this read.
                            varARGetDataRes.Add(new ARGetDataRes()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["RegularisationID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                Period = dt.Rows[i]["FromDate"].ToString() + " - " + dt.Rows[i]["ToDate"].ToString(),
                                ReqDate = Convert.ToString(dt.Rows[i]["ReqDate"]),
                                RegularisationType = dt.Rows[i]["RegularisationType"].ToString(),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                CommonStatus = dt.Rows[i]["CommonStatus"].ToString(),
                                Type = dt.Rows[i]["Type"].ToString(),
                            });
                        }
                        varARGetDataListRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        varARGetDataListRes.objARGetDataRes = varARGetDataRes;
                        varARGetDataListRes.Status = true;
                        varARGetDataListRes.Message = "Success";
                    }
                    else
                    {
                        varARGetDataListRes.TotalNoOfRecord = "0";
                        varARGetDataListRes.Message = "No Request to Display.";
                        varARGetDataListRes.Status = false;
                    }
                }
                else
                {
                    varARGetDataListRes.Message = "Invalid User Id";
                    varARGetDataListRes.Status = false;
                }
            }
            else
            {
                varARGetDataListRes.Message = "Invalid Token Number.";
                varARGetDataListRes.Status = false;
            }
            return varARGetDataListRes;
        }

        #endregion Pending

        #region ConViewRequestDetails

        /// <summary>
        /// Loads one request by ReqID, adds the requester's employee details, and sets flags
        /// telling the client which sections and buttons to show. Cancellation details appear when
        /// isCancel is true. First-approval details appear when Approver1_Status is not "0".
        /// Second-approval details appear only for level-2 requests whose first status is "1". The
        /// cancel button needs Type "UserView" plus UsrCanStatus "1"; the approval buttons need
        /// Type "Level1", "Level2" or "Level3".
        /// </summary>
        public ViewAttendanceRegularizationRes ConViewRequestDetails(ViewRegularizationReq clientReq, string tokenNo)
        {
            ViewAttendanceRegularizationRes varViewRegularizationRes = new ViewAttendanceRegularizationRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.ReqID))
                {
                    SqlParameter[] spars ={
                                       new SqlParameter("@ReqID", clientReq.ReqID),
                                   };
                    // Only the first row of AR_Regularisation_Select is used.
                    DataTable dt = ConDataAccess.GetDataTable("[dbo].[AR_Regularisation_Select]", CommandType.StoredProcedure, spars);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow varRow = dt.Rows[0];

                        #region User Details

                        // Employee details are looked up for the request's owner, not the caller,
                        // so an approver sees the requester's code, name, department, designation,
                        // location and join date. If this lookup returns nothing, those fields
                        // stay unset but the call still succeeds.
                        SqlParameter[] spars1 ={
                                       new SqlParameter("UserID", varRow["UserID"].ToString()),
                                   };
                        DataTable dtble = ConDataAccess.GetDataTable("[dbo].[UserDetails_Select]", CommandType.StoredProcedure, spars1);
                        if (dtble.Rows.Count > 0)
                        {
                            DataRow varUserRow = dtble.Rows[0];
                            varViewRegularizationRes.EmpCode = varUserRow["EMP_CODE"].ToString();
                            varViewRegularizationRes.EmpName = varUserRow["Name"].ToString();
                            varViewRegularizationRes.EmpDepartment = varUserRow["DEPT_Name"].ToString();
                            varViewRegularizationRes.EmpDesignation = varUserRow["Desg_Desc"].ToString();
                            varViewRegularizationRes.EmpLocation = varUserRow["Locn_desc"].ToString();
                            varViewRegularizationRes.EmpDOJ = varUserRow["DOJ"].ToString();
                            
                        }
                        #endregion User Details

                        varViewRegularizationRes.EmpID = varRow["UserID"].ToString();
                        varViewRegularizationRes.ReqNo = varRow["ReqNo"].ToString();
                        varViewRegularizationRes.ReqDate = varRow["ReqDate"].ToString();
                        varViewRegularizationRes.FromDate = varRow["FromDate"].ToString();
                        varViewRegularizationRes.ToDate = varRow["ToDate"].ToString();
                        varViewRegularizationRes.FromTime = varRow["FromTime"].ToString();
                        varViewRegularizationRes.ToTime = varRow["ToTime"].ToString();
                        varViewRegularizationRes.ContactNo = varRow["ContactNo"].ToString();
                        varViewRegularizationRes.Place = varRow["Place"].ToString();
                        varViewRegularizationRes.Reason = varRow["Reason"].ToString();
                        varViewRegularizationRes.RegularisationType = varRow["RegularisationType"].ToString();
                        varViewRegularizationRes.ReqID = varRow["RegularisationID"].ToString();
                        varViewRegularizationRes.RMName = varRow["RM_Name"].ToString();
                        varViewRegularizationRes.HODName = varRow["HOD_Name"].ToString();

                        // An empty OnBehalfCreator, including DBNull, means the owner submitted
                        // the request, which is shown as "Self".
                        if (varRow["OnBehalfCreator"].ToString() != "") varViewRegularizationRes.SubmitBy = varRow["OnBehalfCreator"].ToString();
                        else varViewRegularizationRes.SubmitBy = "Self";
                        // The place field is shown only for type 5, matching SubmitRequest, which
                        // sends @Place only for that type.
                        if (varRow["RegularisationTypeID"].ToString() == "5")
                        {
                            varViewRegularizationRes.IsPlaceVisable = true;
                        }
                        else
                        {
                            varViewRegularizationRes.IsPlaceVisable = false;
                        }
                        #region Cancel
                        
                        // isCancel is compared with the text "True", which is the ToString form of
                        // a boolean value. Any other representation, such as "1", does not match.
                        if (varRow["isCancel"].ToString() == "True")
                        {
                            varViewRegularizationRes.IsCancelDetailsVisable = true;
                            varViewRegularizationRes.CancelStatus = varRow["CancelStatus"].ToString();
                            varViewRegularizationRes.CancelDate = varRow["CancelDate"].ToString();
                            varViewRegularizationRes.CancelRemarks = varRow["CancelRmrk"].ToString();
                        }
                        #endregion

                        #region First Approval

                        // Any first-approver status other than "0" makes the RM section visible,
                        // whatever that status is.
                        if (varRow["Approver1_Status"].ToString() != "0")
                        {
                            varViewRegularizationRes.IsFirstApprovalDetailsVisable = true;
                            varViewRegularizationRes.RMStatus = varRow["RMStatus"].ToString();
                            varViewRegularizationRes.Approver1_Date = varRow["Approver1_Date"].ToString();
                            varViewRegularizationRes.Approver1_Remarks = varRow["Approver1_Remarks"].ToString();
                        }
                        // All three conditions must hold. A request stored with approval level
                        // other than "2" never shows an HOD section, and neither does one whose
                        // first status is anything but "1".
                        if (varRow["Approver2_Status"].ToString() != "0" && varRow["Approver1_Status"].ToString() == "1" && varRow["ApprovalLevel"].ToString() == "2")
                        {
                            varViewRegularizationRes.IsSecondApprovalDetailsVisable = true;
                            varViewRegularizationRes.HODStatus = varRow["HODStatus"].ToString();
                            varViewRegularizationRes.Approver2_Date = varRow["Approver2_Date"].ToString();
                            varViewRegularizationRes.Approver2_Remarks = varRow["Approver2_Remarks"].ToString();
                        }
                        #endregion
                        
                        // The cancel button also needs UsrCanStatus "1" from the row, so the
                        // stored data can withhold it from the owner.
                        if (clientReq.Type == "UserView" && varRow["UsrCanStatus"].ToString() == "1")
                        {
                            varViewRegularizationRes.IsCancelButtonVisable = true;
                        }
                        // The approval buttons depend only on the Type supplied by the caller; the
                        // row's statuses are not checked for them.
                        if (clientReq.Type == "Level1" || clientReq.Type == "Level2" || clientReq.Type == "Level3")
                        {
                            varViewRegularizationRes.IsApprovalbuttonVisable = true;
                        }
                        varViewRegularizationRes.Status = true;
                        varViewRegularizationRes.Message = "Success";
                    }
                    else
                    {
                        varViewRegularizationRes.Message = "No Request to Display.";
                        varViewRegularizationRes.Status = false;
                    }
                }
                else
                {
                    varViewRegularizationRes.Message = "Invalid Request Id";
                    varViewRegularizationRes.Status = false;
                }
            }
            else
            {
                varViewRegularizationRes.Message = "Invalid Token Number.";
                varViewRegularizationRes.Status = false;
            }
            return varViewRegularizationRes;
        }
        #endregion ConViewRequestDetails

        #region ConApproveRequest

        /// <summary>
        /// Records an approve (1) or disapprove (2) action and then sends the matching mails. The
        /// update must run before MailBody, because MailBody reloads the request and renders
        /// whatever statuses are stored at that moment. In the reverse order the mail would show
        /// the state before this action. Empty remarks are sent as DBNull.
        /// </summary>
        private void UpdateDetails(int ActionStatus, string ReqID, string UserID, string Remarks, string Type, string ReqNo)
        {
            SqlParameter[] spars ={
                                       new SqlParameter("@ReqID",ReqID),
                                       new SqlParameter("@ActionBy",UserID),
                                       !string.IsNullOrEmpty(Remarks) ? new SqlParameter("@Remarks", Remarks) : new SqlParameter("@Remarks", System.DBNull.Value),
                                       new SqlParameter("@Type", Type),
                                       new SqlParameter("@ActionStatus", ActionStatus),
                                   };
            
            // The procedure's affected-row count is ignored, so callers report success whenever no
            // exception is thrown.
            ConDataAccess.ExecuteDMLQuery("[dbo].[AR_RegularisationApprovalAction_Update]", CommandType.StoredProcedure, spars);
            MailBody(ReqID, ActionStatus, Type, UserID, ReqNo);
        }

        /// <summary>
        /// Approves a request at the level named by Type and pushes a notification to the request's
        /// owner. UserID, ReqID and Type must all be non-empty; ReqNo is used only in mail error
        /// logs. There is no try/catch here. A database exception from the update or the lookups
        /// reaches the caller, while mail errors are absorbed inside MailBody.
        /// </summary>
        public RegularizationActionRes ConApproveRequest(RegularizationActionReq clientReq, string tokenNo)
        {
            RegularizationActionRes varRegularizationActionRes = new RegularizationActionRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            UpdateDetails(1, clientReq.ReqID, clientReq.UserID, clientReq.Remarks, clientReq.Type, clientReq.ReqNo);

                            #region PushNotification_RMApprove

                            // The owner is looked up separately because the approval request
                            // carries only the approver's id. ReqID is bound as an Int parameter,
                            // so it must be numeric for this lookup.
                            SqlParameter[] att_spar ={
                                               new SqlParameter("@RegularisationID",SqlDbType.Int){Value=clientReq.ReqID}
                                           };
                            DataTable att_dt = ConDataAccess.GetDataTable("SELECT UserID FROM [dbo].[AR_Regularisation] WHERE RegularisationID=@RegularisationID", CommandType.Text, att_spar);
                            
                            if(att_dt.Rows.Count>0)
                            {
                                string userid = att_dt.Rows[0]["UserID"].ToString();
                                SqlParameter[] U_spars ={
                                           new SqlParameter("@UserID",userid),
                                       };
                                DataTable userdt = ConDataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, U_spars);

                                if (userdt.Rows.Count > 0)
                                {
                                    // The push target here is the owner's UserDeviceID, whereas
                                    // SubmitRequest pushes to the RM's device.
                                    if (!string.IsNullOrEmpty(userdt.Rows[0]["UserDeviceID"].ToString()))
                                    {
                                        string msg = "Your OD request approve.";
                                        FCMPushNotification.SendPushNotification(userdt.Rows[0]["UserDeviceID"].ToString(), msg);

                                        SqlParameter[] RegU_spars ={
                                           new SqlParameter("@UserID",userid),
                                           new SqlParameter("@Message",msg),
                                           new SqlParameter("@ModuleID","3"),
                                       };
                                        // The notification is logged against the owner with the
                                        // same ModuleID "3" used for every push in this class.
                                        ConDataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, RegU_spars);
                                    }
                                }
                            }
                            #endregion

                            // This message is returned whenever the calls above complete, without
                            // checking what the update actually changed.
                            varRegularizationActionRes.Message = "Approved successfully.";
                            varRegularizationActionRes.Status = true;
                        }
                        else
                        {
                            varRegularizationActionRes.Message = "Invalid Type";
                            varRegularizationActionRes.Status = false;
                        }
                    }
                    else
                    {
                        varRegularizationActionRes.Message = "Invalid Request Id";
                        varRegularizationActionRes.Status = false;
                    }
                }
                else
                {
                    varRegularizationActionRes.Message = "Invalid User Id";
                    varRegularizationActionRes.Status = false;
                }
            }
            else
            {
                varRegularizationActionRes.Message = "Invalid Token Number.";
                varRegularizationActionRes.Status = false;
            }
            return varRegularizationActionRes;
        }
        #endregion ConApproveRequest

        #region ConDisapproveRequest
        /// <summary>
        /// Mirrors ConApproveRequest with action status 2 and a disapproval push message. It also
        /// requires non-empty Remarks, checked last, so the id and type errors take precedence over
        /// a missing remark.
        /// </summary>
        public RegularizationActionRes ConDisapproveRequest(RegularizationActionReq clientReq, string tokenNo)
        {
            RegularizationActionRes varRegularizationActionRes = new RegularizationActionRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            if (!string.IsNullOrEmpty(clientReq.Remarks))
                            {
                                // Remarks are known to be non-empty here, so UpdateDetails always
                                // sends them rather than DBNull.
                                UpdateDetails(2, clientReq.ReqID, clientReq.UserID, clientReq.Remarks, clientReq.Type, clientReq.ReqNo);

                                #region PushNotification_RMDisapprove

                                SqlParameter[] att_spar ={
                                               new SqlParameter("@RegularisationID",SqlDbType.Int){Value=clientReq.ReqID}
                                           };
                                DataTable att_dt = ConDataAccess.GetDataTable("SELECT UserID FROM [dbo].[AR_Regularisation] WHERE RegularisationID=@RegularisationID", CommandType.Text, att_spar);

                                if (att_dt.Rows.Count > 0)
                                {
                                    string userid = att_dt.Rows[0]["UserID"].ToString();
                                    SqlParameter[] U_spars ={
                                           new SqlParameter("@UserID",userid),
                                       };
                                    DataTable userdt = ConDataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, U_spars);

                                    if (userdt.Rows.Count > 0)
                                    {
                                        if (!string.IsNullOrEmpty(userdt.Rows[0]["UserDeviceID"].ToString()))
                                        {
                                            // Only this text differs from the approve path; the
                                            // lookup, push and logging steps are the same.
                                            string msg = "Your OD request disapprove.";
                                            FCMPushNotification.SendPushNotification(userdt.Rows[0]["UserDeviceID"].ToString(), msg);

                                            SqlParameter[] RegU_spars ={
                                           new SqlParameter("@UserID",userid),
                                           new SqlParameter("@Message",msg),
                                           new SqlParameter("@ModuleID","3"),
                                       };
                                            ConDataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, RegU_spars);
                                        }
                                    }
                                }
                                #endregion

                                varRegularizationActionRes.Message = "Disapproved Successfully.";
                                varRegularizationActionRes.Status = true;
                            }
                            else
                            {
                                varRegularizationActionRes.Message = "Enter Remarks";
                                varRegularizationActionRes.Status = false;
                            }
                        }
                        else
                        {
                            varRegularizationActionRes.Message = "Invalid Type";
                            varRegularizationActionRes.Status = false;
                        }
                    }
                    else
                    {
                        varRegularizationActionRes.Message = "Invalid Request Id";
                        varRegularizationActionRes.Status = false;
                    }
                }
                else
                {
                    varRegularizationActionRes.Message = "Invalid User Id";
                    varRegularizationActionRes.Status = false;
                }
            }
            else
            {
                varRegularizationActionRes.Message = "Invalid Token Number.";
                varRegularizationActionRes.Status = false;
            }
            return varRegularizationActionRes;
        }
        #endregion ConDisapproveRequest

        #region CancelledRequest
        /// <summary>
        /// Cancels a request directly through LeaveModule.Cancel_AttReg and, on success, mails and
        /// notifies the owner. Success is read from the returned text, which must contain
        /// "cancelled" in any letter case. Otherwise that text becomes the error message as it is.
        /// Remarks are passed on without an emptiness check.
        /// </summary>
        public RegularizationActionRes CancelledRequest(RegularizationActionReq clientReq, string tokenNo)
        {
            RegularizationActionRes varRegularizationActionRes = new RegularizationActionRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqID))
                    {
                        // A new LeaveModule instance is created for this one call. ToLower on the
                        // result throws if the returned text is null.
                        string result = new LeaveModule().Cancel_AttReg(clientReq.UserID, clientReq.ReqID, clientReq.Remarks);
                        if (!result.ToLower().Contains("cancelled"))
                        {
                            varRegularizationActionRes.Message = result;
                            varRegularizationActionRes.Status = false;
                            return varRegularizationActionRes;
                        }
                        
                        #region Cancel Mail
                        // CancelSendMail reloads the request after the cancellation, so its table
                        // shows the stored cancel status, date and remarks. It catches its own
                        // errors, so a mail failure does not change the reply.
                        CancelSendMail(clientReq.ReqID, clientReq.UserID);
                        #endregion

                        #region PushNotification_RMCancel

                        SqlParameter[] att_spar ={
                                               new SqlParameter("@RegularisationID",SqlDbType.Int){Value=clientReq.ReqID}
                                           };
                        // Same owner lookup, push and logging pattern as the approve path, with a
                        // cancellation message.
                        DataTable att_dt = ConDataAccess.GetDataTable("SELECT UserID FROM [dbo].[AR_Regularisation] WHERE RegularisationID=@RegularisationID", CommandType.Text, att_spar);

                        if (att_dt.Rows.Count > 0)
                        {
                            string userid = att_dt.Rows[0]["UserID"].ToString();
                            SqlParameter[] U_spars ={
                                           new SqlParameter("@UserID",userid),
                                       };
                            DataTable userdt = ConDataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, U_spars);

                            if (userdt.Rows.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(userdt.Rows[0]["UserDeviceID"].ToString()))
                                {
                                    string msg = "Your OD request cancelled.";
                                    FCMPushNotification.SendPushNotification(userdt.Rows[0]["UserDeviceID"].ToString(), msg);

                                    SqlParameter[] RegU_spars ={
                                           new SqlParameter("@UserID",userid),
                                           new SqlParameter("@Message",msg),
                                           new SqlParameter("@ModuleID","3"),
                                       };
                                    ConDataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, RegU_spars);
                                }
                            }
                        }
                        #endregion

                        varRegularizationActionRes.Message = "Cancelled Successfully.";
                        varRegularizationActionRes.Status = true;
                    }
                    else
                    {
                        varRegularizationActionRes.Message = "Invalid Request ID";
                        varRegularizationActionRes.Status = false;
                    }
                }
                else
                {
                    varRegularizationActionRes.Message = "Invalid User Id";
                    varRegularizationActionRes.Status = false;
                }
            }
            else
            {
                varRegularizationActionRes.Message = "Invalid Token Number.";
                varRegularizationActionRes.Status = false;
            }
            return varRegularizationActionRes;
        }
        #endregion CancelledRequest

        #region SendMail

        /// <summary>
        /// Sends the submission mails for a new request. The body is built once and gets an
        /// approve/disapprove link appended before it goes to an approver. A copy always goes to
        /// the submitter from the admin-portal address. Routing then compares the submitter's
        /// address with their RM's and HOD's to choose a second mail to the submitter, a mail to
        /// the HOD, or a mail to the RM. Every failure is logged with SendMail_ErrorLog against
        /// ReqNo instead of being thrown.
        /// </summary>
        private void SendMail(string ReqID, string ReqNo,string UserID)
        {
            try
            {
                //Body
                MailBodyDetails varMailBodyDetails = new MailBodyDetails();
                Mail_ARegularisation varMailAR = new Mail_ARegularisation();
                // The body is built before any address is resolved, so an error while building it
                // skips every mail and goes straight to the catch.
                string strBody = varMailBodyDetails.GetMailFormat(varMailAR.GetMailBody(ReqID), 0);

                //To - FROM / CC - RM Mail
                #region CC - RM

                string toMail = GeneralFunction.GetEmailID(UserEmailType.To, UserID);

                // Convert.ToInt32 throws on a non-numeric user id; the catch below logs it and no
                // mail is sent.
                int intUserID = Convert.ToInt32(UserID);
                Mail_LeaveApplication varMail = new Mail_LeaveApplication();

                string rmMail = varMail.GetLvRMEmailID(intUserID);
                string hodMail = varMail.GetLvHODEmailID(intUserID);

                #endregion CC - RM

                // An address of "" or "0" counts as missing. In that case nothing is sent and a
                // single error is logged.
                if (toMail != "" && toMail != "0")
                {
                    GeneralFunction.SendMailWithService("Attendance Regularisation Submission Mail From Admin Portal to User - Mobile APP", strBody, GeneralFunction.GetEmailIDForAdminPortal(), toMail, "Attendance Regularisation Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                    // When submitter, RM and HOD share one address, the second mail goes back to
                    // that same address instead of to a separate approver.
                    if (toMail == rmMail && toMail == hodMail)
                    {
                        //Send Mail from Abmin to User  for Approval.
                        GeneralFunction.SendMailWithService("Attendance Regularisation Approval Mail From Admin Portal to User - Mobile APP", strBody, GeneralFunction.GetEmailIDForAdminPortal(), toMail, "Comp Off Requisition Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                    }
                    else if (toMail == rmMail)
                    {
                        // A submitter who is their own RM triggers a further mail only at level
                        // "2", where the HOD acts. At level "1" no approver mail is sent.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.AttendanceModule) == "2")
                        {
                            // The link is GetMailURL followed by "Admin/". The submitter's copy
                            // above was sent before this line, so only the approver's mail
                            // contains it.
                            strBody = strBody + "<table><tr><td><p><a href='" + GeneralFunction.GetMailURL() + "Admin/'><b>Click here to Approve/Disapprove</b></a></p></td></tr></table>";
                            // An empty HOD address skips this mail without logging, unlike the RM
                            // branch below.
                            if (hodMail != "")
                                GeneralFunction.SendMailWithService("Attendance Regularisation Submission Mail From  User To HOD - Mobile APP", strBody, toMail, hodMail, "Comp Off Requisition -(Submitted By " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                        }
                    }
                    else
                    {
                        strBody = strBody + "<table><tr><td><p><a href='" + GeneralFunction.GetMailURL() + "Admin/'><b>Click here to Approve/Disapprove</b></a></p></td></tr></table>";
                        // The RM mail goes out from the submitter's own address. An empty RM
                        // address is logged against ReqNo instead.
                        if (rmMail != "")
                            GeneralFunction.SendMailWithService("Attendance Regularisation Submission Mail From  User to RM - Mobile APP", strBody, toMail, rmMail, "Attendance Regularisation Submission  Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                        else GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Submission Mail From  User to RM - Mobile APP", "RM/User Email id is not set.", ReqNo);
                    }
                }
                else GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Form Submission - Mobile APP", "RM/User Email id is not set.", ReqNo);
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Submission Mail - Mobile APP", ex.Message, ReqNo);
            }
        }

        /// <summary>
        /// Builds and sends the mails that follow an approval action or a cancellation by the
        /// owner. It reloads the request and appends a status table to the GetMailBody text. For
        /// "UserView", it mails the owner and the RM. For "Level1" approval, it mails the owner and
        /// possibly the HOD. For "Level1" disapproval and for "Level2", it mails only the owner.
        /// Any other Type builds the body but sends nothing, and all exceptions are logged against
        /// ReqNo.
        /// </summary>
        private void MailBody(string ReqID, int ActionStatus, string Type, string UserID, string ReqNo)
        {
            try
            {
                string ApprovalText = "";
                // Only 1 reads as approval. Every other value, including the 2 passed for a
                // disapproval, is worded as disapproval.
                if (ActionStatus == 1)
                {
                    ApprovalText = "Approval";
                }
                else
                {
                    ApprovalText = "Disapproval";
                }
                //Body
                MailBodyDetails varMailBodyDetails = new MailBodyDetails();
                Mail_ARegularisation varMailAR = new Mail_ARegularisation();
                StringBuilder varStrBuild = new StringBuilder();

                Mail_LeaveApplication varMail = new Mail_LeaveApplication();

                SqlParameter[] spars ={
                                       new SqlParameter("@ReqID",ReqID),
                                   };
                // If the request is not found, no mail is sent and nothing is logged.
                DataTable dt = ConDataAccess.GetDataTable("AR_Regularisation_Select", CommandType.StoredProcedure, spars);
                if (dt.Rows.Count > 0)
                {
                    DataRow varRow = dt.Rows[0];
                    // The four style strings from GetMailFormatStyle are inserted as raw
                    // attributes into the table markup below.
                    string MailFormatStyle = varMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Style1);
                    string mailFormatStyleHeader = varMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Style2);
                    string mailFormatStyleHeader1 = varMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Style3);
                    string mailFormatStyleBody = varMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Style4);
                    varStrBuild.Append(varMailAR.GetMailBody(ReqID));
                    //Approval Details
                    StringBuilder strBuildTable = new StringBuilder();

                    strBuildTable.Append(@"<table " + MailFormatStyle + ">");
                    strBuildTable.Append(@"<tr " + mailFormatStyleHeader1 + ">");
                    strBuildTable.Append(@"<th COLSPAN=5  " + mailFormatStyleHeader + ">Approval Details</td>");
                    strBuildTable.Append(@"</tr>");

                    // The cancel row appears only for a cancelled request that the first approver
                    // never acted on.
                    if (dt.Rows[0]["isCancel"].ToString() == "True" && dt.Rows[0]["Approver1_Status"].ToString() == "0")
                    {
                        strBuildTable.Append(@"<tr " + mailFormatStyleHeader1 + ">");
                        strBuildTable.Append(@"<td " + mailFormatStyleBody + "><b>Cancel Status</b></td><td " + mailFormatStyleBody + ">" + varRow["CancelStatus"].ToString() + @"</td>");
                        strBuildTable.Append(@"<td " + mailFormatStyleBody + "><b>Date</b></td><td " + mailFormatStyleBody + ">" + varRow["CancelDate"].ToString() + @"</td>");
                        strBuildTable.Append(@"</tr>");
                    }
                    //RM
                    if (dt.Rows[0]["Approver1_Status"].ToString() != "0")
                    {
                        // Reached once Approver1_Status is not "0". The RM status and date share
                        // one row, and the remarks get a row of their own spanning three cells.
                        strBuildTable.Append(@"<tr " + mailFormatStyleHeader1 + ">");
                        strBuildTable.Append(@"<td " + mailFormatStyleBody + "><b>RM Status</b> </td><td " + mailFormatStyleBody + ">" + varRow["RMStatus"].ToString() + @"</td>");
                        strBuildTable.Append(@"<td " + mailFormatStyleBody + "><b>Date</b></td><td " + mailFormatStyleBody + ">" + varRow["Approver1_Date"].ToString() + @"</td>");
                        strBuildTable.Append(@"</tr>");
                        strBuildTable.Append(@"<tr>");
                        strBuildTable.Append(@"<td " + mailFormatStyleBody + "><b>Remarks</b></td><td colspan='3' " + mailFormatStyleBody + ">" + varRow["Approver1_Remarks"].ToString() + @"</td>");
                        strBuildTable.Append(@"</tr>");
                    }

                    //HOD
                    if (dt.Rows[0]["Approver2_Status"].ToString() != "0")
                    {
                        // Reached once Approver2_Status is not "0", laid out the same way as the
                        // RM rows.
                        strBuildTable.Append(@"<tr " + mailFormatStyleHeader1 + ">");
                        strBuildTable.Append(@"<td " + mailFormatStyleBody + "><b>HOD Status</b></td><td " + mailFormatStyleBody + ">" + varRow["HODStatus"].ToString() + @"</td>");
                        strBuildTable.Append(@"<td " + mailFormatStyleBody + "><b>Date </b></td><td " + mailFormatStyleBody + ">" + varRow["Approver2_Date"].ToString() + @"</td>");
                        strBuildTable.Append(@"</tr>");
                        strBuildTable.Append(@"<tr>");
                        strBuildTable.Append(@"<td " + mailFormatStyleBody + "><b>Remarks</b></td><td colspan='3' " + mailFormatStyleBody + ">" + varRow["Approver2_Remarks"].ToString() + @"</td>");
                        strBuildTable.Append(@"</tr>");
                    }
                    
                    strBuildTable.Append(@"</table>");
                    varStrBuild.Append(strBuildTable);
                    // The whole text is wrapped by GetMailFormat only once, after the status table
                    // has been appended.
                    string strBody = varMailBodyDetails.GetMailFormat(varStrBuild.ToString(), 0);

                    #region To - FROM / CC - RM

                    // fromMail is the owner's address and curntMail the acting user's. Approver
                    // mails below are sent from curntMail to fromMail.
                    string fromMail = GeneralFunction.GetEmailID(UserEmailType.To, varRow["UserID"].ToString());

                    // Convert.ToInt32 on the row's UserID throws for DBNull or non-numeric values.
                    // The catch logs that and no mail goes out.
                    int intUserID = Convert.ToInt32(varRow["UserID"]);

                    string rmMail = varMail.GetLvRMEmailID(intUserID);
                    string hodMail = varMail.GetLvHODEmailID(intUserID);

                    string curntMail = GeneralFunction.GetEmailID(UserEmailType.To, UserID);
                    #endregion To - FROM / CC - RM

                    // For "UserView", the owner gets a notice from the admin-portal address and
                    // the RM a copy sent from the acting user's address. Each missing address is
                    // logged separately.
                    if (Type == "UserView")
                    {
                        if (fromMail != "")
                        {
                            GeneralFunction.SendMailWithService(" Cancellation Mail From Admin Portal To User - Mobile APP", strBody, GeneralFunction.GetEmailIDForAdminPortal(), fromMail, "Attendance Regularisation Cancelled-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Cancellation Mail To User - Mobile APP", "User Mail is Not Set", varRow["ReqNo"].ToString());
                        }
                        // Both the RM address and the acting user's address are needed here,
                        // because the latter is the sender.
                        if (rmMail != "" && curntMail != "")
                        {
                            GeneralFunction.SendMailWithService("Attendance Regularisation Cancellation Mail From Users To RM - Mobile APP", strBody, curntMail, rmMail, "Attendance Regularisation Cancelled-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Cancellation Mail From User To RM - Mobile APP", "User Mail is Not Set", varRow["ReqNo"].ToString());
                        }
                    }

                    #region Sending Mail For  - RM

                    //RM
                    if (Type == "Level1" && ActionStatus == 1)
                    {
                        // A level-1 approval first informs the owner, sent from the acting user's
                        // address.
                        if (fromMail != "" && curntMail != "")
                        {
                            GeneralFunction.SendMailWithService("Attendance Regularisation " + ApprovalText + " Mail From RM To User - Mobile APP", strBody, curntMail, fromMail, "Attendance Regularisation  " + ApprovalText + "-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation  " + ApprovalText + " Mail From RM To User - Mobile APP", "User Mail is Not Set", varRow["ReqNo"].ToString());
                        }

                        // The HOD is mailed only when IsRMHODSame reports that the owner's RM and
                        // HOD differ and the stored request has approval level "2". Otherwise no
                        // further mail follows the RM's approval.
                        if (!GeneralFunction.IsRMHODSame(varRow["UserID"].ToString()))
                        {
                            if (varRow["ApprovalLevel"].ToString() == "2")
                            {
                                if (hodMail != "" && curntMail != "")
                                {
                                    GeneralFunction.SendMailWithService("Attendance Regularisation  " + ApprovalText + " Mail From RM To HOD - Mobile APP", strBody, curntMail, hodMail, "Attendance Regularisations  " + ApprovalText + "-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                                }
                                else
                                {
                                    GeneralFunction.SendMail_ErrorLog("Attendance Regularisation  " + ApprovalText + " Mail From TO To HOD - Mobile APP", "HOD Mail is Not Set", varRow["ReqNo"].ToString());
                                }
                            }
                        }
                    }
                    else if (Type == "Level1" && ActionStatus == 2)
                    {
                        // A level-1 disapproval mails only the owner; the HOD is not mailed.
                        if (fromMail != "" && curntMail != "")
                        {
                            GeneralFunction.SendMailWithService("Attendance Regularisation  " + ApprovalText + " Mail From RM To User - Mobile APP", strBody, curntMail, fromMail, "Attendance Regularisation  " + ApprovalText + "-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation  " + ApprovalText + " Mail From RM To User - Mobile APP", "User Mail is Not Set", varRow["ReqNo"].ToString());
                        }
                    }
                    #endregion Sending Mail For LEVEL 1

                    if (Type == "Level2")
                    {
                        // Any level-2 action is reported to the owner only, worded by
                        // ApprovalText.
                        if (fromMail != "" && curntMail != "")
                        {
                            GeneralFunction.SendMailWithService("Attendance Regularisation  " + ApprovalText + " Mail From HOD To User - Mobile APP", strBody, curntMail, fromMail, "Attendance Regularisation  " + ApprovalText + "-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Attendance Regularisation  " + ApprovalText + " Mail From HOD To User - Mobile APP", "User Mail is Not Set", varRow["ReqNo"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Approval Mail - Mobile APP", ex.Message, ReqNo);
            }
        }

        /// <summary>
        /// Mails the cancellation of a request to its owner and to the owner's RM, both sent from
        /// the acting user's address. The body is the request text plus a table of the stored
        /// cancel status, date and remarks. It must therefore be called after the cancellation has
        /// been written. A request that cannot be found sends nothing, and exceptions are logged
        /// against ReqID.
        /// </summary>
        private void CancelSendMail(string ReqID, string UserID)
        {
            try
            {
                //Body
                MailBodyDetails varMailBodyDetails = new MailBodyDetails();
                Mail_ARegularisation varMailAR = new Mail_ARegularisation();
                StringBuilder varStrBuild = new StringBuilder();

                #region Mail Body

                Mail_LeaveApplication varMail = new Mail_LeaveApplication();

                SqlParameter[] spars ={
                                       new SqlParameter("@ReqID",ReqID),
                                   };
                // Same reload as ConViewRequestDetails; only the first row is used.
                DataTable dt = ConDataAccess.GetDataTable("[dbo].[AR_Regularisation_Select]", CommandType.StoredProcedure, spars);
                if (dt.Rows.Count > 0)
                {
                    DataRow varRow = dt.Rows[0];
                    string MailFormatStyle = varMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Style1);
                    string mailFormatStyleHeader = varMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Style2);
                    string mailFormatStyleHeader1 = varMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Style3);
                    string mailFormatStyleBody = varMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Style4);
                    // The request's standard mail text comes first, followed by the cancellation
                    // table.
                    varStrBuild.Append(varMailAR.GetMailBody(ReqID));

                    //Cancel Details
                    StringBuilder strBuildTable = new StringBuilder();
                    strBuildTable.Append(@"<table " + MailFormatStyle + ">");
                    strBuildTable.Append(@"<tr " + mailFormatStyleHeader1 + ">");
                    strBuildTable.Append(@"<th COLSPAN=5 " + mailFormatStyleHeader + ">Cancellation Details</td>");
                    strBuildTable.Append(@"</tr>");
                    strBuildTable.Append(@"<tr " + mailFormatStyleHeader1 + ">");
                    strBuildTable.Append(@"<td " + mailFormatStyleBody + "><b>Reg. Status</b> </td><td " + mailFormatStyleBody + ">" + varRow["CancelStatus"].ToString() + @"</td>");
                    strBuildTable.Append(@"<td " + mailFormatStyleBody + "><b>Cancelled Date</b></td><td " + mailFormatStyleBody + ">" + varRow["CancelDate"].ToString() + @"</td>");
                    strBuildTable.Append(@"</tr>");
                    strBuildTable.Append(@"<tr>");
                    strBuildTable.Append(@"<td " + mailFormatStyleBody + " ><b>Remarks</b> </td><td " + mailFormatStyleBody + " colspan='3'>" + varRow["CancelRmrk"].ToString() + @"</td>");
                    strBuildTable.Append(@"</tr>");
                    strBuildTable.Append(@"</table>");

                    varStrBuild.Append(strBuildTable);
                    string strBody = varMailBodyDetails.GetMailFormat(varStrBuild.ToString(), 0);
                    #endregion Mail Body

                    #region To - FROM / CC - RM

                    string fromMail = GeneralFunction.GetEmailID(UserEmailType.To, varRow["UserID"].ToString());

                    int intUserID = Convert.ToInt32(varRow["UserID"]);

                    string rmMail = varMail.GetLvRMEmailID(intUserID);
                    string hodMail = varMail.GetLvHODEmailID(intUserID);

                    string toEmail = GeneralFunction.GetEmailID(UserEmailType.To, UserID);
                    #endregion To - FROM / CC - RM

                    // The owner's copy needs both the owner's address and the acting user's, since
                    // the latter is the sender. When owners cancel their own request, these two
                    // are the same address.
                    if (fromMail != "" && toEmail != "")
                    {
                        GeneralFunction.SendMailWithService("Attendance Regularisation Cancellation Mail From User To User - Mobile APP", strBody, toEmail, fromMail, "Attendance Regularisation Cancellation-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                    }
                    else
                    {
                        GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Cancellation Mail From User To User - Mobile APP", "User Mail is Not Set", varRow["ReqNo"].ToString());
                    }
                    // The RM copy likewise needs the acting user's address as sender; without
                    // either address the gap is logged against the request number.
                    if (rmMail != "" && toEmail != "")
                    {
                        GeneralFunction.SendMailWithService("Attendance Regularisation Cancellation Mail From User To RM - Mobile APP", strBody, toEmail, rmMail, "Attendance Regularisation Cancellation-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")", "", "");
                    }
                    else
                    {
                        GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Cancellation Mail From User To RM - Mobile APP", "HOD Mail is Not Set", varRow["ReqNo"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Attendance Regularisation Approval Mail - Mobile APP", ex.Message, ReqID);
            }
        }
        #endregion SendMail

        #region ConCancellationReqList
        /// <summary>
        /// Get Cancellation Request List
        /// </summary>
        /// <param name="Req">DateType,FromDate,ToDate,UserId,ReqNo</param>
        /// <returns>0:total,1:EmpCode, 2:EmpName, 3:ReqNo, 4:ReqType, 5:ReqDate, 6:FromDate, 7:ToDate, 8:ApprovalStatus</returns>
        public ARRegCancelRes CancellationReqList(ARRegCancelReq Req, string tokenNo)
        {
            // Lists requests with Type "CancelReq" and @RegID "0", using the same date, user and
            // request-number filters as the other lists. Each item's ApprovalStatus is filled from
            // the RMStatus column. Employee code and name are not set in this list.
            ARRegCancelRes varResMobAppList = new ARRegCancelRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string reqNo = Req.ReqNo;
                    // An empty request number becomes the wildcard "%", as in the other lists.
                    if (reqNo == "") reqNo = "%";

                    string fromDate = Req.FromDate.Replace("\\/", "/");
                    string toDate = Req.ToDate.Replace("\\/", "/");
                    SqlParameter[] spars ={
                                       new SqlParameter("@DateType",Req.DateType),
                                       new SqlParameter("@FromDate",CommonFunction.DateConvert(fromDate)),
                                       new SqlParameter("@ToDate",CommonFunction.DateConvert(toDate)),
                                       new SqlParameter("@UserID",Req.UserID),
                                       new SqlParameter("@ReqNo",reqNo),
                                       new SqlParameter("@Type","CancelReq"),
                                       new SqlParameter("@RegID","0"),
                                   };
                    // This call and CancellationPendingList are the only ones here that pass
                    // @RegID to AR_RegularisationDetails_Select.
                    DataTable dt = ConDataAccess.GetDataTable("[dbo].[AR_RegularisationDetails_Select]", CommandType.StoredProcedure, spars);
                    if (dt.Rows.Count > 0)
                    {
                        List<ARRegCancelList> varARRegCancelList = new List<ARRegCancelList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // ReqType is filled from RegularisationType and ApprovalStatus from
                            // RMStatus.
                            varARRegCancelList.Add(new ARRegCancelList()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["RegularisationID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                ReqType = dt.Rows[i]["RegularisationType"].ToString(),
                                ReqDate = Convert.ToString(dt.Rows[i]["ReqDate"]),
                                FromDate = dt.Rows[i]["FromDate"].ToString(),
                                ToDate = dt.Rows[i]["ToDate"].ToString(),
                                ApprovalStatus = dt.Rows[i]["RMStatus"].ToString(),
                            });
                        }
                        varResMobAppList.TotalNoOfRecord = dt.Rows.Count.ToString();
                        varResMobAppList.objARRegCancelList = varARRegCancelList;
                        varResMobAppList.Status = true;
                        varResMobAppList.Message = "Success";
                    }
                    else
                    {
                        varResMobAppList.TotalNoOfRecord = "0";
                        varResMobAppList.Message = "No Request to Display.";
                        varResMobAppList.Status = false;
                    }
                }
                else
                {
                    varResMobAppList.Message = "Invalid User Id";
                    varResMobAppList.Status = false;
                }
            }
            else
            {
                varResMobAppList.Message = "Invalid Token Number.";
                varResMobAppList.Status = false;
            }
            return varResMobAppList;
        }

        #endregion

        #region ConCancelRequest
        /// <summary>
        /// Cancel Request
        /// </summary>
        /// <param name="Req">ReqID,Remarks,UserId</param>
        /// <returns>0:Message, 1:Status</returns>
        public AttendanceRegularizationRes CancelRequest(ARRegCancelledReq Req, string tokenNo)
        {
            // Raises a cancellation request through CreateCancelReq and, on success, mails it with
            // CancelSendMail. Success means the procedure's output contains "successfully" in any
            // letter case. Otherwise the caller gets a fixed "UnSuccess", and the procedure's own
            // text is dropped. ReqID and Remarks are not checked here and reach the procedure as
            // received.
            AttendanceRegularizationRes varResObject = new AttendanceRegularizationRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string result = CreateCancelReq(Req.ReqID, Req.Remarks, Req.UserID);
                    if (result.ToLower().Contains("successfully"))
                    {
                        //send Mail
                        CancelSendMail(Req.ReqID, Req.UserID);

                        // CancelSendMail has already run with its own error handling, so a mail
                        // failure still leaves this success reply.
                        varResObject.Message = "Successfully Cancelled.";
                        varResObject.Status = true;
                    }
                    else
                    {
                        varResObject.Message = "UnSuccess";
                        varResObject.Status = false;
                    }
                }
                else
                {
                    varResObject.Message = "Invalid User Id";
                    varResObject.Status = false;
                }
            }
            else
            {
                varResObject.Message = "Invalid Token Number.";
                varResObject.Status = false;
            }
            return varResObject;
        }

        #endregion

        #region ConCancellationPendingList

        /// <summary>
        /// Get Cancellation Request List
        /// </summary>
        /// <param name="Req">DateType,FromDate,ToDate,UserId,ReqNo</param>
        /// <returns>0:total,1:EmpCode, 2:EmpName, 3:ReqNo, 4:ReqType, 5:ReqDate, 6:FromDate, 7:ToDate, 8:ApprovalStatus</returns>
        public ARRegCancelRes CancellationPendingList(ARRegCancelReq Req, string tokenNo)
        {
            // Lists cancellation requests awaiting action with Type "CancelPen" and @RegID "5".
            // Unlike CancellationReqList, items carry employee code and name and the date the user
            // asked for cancellation. ApprovalStatus is filled from the user's cancellation
            // remarks column.
            ARRegCancelRes varResMobAppList = new ARRegCancelRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string reqNo = Req.ReqNo;
                    if (reqNo == "") reqNo = "%";

                    string fromDate = Req.FromDate.Replace("\\/", "/");
                    string toDate = Req.ToDate.Replace("\\/", "/");
                    SqlParameter[] spars ={
                                       new SqlParameter("@DateType",Req.DateType),
                                       new SqlParameter("@FromDate",CommonFunction.DateConvert(fromDate)),
                                       new SqlParameter("@ToDate",CommonFunction.DateConvert(toDate)),
                                       new SqlParameter("@UserID",Req.UserID),
                                       new SqlParameter("@ReqNo",reqNo),
                                       new SqlParameter("@Type","CancelPen"),
                                       new SqlParameter("@RegID","5"),
                                   };
                    DataTable dt = ConDataAccess.GetDataTable("[dbo].[AR_RegularisationDetails_Select]", CommandType.StoredProcedure, spars);
                    if (dt.Rows.Count > 0)
                    {
                        List<ARRegCancelList> varARRegCancelList = new List<ARRegCancelList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // ReqDate stays unset in these items; UserReqDate carries
                            // UsrCancelReqDate instead.
                            varARRegCancelList.Add(new ARRegCancelList()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["RegularisationID"]),
                                EmpCode = Convert.ToString(dt.Rows[i]["EMP_CODE"]),
                                EmpName = Convert.ToString(dt.Rows[i]["EmpName"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                UserReqDate = Convert.ToString(dt.Rows[i]["UsrCancelReqDate"]),
                                ReqType = dt.Rows[i]["RegularisationType"].ToString(),
                                FromDate = dt.Rows[i]["FromDate"].ToString(),
                                ToDate = dt.Rows[i]["ToDate"].ToString(),
                                ApprovalStatus = dt.Rows[i]["UsrCancelReqRmrks"].ToString(),
                            });
                        }
                        varResMobAppList.TotalNoOfRecord = dt.Rows.Count.ToString();
                        varResMobAppList.objARRegCancelList = varARRegCancelList;
                        varResMobAppList.Status = true;
                        varResMobAppList.Message = "Success";
                    }
                    else
                    {
                        varResMobAppList.TotalNoOfRecord = "0";
                        varResMobAppList.Message = "No Request to Display.";
                        varResMobAppList.Status = false;
                    }
                }
                else
                {
                    varResMobAppList.Message = "Invalid User Id";
                    varResMobAppList.Status = false;
                }
            }
            else
            {
                varResMobAppList.Message = "Invalid Token Number.";
                varResMobAppList.Status = false;
            }
            return varResMobAppList;
        }
        #endregion

        #region ConCancellationApprove
        /// <summary>
        /// Cancel Request
        /// </summary>
        /// <param name="Req">ReqID,Remarks,UserId</param>
        /// <returns>0:Message, 1:Status</returns>
        public AttendanceRegularizationRes CancellationApprove(ARRegCancelledReq Req, string tokenNo)
        {
            // Approves a pending cancellation by calling this class's Cancel_AttReg and checks its
            // output for "cancelled" in any letter case. Unlike CancelledRequest, it sends no mail
            // and no push notification. On failure it returns "Not Approve" rather than the
            // procedure's message.
            AttendanceRegularizationRes varResObject = new AttendanceRegularizationRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string result = Cancel_AttReg(Req.UserID, Req.ReqID, Req.Remarks);
                    if (result.ToLower().Contains("cancelled"))
                    {
                        varResObject.Message = "Success";
                        varResObject.Status = true;
                    }
                    else
                    {
                        varResObject.Message = "Not Approve";
                        varResObject.Status = false;
                    }
                }
                else
                {
                    varResObject.Message = "Invalid User Id";
                    varResObject.Status = false;
                }
            }
            else
            {
                varResObject.Message = "Invalid Token Number.";
                varResObject.Status = false;
            }
            return varResObject;
        }
        #endregion

        #region ConCancellationDisapprove
        /// <summary>
        /// Cancel Request
        /// </summary>
        /// <param name="Req">ReqID,Remarks,UserId</param>
        /// <returns>0:Message, 1:Status</returns>
        public AttendanceRegularizationRes CancellationDisapprove(ARRegCancelledReq Req, string tokenNo)
        {
            // Rejects a pending cancellation through DisapproveCancelReq. Success is output
            // containing "successfully" in any letter case. No mail or notification follows, and a
            // failure is reported only as "Not Disapprove".
            AttendanceRegularizationRes varResObject = new AttendanceRegularizationRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string result = DisapproveCancelReq(Req.UserID, Req.ReqID, Req.Remarks);
                    if (result.ToLower().Contains("successfully"))
                    {
                        varResObject.Message = "Disapprove Successfully";
                        varResObject.Status = true;
                    }
                    else
                    {
                        varResObject.Message = "Not Disapprove";
                        varResObject.Status = false;
                    }
                }
                else
                {
                    varResObject.Message = "Invalid User Id";
                    varResObject.Status = false;
                }
            }
            else
            {
                varResObject.Message = "Invalid Token Number.";
                varResObject.Status = false;
            }
            return varResObject;
        }
        #endregion

        #region CancelRequest
        public string Cancel_AttReg(string cancelBy, string attRegID, string remarks)
        {
            SqlParameter[] spars = {
                                        new SqlParameter("@CancelBy", cancelBy),
                                        new SqlParameter("@AttRegID", attRegID),
                                        new SqlParameter("@Remarks", remarks),
                                        new SqlParameter("@OutMessage",SqlDbType.VarChar,300) 
                                    };
            // Index 3 is @OutMessage, declared VarChar(300); the message returned is limited to
            // that size.
            spars[3].Direction = ParameterDirection.Output;
            ConDataAccess.GetDataTable("[dbo].[AttReg_UserDetails_EditCancelStatus]", CommandType.StoredProcedure, spars);
            return spars[3].Value.ToString();
        }

        private string DisapproveCancelReq(string logUserID, string attRegID, string CanRemarks)
        {
            SqlParameter[] spars ={
                                       new SqlParameter("@RegID",attRegID),
                                       new SqlParameter("@Remarks",CanRemarks),
                                       new SqlParameter("@CancelBy",logUserID),
                                       new SqlParameter("@OutMessage",SqlDbType.VarChar, 200)
                                    };
            spars[3].Direction = ParameterDirection.Output;
            ConDataAccess.ExecuteDMLQuery("[dbo].[AR_Regularisation_DisapproveCancelReq]", CommandType.StoredProcedure, spars);
            return spars[3].Value.ToString();
        }

        /// <summary>
        /// Same pattern against AR_Regularisation_EditCancelReq. Its arguments are request id,
        /// remarks and user id, a different order from DisapproveCancelReq.
        /// </summary>
        private string CreateCancelReq(string RegID, string CanRemarks, string UserID)
        {
            SqlParameter[] spars ={
                                       new SqlParameter("@RegID",RegID),
                                       new SqlParameter("@Remarks",CanRemarks),
                                       new SqlParameter("@CancelBy",UserID),
                                       new SqlParameter("@OutMessage",SqlDbType.VarChar, 200)
                                    };
            spars[3].Direction = ParameterDirection.Output;
            ConDataAccess.ExecuteDMLQuery("[dbo].[AR_Regularisation_EditCancelReq]", CommandType.StoredProcedure, spars);
            return spars[3].Value.ToString();
        }
        #endregion

        #region ConHourCalculation
        /// <summary>
        /// Get Calculation of hours
        /// </summary>
        /// <param name="Req">FromDate,ToDate,FromDate,ToDate,TypeId,UserID</param>
        /// <returns>0:Hour,1:Message, 2:Status</returns>
        public ARRegCalHourRes HourCalculation(ARRegCalHourReq Req, string tokenNo)
        {
            // Asks AR_Regularisation_CalOnTourHours how many hours a type "5" request covers; any
            // other TypeID is refused. Dates arrive day first and are swapped by GetValidDate
            // before the time is appended. For example, "dd/MM/yyyy" with hour 9 and minute 30
            // becomes "MM/dd/yyyy 9:30". The output text is returned as Hour unless it is "-1" or
            // "0", each of which maps to its own error message.
            ARRegCalHourRes varResHour = new ARRegCalHourRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (Req.TypeID == "5")
                    {
                        // GetValidDate returns "" for a date with fewer than three "/" parts. The
                        // procedure then receives only " hour:minute".
                        string FromDateTime = GetValidDate(Req.FromDate) + " " + Req.FromTimeHour + ":" + Req.FromTimeMin;
                        string ToDateTime = GetValidDate(Req.ToDate) + " " + Req.ToTimeHour + ":" + Req.ToTimeMin;

                        SqlParameter[] specialspars ={
                                                      new SqlParameter("@UserID",Req.UserID),
                                                      new SqlParameter("@FrDate",FromDateTime),
                                                      new SqlParameter("@ToDate",ToDateTime),
                                                      new SqlParameter("@IsOnbehalf", "0"),
                                                      new SqlParameter("@TourHrs",SqlDbType.VarChar,20)
                                                  };
                        // @TourHrs is the VarChar(20) output at index 4, and its text is read
                        // after the call.
                        specialspars[4].Direction = ParameterDirection.Output;
                        ConDataAccess.ExecuteDMLQuery("[dbo].[AR_Regularisation_CalOnTourHours]", CommandType.StoredProcedure, specialspars);
                        string OutHour = specialspars[4].Value.ToString();
                        // Any other text, including an empty value from DBNull, counts as a valid
                        // hour and is returned with Status true.
                        if (OutHour != "-1" && OutHour != "0")
                        {
                            varResHour.Hour = OutHour;
                            varResHour.Status = true;
                            varResHour.Message = "Success";
                        }
                        else
                        {
                            // "-1" is reported as an out-duty request dated before yesterday; "0"
                            // as a missing roster or an invalid date and time.
                            if (OutHour == "-1")
                            {
                                varResHour.Message = "Out -Duty cannot be apply before yesterday.";
                                varResHour.Status = false;
                                return varResHour;
                            }
                            else
                            {
                                varResHour.Message = "Roster is not set OR Invalid date & time.";
                                varResHour.Status = false;
                                return varResHour;
                            }
                        }
                    }
                    else
                    {
                        varResHour.Message = "Invalid Type ID";
                        varResHour.Status = false;
                    }
                }
                else
                {
                    varResHour.Message = "Invalid User Id";
                    varResHour.Status = false;
                }
            }
            else
            {
                varResHour.Message = "Invalid Token Number.";
                varResHour.Status = false;
            }
            return varResHour;
        }
        /// <summary>
        /// Swaps the first two "/"-separated parts of a date and keeps the third. Example: "a/b/c"
        /// becomes "b/a/c", so a day-first "dd/MM/yyyy" string becomes "MM/dd/yyyy". Parts after
        /// the third are dropped, and fewer than three parts give "". A null Date throws on Split.
        /// </summary>
        public string GetValidDate(string Date)
        {
            string strOut = "";
            string[] sa = Date.Split('/');
            if (sa.Length > 2) strOut = sa[1] + "/" + sa[0] + "/" + sa[2];
            return strOut;
        }
        #endregion
    }
}
