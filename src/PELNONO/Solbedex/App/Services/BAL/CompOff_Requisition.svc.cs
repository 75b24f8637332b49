/*
 * Handles comp-off requests for a mobile client: checking a date against policy, submitting,
 * listing, viewing, approving, disapproving and cancelling. Every public method first compares the
 * token in the request with the token passed in, then checks required fields, and reports the
 * outcome through a Status flag and a Message instead of throwing, though some paths can still
 * throw. Data moves through stored procedures called via DataAccess. Submission runs
 * CheckValidations before inserting, and the three action methods share UpdateDetails, which
 * writes the new status and then calls MailBody. After each database change the requester or
 * reporting manager is told by email and, when a device ID is stored, by a push notification that
 * is also saved to the database.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.ServiceModel;
using System.Text;
using System.Net.Mail;
using System.ServiceModel.Web;
using PELNONO.Solbedex.BaseLibrary;
using PELNONO.BaseLibrary;

namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Holds no fields, so each call builds its own parameters and response objects and nothing is
    /// kept between calls.
    /// </summary>
    public class CompOff_Requisition
    {
        /// <summary>
        /// Asks CompOff_Policies_Select whether the user may claim comp-off on the given date and,
        /// when allowed, returns that date's in time, out time and day status. Checks run in the
        /// order token, user ID, date, and the first failure sets the message. Only the database
        /// branches return early; the validation failures fall through to the final return.
        /// </summary>
        public CompOffBasicRes CheckValidation(CompOffBasicReq Req, string tokenNo)
        {
            CompOffBasicRes objCompOffResCheckValidation = new CompOffBasicRes();
            // Plain string equality: any difference in case or whitespace fails the check, and two
            // null tokens compare equal.
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.Date))
                    {
                        // Starts as DBNull so the parameter would carry SQL NULL if no date were
                        // converted; the check above already guarantees a non-empty date at this
                        // point.
                        object _CompOffDate = DBNull.Value;
                        // Client dates may arrive with JSON-escaped slashes. Replace turns each
                        // two-character backslash-slash sequence into a plain slash, so
                        // dd\/MM\/yyyy becomes dd/MM/yyyy before the value reaches DateConvert.
                        if (Req.Date != string.Empty)
                            _CompOffDate = PELNONO.BaseLibrary.CommonFunction.DateConvert(Req.Date.Replace("\\/", "/"));

                        SqlParameter[] _parm = new SqlParameter[3];
                        _parm[0] = new SqlParameter("@UserID", Req.UserID);
                        _parm[1] = new SqlParameter("@CompOffDate", _CompOffDate);
                        // @Flag is an output parameter of up to 100 characters through which the
                        // procedure gives its reason for refusing the date. It must be marked
                        // Output, or no value would come back after execution.
                        _parm[2] = new SqlParameter("@Flag", SqlDbType.VarChar, 100);
                        _parm[2].Direction = ParameterDirection.Output;
                        // GetDataTable fills the table and, once the procedure has run, leaves the
                        // output value in _parm[2] for the next step to read.
                        DataTable dtPolicy = DataAccess.GetDataTable("[dbo].[CompOff_Policies_Select]", CommandType.StoredProcedure, _parm);
                        // A SQL NULL output comes back as DBNull, and DBNull's ToString is an
                        // empty string, so NULL and empty both count as passing.
                        string Flag = _parm[2].Value.ToString();
                        if (Flag == string.Empty)
                        {
                            // Assumes the procedure returns at least one row whenever the flag is
                            // empty. With no rows this indexer throws, and nothing in this method
                            // catches it.
                            DataRow row = dtPolicy.Rows[0];
                            // In a custom format string the slash stands for the current culture's
                            // date separator, so the output follows the server culture. HH is the
                            // 24-hour clock, so a value at half past two in the afternoon prints
                            // its time as 14:30.
                            objCompOffResCheckValidation.InTime = String.Format("{0:dd/MM/yyyy HH:mm}", row["InTime"]);
                            objCompOffResCheckValidation.OutTime = String.Format("{0:dd/MM/yyyy HH:mm}", row["OutTime"]);
                            objCompOffResCheckValidation.DayStatus = row["DayStatus"].ToString();
                            objCompOffResCheckValidation.IsHalfDaySelected = false;
                            objCompOffResCheckValidation.Message = "Success";
                            objCompOffResCheckValidation.Status = true;
                            return objCompOffResCheckValidation;
                        }
                        else if (_CompOffDate == DBNull.Value)
                        {
                            // Both refusal branches return the flag text as the message with
                            // Status false, whether or not a date was converted.
                            objCompOffResCheckValidation.Message = Flag;
                            objCompOffResCheckValidation.Status = false;
                            return objCompOffResCheckValidation;
                        }
                        else
                        {
                            objCompOffResCheckValidation.Message = Flag;
                            objCompOffResCheckValidation.Status = false;
                            return objCompOffResCheckValidation;
                        }
                    }
                    else
                    {
                        // Reached when Date is null or empty; no database call is made.
                        objCompOffResCheckValidation.Message = "Invalid Comp Off Date.";
                        objCompOffResCheckValidation.Status = false;
                    }
                }
                else
                {
                    objCompOffResCheckValidation.Message = "Invalid User ID.";
                    objCompOffResCheckValidation.Status = false;
                }
            }
            else
            {
                objCompOffResCheckValidation.Message = "Invalid Token No.";
                objCompOffResCheckValidation.Status = false;
            }
            // Only the validation failures above arrive here; every database outcome has already
            // returned.
            return objCompOffResCheckValidation;
        }

        public string CheckValidations(string UserID, string Date)
        {
            string result = "";
            SqlParameter[] _parm = new SqlParameter[3];
            _parm[0] = new SqlParameter("@UserID", UserID);
            // The date string is passed unchanged; an empty string is sent as an empty string, not
            // as NULL.
            _parm[1] = new SqlParameter("@CompOffDate", Date);
            _parm[2] = new SqlParameter("@Flag", SqlDbType.VarChar, 100);
            _parm[2].Direction = ParameterDirection.Output;
            // The result table is not used; the call is made only for the output flag.
            DataTable dtPolicy = DataAccess.GetDataTable("[dbo].[CompOff_Policies_Select]", CommandType.StoredProcedure, _parm);
            string Flag = _parm[2].Value.ToString();
            // The three branches reduce to returning Flag as it came back: empty when the check
            // passes, the refusal text otherwise.
            if (Flag == string.Empty)
            {
                result = "";
            }
            else if (Date == "")
            {
                result = Flag;
            }
            else
            {
                result = Flag;
            }
            return result;
        }

        /// <summary>
        /// Creates a comp-off request. It validates token, user and purpose, runs the policy check,
        /// inserts through CompOff_Insert, then emails and push-notifies the reporting manager. The
        /// whole body sits in one try block, so any exception, including a null Req.Date reaching
        /// Replace, becomes the response message with Status false. Mail and notification need the
        /// ID and request number produced by the insert, so they can only run after it.
        /// </summary>
        public CompoffSubmitRes SubmitRequest(CompOffSubmitReq Req, string tokenNo)
        {
            CompoffSubmitRes objclsSubmitRes = new CompoffSubmitRes();
            try
            {
                if (Req.TokenNo == tokenNo)
                {
                    if (!string.IsNullOrEmpty(Req.UserID))
                    {
                        // Date itself is not checked here. An empty or malformed date goes on to
                        // DateConvert and the policy procedure, and a null one throws at Replace
                        // and lands in the catch.
                        if (!string.IsNullOrEmpty(Req.Purpose))
                        {
                            // The converted date is passed so CheckValidations can hand it
                            // straight to CompOff_Policies_Select. Trim makes a whitespace-only
                            // flag count as passing.
                            string validation = CheckValidations(Req.UserID, PELNONO.BaseLibrary.CommonFunction.DateConvert(Req.Date.Replace("\\/", "/")));
                            if (validation.Trim() == "")
                            {
                                // Eight parameters: five inputs, two outputs for the new request
                                // number and ID, and @OnBehalfID fixed to the string "0".
                                SqlParameter[] _Parm = new SqlParameter[8];
                                _Parm[0] = new SqlParameter("@UserID", Req.UserID);
                                _Parm[1] = new SqlParameter("@CompOffDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(Req.Date.Replace("\\/", "/")));
                                // The request's DayStatus is stored as the half-day indicator.
                                _Parm[2] = new SqlParameter("@Is_HalfDay", Req.DayStatus);
                                _Parm[3] = new SqlParameter("@Purpose", Req.Purpose);
                                // The approval level comes from GeneralFunction.GetApprovalLevel
                                // for the comp-off module at submission time and is stored with
                                // the request. MailBody later reads it back from the row's
                                // ApprovalLevel column.
                                _Parm[4] = new SqlParameter("@ApprovalLevel", GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.CompOff));
                                // @ReqNo holds up to 50 characters; the procedure fills it with
                                // the generated request number.
                                _Parm[5] = new SqlParameter("@ReqNo", SqlDbType.VarChar, 50);
                                _Parm[5].Direction = ParameterDirection.Output;
                                _Parm[6] = new SqlParameter("@CompOffID", SqlDbType.Int);
                                _Parm[6].Direction = ParameterDirection.Output;
                                _Parm[7] = new SqlParameter("@OnBehalfID", "0");
                                // ExecuteDMLQuery runs the insert. Output values are read from the
                                // parameter objects only after this call returns.
                                DataAccess.ExecuteDMLQuery("[dbo].[CompOff_Insert]", CommandType.StoredProcedure, _Parm);

                                // Both outputs are read as text. rNo is the number shown to the
                                // user; ReqID is the key used for mail and later lookups.
                                string rNo = _Parm[5].Value.ToString();
                                string ReqID = _Parm[6].Value.ToString();

                                // An ID of -1 means a request already exists for this user and
                                // date. The method returns before any mail or notification, and
                                // ReqNo stays unset on the response.
                                if (ReqID == "-1")
                                {
                                    objclsSubmitRes.Message = "You have already applied Comp off for this date.";
                                    objclsSubmitRes.Status = false;
                                    return objclsSubmitRes;
                                }

                                // SendMail catches and logs its own errors, so a mail failure
                                // never stops the rest of the submission.
                                SendMail(ReqID, rNo, Req.UserID);

                                SqlParameter[] objPara = new SqlParameter[1];
                                objPara[0] = new SqlParameter("@UserID", Req.UserID);
                                // Fetches the submitter's details, including the reporting
                                // manager's ID and device ID, so the manager can be notified.
                                DataTable dt = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, objPara);
                                if (dt.Rows.Count > 0)
                                {
                                    // The push is skipped when no device ID is stored for the
                                    // manager; the mail sent above is then the manager's only
                                    // notice.
                                    if (!string.IsNullOrEmpty(dt.Rows[0]["RMDeviceID"].ToString()))
                                    {
                                        // The message names the submitter by the UserName column
                                        // of the same row.
                                        string msg = dt.Rows[0]["UserName"].ToString() + " requested for comp-off.";
                                        // Any exception from the push or from saving it reaches
                                        // the outer catch, and that response carries Status false
                                        // even though the insert and the mail have already run.
                                        FCMPushNotification.SendPushNotification(dt.Rows[0]["RMDeviceID"].ToString(), msg);

                                        SqlParameter[] objParaM = new SqlParameter[3];
                                        // The record is saved under the manager's RMID, the person
                                        // who received the push, with the same module ID "4" used
                                        // by every push record in this class.
                                        objParaM[0] = new SqlParameter("@UserID", dt.Rows[0]["RMID"].ToString());
                                        objParaM[1] = new SqlParameter("@Message", msg);
                                        objParaM[2] = new SqlParameter("@ModuleID", "4");
                                        DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, objParaM);
                                    }
                                }

                                // On success the generated request number appears both in the
                                // message and in ReqNo.
                                objclsSubmitRes.Message = "Submitted Successfully. Your Request No. : " + rNo;
                                objclsSubmitRes.Status = true;
                                objclsSubmitRes.ReqNo = rNo;
                                return objclsSubmitRes;

                            }
                            else
                            {
                                // The refusal text from the policy procedure is returned unchanged
                                // as the message.
                                objclsSubmitRes.Message = validation;
                                objclsSubmitRes.Status = false;
                                objclsSubmitRes.ReqNo = "";
                                return objclsSubmitRes;
                            }
                        }
                        else
                        {
                            objclsSubmitRes.Message = "Enter Purpose.";
                            objclsSubmitRes.Status = false;
                        }
                    }
                    else
                    {
                        objclsSubmitRes.Message = "Invalid User ID.";
                        objclsSubmitRes.Status = false;
                    }
                }
                else
                {
                    objclsSubmitRes.Message = "Invalid Token No.";
                    objclsSubmitRes.Status = false;
                }
            }
            catch (Exception err)
            {
                objclsSubmitRes.Message = err.Message;
                objclsSubmitRes.Status = false;
            }
            // Validation failures and caught exceptions arrive here; success and policy refusals
            // have already returned.
            return objclsSubmitRes;
        }


        /// <summary>
        /// Lists the caller's own comp-off requests through CompOff_Select in UserView mode. It
        /// also sets two visibility flags for the client: the HOD status column when the module
        /// uses two approval levels, and the employee-name column when the caller is a super admin.
        /// This method has no try block, so exceptions such as a null date at Replace reach the
        /// caller.
        /// </summary>
        public CompoffGetDataListRes MyRequest(CompOffGetDataListReq Req, string TokenNo)
        {
            CompoffGetDataListRes clsCompoffGetDataListRes = new CompoffGetDataListRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // The approval level is compared with the string "2". Any other value,
                    // including "1" or empty, hides the HOD status.
                    if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.CompOff) == "2")
                        clsCompoffGetDataListRes.IsHODStatusVisable = true;
                    else
                        clsCompoffGetDataListRes.IsHODStatusVisable = false;

                    // Super-admin status is checked for the caller, not for the employees being
                    // listed.
                    if (GeneralFunction.IsSuperAdmin(Req.UserID))
                        clsCompoffGetDataListRes.IsEmpNameVisable = true;
                    else
                        clsCompoffGetDataListRes.IsEmpNameVisable = false;

                    // A null employee code is sent as an empty string so the procedure receives a
                    // value.
                    if (string.IsNullOrEmpty(Req.EmpCode))
                        Req.EmpCode = "";

                    string ReqNo = Req.ReqNo;
                    // Only an empty string becomes "%", the SQL LIKE wildcard; a null ReqNo is
                    // passed on as null.
                    if (ReqNo == "")
                        ReqNo = "%";
                    // A null FromDate or ToDate throws here.
                    string FromDate = Req.FromDate.Replace("\\/", "/");
                    string ToDate = Req.ToDate.Replace("\\/", "/");
                    SqlParameter[] _parms = new SqlParameter[7];
                    _parms[0] = new SqlParameter("@DateType", Req.DateType);
                    _parms[1] = new SqlParameter("@FromDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(FromDate));
                    _parms[2] = new SqlParameter("@ToDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(ToDate));
                    _parms[3] = new SqlParameter("@UserID", Req.UserID);
                    _parms[4] = new SqlParameter("@ReqNo", ReqNo);
                    _parms[5] = new SqlParameter("@Type", "UserView");
                    _parms[6] = new SqlParameter("@EmpCode", Req.EmpCode);
                    // @Type selects the listing mode in CompOff_Select. This method,
                    // ArchiveRequest and PendingRequest differ mainly in this value and in which
                    // columns they copy.
                    DataTable dt = DataAccess.GetDataTable("[dbo].[CompOff_Select]", CommandType.StoredProcedure, _parms);
                    if (dt.Rows.Count > 0)
                    {
                        List<BAL.CompOffGetDataRes> objGPGetDataRes = new List<BAL.CompOffGetDataRes>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Each row becomes one item. Convert.ToString and ToString both turn a
                            // SQL NULL into an empty string, so a missing status shows as empty
                            // text.
                            objGPGetDataRes.Add(new BAL.CompOffGetDataRes()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["CompOffID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                RequestDate = dt.Rows[i]["ReqDate"].ToString(),
                                CompOffDate = dt.Rows[i]["CompOffDate"].ToString(),
                                NoOfDays = Convert.ToString(dt.Rows[i]["NoOfDays"]),
                                RMStatus = Convert.ToString(dt.Rows[i]["RMStatus"]),
                                HODStatus = Convert.ToString(dt.Rows[i]["HODStatus"]),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                Type = "UserView"
                            });
                        }
                        // The count is sent as a string, so three rows give "3".
                        clsCompoffGetDataListRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        clsCompoffGetDataListRes.objGPGetDataRes = objGPGetDataRes;
                        clsCompoffGetDataListRes.Status = true;
                        clsCompoffGetDataListRes.Message = "Success";
                    }
                    else
                    {
                        // An empty list is reported with Status false, a count of "0" and no item
                        // list.
                        clsCompoffGetDataListRes.TotalNoOfRecord = "0";
                        clsCompoffGetDataListRes.Message = "No Request to Display.";
                        clsCompoffGetDataListRes.Status = false;
                    }
                }
                else
                {
                    clsCompoffGetDataListRes.Message = "Invalid User Id";
                    clsCompoffGetDataListRes.Status = false;
                }
            }
            else
            {
                clsCompoffGetDataListRes.Message = "Invalid Token Number.";
                clsCompoffGetDataListRes.Status = false;
            }
            return clsCompoffGetDataListRes;
        }

        /// <summary>
        /// Lists requests in CompOff_Select's Archived mode. Each item gets one CommonStatus
        /// instead of separate RM and HOD statuses and is tagged with the Type "Archived". Unlike
        /// MyRequest, it sets no visibility flags and passes EmpCode through without turning null
        /// into an empty string.
        /// </summary>
        public CompoffGetDataListRes ArchiveRequest(CompOffGetDataListReq Req, string TokenNo)
        {
            CompoffGetDataListRes clsCompoffGetDataListRes = new CompoffGetDataListRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string ReqNo = Req.ReqNo;
                    // An empty request number becomes the "%" wildcard, as in MyRequest.
                    if (ReqNo == "")
                        ReqNo = "%";
                    string FromDate = Req.FromDate.Replace("\\/", "/");
                    string ToDate = Req.ToDate.Replace("\\/", "/");
                    SqlParameter[] _parms = new SqlParameter[7];
                    _parms[0] = new SqlParameter("@DateType", Req.DateType);
                    _parms[1] = new SqlParameter("@FromDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(FromDate));
                    _parms[2] = new SqlParameter("@ToDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(ToDate));
                    _parms[3] = new SqlParameter("@UserID", Req.UserID);
                    _parms[4] = new SqlParameter("@ReqNo", ReqNo);
                    // "Archived" selects the archive listing in the procedure, and the same
                    // literal is set on each item below.
                    _parms[5] = new SqlParameter("@Type", "Archived");
                    _parms[6] = new SqlParameter("@EmpCode", Req.EmpCode);
                    DataTable dt = DataAccess.GetDataTable("[dbo].[CompOff_Select]", CommandType.StoredProcedure, _parms);
                    if (dt.Rows.Count > 0)
                    {
                        List<BAL.CompOffGetDataRes> objGPGetDataRes = new List<BAL.CompOffGetDataRes>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            objGPGetDataRes.Add(new BAL.CompOffGetDataRes()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["CompOffID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                RequestDate = dt.Rows[i]["ReqDate"].ToString(),
                                CompOffDate = dt.Rows[i]["CompOffDate"].ToString(),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                NoOfDays = dt.Rows[i]["NoOfDays"].ToString(),
                                CommonStatus = Convert.ToString(dt.Rows[i]["CommonStatus"]),
                                Type = "Archived",
                            });
                        }
                        clsCompoffGetDataListRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        clsCompoffGetDataListRes.objGPGetDataRes = objGPGetDataRes;
                        clsCompoffGetDataListRes.Status = true;
                        clsCompoffGetDataListRes.Message = "Success";
                    }
                    else
                    {
                        clsCompoffGetDataListRes.TotalNoOfRecord = "0";
                        clsCompoffGetDataListRes.Message = "No Request to Display.";
                        clsCompoffGetDataListRes.Status = false;
                    }
                }
                else
                {
                    clsCompoffGetDataListRes.Message = "Invalid User Id";
                    clsCompoffGetDataListRes.Status = false;
                }
            }
            else
            {
                clsCompoffGetDataListRes.Message = "Invalid Token Number.";
                clsCompoffGetDataListRes.Status = false;
            }
            return clsCompoffGetDataListRes;
        }

        /// <summary>
        /// Lists requests waiting for the caller, using CompOff_Select in Pending mode. Each item's
        /// Type is read from the row instead of a fixed literal, so the procedure decides it for
        /// each request. ViewRequest shows approval buttons only when the Type it receives is
        /// Level1, Level2 or Level3.
        /// </summary>
        public CompoffGetDataListRes PendingRequest(CompOffGetDataListReq Req, string TokenNo)
        {
            CompoffGetDataListRes clsCompoffGetDataListRes = new CompoffGetDataListRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // A null employee code is replaced by an empty string before it is sent.
                    if (string.IsNullOrEmpty(Req.EmpCode))
                    {
                        Req.EmpCode = "";
                    }
                    string ReqNo = Req.ReqNo;
                    if (ReqNo == "")
                        ReqNo = "%";
                    string FromDate = Req.FromDate.Replace("\\/", "/");
                    string ToDate = Req.ToDate.Replace("\\/", "/");
                    SqlParameter[] _parms = new SqlParameter[7];
                    _parms[0] = new SqlParameter("@DateType", Req.DateType);
                    _parms[1] = new SqlParameter("@FromDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(FromDate));
                    _parms[2] = new SqlParameter("@ToDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(ToDate));
                    _parms[3] = new SqlParameter("@UserID", Req.UserID);
                    _parms[4] = new SqlParameter("@ReqNo", ReqNo);
                    // "Pending" selects the pending listing in the procedure.
                    _parms[5] = new SqlParameter("@Type", "Pending");
                    _parms[6] = new SqlParameter("@EmpCode", Req.EmpCode);
                    DataTable dt = DataAccess.GetDataTable("[dbo].[CompOff_Select]", CommandType.StoredProcedure, _parms);
                    if (dt.Rows.Count > 0)
                    {
                        List<BAL.CompOffGetDataRes> objGPGetDataRes = new List<BAL.CompOffGetDataRes>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            objGPGetDataRes.Add(new BAL.CompOffGetDataRes()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["CompOffID"]),
                                ReqNo = dt.Rows[i]["ReqNo"].ToString(),
                                RequestDate = dt.Rows[i]["ReqDate"].ToString(),
                                CompOffDate = dt.Rows[i]["CompOffDate"].ToString(),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                NoOfDays = dt.Rows[i]["NoOfDays"].ToString(),
                                CommonStatus = Convert.ToString(dt.Rows[i]["CommonStatus"]),
                                Type = dt.Rows[i]["Type"].ToString()
                            });
                        }
                        clsCompoffGetDataListRes.TotalNoOfRecord = dt.Rows.Count.ToString();
                        clsCompoffGetDataListRes.objGPGetDataRes = objGPGetDataRes;
                        clsCompoffGetDataListRes.Status = true;
                        clsCompoffGetDataListRes.Message = "Success";
                    }
                    else
                    {
                        clsCompoffGetDataListRes.TotalNoOfRecord = "0";
                        clsCompoffGetDataListRes.Message = "No Request to Display.";
                        clsCompoffGetDataListRes.Status = false;
                    }
                }
                else
                {
                    clsCompoffGetDataListRes.Message = "Invalid User Id";
                    clsCompoffGetDataListRes.Status = false;
                }
            }
            else
            {
                clsCompoffGetDataListRes.Message = "Invalid Token Number.";
                clsCompoffGetDataListRes.Status = false;
            }
            return clsCompoffGetDataListRes;
        }

        /// <summary>
        /// Builds the detail view of one request. It reads the request row from
        /// CompoffDetails_Select and adds the owner's employee details from UserDetails_Select. It
        /// then decides which sections and buttons the client shows from the approval statuses, the
        /// cancellation flag and the Type sent by the client. Only the first row of each result is
        /// used.
        /// </summary>
        public ViewCompOffRes ViewRequest(ViewCompOffReq Req, string TokenNo)
        {
            ViewCompOffRes clsViewCompOffRes = new ViewCompOffRes();
            if (Req.TokenNo == TokenNo)
            {
                // ReqID is checked only for emptiness; its format is left to the procedure.
                if (!string.IsNullOrEmpty(Req.ReqID))
                {
                    SqlParameter[] _parms = new SqlParameter[1];
                    _parms[0] = new SqlParameter("@ReqID", Req.ReqID);
                    DataTable dt = DataAccess.GetDataTable("[dbo].[CompoffDetails_Select]", CommandType.StoredProcedure, _parms);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];

                        SqlParameter[] _parm1 = new SqlParameter[1];
                        // Details are looked up by the request row's UserID, not by the caller, so
                        // an approver viewing a request sees the requester's data.
                        _parm1[0] = new SqlParameter("UserID", row["UserID"].ToString());
                        DataTable dtm = DataAccess.GetDataTable("[dbo].[UserDetails_Select]", CommandType.StoredProcedure, _parm1);
                        // If no user row is found, the employee fields stay unset while the rest
                        // of the view is still filled and Status is true.
                        if (dtm.Rows.Count > 0)
                        {
                            DataRow Drow = dtm.Rows[0];
                            // EmpID comes from the request row; the other employee fields come
                            // from the user row.
                            clsViewCompOffRes.EmpID = row["UserID"].ToString();
                            clsViewCompOffRes.EmpCode = Drow["EMP_CODE"].ToString();
                            clsViewCompOffRes.EmpName = Drow["Name"].ToString();
                            clsViewCompOffRes.EmpDepartment = Drow["DEPT_Name"].ToString();
                            clsViewCompOffRes.EmpDesignation = Drow["Desg_Desc"].ToString();
                            clsViewCompOffRes.EmpLocation = Drow["Locn_desc"].ToString();
                            clsViewCompOffRes.EmpDOJ = Drow["DOJ"].ToString();
                        }
                        clsViewCompOffRes.RMName = row["RMName"].ToString();
                        clsViewCompOffRes.HODName = row["HODNmae"].ToString();
                        clsViewCompOffRes.ReqNo = row["ReqNo"].ToString();
                        clsViewCompOffRes.CompOffDate = row["CompOffDate"].ToString();
                        clsViewCompOffRes.NoOfDays = row["NoOfDays"].ToString();
                        // Purpose is filled from the Remarks column.
                        clsViewCompOffRes.Purpose = row["Remarks"].ToString();
                        // A NULL and an empty LeaveApplyDate both give empty text, so either shows
                        // as "Not Apply".
                        if (row["LeaveApplyDate"].ToString() != "")
                            clsViewCompOffRes.LeaveApplyDate = row["LeaveApplyDate"].ToString();
                        else
                            clsViewCompOffRes.LeaveApplyDate = "Not Apply";

                        // An Approver1_Status of "0" is treated as no action yet by the first
                        // approver, so RM details appear only once it holds another value.
                        if (row["Approver1_Status"].ToString() != "0")
                        {
                            clsViewCompOffRes.IsFirstApprovalDetailsVisable = true;
                            clsViewCompOffRes.RMStatus = row["RMStatus"].ToString();
                            clsViewCompOffRes.RMApprovalDate = row["Approver1_Date"].ToString();
                            clsViewCompOffRes.RMRemarks = row["Approver1_Remarks"].ToString();
                        }
                        // HOD details need all three conditions: a non-zero second status, a first
                        // status of "1", and the module currently set to two levels. For example,
                        // a row with Approver1_Status "2" shows no HOD details, whatever
                        // Approver2_Status holds.
                        if (row["Approver2_Status"].ToString() != "0" && row["Approver1_Status"].ToString() == "1" && GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.CompOff) == "2")
                        {
                            clsViewCompOffRes.IsSecondApprovalDetailsVisable = true;
                            clsViewCompOffRes.HODStatus = row["HODStatus"].ToString();
                            clsViewCompOffRes.HODApprovalDate = row["Approver2_Date"].ToString();
                            clsViewCompOffRes.HODRemarks = row["Approver2_Remarks"].ToString();
                        }
                        // isCancel is compared with "True", the text a boolean column gives
                        // through ToString. A NULL gives empty text and hides the section.
                        if (row["isCancel"].ToString() == "True")
                        {
                            clsViewCompOffRes.IsCancelDetailsVisable = true;
                            clsViewCompOffRes.CancelStatus = row["CancelStatus"].ToString();
                            clsViewCompOffRes.CancelDate = row["CancelDate"].ToString();
                        }
                        // The cancel button appears only in the owner's view, only while the first
                        // approver has not acted, and only if the request is not already cancelled
                        // ("False"). A NULL isCancel matches neither text and keeps the button
                        // hidden.
                        if (Req.Type == "UserView")
                        {
                            if (row["Approver1_Status"].ToString() == "0")
                            {
                                if (row["isCancel"].ToString() == "False")
                                {
                                    clsViewCompOffRes.IsCancelButtonVisable = true;
                                }
                            }
                        }
                        // Approval buttons depend only on the Type sent by the client; no status
                        // is checked here.
                        if (Req.Type == "Level1" || Req.Type == "Level2" || Req.Type == "Level3")
                        {
                            clsViewCompOffRes.IsApprovalButtonVisable = true;
                        }
                        // Status is true whenever the request row exists, even if the user lookup
                        // found nothing.
                        clsViewCompOffRes.Status = true;
                        clsViewCompOffRes.Message = "Success";
                    }
                    else
                    {
                        clsViewCompOffRes.Message = "No Request to Display.";
                        clsViewCompOffRes.Status = false;
                    }

                }
                else
                {
                    clsViewCompOffRes.Message = "Invalid Request ID.";
                    clsViewCompOffRes.Status = false;
                }
            }
            else
            {
                clsViewCompOffRes.Message = "Invalid Token Number.";
                clsViewCompOffRes.Status = false;
            }
            return clsViewCompOffRes;
        }

        /// <summary>
        /// Shared write step for Approve, Disapprove and Cancel. It runs CompOff_Update with the
        /// action status and Type, then calls MailBody to notify the people involved. It returns an
        /// empty string on success or the exception message on failure, and callers use a non-empty
        /// result as the response message. MailBody catches its own errors, so once the update has
        /// run this method returns empty even if mailing fails.
        /// </summary>
        private string UpdateDetails(int ActionStatus, string ReqID, string Remarks, string Type, string UserID, string ReqNo)
        {
            try
            {
                SqlParameter[] _parms = new SqlParameter[5];
                _parms[0] = new SqlParameter("@ReqID", ReqID);
                _parms[1] = new SqlParameter("@ActionBy", UserID);
                // An empty remark is stored as SQL NULL, not as an empty string.
                if (Remarks != "")
                    _parms[2] = new SqlParameter("@Remarks", Remarks);
                else
                    _parms[2] = new SqlParameter("@Remarks", DBNull.Value);
                _parms[3] = new SqlParameter("@Type", Type);
                _parms[4] = new SqlParameter("@ActionStatus", ActionStatus);
                DataAccess.ExecuteDMLQuery("[dbo].[CompOff_Update]", CommandType.StoredProcedure, _parms);
                // Mail is sent after the update so that MailBody, which reads the request again,
                // sees the new statuses.
                MailBody(ReqID, ActionStatus, UserID, Type, ReqNo);
                return "";
            }
            catch (Exception err)
            {
                return err.Message;
            }
        }

        /// <summary>
        /// Approves a request at the level given by Type. It records the approval through
        /// UpdateDetails with action status 1, then sends the owner a push when a device ID is
        /// stored. Remarks are optional here, unlike in Disapprove.
        /// </summary>
        public CompOffActionRes Approve(CompOffActionReq Req, string tokenNo)
        {
            CompOffActionRes objCompOffActionRes = new CompOffActionRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.ReqID))
                    {
                        if (!string.IsNullOrEmpty(Req.Type))
                        {
                            // If the update fails the method returns at once, so no push is sent
                            // for a failed change.
                            string updateError = UpdateDetails(1, Req.ReqID, Req.Remarks, Req.Type, Req.UserID, Req.ReqNo);
                            if (updateError != "")
                            {
                                objCompOffActionRes.Message = updateError;
                                objCompOffActionRes.Status = false;
                                return objCompOffActionRes;
                            }

                            // Looks up the request owner directly in LEAVE_COMPOFF_DATA, because
                            // the caller's UserID belongs to the approver, not the owner.
                            SqlParameter[] _parm = new SqlParameter[1];
                            _parm[0] = new SqlParameter("@CompOffID", SqlDbType.Int);
                            // The string ReqID is converted to an integer when the command runs,
                            // so a non-numeric ReqID throws there and is not caught in this
                            // method.
                            _parm[0].Value = Req.ReqID;
                            DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM [DBO].[LEAVE_COMPOFF_DATA] WHERE CompOffID=@CompOffID", CommandType.Text, _parm);
                            if (dt.Rows.Count > 0)
                            {
                                string UserID = dt.Rows[0]["UserID"].ToString();
                                SqlParameter[] objPara = new SqlParameter[1];
                                objPara[0] = new SqlParameter("@UserID", UserID);
                                DataTable dtm = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, objPara);
                                if (dtm.Rows.Count > 0)
                                {
                                    // The push is skipped silently when the owner has no device
                                    // ID; the approval still reports success.
                                    if (!string.IsNullOrEmpty(dtm.Rows[0]["UserDeviceID"].ToString()))
                                    {
                                        // The message text is fixed and names neither the approver
                                        // nor the level.
                                        string msg = "Your comp-off request approve.";
                                        FCMPushNotification.SendPushNotification(dtm.Rows[0]["UserDeviceID"].ToString(), msg);

                                        SqlParameter[] objParaM = new SqlParameter[3];
                                        objParaM[0] = new SqlParameter("@UserID", UserID);
                                        objParaM[1] = new SqlParameter("@Message", msg);
                                        objParaM[2] = new SqlParameter("@ModuleID", "4");
                                        // Each push is also saved under the owner's ID with module
                                        // ID "4", together with the message text.
                                        DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, objParaM);

                                    }
                                }
                            }


                            objCompOffActionRes.Message = "Approved successfully.";
                            objCompOffActionRes.Status = true;
                        }
                        else
                        {
                            objCompOffActionRes.Message = "Invalid Type";
                            objCompOffActionRes.Status = false;
                        }
                    }
                    else
                    {
                        objCompOffActionRes.Message = "Invalid Request Id";
                        objCompOffActionRes.Status = false;
                    }
                }
                else
                {
                    objCompOffActionRes.Message = "Invalid User Id";
                    objCompOffActionRes.Status = false;
                }
            }
            else
            {
                objCompOffActionRes.Message = "Invalid Token Number.";
                objCompOffActionRes.Status = false;
            }
            return objCompOffActionRes;
        }

        /// <summary>
        /// Follows the same flow as Approve with action status 2, but Remarks are required. A
        /// disapproval therefore always carries a reason to CompOff_Update and into the mail built
        /// by MailBody.
        /// </summary>
        public CompOffActionRes Disapprove(CompOffActionReq Req, string tokenNo)
        {
            CompOffActionRes objCompOffActionRes = new CompOffActionRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.ReqID))
                    {
                        if (!string.IsNullOrEmpty(Req.Type))
                        {
                            if (!string.IsNullOrEmpty(Req.Remarks))
                            {
                                // Status 2 makes MailBody label the mail "Disapproval" and, at
                                // Level1, send it only to the owner.
                                string updateError = UpdateDetails(2, Req.ReqID, Req.Remarks, Req.Type, Req.UserID, Req.ReqNo);
                                if (updateError != "")
                                {
                                    objCompOffActionRes.Message = updateError;
                                    objCompOffActionRes.Status = false;
                                    return objCompOffActionRes;
                                }

                                SqlParameter[] _parm = new SqlParameter[1];
                                _parm[0] = new SqlParameter("@CompOffID", SqlDbType.Int);
                                _parm[0].Value = Req.ReqID;
                                DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM [DBO].[LEAVE_COMPOFF_DATA] WHERE CompOffID=@CompOffID", CommandType.Text, _parm);
                                if (dt.Rows.Count > 0)
                                {
                                    string UserID = dt.Rows[0]["UserID"].ToString();
                                    SqlParameter[] objPara = new SqlParameter[1];
                                    objPara[0] = new SqlParameter("@UserID", UserID);
                                    DataTable dtm = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, objPara);
                                    if (dtm.Rows.Count > 0)
                                    {
                                        if (!string.IsNullOrEmpty(dtm.Rows[0]["UserDeviceID"].ToString()))
                                        {
                                            string msg = "Your comp-off request disapprove.";
                                            FCMPushNotification.SendPushNotification(dtm.Rows[0]["UserDeviceID"].ToString(), msg);
                                            SqlParameter[] objParaM = new SqlParameter[3];
                                            objParaM[0] = new SqlParameter("@UserID", UserID);
                                            objParaM[1] = new SqlParameter("@Message", msg);
                                            objParaM[2] = new SqlParameter("@ModuleID", "4");
                                            DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, objParaM);

                                        }
                                    }
                                }
                                objCompOffActionRes.Message = "Disapproved Successfully.";
                                objCompOffActionRes.Status = true;
                            }
                            else
                            {
                                objCompOffActionRes.Message = "Enter Remarks";
                                objCompOffActionRes.Status = false;
                            }
                        }
                        else
                        {
                            objCompOffActionRes.Message = "Invalid Type";
                            objCompOffActionRes.Status = false;
                        }
                    }
                    else
                    {
                        objCompOffActionRes.Message = "Invalid Request ID";
                        objCompOffActionRes.Status = false;
                    }
                }
                else
                {
                    objCompOffActionRes.Message = "Invalid User ID";
                    objCompOffActionRes.Status = false;
                }
            }
            else
            {
                objCompOffActionRes.Message = "Invalid Token Number.";
                objCompOffActionRes.Status = false;
            }
            return objCompOffActionRes;
        }

        /// <summary>
        /// Cancels a request through UpdateDetails and then tells the owner by push. Action status
        /// 1 is passed, as in Approve. The Type sent by the client tells CompOff_Update and
        /// MailBody which action this is, and MailBody sends the cancellation mails when Type is
        /// "UserView".
        /// </summary>
        public CompOffActionRes Cancel(CompOffActionReq Req, string tokenNo)
        {
            CompOffActionRes objCompOffActionRes = new CompOffActionRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.ReqID))
                    {
                        if (!string.IsNullOrEmpty(Req.Type))
                        {
                            // Remarks may be empty, in which case UpdateDetails stores NULL.
                            string updateError = UpdateDetails(1, Req.ReqID, Req.Remarks, Req.Type, Req.UserID, Req.ReqNo);
                            if (updateError != "")
                            {
                                objCompOffActionRes.Message = updateError;
                                objCompOffActionRes.Status = false;
                                return objCompOffActionRes;
                            }

                            SqlParameter[] _parm = new SqlParameter[1];
                            _parm[0] = new SqlParameter("@CompOffID", SqlDbType.Int);
                            _parm[0].Value = Req.ReqID;
                            // The owner is looked up by request ID, so the push goes to the
                            // requester even when someone else cancels.
                            DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM [DBO].[LEAVE_COMPOFF_DATA] WHERE CompOffID=@CompOffID", CommandType.Text, _parm);
                            if (dt.Rows.Count > 0)
                            {
                                string UserID = dt.Rows[0]["UserID"].ToString();
                                SqlParameter[] objPara = new SqlParameter[1];
                                objPara[0] = new SqlParameter("@UserID", UserID);
                                DataTable dtm = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, objPara);
                                if (dtm.Rows.Count > 0)
                                {
                                    if (!string.IsNullOrEmpty(dtm.Rows[0]["UserDeviceID"].ToString()))
                                    {
                                        string msg = "Your comp-off request cancelled.";
                                        FCMPushNotification.SendPushNotification(dtm.Rows[0]["UserDeviceID"].ToString(), msg);
                                        SqlParameter[] objParaM = new SqlParameter[3];
                                        objParaM[0] = new SqlParameter("@UserID", UserID);
                                        objParaM[1] = new SqlParameter("@Message", msg);
                                        objParaM[2] = new SqlParameter("@ModuleID", "4");
                                        DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, objParaM);
                                    }
                                }
                            }

                            objCompOffActionRes.Message = "Cancelled successfully.";
                            objCompOffActionRes.Status = true;
                        }
                        else
                        {
                            objCompOffActionRes.Message = "Invalid Type";
                            objCompOffActionRes.Status = false;
                        }
                    }
                    else
                    {
                        objCompOffActionRes.Message = "Invalid Request ID.";
                        objCompOffActionRes.Status = false;
                    }
                }
                else
                {
                    objCompOffActionRes.Message = "Invalid User ID.";
                    objCompOffActionRes.Status = false;
                }
            }
            else
            {
                objCompOffActionRes.Message = "Invalid Token Number.";
                objCompOffActionRes.Status = false;
            }
            return objCompOffActionRes;
        }

        /// <summary>
        /// Runs the same token, user, request and type checks as the action methods and returns a
        /// success message when they pass; it makes no database call.
        /// </summary>
        public CompOffActionRes SaveReturnTime(CompOffActionReq clientReq, string tokenNo)
        {
            CompOffActionRes objCompOffActionRes = new CompOffActionRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            objCompOffActionRes.Message = "Return time saved successfully.";
                            objCompOffActionRes.Status = true;
                        }
                        else
                        {
                            objCompOffActionRes.Message = "Invalid Type";
                            objCompOffActionRes.Status = false;
                        }
                    }
                    else
                    {
                        objCompOffActionRes.Message = "Invalid Request Id";
                        objCompOffActionRes.Status = false;
                    }
                }
                else
                {
                    objCompOffActionRes.Message = "Invalid User Id";
                    objCompOffActionRes.Status = false;
                }
            }
            else
            {
                objCompOffActionRes.Message = "Invalid Token Number.";
                objCompOffActionRes.Status = false;
            }
            return objCompOffActionRes;
        }

        #region Private

        /// <summary>
        /// Sends the submission mails for a new request. The body is the comp-off summary from
        /// Mail_CompOff wrapped in the common mail layout. Recipients are chosen by comparing the
        /// user's, RM's and HOD's addresses. Any exception is logged through SendMail_ErrorLog and
        /// never reaches SubmitRequest.
        /// </summary>
        private void SendMail(string ReqID, string ReqNo, string UserID)
        {
            try
            {
                MailBodyDetails _objMailBody = new MailBodyDetails();
                Mail_CompOff _objMailBodyCompOff = new Mail_CompOff();
                Mail_LeaveApplication _objMaiLBodyLA = new Mail_LeaveApplication();

                string sbody = _objMailBody.GetMailFormat(_objMailBodyCompOff.GetMailBody(ReqID), 0);
                string Useremail = GeneralFunction.GetEmailID(UserEmailType.UserEmail, UserID);
                // UserID must be numeric for the RM and HOD lookups; Convert.ToInt32 throws
                // otherwise, and the catch logs the error.
                int id = Convert.ToInt32(UserID);
                string RMemail = _objMaiLBodyLA.GetLvRMEmailID(id);
                string HODemail = _objMaiLBodyLA.GetLvHODEmailID(id);
                // Both the user and RM addresses must be present, where empty text or "0" counts
                // as missing. Otherwise only an error log entry is written.
                if (Useremail != "" && Useremail != "0" && RMemail != "" && RMemail != "0")
                {
                    // Every submission first sends a confirmation from the admin portal address to
                    // the user.
                    GeneralFunction.SendMailWithService("Comp Off Requisition Submission Form Admin Portal to User - Mobile APP",
                        sbody, GeneralFunction.GetEmailIDForAdminPortal(), Useremail,
                        "Comp Off Requisition Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.EmpName, UserID) + ")", "", "");
                    // A user who is their own RM and HOD gets a second mail addressed to themself,
                    // and no approver mail goes out.
                    if (Useremail == RMemail && Useremail == HODemail)
                    {
                        GeneralFunction.SendMailWithService("Comp Off Requisition Approval Mail To User - Mobile APP",
                            sbody, GeneralFunction.GetEmailIDForAdminPortal(), Useremail,
                            "Comp Off Requisition Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.EmpName, UserID) + ")", "", "");
                    }
                    else if (Useremail == RMemail)
                    {
                        // When the user is their own RM, the mail goes to the HOD instead, but
                        // only with two approval levels and a HOD address; otherwise nobody beyond
                        // the user is mailed. Example: user and RM share address X, HOD is Y,
                        // level "2": the confirmation goes to X, then a mail goes from X to Y.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.CompOff) == "2")
                        {
                            if (HODemail != "")
                                GeneralFunction.SendMailWithService("Comp Off Requisition From User To HOD - Mobile APP", sbody, Useremail, HODemail,
                                    "Comp Off Requisition -(Submitted By " + GeneralFunction.GetUserName(UserNameType.EmpName, UserID) + ")", "", "");
                        }
                    }
                    else
                    {
                        // Usual case: the mail is sent from the user's address to the RM.
                        if (RMemail != "")
                            GeneralFunction.SendMailWithService("Comp Off Requisition Submission Form User to RM - Mobile APP", sbody, Useremail, RMemail,
                                "Comp Off Requisition Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.EmpName, UserID) + ")", "", "");
                        else
                            GeneralFunction.SendMail_ErrorLog("Comp Off Requisition Form Submission - Mobile APP", "RM/User Email id is not set.", ReqNo);
                    }

                }
                else
                {
                    // A missing user or RM address sends nothing and logs an entry against the
                    // request number.
                    GeneralFunction.SendMail_ErrorLog("Comp Off Requisition Form Submission - Mobile APP", "RM/User Email id is not set.", ReqNo);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the request number, and SubmitRequest continues as
                // if the mail had succeeded.
                GeneralFunction.SendMail_ErrorLog("Comp Off Requisition Form Submission - Mobile APP", ex.Message, ReqNo);
            }
        }

        /// <summary>
        /// Builds and sends the mails that follow an update. It reads the request again through
        /// CompoffDetails_Select, appends an HTML table of cancellation and approval details to the
        /// Mail_CompOff summary, then picks recipients from Type and ActionStatus. UserID here is
        /// the person acting, and their address is the sender; the request owner comes from the
        /// row. Errors are logged and not rethrown, and an empty result sends nothing.
        /// </summary>
        private void MailBody(string ReqID, int ActionStatus, string UserID, string Type, string ReqNo)
        {
            try
            {
                string Status = "";
                // Only 1 reads as "Approval"; any other value, such as 2 from Disapprove, reads as
                // "Disapproval". Cancel also passes 1, but its UserView branch does not use this
                // label.
                if (ActionStatus == 1)
                {
                    Status = "Approval";
                }
                else
                {
                    Status = "Disapproval";
                }
                MailBodyDetails _objMailBody = new MailBodyDetails();
                Mail_CompOff _objMailBodyCompOff = new Mail_CompOff();
                StringBuilder sbody = new StringBuilder();
                Mail_LeaveApplication _objMaiLBodyLA = new Mail_LeaveApplication();
                SqlParameter[] _parm = new SqlParameter[1];
                _parm[0] = new SqlParameter("@ReqID", ReqID);
                // Called after CompOff_Update, so the row already holds the new statuses.
                DataTable dt = DataAccess.GetDataTable("CompoffDetails_Select", CommandType.StoredProcedure, _parm);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    // Style fragments are fetched once and inserted into the opening tags of the
                    // table, rows and cells below.
                    string MaiTableTh = _objMailBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.MaiTableTh);
                    string MailTableTd = _objMailBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.MailTableTd);
                    string MailFormatTrBgcolor = _objMailBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.MailFormatTrBgcolor);
                    string MailTableCelltd = _objMailBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.MailTableCelltd);
                    sbody.Append(_objMailBodyCompOff.GetMailBody(ReqID));
                    StringBuilder _sb = new StringBuilder();
                    _sb.Append("<table " + MaiTableTh + ">");
                    //Approval Details
                    _sb.Append("<tr " + MailFormatTrBgcolor + ">");
                    _sb.Append("<th COLSPAN=5  " + MailTableTd + ">Approval Details</td>");
                    _sb.Append("</tr>");
                    // The cancel row appears only for a cancelled request the RM had not acted on.
                    // Once the RM has acted, the RM row is shown and the cancel row is not.
                    if (dt.Rows[0]["isCancel"].ToString() == "True" && dt.Rows[0]["Approver1_Status"].ToString() == "0")
                    {
                        _sb.Append("<tr " + MailFormatTrBgcolor + ">");
                        _sb.Append("<td " + MailTableCelltd + "><b>Cancel Status</b></td><td " + MailTableCelltd + ">" + row["CancelStatus"].ToString() + "</td>");
                        _sb.Append("<td " + MailTableCelltd + "><b>Date</b></td><td " + MailTableCelltd + ">" + row["CancelDate"].ToString() + "</td>");
                        _sb.Append("</tr>");
                    }
                    // The RM row and remarks appear once Approver1_Status is not "0".
                    if (dt.Rows[0]["Approver1_Status"].ToString() != "0")
                    {
                        _sb.Append("<tr " + MailFormatTrBgcolor + ">");
                        _sb.Append("<td " + MailTableCelltd + "><b>RM Status</b> </td><td " + MailTableCelltd + ">" + row["RMStatus"].ToString() + "</td>");
                        _sb.Append("<td " + MailTableCelltd + "><b>Date</b></td><td " + MailTableCelltd + ">" + row["Approver1_Date"].ToString() + "</td>");
                        _sb.Append("</tr>");
                        _sb.Append("<tr>");
                        _sb.Append("<td " + MailTableCelltd + "><b>Remarks</b></td><td colspan='3' " + MailTableCelltd + ">" + row["Approver1_Remarks"].ToString() + "</td>");
                        _sb.Append("</tr>");
                    }
                    // The HOD row needs a non-zero second status and the module currently at two
                    // levels. Unlike ViewRequest, it does not also require the first status to be
                    // "1".
                    if (dt.Rows[0]["Approver2_Status"].ToString() != "0" && GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.CompOff) == "2")
                    {
                        _sb.Append("<tr " + MailFormatTrBgcolor + ">");
                        _sb.Append("<td " + MailTableCelltd + "><b>HOD Status</b></td><td " + MailTableCelltd + ">" + row["HODStatus"].ToString() + "</td>");
                        _sb.Append("<td " + MailTableCelltd + "><b>Date </b></td><td " + MailTableCelltd + ">" + row["Approver2_Date"].ToString() + "</td>");
                        _sb.Append("</tr>");
                        _sb.Append("<tr>");
                        _sb.Append("<td " + MailTableCelltd + "><b>Remarks</b></td><td colspan='3' " + MailTableCelltd + ">" + row["Approver2_Remarks"].ToString() + "</td>");
                        _sb.Append("</tr>");
                    }
                    _sb.Append("</table>");
                    sbody.Append(_sb);
                    // The summary and table are joined and wrapped in the common layout once, and
                    // every recipient gets the same body.
                    string mailBody = _objMailBody.GetMailFormat(sbody.ToString(), 0);

                    // UserId is the request owner from the row and drives the RM and HOD lookups.
                    // Convert.ToInt32 throws on a NULL or non-numeric value, and the catch below
                    // logs it.
                    int UserId = Convert.ToInt32(row["UserID"]);
                    string UserEmail = GeneralFunction.GetEmailID(UserEmailType.UserEmail, row["UserID"].ToString());
                    string Approver1 = _objMaiLBodyLA.GetLvRMEmailID(UserId);
                    string Approver2 = _objMaiLBodyLA.GetLvHODEmailID(UserId);
                    // Address of the person acting, used as the sender of mails from the actor to
                    // others.
                    string offBehalfOf = GeneralFunction.GetEmailID(UserEmailType.UserEmail, UserID);

                    // "UserView" means the owner's own action. The owner gets a mail from the
                    // admin portal address, and the RM gets one from the actor's address.
                    if (Type == "UserView")
                    {
                        if (UserEmail != "")
                        {
                            GeneralFunction.SendMailWithService("Comp Off Cancellation Mail Form Admin Portal to To User - Mobile APP",
                                mailBody, GeneralFunction.GetEmailIDForAdminPortal(), UserEmail, "Comp Off Cancelled-(BY " + GeneralFunction.GetUserName(UserNameType.EmpName, UserID) + ")", "", "");
                        }
                        else
                        {
                            // A missing owner address is logged against the row's request number,
                            // and the RM mail below is still attempted.
                            GeneralFunction.SendMail_ErrorLog("Comp Off Cancellation Mail Form Admin Portal to To User - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                        }

                        // Both the RM address and the actor's address are needed; if either is
                        // empty, only an error entry is logged.
                        if (Approver1 != "" && offBehalfOf != "")
                        {
                            GeneralFunction.SendMailWithService("Comp Off Cancellation Mail From User To RM - Mobile APP",
                                mailBody, offBehalfOf, Approver1, "Comp Off Cancelled-(BY " + GeneralFunction.GetUserName(UserNameType.EmpName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Comp Off Cancellation Mail from User To RM - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                        }
                    }
                    else if (Type == "Level1" && ActionStatus == 1)
                    {
                        // After an RM approval the owner is mailed from the RM's address.
                        if (UserEmail != "" && offBehalfOf != "")
                        {
                            GeneralFunction.SendMailWithService("Comp Off " + Status + " Mail From RM To User - Mobile APP", mailBody, offBehalfOf, UserEmail, "Comp Off " + Status + "-(BY " + GeneralFunction.GetUserName(UserNameType.EmpName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Comp Off " + Status + " Mail From RM To User - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                        }
                        // The HOD is also mailed, but only when the RM and HOD addresses differ
                        // and the request was stored with ApprovalLevel "2". Example: RM address
                        // R, HOD address H, level "2", ActionStatus 1 sends mails to the owner and
                        // to H with the subject "Comp Off Approval-(BY name)".
                        if (Approver1 != Approver2)
                        {
                            if (row["ApprovalLevel"].ToString() == "2")
                            {
                                if (Approver2 != "" && offBehalfOf != "")
                                {
                                    GeneralFunction.SendMailWithService("Comp Off " + Status + " Mail From RM To HOD - Mobile APP", mailBody, offBehalfOf, Approver2, "Comp Off " + Status + "-(BY " + GeneralFunction.GetUserName(UserNameType.EmpName, UserID) + ")", "", "");
                                }
                                else
                                {
                                    GeneralFunction.SendMail_ErrorLog("Comp Off " + Status + " Mail From RM To HOD - Mobile APP", "HOD Mail is Not Set", row["ReqNo"].ToString());
                                }
                            }
                        }
                    }
                    else if (Type == "Level1" && ActionStatus == 2)
                    {
                        // On an RM disapproval only the owner is mailed; the HOD is not told.
                        if (UserEmail != "" && offBehalfOf != "")
                        {
                            GeneralFunction.SendMailWithService("Comp Off " + Status + " Mail From RM To User - Mobile APP", mailBody, offBehalfOf, UserEmail, "Comp Off " + Status + "-(BY " + GeneralFunction.GetUserName(UserNameType.EmpName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Comp Off " + Status + " Mail From RM To User - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                        }
                    }
                    else if (Type == "Level2")
                    {
                        // An HOD action of either kind mails only the owner, and Status puts
                        // Approval or Disapproval in the subject. Any other Type, such as Level3,
                        // sends no mail at all.
                        if (UserEmail != "" && offBehalfOf != "")
                        {
                            GeneralFunction.SendMailWithService("Comp Off " + Status + " Mail From HOD To User - Mobile APP", mailBody, offBehalfOf, UserEmail, "Comp Off " + Status + "-(BY " + GeneralFunction.GetUserName(UserNameType.EmpName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Comp Off " + Status + " Mail From HOD To User - Mobile APP", "User Mail is Not Set", row["ReqNo"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under the request number passed in, since the row may never
                // have been read.
                GeneralFunction.SendMail_ErrorLog("Comp Off Approval Mail - Mobile APP", ex.Message, ReqNo);
            }
        }
        #endregion Private


    }
}
