/*
 * Handles the mobile app's leave workflow on top of stored procedures. Each public method takes a
 * request object and the expected token, rejects the request when its TokenNo differs, and answers
 * with a Status/Message response. A client first loads cycle years, balances and type settings,
 * then sizes a date range with CalculateDays, then files it with leaveSubmitRequest, which checks
 * the rules again in ValidateLeaves before writing. After a successful write it mails and notifies
 * the RM. Approvers list, view and act on requests, and users list their own requests and cancel
 * them. Ledger, eligibility and leave-detail queries go through the shared objLeaveModules field,
 * and mail bodies are built here as HTML strings.
 */
using PELNONO.BaseLibrary;
using PELNONO.Solbedex.BaseLibrary;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;


namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Derives from UploadFile, which supplies the SaveFile call used to store a leave's attached
    /// document. Instances carry per-object state in the fields at the end of the class, including
    /// one LeaveModules instance shared by most methods.
    /// </summary>
    public class Leave : UploadFile
    {
        #region Common Function
        /// <summary>
        /// Returns whatever SELECT_RM yields for the user; LeaveBalance reads RM, HOD, GENDER and
        /// MARITAL_STATUS from the first row of the same procedure.
        /// </summary>
        public System.Data.DataTable Get_RM(string UID)
        {
            DataTable dt;
            SqlParameter[] p = new SqlParameter[1];
            p[0] = new SqlParameter("@UID", UID);
            dt = DataAccess.GetDataTable("[dbo].[SELECT_RM]", System.Data.CommandType.StoredProcedure, p);
            return dt;

        }

        /// <summary>
        /// Passes LeaveType straight to the procedure. LeaveBalance calls it with 0 and lists every
        /// returned row, while GetDataOnLeaveTypeChange passes one type ID and reads only the first
        /// row.
        /// </summary>
        public System.Data.DataTable GetEligibleLeaveTypes(string UID, int LeaveType)
        {
            DataTable dt;
            SqlParameter[] p = new SqlParameter[2];
            p[0] = new SqlParameter("@UID", UID);
            p[1] = new SqlParameter("@LEAVE_TYPE", LeaveType);
            dt = DataAccess.GetDataTable("[dbo].[LEAVE_GETELIGIBLE_LEAVES]", System.Data.CommandType.StoredProcedure, p);
            return dt;

        }

        /// <summary>
        /// Sends all seven values as procedure parameters. Fromdate and ExcludeLeaveType default to
        /// empty strings, so a caller that omits them sends empty strings, not database nulls.
        /// </summary>
        public System.Data.DataTable ShowLeaveLedger(int Year, int UID, int Leave_Type, int PlantID, string AsonDate, string ExcludeLeaveType = "", string Fromdate = "")
        {
            SqlParameter[] P = new SqlParameter[7];

            P[0] = new SqlParameter("@YEAR", Year);
            P[1] = new SqlParameter("@UID", UID);

            P[2] = new SqlParameter("@LEAVE_TYPE", Leave_Type);
            P[3] = new SqlParameter("@PlantID", PlantID);
            P[4] = new SqlParameter("@FROMDATE", Fromdate);
            P[5] = new SqlParameter("@ASONDATE", AsonDate);
            P[6] = new SqlParameter("@EXCLUDELEAVETYPE", ExcludeLeaveType);


            DataTable dt = DataAccess.GetDataTable("LEAVE_GET_LEAVE_LEDGER", System.Data.CommandType.StoredProcedure, P);



            return dt;
        }


        /// <summary>
        /// Lists the leave cycle years available to one user, with their display names and a
        /// selected-year marker.
        /// </summary>
        public GetFinancialCalendarYearRes GetFinancialCalendarYear(GetFinancialCalendarYearReq clientReq, string tokenNo)
        {
            GetFinancialCalendarYearRes resp = new GetFinancialCalendarYearRes();
            try
            {
                // A plain string comparison of the caller's token with the expected one; any
                // mismatch, including a null on one side, ends in the "Invalid Token Number."
                // response.
                if (clientReq.TokenNo == tokenNo)
                {
                    if (!string.IsNullOrEmpty(clientReq.UserId))
                    {
                        SqlParameter[] p = new SqlParameter[1];
                        p[0] = new SqlParameter("@UserID", clientReq.UserId);
                        DataTable dt = DataAccess.GetDataTable("[dbo].[Leave_CycleMaster_SelectForLeave]", System.Data.CommandType.StoredProcedure, p);
                        // When the procedure returns no rows, neither Status nor Message is set,
                        // so the caller receives the response object's default values rather than
                        // an error.
                        if (dt.Rows.Count > 0)
                        {
                            List<YearList> _YearList = new List<YearList>();
                            foreach (DataRow dr in dt.Rows)
                            {
                                YearList _year = new YearList();
                                _year.YearId = dr["LvCycleYear"].ToString();
                                _year.YearName = dr["LvCycleName"].ToString();
                                // SelYear is copied as a string for each row, so the client can
                                // tell which cycle year to preselect.
                                _year.YearSelected = dr["SelYear"].ToString();

                                _YearList.Add(_year);
                            }
                            resp.YearList = _YearList;
                            resp.Message = "Success";
                            resp.Status = true;
                        }
                    }
                    else
                    {
                        resp.Message = "Invalid User ID";
                        resp.Status = false;
                    }

                }
                else
                {
                    resp.Message = "Invalid Token Number.";
                    resp.Status = false;
                }
            }
            catch (Exception ex)
            {
                // Every exception, including a database failure, becomes a false Status with the
                // exception text as the message; nothing is rethrown.
                resp.Message = ex.Message.ToString();
                resp.Status = false;
            }
            return resp;
        }


        /// <summary>
        /// Builds the balance screen. It first checks that the user's profile holds what the
        /// approval flow needs, then adds the eligible leave types and cycle years, and finally
        /// fills one balance row per ledger entry, filtered by gender.
        /// </summary>
        public LeaveBalanceTypeResList LeaveBalance(LeaveBasicReq clientReq, string tokenNo)
        {
            LeaveBalanceTypeResList resp = new LeaveBalanceTypeResList();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    string Gender = "";
                    SqlParameter[] p = new SqlParameter[1];
                    p[0] = new SqlParameter("@UID", clientReq.UserID);
                    // Gender is read from this row and used later in the ledger filter. If the
                    // procedure returns no rows, all profile checks are skipped and Gender stays
                    // empty.
                    DataTable dt = DataAccess.GetDataTable("SELECT_RM", System.Data.CommandType.StoredProcedure, p);
                    if (dt.Rows.Count > 0)
                    {
                        resp.RMName = dt.Rows[0]["RM"].ToString();
                        Gender = dt.Rows[0]["GENDER"].ToString();
                        // The profile checks run in a fixed order (gender, marital status, then
                        // approvers), and the first missing value ends the call with its own
                        // message.
                        if (string.IsNullOrEmpty(dt.Rows[0]["GENDER"].ToString()))
                        {
                            resp.Message = "Your Gender is not assigned!";
                            resp.Status = false;
                            return resp;
                        }

                        if (string.IsNullOrEmpty(dt.Rows[0]["MARITAL_STATUS"].ToString()))
                        {
                            resp.Message = "Your Marital Status is not assigned";
                            resp.Status = false;
                            return resp;
                        }
                        // With a two-level approval setting, a profile missing both RM and HOD
                        // gets this combined message before the single-HOD check below can run.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.Leave) == "2" && dt.Rows[0]["RM"].ToString() == "" && dt.Rows[0]["HOD"].ToString() == "")
                        {
                            resp.Message = "Your RM and HOD is not set.";
                            resp.Status = false;
                            return resp;
                        }
                        // A one-level setting needs only an RM; the HOD value is not checked on
                        // this path.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.Leave) == "1" && dt.Rows[0]["RM"].ToString() == "")
                        {
                            resp.Message = "Your RM is not set.";
                            resp.Status = false;
                            return resp;
                        }
                        // Reached with level "2" only when at least one of RM and HOD is set, so
                        // this catches a set RM with a missing HOD.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.Leave) == "2" && dt.Rows[0]["HOD"].ToString() == "")
                        {
                            resp.Message = "Your HOD is not assigned.";
                            resp.Status = false;
                            return resp;
                        }

                        // Type 0 asks for the full eligible list; an empty result just leaves
                        // objLeaveType unset and does not fail the call.
                        DataTable dtLeaveTypes = GetEligibleLeaveTypes(clientReq.UserID, 0);
                        if (dtLeaveTypes.Rows.Count > 0)
                        {
                            List<LeaveType> _LeaveTypeList = new List<LeaveType>();
                            for (int i = 0; i < dtLeaveTypes.Rows.Count; i++)
                            {
                                LeaveType _LeaveType = new LeaveType();
                                _LeaveType.LeaveTypeID = dtLeaveTypes.Rows[i]["LEAVE_TYPE"].ToString();
                                _LeaveType.LeaveTypeText = dtLeaveTypes.Rows[i]["LEAVE_NAME"].ToString();
                                _LeaveTypeList.Add(_LeaveType);
                            }
                            resp.objLeaveType = _LeaveTypeList;
                        }


                        SqlParameter[] PLeaveCalFinYear = new SqlParameter[1];
                        PLeaveCalFinYear[0] = new SqlParameter("@UserID", clientReq.UserID);
                        // The same procedure that GetFinancialCalendarYear uses, read here without
                        // the SelYear column.
                        DataTable dtLeaveCalFinYear = DataAccess.GetDataTable("[dbo].[Leave_CycleMaster_SelectForLeave]", System.Data.CommandType.StoredProcedure, PLeaveCalFinYear);
                        if (dtLeaveCalFinYear.Rows.Count > 0)
                        {
                            List<LeaveCalFinYear> _LeaveCalFinYearList = new List<LeaveCalFinYear>();
                            for (int i = 0; i < dtLeaveCalFinYear.Rows.Count; i++)
                            {
                                LeaveCalFinYear _LeaveCalFinYear = new LeaveCalFinYear();
                                _LeaveCalFinYear.Year = dtLeaveCalFinYear.Rows[i]["LvCycleYear"].ToString();
                                _LeaveCalFinYear.YearName = dtLeaveCalFinYear.Rows[i]["LvCycleName"].ToString();
                                _LeaveCalFinYearList.Add(_LeaveCalFinYear);
                            }
                            resp.objLeaveCalFinYear = _LeaveCalFinYearList;
                        }
                    }
                    // Runs outside the profile block, so it also runs when SELECT_RM returned no
                    // rows. Type 0 asks for every ledger row of the requested year, and the call
                    // goes through the shared LeaveModules instance, not this class's own
                    // ShowLeaveLedger.
                    DataTable dtLeaveLedger = objLeaveModules.ShowLeaveLedger(Convert.ToInt32(clientReq.Year), Int32.Parse(clientReq.UserID), 0, "", "", "", false);
                    if (dtLeaveLedger.Rows.Count > 0)
                    {
                        List<LeaveBalanceType> _LeaveBalanceTypeList = new List<LeaveBalanceType>();
                        for (int i = 0; i < dtLeaveLedger.Rows.Count; i++)
                        {
                            // Collapses ALLOWED_GENDER to two codes: "F" becomes "2" and every
                            // other value, including empty, becomes "1".
                            string LeaveGender = Convert.ToString(dtLeaveLedger.Rows[i]["ALLOWED_GENDER"]) == "F" ? "2" : "1";
                            string LeaveType = Convert.ToString(dtLeaveLedger.Rows[i]["LEAVE_NAME_SYSTEM"]);
                            // Rows not limited to "F" are shown unless their system name is ML in
                            // any letter case. For example, a ledger row with ALLOWED_GENDER "M"
                            // and system name "ml" is left out.
                            if (LeaveGender == "1" && LeaveType.ToUpper() != "ML")
                            {
                                _LeaveBalanceTypeList.Add(new LeaveBalanceType
                                {
                                    LeaveType = (GetLeaveType(Convert.ToString(dtLeaveLedger.Rows[i]["LEAVE_NAME"]))),
                                    CarryForwarded = (dtLeaveLedger.Rows[i]["CARRYFORWARDED"]).ToString(),
                                    CreditedIn = (dtLeaveLedger.Rows[i]["CREDITED"]).ToString(),
                                    AvailedIn = Convert.ToString(dtLeaveLedger.Rows[i]["AVAILED"]),
                                    PendingForApproval = Convert.ToString(dtLeaveLedger.Rows[i]["PENDING"]),
                                    Balance = Convert.ToString(dtLeaveLedger.Rows[i]["BALANCE"]),
                                });
                            }
                            else if (LeaveGender == "2" && Gender != "1")
                            {
                                // Rows limited to "F" are shown whenever the user's GENDER is not
                                // "1", which includes a Gender left empty because SELECT_RM
                                // returned no rows.
                                _LeaveBalanceTypeList.Add(new LeaveBalanceType
                                {
                                    LeaveType = (GetLeaveType(Convert.ToString(dtLeaveLedger.Rows[i]["LEAVE_NAME"]))),
                                    CarryForwarded = (dtLeaveLedger.Rows[i]["CARRYFORWARDED"]).ToString(),
                                    CreditedIn = (dtLeaveLedger.Rows[i]["CREDITED"]).ToString(),
                                    AvailedIn = Convert.ToString(dtLeaveLedger.Rows[i]["AVAILED"]),
                                    PendingForApproval = Convert.ToString(dtLeaveLedger.Rows[i]["PENDING"]),
                                    Balance = Convert.ToString(dtLeaveLedger.Rows[i]["BALANCE"]),
                                });
                            }
                        }
                        resp.objLeaveBalanceType = _LeaveBalanceTypeList;
                        resp.Status = true;
                        resp.Message = "Success";
                    }
                    else
                    {
                        // An empty ledger fails the whole call, even when the type and year lists
                        // above were filled.
                        resp.Status = false;
                        resp.Message = "Leave Details Balance Not Available";
                    }
                }
                else
                {
                    resp.Message = "Invalid User Id";
                    resp.Status = false;
                }
            }
            else
            {
                resp.Message = "Invalid Token Number.";
                resp.Status = false;
            }
            return resp;
        }

        /// <summary>
        /// Maps the four known leave names to short codes case-insensitively, along with "lwp" to
        /// "LWP". Any other name is returned as given; for example, "Earned Leave" becomes "EL" and
        /// "Comp Off" stays "Comp Off".
        /// </summary>
        public string GetLeaveType(string LeaveType)
        {
            string ltv = "";
            if (LeaveType.ToLower() == "earned leave") { ltv = "EL"; }
            else if (LeaveType.ToLower() == "casual leave") { ltv = "CL"; }
            else if (LeaveType.ToLower() == "sick leave") { ltv = "SL"; }
            else if (LeaveType.ToLower() == "maternity leave") { ltv = "ML"; }
            else if (LeaveType.ToLower() == "lwp") { ltv = "LWP"; }
            else { ltv = LeaveType; }
            return ltv;
        }

        /// <summary>
        /// Returns the settings of one leave type for the apply screen: system name, credit type,
        /// per-request cap, document day limit, future grace period, frequency cap, and which
        /// inputs to show. For a type that is not exempt, it also fails when the balance is zero.
        /// CalculateDays later reads MaximumFrequency, FutureGracePeriod and CertificateReqDayLmt
        /// from its own request, and those fields have the same names as the ones returned here.
        /// </summary>
        public LeaveTypeRes GetDataOnLeaveTypeChange(LeaveTypeReq clientReq, string tokenNo)
        {
            LeaveTypeRes resp = new LeaveTypeRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    // LeaveTypeID must parse as an integer; a non-numeric value throws here, and
                    // this method has no catch.
                    DataTable dtLeaveType = GetEligibleLeaveTypes(clientReq.UserID, Int32.Parse(clientReq.LeaveTypeID));
                    if (dtLeaveType.Rows.Count > 0)
                    {
                        resp.SystemLeaveName = dtLeaveType.Rows[0]["LEAVE_NAME_SYSTEM"].ToString();
                        resp.Credit_Type = dtLeaveType.Rows[0]["CREDIT_TYPE"].ToString();
                        // An empty AT_ATIME_TAKEN becomes "0", so the client always receives a
                        // number for the per-request cap.
                        if (!string.IsNullOrEmpty(dtLeaveType.Rows[0]["AT_ATIME_TAKEN"].ToString()))
                        {
                            resp.AtAtimedays = dtLeaveType.Rows[0]["AT_ATIME_TAKEN"].ToString();
                        }
                        else
                        {
                            resp.AtAtimedays = "0";
                        }
                        if (resp.AtAtimedays == null)
                        {
                            resp.AtAtimedays = "0";
                        }
                        resp.CertificateReqDayLmt = dtLeaveType.Rows[0]["AttachDocAfterDays"].ToString(); //Doc is required after this number of days
                        // FutureGracePeriod is set only when the column has a value; otherwise it
                        // keeps the response's default.
                        if (!string.IsNullOrEmpty(dtLeaveType.Rows[0]["FUTUREDATE_GRACEPERIOD"].ToString())) resp.FutureGracePeriod = dtLeaveType.Rows[0]["FUTUREDATE_GRACEPERIOD"].ToString();
                        // Both an empty value and "0" come back as "0"; CalculateDays only
                        // enforces the frequency cap when the value it receives parses above zero.
                        if (dtLeaveType.Rows[0]["MAXIMUM_FREQUENCY"].ToString() != "0" && !string.IsNullOrEmpty(dtLeaveType.Rows[0]["MAXIMUM_FREQUENCY"].ToString()))
                        {
                            resp.MaximumFrequency = dtLeaveType.Rows[0]["MAXIMUM_FREQUENCY"].ToString();
                        }
                        else
                        {
                            resp.MaximumFrequency = "0";
                        }
                        // Only the ML system name shows the delivery-date input;
                        // leaveSubmitRequest requires that date for ML.
                        if (dtLeaveType.Rows[0]["LEAVE_NAME_SYSTEM"].ToString() == "ML")
                        {
                            resp.IsDeliveryDateVisable = true;
                        }
                        else
                        {
                            resp.IsDeliveryDateVisable = false;
                        }
                        // A type ID of "0" skips every balance and detail lookup and goes to the
                        // branch that shows both half-day options.
                        if (clientReq.LeaveTypeID != "0")
                        {
                            double dBalLeave = 0;
                            // Types whose system name is in BalancenottobeChecked skip the ledger
                            // lookup and the zero-balance refusal and go to the half-day check in
                            // the else branch.
                            if (Array.IndexOf(BalancenottobeChecked, resp.SystemLeaveName) == -1)
                            {
                                // Replaces the shared LeaveModules field with a new instance, so
                                // later calls on this object use the new one.
                                objLeaveModules = new Welleto.LeaveModule.LeaveModules();
                                // dtLeaveType now holds the ledger row, not the type settings, so
                                // the COMP OFF and Week Off tests below read LEAVE_NAME_SYSTEM
                                // from the ledger result.
                                dtLeaveType = objLeaveModules.ShowLeaveLedger(Convert.ToInt32(clientReq.FYear), Int32.Parse(clientReq.UserID), Int32.Parse(clientReq.LeaveTypeID), "", "", "");
                                if (dtLeaveType.Rows.Count > 0)
                                {
                                    dBalLeave = double.Parse(dtLeaveType.Rows[0]["BALANCE"].ToString());
                                }
                                // With no ledger row the balance stays 0, so a missing ledger also
                                // fails here. Only a LeaveTypeText of exactly "ALWP" passes with a
                                // zero balance.
                                if (dBalLeave == 0 && clientReq.LeaveTypeText != "ALWP")
                                {
                                    resp.Status = false;
                                    resp.Message = "Your " + clientReq.LeaveTypeText + " Balance is 0";
                                    return resp;
                                }

                                // For COMP OFF the client picks from individual comp-off entries,
                                // so the entries are listed and half-day options are hidden. The
                                // call fails if the user has none.
                                if (dtLeaveType.Rows.Count > 0 && dtLeaveType.Rows[0]["LEAVE_NAME_SYSTEM"].ToString() == "COMP OFF")
                                {
                                    resp.IsCompOffVisable = true;
                                    DataTable dtUserCompOff = objLeaveModules.GetCompOffLeaveDetails(clientReq.UserID);
                                    if (dtUserCompOff.Rows.Count > 0)
                                    {
                                        List<UsersCompOff> _UsersCompOff = new List<UsersCompOff>();
                                        for (int i = 0; i < dtUserCompOff.Rows.Count; i++)
                                        {
                                            _UsersCompOff.Add(new UsersCompOff
                                            {
                                                CompOffID = (dtUserCompOff.Rows[i]["CompOffID"]).ToString(),
                                                CompOffDate = (dtUserCompOff.Rows[i]["COMPOFFDATE"]).ToString(),
                                                NoOfDays = dtUserCompOff.Rows[i]["NOOFDAYS"].ToString(),
                                                ReqDate = Convert.ToString(dtUserCompOff.Rows[i]["REQDATE"]),
                                                AvailedDays = Convert.ToString(dtUserCompOff.Rows[i]["AVAILEDDAYS"]),
                                                Balance = dtUserCompOff.Rows[i]["BALANCE"].ToString(),
                                            });
                                        }
                                        resp.UsersCompOff = _UsersCompOff;
                                        // Half days are switched off for comp-off entries, which
                                        // carry their own day counts.
                                        resp.IsFirstHalfVisable = false;
                                        resp.IsSecondHalfVisable = false;
                                    }
                                    else
                                    {
                                        resp.Status = false;
                                        resp.Message = "Your Compoff is 0.";
                                        return resp;

                                    }
                                }
                                else if (dtLeaveType.Rows.Count > 0 && dtLeaveType.Rows[0]["LEAVE_NAME_SYSTEM"].ToString() == "Week Off")
                                {
                                    // Week Off works like COMP OFF: the client picks from the
                                    // user's week-off entries, the call fails when there are none,
                                    // and half-day options are hidden.
                                    resp.IsWeekOffVisable = true;
                                    DataTable dtUserWeekOff = objLeaveModules.GetWeekOffLeaveDetails(clientReq.UserID);
                                    if (dtUserWeekOff.Rows.Count > 0)
                                    {
                                        List<UsersWeekOff> _UsersWeekOff = new List<UsersWeekOff>();
                                        for (int i = 0; i < dtUserWeekOff.Rows.Count; i++)
                                        {
                                            _UsersWeekOff.Add(new UsersWeekOff
                                            {
                                                WeekOffID = (dtUserWeekOff.Rows[i]["WeekOffID"]).ToString(),
                                                WeekOffDate = (dtUserWeekOff.Rows[i]["WeekOffDate"]).ToString(),
                                                NoOfDays = dtUserWeekOff.Rows[i]["NOOFDAYS"].ToString(),
                                                WeekOfType = Convert.ToString(dtUserWeekOff.Rows[i]["Remarks"]),
                                                AvailedDays = Convert.ToString(dtUserWeekOff.Rows[i]["AVAILEDDAYS"]),
                                                Balance = dtUserWeekOff.Rows[i]["BALANCE"].ToString(),
                                            });
                                        }
                                        resp.UsersWeekOff = _UsersWeekOff;
                                        resp.IsFirstHalfVisable = false;
                                        resp.IsSecondHalfVisable = false;
                                    }
                                    else
                                    {
                                        resp.Status = false;
                                        resp.Message = "No weekoff found.";
                                        return resp;

                                    }
                                }
                                else
                                {
                                    // For all other types, both half-day options start hidden and
                                    // are shown only if the type's settings allow half days.
                                    resp.IsCompOffVisable = false;
                                    resp.IsFirstHalfVisable = false;
                                    resp.IsSecondHalfVisable = false;
                                    dtLeaveType = objLeaveModules.GetEligibleLeaveTypes(clientReq.UserID, Int32.Parse(clientReq.LeaveTypeID));
                                    if (dtLeaveType.Rows.Count > 0)
                                    {
                                        // The flag is compared as text, so a stored bit that reads
                                        // "True" in any letter case turns on both halves.
                                        if (dtLeaveType.Rows[0]["ALLOW_HALFDAY"].ToString().ToUpper() == "TRUE")
                                        {
                                            resp.IsFirstHalfVisable = true;
                                            resp.IsSecondHalfVisable = true;
                                        }
                                    }
                                }
                                resp.Status = true;
                                resp.Message = "Success";
                            }
                            else
                            {
                                // Exempt types get only the half-day setting; no balance is read
                                // and a zero balance does not block them.
                                DataTable dtLeaveHalfDays = objLeaveModules.GetEligibleLeaveTypes(clientReq.UserID, Int32.Parse(clientReq.LeaveTypeID));
                                if (dtLeaveHalfDays.Rows.Count > 0)
                                {
                                    if (dtLeaveHalfDays.Rows[0]["ALLOW_HALFDAY"].ToString().ToUpper() == "TRUE")
                                    {
                                        resp.IsFirstHalfVisable = true;
                                        resp.IsSecondHalfVisable = true;
                                    }
                                }
                                resp.Status = true;
                                resp.Message = "Success";
                            }
                        }
                        else
                        {
                            // No type chosen yet: both halves are offered and the call succeeds
                            // without any lookup.
                            resp.IsFirstHalfVisable = true;
                            resp.IsSecondHalfVisable = true;
                            resp.Status = true;
                            resp.Message = "Success";
                        }

                    }
                    else
                    {
                        resp.Message = "Data Not Found";
                        resp.Status = false;
                    }
                }
                else
                {
                    resp.Message = "Invalid User Id";
                    resp.Status = false;
                }
            }
            else
            {
                resp.Message = "Invalid Token Number.";
                resp.Status = false;
            }
            return resp;
        }

        /// <summary>
        /// Returns one row per ledger entry for the given year without the gender and ML filters
        /// that LeaveBalance applies, and shows LEAVE_NAME as stored instead of its short code.
        /// </summary>
        public LeaveYearResList LeaveGetBalanceOnYear(LeaveYearReq clientReq, string TokenNo)
        {
            LeaveYearResList resp = new LeaveYearResList();
            if (clientReq.TokenNo != TokenNo)
            {
                resp.Message = "Invalid Token Number.";
                resp.Status = false;
                return resp;
            }
            // UserID is parsed without an empty check, so a missing or non-numeric ID throws, and
            // this method has no catch.
            DataTable dtLeaveLedger = objLeaveModules.ShowLeaveLedger(Convert.ToInt32(clientReq.Year), Int32.Parse(clientReq.UserID), 0, "", "", "", false);
            if (dtLeaveLedger.Rows.Count > 0)
            {
                List<LeaveBalanceType> _LeaveBalanceTypeList = new List<LeaveBalanceType>();
                for (int i = 0; i < dtLeaveLedger.Rows.Count; i++)
                {
                    _LeaveBalanceTypeList.Add(new LeaveBalanceType
                    {
                        LeaveType = Convert.ToString(dtLeaveLedger.Rows[i]["LEAVE_NAME"]),
                        CarryForwarded = (dtLeaveLedger.Rows[i]["CARRYFORWARDED"]).ToString(),
                        CreditedIn = (dtLeaveLedger.Rows[i]["CREDITED"]).ToString(),
                        AvailedIn = Convert.ToString(dtLeaveLedger.Rows[i]["AVAILED"]),
                        PendingForApproval = Convert.ToString(dtLeaveLedger.Rows[i]["PENDING"]),
                        Balance = Convert.ToString(dtLeaveLedger.Rows[i]["BALANCE"]),
                    });
                }
                resp.objLeaveBalanceType = _LeaveBalanceTypeList;
                resp.Status = true;
                resp.Message = "Success";
            }
            else
            {
                resp.Status = false;
                resp.Message = "Leave Details Balance Not Available";
            }

            return resp;
        }

        /// <summary>
        /// Gets the raw day count for a date range from the DBO.CALDAYS function, then adjusts it
        /// for half days. It returns the count with first-half and second-half markers, where "1"
        /// marks the first half, "2" the second half, and "0" an unused half.
        /// </summary>
        public void CalDays(int UserID, int LeaveTypeID, bool FirstHalf, bool SecondHalf, string FromDate, string ToDate, out string FirstHalfStatus, out string SecondHalfStatus, out double Days)
        {
            string strsql;
            //VARIABLE FOR DAYS CALCULATION
            strsql = "SELECT DBO.CALDAYS(@FROMDATE,@TODATE,@UID,@LEAVETYPE) DAYS";
            // Dates go through CommonFunction.DateConvert before they are passed to the SQL
            // function; the user and leave type let the function apply type-specific day rules.
            SqlParameter[] p = new SqlParameter[4];
            p[0] = new SqlParameter("@FROMDATE", CommonFunction.DateConvert(FromDate).ToString());
            p[1] = new SqlParameter("@TODATE", CommonFunction.DateConvert(ToDate).ToString());
            p[2] = new SqlParameter("@UID", UserID);
            p[3] = new SqlParameter("@LEAVETYPE", LeaveTypeID);
            FirstHalfStatus = string.Empty;
            SecondHalfStatus = string.Empty;
            Days = 0;

            // The out values start as empty strings and zero, so they stay that way when the query
            // returns no row.
            DataSet DS = DataAccess.GetDataSet(strsql, CommandType.Text, p);
            if (DS.Tables[0].Rows.Count > 0)
            {
                // The database count is the starting point. The half-day rules below either
                // replace it, for a single day, or subtract from it, for a range.
                Days = Convert.ToDouble(DS.Tables[0].Rows[0]["DAYS"].ToString());
                //Check for same day
                if (FromDate == ToDate)
                {
                    // For a single day the database count is replaced: one half gives 0.5. The
                    // both-halves check runs last, so it overrides the single-half results and
                    // gives 1.
                    if (FirstHalf == true)
                    {
                        Days = 0.5;
                        FirstHalfStatus = "1";
                        SecondHalfStatus = "0";
                    }
                    if (SecondHalf == true)
                    {
                        Days = 0.5;
                        SecondHalfStatus = "2";
                        FirstHalfStatus = "0";
                    }
                    // Uses the non-short-circuit & operator; both flags are plain bools, so the
                    // result is the same as with &&.
                    if (SecondHalf == true & FirstHalf == true)
                    {
                        Days = 1;
                        SecondHalfStatus = "2";
                        FirstHalfStatus = "1";
                    }
                }
                //Check for different day
                if (FromDate != ToDate)
                {
                    // Across several days, each flagged half removes half a day from the database
                    // count. For example, with a count of 3, both halves flagged gives 2 and one
                    // half flagged gives 2.5.
                    if (SecondHalf == true & FirstHalf == true)
                    {
                        Days = Days - 1;
                        SecondHalfStatus = "2";
                        FirstHalfStatus = "1";
                    }
                    if (SecondHalf == true && FirstHalf == false)
                    {
                        Days = Days - 0.5;
                        FirstHalfStatus = "0";
                        SecondHalfStatus = "2";
                    }
                    if (SecondHalf == false & FirstHalf == true)
                    {
                        Days = Days - 0.5;
                        FirstHalfStatus = "1";
                        SecondHalfStatus = "0";
                    }
                }
            }
        }

        /// <summary>
        /// Asks Leave_UserDetails_CheckLvExistWkOffHol whether the range clashes with the user's
        /// existing leave, holidays or week-offs. It returns the procedure's Flag text, or an empty
        /// string when no row comes back; callers treat an empty result as no conflict.
        /// </summary>
        private string CheckLvExHolWkOff(string FYear, string userID, string frDate, string toDate, string leaveType, double calLeaveDays, string SecondHalfStatus, string FirstHalfStatus)
        {
            string returnVal = "";
            string frDtDisp = CommonFunction.DateConvert(frDate).Split('/')[0];
            if (Convert.ToInt32(frDtDisp) > 3)
            { frDtDisp = "2022"; }
            else { frDtDisp = "2021"; }

            // The calculated day count and both half markers are sent together, so the procedure
            // judges the same range that CalDays sized.
            SqlParameter[] p = new SqlParameter[9];
            p[0] = new SqlParameter("@UserID", userID);
            p[1] = new SqlParameter("@FrDate", CommonFunction.DateConvert(frDate));
            p[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(toDate));
            p[3] = new SqlParameter("@LeaveType", leaveType);
            p[4] = new SqlParameter("@CalLeaveDays", calLeaveDays);
            p[5] = new SqlParameter("@SndHfStatus", SecondHalfStatus);
            p[6] = new SqlParameter("@FstHfStatus", FirstHalfStatus);
            // OnBehalf is always sent as "1" from this path.
            p[7] = new SqlParameter("@OnBehalf", "1");
            p[8] = new SqlParameter("@Year", FYear);


            DataTable dtCount = DataAccess.GetDataTable("[dbo].[Leave_UserDetails_CheckLvExistWkOffHol]", CommandType.StoredProcedure, p);

            if (dtCount.Rows.Count > 0)
            {
                // Only the first row's Flag is read; any non-empty text is shown to the user as
                // the refusal message.
                returnVal = dtCount.Rows[0]["Flag"].ToString();
            }
            return returnVal;
        }

        /// <summary>
        /// Sizes a requested range and runs the early checks in order: same-day double half, date
        /// before joining, yearly frequency, then conflicts, future grace period and the document
        /// threshold. The first failing check ends the call, and exceptions, including those from
        /// parsing request fields, come back as the message.
        /// </summary>
        public CalDaysRes CalculateDays(CalDaysReq clientReq, string tokenNo)
        {
            CalDaysRes resp = new CalDaysRes();
            try
            {
                if (clientReq.TokenNo == tokenNo)
                {
                    if (!string.IsNullOrEmpty(clientReq.UserID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.FromDate))
                        {
                            // The same-day rule is enforced here, so CalDays never receives a
                            // one-day range with both halves from this caller.
                            if ((clientReq.FromDate == clientReq.ToDate) && Convert.ToBoolean(clientReq.SecondHalfLeave) && Convert.ToBoolean(clientReq.FirstHalfLeave))
                            {
                                resp.Message = "from date and to date are same then user is not allowed to select both first half and second half";
                                resp.Status = false;
                                return resp;
                            }
                            SqlParameter[] pUser = new SqlParameter[2];
                            pUser[0] = new SqlParameter("@UID", clientReq.UserID);
                            // The client's dates may arrive with JSON-escaped slashes, as in "\/",
                            // and are turned back into plain "/" before use; the later "\\/"
                            // replacements give the same string.
                            pUser[1] = new SqlParameter("@FROMDATE", clientReq.FromDate.Replace(@"\/", @"/"));
                            // SQL CONVERT style 103 reads the date as dd/mm/yyyy, so any row
                            // returned means the from date falls before the user's DOJ.
                            DataTable dtuserdet = DataAccess.GetDataTable("SELECT 1 FROM [dbo].[USERS] WHERE UID = @UID AND CONVERT(DATE, @FROMDATE, 103) < DOJ ", CommandType.Text, pUser);
                            if (dtuserdet.Rows.Count > 0)
                            {
                                resp.Message = "You can not apply for a leave before joining date.";
                                resp.Status = false;
                                return resp;
                            }
                            // MaximumFrequency must parse as an integer; a value of 0 or less
                            // turns the frequency check off.
                            if (int.Parse(clientReq.MaximumFrequency) > 0)
                            {
                                // Counts the user's leaves of this type with statuses "0,1"
                                // between the start and end of the current calendar year, using
                                // YearBeg and YearEnd. The count is taken by the server's clock,
                                // not by the requested dates.
                                dtuserdet = objLeaveModules.GetLeaveDetails(clientReq.UserID, "0,1", Welleto.LeaveModule.LeaveModules.YearBeg(DateTime.Now.Year), Welleto.LeaveModule.LeaveModules.YearEnd(DateTime.Now.Year), "", "", "", "", "", "", "", "", "", "", "", "", int.Parse(clientReq.LeaveTypeID));
                                if (dtuserdet.Rows.Count >= int.Parse(clientReq.MaximumFrequency))
                                {
                                    // ML gets a message without "in a Year"; both messages reject
                                    // once the count has reached the cap, e.g. 2 existing leaves
                                    // with a cap of 2.
                                    if (clientReq.SystemLeaveName == "ML")
                                    {
                                        resp.Message = "You can avail " + clientReq.LeaveTypeText + " only " + clientReq.MaximumFrequency + " times.";
                                    }
                                    else
                                    {
                                        resp.Message = "You can avail " + clientReq.LeaveTypeText + " only " + clientReq.MaximumFrequency + " times in a Year.";
                                    }
                                    resp.Status = false;
                                    return resp;
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(clientReq.FromDate) && !string.IsNullOrEmpty(clientReq.ToDate))
                        {
                            string firstHalfStatus = string.Empty;
                            string SecondHalf_Status = string.Empty;
                            double NoOfDays = 0;
                            // The out values from CalDays feed both the conflict check and the
                            // response, so the markers the client sends back at submit match this
                            // calculation.
                            CalDays(Convert.ToInt32(clientReq.UserID), Convert.ToInt32(clientReq.LeaveTypeID), Convert.ToBoolean(clientReq.FirstHalfLeave), Convert.ToBoolean(clientReq.SecondHalfLeave), clientReq.FromDate.Replace("\\/", "/"), clientReq.ToDate.Replace("\\/", "/"), out firstHalfStatus, out SecondHalf_Status, out NoOfDays);
                            double calLeaveDays = NoOfDays;
                            // Runs after the day count because the procedure needs the calculated
                            // days and half markers.
                            string returnVal = CheckLvExHolWkOff(clientReq.FYear, clientReq.UserID, clientReq.FromDate.Replace(@"\/", @"/"), clientReq.ToDate.Replace(@"\/", @"/"), clientReq.LeaveTypeID, calLeaveDays, SecondHalf_Status, firstHalfStatus);
                            if (string.IsNullOrEmpty(returnVal))
                            {

                                // Both an empty value and "0" turn the advance-notice rule off.
                                if (clientReq.FutureGracePeriod != "" && clientReq.FutureGracePeriod != "0")
                                {
                                    int grPrd = Convert.ToInt32(clientReq.FutureGracePeriod);
                                    // The from date must be at least grPrd - 1 days after today.
                                    // For example, with grPrd 3 and today the 10th, a from date of
                                    // the 11th fails because the 12th is later. PL requests under
                                    // 7 days are exempt.
                                    if (DateTime.Today.AddDays(grPrd - 1) > DateTime.ParseExact(clientReq.FromDate.Replace(@"\/", @"/"), "dd/MM/yyyy", provider)
                                        && (clientReq.SystemLeaveName != "PL" || (clientReq.SystemLeaveName == "PL" && calLeaveDays >= 7)))
                                    {
                                        resp.Message = "You can apply leave in " + grPrd.ToString() + " days advance only.";
                                        resp.Status = false;
                                        return resp;
                                    }
                                }
                                // A negative result, such as a half-day subtraction from a small
                                // database count, is reported as 0 days while still counting as a
                                // success.
                                if (NoOfDays <= 0)
                                {
                                    resp.firstHalfStatus = firstHalfStatus;
                                    resp.SecondHalfStatus = SecondHalf_Status;
                                    resp.NoOfDays = 0;
                                    resp.Status = true;
                                    resp.Message = "Success";
                                }
                                else
                                {
                                    resp.firstHalfStatus = firstHalfStatus;
                                    resp.SecondHalfStatus = SecondHalf_Status;
                                    resp.NoOfDays = NoOfDays;
                                    resp.Status = true;
                                    resp.Message = "Success";
                                }


                                // The upload is required when the limit is above -1 and the day
                                // count is greater than it. For example, with a limit of 2, a
                                // 3-day request shows the upload and a 2-day request does not.
                                if (Convert.ToDouble(clientReq.CertificateReqDayLmt) > -1 && double.Parse(NoOfDays.ToString()) > double.Parse(clientReq.CertificateReqDayLmt))
                                    resp.IsUploadDocumentVisable = true;
                                else
                                    resp.IsUploadDocumentVisable = false;
                            }
                            else
                            {
                                // A conflict found by the database procedure is passed on to the
                                // client word for word.
                                resp.Status = false;
                                resp.Message = returnVal;
                            }
                        }
                        else
                        {
                            resp.firstHalfStatus = string.Empty;
                            resp.SecondHalfStatus = string.Empty;
                            resp.Message = "Invalid From Date or To Date";
                            resp.Status = false;
                        }
                    }
                    else
                    {
                        resp.firstHalfStatus = string.Empty;
                        resp.SecondHalfStatus = string.Empty;
                        resp.Message = "Invalid User ID";
                        resp.Status = false;
                    }
                }
                else
                {
                    resp.firstHalfStatus = string.Empty;
                    resp.SecondHalfStatus = string.Empty;
                    resp.Message = "Invalid Token Number.";
                    resp.Status = false;
                }
            }
            catch (Exception ex)
            {
                // The half markers are cleared on every failure path, so a client never keeps
                // stale markers after an error.
                resp.firstHalfStatus = string.Empty;
                resp.SecondHalfStatus = string.Empty;
                resp.Message = ex.Message.ToString();
                resp.Status = false;
            }
            return resp;
        }

        /// <summary>
        /// Runs the server-side rule checks for leaveSubmitRequest and returns false if any check
        /// fails. Every check runs, with no early return. Most checks overwrite ErrorMsg while the
        /// year checks append to it, so the message returned is the one from the last check that
        /// failed to overwrite it.
        /// </summary>
        private bool ValidateLeaves(out string ErrorMsg, string FromDate, string UserID, string ToDate, string LeaveTypeText, string LeaveTypeID, double LeaveDays, string SystemLeaveName, string BalanceYear, string SecondHalfStatus, string FirstHalfStatus)
        {
            ErrorMsg = string.Empty;
            var result = true;
            DateTime currentdate = Convert.ToDateTime(DataAccess.GetCurrectDateTime("MM/dd/yyyy"));
            int frdtyear = Convert.ToDateTime(CommonFunction.DateConvert(FromDate)).Year;
            int todtyear = Convert.ToDateTime(CommonFunction.DateConvert(ToDate)).Year;

            // A zero-day request fails, but the remaining checks still run and may replace this
            // message.
            if (LeaveDays == 0)
            {
                ErrorMsg = "You can't apply leave for 0 days";
                result = false;
            }

            string noClubLvNames = "";
            // CheckClubbing reports whether the range sits next to a leave type this one may not
            // be combined with, and returns those names through noClubLvNames for the message.
            bool isClubExist = objLeaveModules.CheckClubbing(UserID, LeaveTypeID, FromDate, ToDate, SecondHalfStatus, FirstHalfStatus, out noClubLvNames);
            if (isClubExist == true)
            {
                ErrorMsg = SystemLeaveName + " can not be clubbed with " + noClubLvNames;
                result = false;
            }

            double Balance = 0;
            if (!string.IsNullOrEmpty(FromDate))
            {
                // Both dates must parse as dd/MM/yyyy with the invariant culture; a badly formed
                // date throws, and the caller's catch returns the exception text.
                int calCycleYear = DateTime.ParseExact(FromDate, "dd/MM/yyyy", provider).Year;
                int yearTo = DateTime.ParseExact(ToDate, "dd/MM/yyyy", provider).Year;
                if (!(Convert.ToInt32(BalanceYear) == calCycleYear))
                {
                    ErrorMsg = ErrorMsg + "Leave date year mismatched from calendar year.";
                    result = false;
                }
                else if (SystemLeaveName != "ML" && SystemLeaveName != "LWP" && !(Convert.ToInt32(BalanceYear) == yearTo))//leave end year should be same as availed from year ie cyclecalendar startyear	
                {
                    // Apart from ML and LWP, a request may not cross into another year: both dates
                    // must fall in BalanceYear. ML and LWP need only the from date to match.
                    ErrorMsg = ErrorMsg + "Leave to date year mismatched from calendar year.";
                    result = false;
                }
                else
                    calCycleYear = Convert.ToInt32(BalanceYear);

                // The balance is read from the ledger for the leave's year. With no ledger row it
                // stays 0, which makes the balance checks below fail for types that are not
                // exempt.
                DataTable dtLeaveLedger = objLeaveModules.ShowLeaveLedger(calCycleYear, Int32.Parse(UserID), Int32.Parse(LeaveTypeID), "", "", "");
                if (dtLeaveLedger.Rows.Count > 0)
                    Balance = Convert.ToDouble(dtLeaveLedger.Rows[0]["BALANCE"].ToString());
            }
            // COMP OFF skips the type-rule block unless IsCompOffExpViolation returns true for the
            // user; every other type always runs it.
            if (SystemLeaveName != "COMP OFF" || new Welleto.LeaveModule.LeaveModule().IsCompOffExpViolation(UserID))
            {
                DataTable dt = objLeaveModules.GetEligibleLeaveTypes(UserID, Int32.Parse(LeaveTypeID));

                if (dt.Rows.Count > 0)
                {
                    // An empty or "0" AT_ATIME_TAKEN means no per-request cap; otherwise a request
                    // of more days fails, e.g. 4 days against a cap of 3.
                    if (dt.Rows[0]["AT_ATIME_TAKEN"].ToString() != "" && dt.Rows[0]["AT_ATIME_TAKEN"].ToString() != "0")
                    {
                        if (LeaveDays > int.Parse(dt.Rows[0]["AT_ATIME_TAKEN"].ToString()))
                        {
                            ErrorMsg = LeaveTypeText + " can avail only for " + dt.Rows[0]["AT_ATIME_TAKEN"].ToString() + " days at a time";
                            result = false;
                        }
                    }
                    //If Future grace Period > 0 or not null
                    if (dt.Rows[0]["FUTUREDATE_GRACEPERIOD"].ToString() != "" && dt.Rows[0]["FUTUREDATE_GRACEPERIOD"].ToString() != "0")
                    {
                        // Same advance-notice rule as in CalculateDays, here read from the type
                        // settings rather than from the client's request.
                        int grPrd = Convert.ToInt32(dt.Rows[0]["FUTUREDATE_GRACEPERIOD"].ToString());
                        // With grPrd 5 and today the 10th, a from date before the 14th fails; PL
                        // requests under 7 days are exempt.
                        if (DateTime.Today.AddDays(grPrd - 1) > DateTime.ParseExact(FromDate, "dd/MM/yyyy", provider)
                        && (SystemLeaveName != "PL" || (SystemLeaveName == "PL" && LeaveDays >= 7)))
                        {
                            ErrorMsg = "Leave for Future date is not allowed";
                            result = false;
                        }

                    }
                    else if (dt.Rows[0]["FUTUREDATE_GRACEPERIOD"].ToString() != "" && dt.Rows[0]["FUTUREDATE_GRACEPERIOD"].ToString() != "0")
                    {
                        int grPrd = Convert.ToInt32(dt.Rows[0]["FUTUREDATE_GRACEPERIOD"].ToString());
                        if (DateTime.Today.AddDays(grPrd - 1) > DateTime.ParseExact(FromDate, "dd/MM/yyyy", provider))
                        {
                            ErrorMsg = "You can apply leave for " + grPrd.ToString() + " days in advance only.";
                            result = false;
                        }

                    }
                    // BACKDATE_GRACEPERIOD limits how far back a leave may start; empty or "0"
                    // turns the limit off.
                    if ((dt.Rows[0]["BACKDATE_GRACEPERIOD"].ToString()) != "" && (dt.Rows[0]["BACKDATE_GRACEPERIOD"].ToString()) != "0")
                    {
                        int grPrd = Convert.ToInt32(dt.Rows[0]["BACKDATE_GRACEPERIOD"].ToString());
                        // The from date may be at most grPrd days before today. For example, with
                        // grPrd 5 and today the 20th, a from date of the 14th fails and the 15th
                        // passes.
                        if (DateTime.ParseExact(FromDate, "dd/MM/yyyy", provider) < DateTime.Today.AddDays(-grPrd))
                        {
                            ErrorMsg = "Back date leave only for " + grPrd.ToString() + " days is allowed";
                            result = false;
                        }
                    }
                    //If Minimum Amount to avail not null greater than 0
                    if (dt.Rows[0]["MINIMUM_TAKEN"].ToString() != "" && dt.Rows[0]["MINIMUM_TAKEN"].ToString() != "0")
                    {
                        // MINIMUM_TAKEN sets the smallest request allowed, so 0.5 days against a
                        // minimum of 1 fails.
                        double amtToAvail = Convert.ToDouble(dt.Rows[0]["MINIMUM_TAKEN"].ToString());
                        if (LeaveDays < amtToAvail)
                        {
                            ErrorMsg = "You can not apply less than " + amtToAvail.ToString() + " days for " + LeaveTypeText;
                            result = false;
                        }
                    }
                    //If Maximum Amount to avail Greate Than 0 Not null
                    if (dt.Rows[0]["MAXIMUM_TAKEN"].ToString() != "" && dt.Rows[0]["MAXIMUM_TAKEN"].ToString() != "0")
                    {
                        // When a lifetime maximum is set, it replaces the balance check in this
                        // block. The user's days of this type are summed across all their leaves
                        // with statuses "0,1", with no date range, and the new request is added.
                        double availedTotal = 0;
                        // Each row's DAYS value is added up, so half-day rows count as 0.5.
                        DataTable empLeave_DayWise = objLeaveModules.GetLeaveDetails_DayWise(UserID, "0,1", "", "", Int32.Parse(LeaveTypeID));
                        for (int i = 0; i < empLeave_DayWise.Rows.Count; i++)
                            availedTotal += double.Parse(empLeave_DayWise.Rows[i]["DAYS"].ToString());

                        double amtToAvail = Convert.ToDouble(dt.Rows[0]["MAXIMUM_TAKEN"].ToString());
                        // For example, 8 days already taken plus a 3-day request against a maximum
                        // of 10 gives 11, which fails.
                        if ((availedTotal + LeaveDays) > amtToAvail)
                        {
                            ErrorMsg = "You can avail " + LeaveTypeText + " for maximum " + amtToAvail.ToString() + " days.";
                            result = false;
                        }
                    }
                    else
                    {
                        // Without a lifetime maximum, the request may not exceed the ledger
                        // balance unless the type is exempt.
                        if (LeaveDays > Balance && Array.IndexOf(BalancenottobeChecked, SystemLeaveName) == -1)
                        {
                            ErrorMsg = "Your leave balance is " + Balance.ToString() + ". You can`t exceed this limit.";
                            result = false;
                        }
                    }
                }
                else
                {
                    // When no eligibility row is found, only the balance check applies.
                    if (LeaveDays > Balance && Array.IndexOf(BalancenottobeChecked, SystemLeaveName) == -1)
                    {
                        ErrorMsg = "Your leave balance is " + Balance.ToString() + ". You can`t exceed this limit.";
                        result = false;
                    }
                }
            }
            // This balance check runs for every non-exempt type, including COMP OFF when the rule
            // block was skipped and types already checked above, and it replaces any earlier
            // message.
            if (Array.IndexOf(BalancenottobeChecked, SystemLeaveName) == -1)
            {
                //Balance leave check with input leave
                if (LeaveDays > Balance)
                {
                    ErrorMsg = "You Can not take leave more than Balance leave.";
                    result = false;
                }

            }

            // The caller shows ErrorMsg only when this is false.
            return result;
        }

        /// <summary>
        /// Files a leave request. It validates the request fields in a fixed order, runs
        /// ValidateLeaves, then writes through Leave_UserDetails_AddEdit, which returns the request
        /// number and a year. Only after that write does it save the attachment, send mail, and
        /// push a notification to the RM. Exceptions from any step come back as the response
        /// message.
        /// </summary>
        public LeaveSubmitRes leaveSubmitRequest(LeaveSubmitReq clientReq, string tokenNo)
        {
            LeaveSubmitRes resp = new LeaveSubmitRes();

            try
            {
                if (clientReq.TokenNo == tokenNo)
                {
                    // A type ID of "0" means no type was chosen; the same check appears again
                    // inside the nested branch further down.
                    if (clientReq.LeaveTypeID == "0")
                    {
                        resp.Message = "Please Select Leave Type";
                        resp.Status = false;
                        return resp;
                    }
                    if (clientReq.FromDate == string.Empty || clientReq.ToDate == string.Empty)
                    {
                        resp.Message = "Invalid Date";
                        resp.Status = false;
                        return resp;
                    }
                    // An extension is refused if it contains characters that are not allowed in
                    // file names or is not in LeaveDocumentExts after lowercasing; an empty
                    // extension means no attachment.
                    if (!string.IsNullOrEmpty(clientReq.FileExt) && (clientReq.FileExt.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0
                        || Array.IndexOf(LeaveDocumentExts, clientReq.FileExt.ToLowerInvariant()) == -1))
                    {
                        resp.Message = "Invalid File Extension";
                        resp.Status = false;
                        return resp;
                    }
                    if (clientReq.SystemLeaveType == "ML" && !string.IsNullOrEmpty(clientReq.DeliveryDate))
                    {
                        // For ML with a delivery date, the window check runs here, before the
                        // empty-reason checks; an ML request without a delivery date skips the
                        // window and is refused further down.
                        DateTime deliveryDate = DateTime.ParseExact(clientReq.DeliveryDate, "dd/MM/yyyy", provider);
                        // The from date must be at least 42 days before delivery and the to date
                        // no more than 42 days after it. For example, with delivery on day 100, a
                        // from date on day 58 or earlier and a to date on day 142 or earlier pass.
                        if ((DateTime.ParseExact(clientReq.FromDate, "dd/MM/yyyy", provider) > deliveryDate.AddDays(-42)) || (DateTime.ParseExact(clientReq.ToDate, "dd/MM/yyyy", provider) > deliveryDate.AddDays(42)))
                        {
                            resp.Message = "For " + clientReq.LeaveTypeText + " leave employees required to apply six weeks prior to expected date of delivery and 6 weeks after the date of delivery";
                            resp.Status = false;
                            return resp;
                        }
                    }
                    if (string.IsNullOrEmpty(clientReq.Reason))
                    {
                        resp.Message = "Please provide Reason";
                        resp.Status = false;
                        return resp;
                    }
                    if (string.IsNullOrEmpty(clientReq.Address))
                    {
                        resp.Message = "Please provide Address";
                        resp.Status = false;
                        return resp;
                    }
                    if (string.IsNullOrEmpty(clientReq.ContactNo))
                    {
                        resp.Message = "Please provide Contact No.";
                        resp.Status = false;
                        return resp;
                    }
                    // The missing delivery date is only refused after Reason, Address and Contact
                    // No have been checked.
                    if (string.IsNullOrEmpty(clientReq.DeliveryDate) && clientReq.SystemLeaveType == "ML")
                    {
                        resp.Message = "Please provide Date of Delivery";
                        resp.Status = false;
                        return resp;
                    }
                    string errMsg = string.Empty;
                    // NoOfDays and the half markers come from the client, normally as
                    // CalculateDays returned them, and are checked again here against the server's
                    // rules before anything is written.
                    if (ValidateLeaves(out errMsg, clientReq.FromDate.Replace(@"\/", @"/"), clientReq.UserID, clientReq.ToDate.Replace(@"\/", @"/"), clientReq.LeaveTypeText, clientReq.LeaveTypeID, Convert.ToDouble(clientReq.NoOfDays), clientReq.SystemLeaveType, clientReq.BalanceYearType, clientReq.SecondHalfStatus, clientReq.FirstHalfStatus) == false)
                    {
                        resp.Message = errMsg;
                        resp.Status = false;
                        return resp;
                    }

                    string lstCmpInvleaveIds = "";
                    string lstWkInvleaveIds = "";
                    if (!string.IsNullOrEmpty(clientReq.UserID))
                    {
                        if (clientReq.LeaveTypeID != "0")
                        {
                            if (!string.IsNullOrEmpty(clientReq.FromDate.Replace(@"\/", @"/")) || !string.IsNullOrEmpty(clientReq.ToDate.Replace(@"\/", @"/")))
                            {
                                if (clientReq.SystemLeaveType == "COMP OFF")
                                {
                                    // Builds a comma-separated list of the chosen comp-off IDs;
                                    // for example, entries 12 and 15 give "12,15". For COMP OFF a
                                    // null LeaveCompOffReq list throws in the loop.
                                    List<LeaveCompOffReq> usr = clientReq.LeaveCompOffReq;
                                    foreach (LeaveCompOffReq l in usr)
                                    {
                                        if (lstCmpInvleaveIds == "")
                                        { lstCmpInvleaveIds = l.CompOffID; } else { lstCmpInvleaveIds = lstCmpInvleaveIds + "," + l.CompOffID; }
                                    }
                                }
                                // For type ID 11 the chosen week-off IDs are joined the same way,
                                // using WKOffIDReq.
                                if (Convert.ToInt32(clientReq.LeaveTypeID) == 11)
                                {
                                    List<WKOffIDReq> usr = clientReq.WKOffIDReq;
                                    foreach (WKOffIDReq l in usr)
                                    {
                                        if (lstWkInvleaveIds == "")
                                        { lstWkInvleaveIds = l.WKOffID; } else { lstWkInvleaveIds = lstWkInvleaveIds + "," + l.WKOffID; }
                                    }
                                }
                                // The seventeen parameters must match Leave_UserDetails_AddEdit.
                                // OnBehalfId is always null on this path, because the user files
                                // for themselves.
                                SqlParameter[] pLeave = new SqlParameter[17];
                                pLeave[0] = new SqlParameter("@UID", clientReq.UserID);
                                pLeave[1] = new SqlParameter("@OnBehalfId", System.DBNull.Value);
                                pLeave[2] = new SqlParameter("@LEAVE_TYPE", Convert.ToInt32(clientReq.LeaveTypeID));
                                pLeave[3] = new SqlParameter("@FROM_DATE", clientReq.FromDate.Replace(@"\/", @"/"));
                                pLeave[4] = new SqlParameter("@TO_DATE", clientReq.ToDate.Replace(@"\/", @"/"));
                                pLeave[5] = new SqlParameter("@NO_OF_DAYS", clientReq.NoOfDays);
                                pLeave[6] = new SqlParameter("@REASON", clientReq.Reason);
                                pLeave[7] = new SqlParameter("@ADDRESS", clientReq.Address);
                                pLeave[8] = new SqlParameter("@CONTACTNO", clientReq.ContactNo);
                                pLeave[9] = new SqlParameter("@SECOND_HALF_STATUS", clientReq.SecondHalfStatus);
                                pLeave[10] = new SqlParameter("@FIRST_HALF_STATUS", clientReq.FirstHalfStatus);
                                pLeave[11] = new SqlParameter("@DELIVERY_DATE", clientReq.DeliveryDate.Replace(@"\/", @"/"));
                                // The stored name is "MedicalFile" plus the extension; the file
                                // saved on disk further down gets the request number in front of
                                // that name.
                                if (!string.IsNullOrEmpty(clientReq.FileExt))
                                {
                                    pLeave[12] = new SqlParameter("@FILE_NAME", "MedicalFile" + clientReq.FileExt);
                                }
                                else
                                {
                                    pLeave[12] = new SqlParameter("@FILE_NAME", DBNull.Value);
                                }
                                // REQ_NO (up to 500 characters) and Year (4 characters) are output
                                // parameters; their values are read only after GetDataTable has
                                // run the procedure.
                                pLeave[13] = new SqlParameter("@REQ_NO", SqlDbType.VarChar, 500);
                                pLeave[13].Direction = ParameterDirection.Output;
                                pLeave[14] = new SqlParameter("@Year", SqlDbType.VarChar, 4);
                                pLeave[14].Direction = ParameterDirection.Output;
                                // The comp-off ID list is sent only for type ID 5 when
                                // IsCompOffExpViolation is false; otherwise the parameter is null.
                                // The week-off list follows the same rule for type ID 11.
                                if (Convert.ToInt32(clientReq.LeaveTypeID) == 5 && new Welleto.LeaveModule.LeaveModule().IsCompOffExpViolation(clientReq.UserID) == false)
                                    pLeave[15] = new SqlParameter("@CFDayIDs", lstCmpInvleaveIds);
                                else
                                    pLeave[15] = new SqlParameter("@CFDayIDs", System.DBNull.Value);
                                if (Convert.ToInt32(clientReq.LeaveTypeID) == 11 && new Welleto.LeaveModule.LeaveModule().IsCompOffExpViolation(clientReq.UserID) == false)
                                    pLeave[16] = new SqlParameter("@WKDayIDs", lstWkInvleaveIds);
                                else
                                    pLeave[16] = new SqlParameter("@WKDayIDs", System.DBNull.Value);
                                // The returned table is not read; the outcome comes only from the
                                // output parameters.
                                DataTable resultdt = DataAccess.GetDataTable("[dbo].[Leave_UserDetails_AddEdit]", CommandType.StoredProcedure, pLeave);
                                string outReqNo = pLeave[13].Value.ToString();
                                string yeartofolder = pLeave[14].Value.ToString();

                                // An empty request number, or one containing "Error", is treated
                                // as a refusal from the procedure and returned as the message. The
                                // file, mails and notification are then skipped.
                                if (string.IsNullOrEmpty(outReqNo) || outReqNo.Contains("Error"))
                                {
                                    resp.Message = outReqNo;
                                    resp.Status = false;
                                    return resp;
                                }
                                // The file goes under the PhysicalPath setting plus the year
                                // returned by the procedure, so it can only be saved after the
                                // insert.
                                if (!string.IsNullOrEmpty(clientReq.FileExt))
                                {
                                    string filePath = ConfigurationManager.AppSettings["PhysicalPath"].ToString() + yeartofolder + @"\";
                                    SaveFile(clientReq.FileInBase64, outReqNo + "-MedicalFile" + clientReq.FileExt, filePath);
                                }

                                // The leave ID is read back by request number because the insert
                                // returned only the request number.
                                SqlParameter[] pReqNo = new SqlParameter[1];
                                pReqNo[0] = new SqlParameter("@ReqNo", outReqNo);
                                string Leave_Id = Convert.ToString(DataAccess.ExecuteScaler("SELECT Leave_ID from Leave_User_Details WHERE Req_No=@ReqNo", System.Data.CommandType.Text, pReqNo));
                                // The three-argument SendMail catches and logs its own errors, so
                                // a mail failure does not undo or fail the submission.
                                SendMail(outReqNo, Leave_Id, clientReq.UserID);

                                SqlParameter[] UserDetails = new SqlParameter[1];
                                UserDetails[0] = new SqlParameter("@UserID", clientReq.UserID);
                                // MobApp_GetUsersDetails supplies the user's name and the RM's ID
                                // and device ID for the notification.
                                DataTable dtUser = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", System.Data.CommandType.StoredProcedure, UserDetails);
                                if (dtUser.Rows.Count > 0)
                                {
                                    if (!string.IsNullOrEmpty(dtUser.Rows[0]["RMDeviceID"].ToString()))
                                    {
                                        string msg = dtUser.Rows[0]["UserName"].ToString() + " requested for leave.";
                                        // The notification is sent only when the RM has a device
                                        // ID. It is then stored for the RM with module ID "1", so
                                        // it can still be listed later.
                                        FCMPushNotification.SendPushNotification(dtUser.Rows[0]["RMDeviceID"].ToString(), msg);
                                        SqlParameter[] prm = new SqlParameter[3];
                                        prm[0] = new SqlParameter("@UserID", dtUser.Rows[0]["RMID"].ToString());
                                        prm[1] = new SqlParameter("@Message", msg);
                                        prm[2] = new SqlParameter("@ModuleID", "1");
                                        DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", System.Data.CommandType.StoredProcedure, prm);
                                    }
                                }

                                resp.Message = "Request Submitted Successfully. Your Request No : " + outReqNo;
                                resp.Status = true;
                                resp.RequestNo = outReqNo;
                            }
                            else
                            {
                                resp.Message = "Invalid Date";
                                resp.Status = false;
                            }
                        }
                        else
                        {
                            resp.Message = "Please Select Leave Type";
                            resp.Status = false;
                        }
                    }
                    else
                    {
                        resp.Message = "User Id is not valid";
                        resp.Status = false;
                    }
                }
                else
                {
                    resp.Message = "Invalid Token Number.";
                    resp.Status = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from parsing, validation or the database all end here, so the client
                // gets the exception text with a false Status.
                resp.Message = ex.Message.ToString();
                resp.Status = false;
            }

            return resp;
        }

        /// <summary>
        /// Returns the stored half-day status texts of one leave from
        /// Leave_UserDetails_GetLvHfStatus; both stay empty strings when no row comes back.
        /// </summary>
        private void GetLvHfStatus(string leaveID, out string sndHfStatus, out string fstHfStatus)
        {
            sndHfStatus = "";
            fstHfStatus = "";
            SqlParameter[] p = new SqlParameter[1];
            p[0] = new SqlParameter("@leaveID", leaveID);
            DataTable dt = DataAccess.GetDataTable("[dbo].[Leave_UserDetails_GetLvHfStatus]", System.Data.CommandType.StoredProcedure, p);
            if (dt.Rows.Count > 0)
            {
                sndHfStatus = dt.Rows[0]["LvSndHfStatus"].ToString();
                fstHfStatus = dt.Rows[0]["LvFstHfStatus"].ToString();
            }
        }

        /// <summary>
        /// Returns one request's full details for display. The visibility flags depend on who is
        /// viewing (Mode), how far the request has gone, and the configured approval level.
        /// </summary>
        public leaveviewRes ViewRequestDetails(leaveviewReq clientReq, string tokenNo)
        {
            leaveviewRes resp = new leaveviewRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.ReqNo))
                {
                    resp.IsRMApprovalDetailsVisible = false;
                    resp.IsHODApprovalDetailsVisible = false;
                    resp.IsApprovalSectionVisible = false;

                    // The list methods tag rows with a Mode; "RMHOD" rows come from
                    // LeavePendingDetails, and only those open the approval section here.
                    if (clientReq.Mode == "RMHOD")
                    {
                        resp.IsRMApprovalDetailsVisible = true;
                        resp.IsApprovalSectionVisible = true;
                    }
                    // The request number is passed in the eleventh position of GetLeaveDetails
                    // with every other filter empty, so the lookup is by request number alone.
                    DataTable dt = objLeaveModules.GetLeaveDetails("", "", "", "", "", "", "", "", "", "", clientReq.ReqNo, "", "", "", "", "", 0);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        // A LEAVE_STATUS of "0" means the RM acts next; any other status is
                        // labelled HOD. LeaveApproveDisApprove receives this flag back from the
                        // client.
                        if (dr["LEAVE_STATUS"].ToString() == "0")
                        {
                            resp.RM_HOD_Flag = "RM";
                        }
                        else
                        {
                            resp.RM_HOD_Flag = "HOD";
                        }
                        // With one approval level, RM details are always shown; with two levels,
                        // both RM and HOD details are shown only once the request has reached the
                        // HOD step.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.Leave) == "1")
                        {
                            resp.IsRMApprovalDetailsVisible = true;
                        }
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.Leave) == "2" && resp.RM_HOD_Flag == "HOD")
                        {
                            resp.IsRMApprovalDetailsVisible = true;
                            resp.IsHODApprovalDetailsVisible = true;
                        }

                        string sndHfStatus = "";
                        string fstHfStatus = "";
                        // The leave ID from the first lookup is needed to fetch the half-day texts
                        // shown beside the dates.
                        GetLvHfStatus(dr["Leave_ID"].ToString(), out sndHfStatus, out fstHfStatus);

                        resp.EmpID = dr["UID"].ToString();
                        SqlParameter[] _userSqlParameter = new SqlParameter[1];
                        // User details are looked up by the UID of the request's owner, not the
                        // viewer, so an approver sees the applicant's department, location and
                        // DOJ.
                        _userSqlParameter[0] = new SqlParameter("UserID", dr["UID"].ToString());
                        DataTable dtUser = DataAccess.GetDataTable("[dbo].[UserDetails_Select]", System.Data.CommandType.StoredProcedure, _userSqlParameter);
                        if (dtUser.Rows.Count > 0)
                        {
                            DataRow _drUser = dtUser.Rows[0];
                            resp.EmpCode = _drUser["EMP_CODE"].ToString();
                            resp.EmpName = _drUser["Name"].ToString();
                            resp.EmpDepartment = _drUser["DEPT_Name"].ToString();
                            resp.EmpDesignation = _drUser["Desg_Desc"].ToString();
                            resp.EmpLocation = _drUser["Locn_desc"].ToString();
                            resp.EmpDOJ = _drUser["DOJ"].ToString();
                        }



                        resp.Req_No = dr["REQ_NO"].ToString();
                        resp.Req_Date = dr["REQ_DATE"].ToString();
                        resp.Leave_Type = dr["LEAVE_NAME"].ToString();
                        // The half-day texts are added in parentheses after the dates, so a date
                        // with no half day still ends in "()".
                        resp.From_Date = dr["FROM_DATE"].ToString() + " (" + sndHfStatus + ")";
                        resp.To_Date = dr["TO_DATE"].ToString() + " (" + fstHfStatus + ")";
                        resp.NoOfDays = dr["NO_OF_DAYS"].ToString();
                        resp.Contact = dr["CONTACT_NO"].ToString();
                        resp.Reason = dr["REASON"].ToString();
                        // An empty OnBehalfCreator means the user filed the request themselves.
                        if (dr["OnBehalfCreator"].ToString() != "") resp.Submitted_By = dr["OnBehalfCreator"].ToString(); else resp.Submitted_By = "Self";
                        resp.RMName = dr["RMName"].ToString();
                        resp.RMStatus = dr["RM_STATUS"].ToString();
                        resp.RMDate = dr["APPROVER1_DATE"].ToString();
                        resp.RMRemarks = dr["APPROVER1_REMARKS"].ToString();
                        resp.HODName = dr["HODName"].ToString();
                        resp.HODStatus = dr["HOD_STATUS"].ToString();
                        resp.HODDate = dr["APPROVER2_DATE"].ToString();
                        resp.HODRemarks = dr["APPROVER2_REMARKS"].ToString();
                        // Cancellation details are shown only when CancelledOn has a value, but
                        // the three cancel fields are copied either way.
                        if (dr["CancelledOn"].ToString() != "")
                        { resp.IsCancelDetailsVisable = true; }
                        resp.CancelBy = dr["CancelledBy"].ToString();
                        resp.CancelDate = dr["CancelledOn"].ToString();
                        resp.CancelRemarks = dr["CancelRmrks"].ToString();
                        resp.DeliveryDate = dr["DELIVERY_DATE"].ToString();
                        //Medical Certificate
                        if (!string.IsNullOrEmpty(dr["FILE_NAME"].ToString()))
                        {
                            // The document link is built from the Url app setting plus a fixed
                            // folder and the stored file name; no link is set when the request has
                            // no file.
                            string baseUri = ConfigurationManager.AppSettings["Url"].ToString();
                            resp.FilePath = baseUri + "/Leave/Leave_User_Docs/" + dr["FILE_NAME"].ToString();
                        }
                        if (!string.IsNullOrEmpty(resp.DeliveryDate))
                        { resp.IsDeliveryDateVisible = true; }
                        resp.Message = "Success";
                        resp.Status = true;
                    }
                    else
                    {
                        resp.Message = "No Request to Display.";
                        resp.Status = false;
                    }
                }
                else
                {
                    resp.Message = "Invalid Request No.";
                    resp.Status = false;
                }
            }
            else
            {
                resp.Message = "Invalid Token No";
                resp.Status = false;
            }
            return resp;
        }

        /// <summary>
        /// Records an approver's decision through LeaveModule.Approve_Leave, then sends the
        /// matching mails and pushes a notification to the employee. The return value of
        /// Approve_Leave is not checked, so the response is "Success" whenever the inputs are
        /// present and nothing throws. This method has no catch.
        /// </summary>
        public LeaveApprovelRes LeaveApproveDisApprove(LeaveApprovelReq clientReq, string TokenNo)
        {
            LeaveApprovelRes resp = new LeaveApprovelRes();
            if (clientReq.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.ReqNo))
                {
                    if (!string.IsNullOrEmpty(clientReq.EmpID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.RM_HOD_Flag))
                        {
                            Welleto.LeaveModule.LeaveModule objLeave = new Welleto.LeaveModule.LeaveModule();
                            // Command, RM_HOD_Flag and Remarks are passed through unchecked; the
                            // mail and notification below only recognise "APPROVE" and
                            // "DISAPPROVE".
                            objLeave.Approve_Leave(clientReq.EmpID, clientReq.ReqNo, clientReq.UserID, clientReq.Command, clientReq.RM_HOD_Flag, clientReq.Remarks);

                            SqlParameter[] pReqNo = new SqlParameter[1];
                            pReqNo[0] = new SqlParameter("@ReqNo", clientReq.ReqNo);
                            // The leave ID is looked up after the decision, by request number.
                            string Leave_Id = Convert.ToString(DataAccess.ExecuteScaler("SELECT Leave_ID from Leave_User_Details WHERE Req_No=@ReqNo", System.Data.CommandType.Text, pReqNo));

                            // The five-argument SendMail picks recipients by RM_HOD_Flag and
                            // Command, and catches and logs its own errors.
                            SendMail(clientReq.ReqNo, clientReq.RM_HOD_Flag, clientReq.Command, clientReq.UserID, Leave_Id);


                            SqlParameter[] UserDetails = new SqlParameter[1];
                            UserDetails[0] = new SqlParameter("@UserID", clientReq.EmpID);
                            DataTable dtUser = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", System.Data.CommandType.StoredProcedure, UserDetails);
                            if (dtUser.Rows.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(dtUser.Rows[0]["UserDeviceID"].ToString()))
                                {
                                    string msg = "";
                                    // For any Command other than "APPROVE" or "DISAPPROVE", msg
                                    // stays empty and an empty notification is still sent and
                                    // stored.
                                    if (clientReq.Command == "APPROVE")
                                    {
                                        msg = "Your leave request approve.";
                                    }
                                    else if (clientReq.Command == "DISAPPROVE")
                                    {
                                        msg = "Your leave request disapprove.";
                                    }
                                    FCMPushNotification.SendPushNotification(dtUser.Rows[0]["UserDeviceID"].ToString(), msg);
                                    SqlParameter[] prm = new SqlParameter[3];
                                    prm[0] = new SqlParameter("@UserID", clientReq.EmpID);
                                    prm[1] = new SqlParameter("@Message", msg);
                                    prm[2] = new SqlParameter("@ModuleID", "1");
                                    DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", System.Data.CommandType.StoredProcedure, prm);
                                }
                            }

                            resp.Message = "Success";
                            resp.Status = true;
                        }
                        else
                        {
                            resp.Message = "RM/HOD not identified";
                            resp.Status = false;
                        }
                    }
                    else
                    {
                        resp.Message = "Invalid Employee ID";
                        resp.Status = false;
                    }
                }
                else
                {
                    resp.Status = false;
                    resp.Message = "Invalid Request No";
                }
            }
            else
            {
                resp.Status = false;
                resp.Message = "Invalid Token No";
            }
            return resp;
        }

        /// <summary>
        /// Lists requests waiting for approval for the given UserID and date range. Every row is
        /// marked "Pending" with Mode "RMHOD", which is what ViewRequestDetails needs to show the
        /// approval section.
        /// </summary>
        public LeaveListRes LeavePendingDetails(LeaveListReq clientReq, string TokenNo)
        {
            LeaveListRes resp = new LeaveListRes();
            if (clientReq.TokenNo != TokenNo)
            {
                resp.Message = "Invalid Token Number.";
                resp.Status = false;
                return resp;
            }
            // UserID must parse as an integer here; dates are passed as received, without the "\/"
            // replacement the other list methods apply.
            DataTable dt = objLeaveModules.GetLeavesPendingForApproval(Convert.ToInt32(clientReq.UserID), clientReq.FromDate, clientReq.ToDate, "", "", "", "REQNO");
            if (dt.Rows.Count > 0)
            {
                List<leaveGetDetailsRes> _leaveList = new List<leaveGetDetailsRes>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    _leaveList.Add(new leaveGetDetailsRes
                    {

                        LeaveId = dt.Rows[i]["LEAVE_ID"].ToString(),
                        LeaveFinalStatus = "Pending",
                        EmpID = (dt.Rows[i]["UID"]).ToString(),
                        EmpCode = (dt.Rows[i]["EMP_CODE"]).ToString(),
                        EmpName = (dt.Rows[i]["EMP_FULL_NAME"]).ToString(),
                        ReqNo = (dt.Rows[i]["REQ_NO"]).ToString(),
                        Period = dt.Rows[i]["FROM_DATE"].ToString() + " - " + dt.Rows[i]["TO_DATE"].ToString(),
                        ReqDate = Convert.ToString(dt.Rows[i]["REQ_DATE"]),
                        Leave_Name = Convert.ToString(dt.Rows[i]["LEAVE_NAME"]),
                        No_of_Days = dt.Rows[i]["NO_OF_DAYS"].ToString(),
                        Mode = "RMHOD",
                    });
                }
                resp.TotalNoOfRecord = dt.Rows.Count.ToString();
                resp.objleaveGetDetailsRes = _leaveList;
                resp.Status = true;
                resp.Message = "Success";
            }
            else
            {
                resp.TotalNoOfRecord = "0";
                resp.Message = "No Request to Display.";
                resp.Status = false;
            }
            return resp;

        }

        /// <summary>
        /// Lists the user's own requests in a date range, with the user, RM and HOD statuses and
        /// Mode "USER".
        /// </summary>
        public LeaveListRes LeaveUserHistoryDetails(LeaveListReq clientReq, string TokenNo)
        {
            LeaveListRes resp = new LeaveListRes();
            if (clientReq.TokenNo != TokenNo)
            {
                resp.Message = "Invalid Token Number.";
                resp.Status = false;
                return resp;
            }
            // The user ID goes in the first filter position with an empty status filter, so
            // requests of every status are returned, sorted by "REQNO".
            DataTable dt = objLeaveModules.GetLeaveDetails(clientReq.UserID, "", clientReq.FromDate.Replace(@"\/", @"/"), clientReq.ToDate.Replace(@"\/", @"/"), "", "", "", "", "", "", "", "", "", "", "", "REQNO", 0);
            if (dt.Rows.Count > 0)
            {
                List<leaveGetDetailsRes> _leaveList = new List<leaveGetDetailsRes>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    _leaveList.Add(new leaveGetDetailsRes
                    {
                        LeaveId = dt.Rows[i]["LEAVE_ID"].ToString(),
                        LeaveFinalStatus = (dt.Rows[i]["LEAVE_FINAL_STATUS"]).ToString(),
                        ReqNo = (dt.Rows[i]["REQ_NO"]).ToString(),
                        Period = dt.Rows[i]["FROM_DATE"].ToString() + " - " + dt.Rows[i]["TO_DATE"].ToString(),
                        ReqDate = Convert.ToString(dt.Rows[i]["REQ_DATE"]),
                        Leave_Name = Convert.ToString(dt.Rows[i]["LEAVE_NAME"]),
                        No_of_Days = dt.Rows[i]["NO_OF_DAYS"].ToString(),
                        User_Status = (dt.Rows[i]["USER_STATUS"]).ToString(),
                        Rm_Status = (dt.Rows[i]["RM_STATUS"]).ToString(),
                        HODStatus = (dt.Rows[i]["HOD_STATUS"]).ToString(),
                        Mode = "USER",
                    });
                }
                resp.TotalNoOfRecord = dt.Rows.Count.ToString();
                resp.objleaveGetDetailsRes = _leaveList;
                resp.Status = true;
                resp.Message = "Success";
            }
            else
            {
                resp.TotalNoOfRecord = "0";
                resp.Message = "No Request to Display.";
                resp.Status = false;
            }
            return resp;
        }

        /// <summary>
        /// Lists requests in a date range with employee code and name, marked Mode "Archived".
        /// UserID goes in the fourteenth filter position rather than the first, as it does in the
        /// history list.
        /// </summary>
        public LeaveListRes LeaveUserArchiveDetails(LeaveListReq clientReq, string TokenNo)
        {
            string FromDate = clientReq.FromDate.Replace(@"\/", @"/");
            string ToDate = clientReq.ToDate.Replace(@"\/", @"/");
            string FromDate_Cancel = clientReq.FromDate.Replace(@"\/", @"/");
            string ToDate_Cancel = clientReq.ToDate.Replace(@"\/", @"/");
            string UserID = clientReq.UserID;

            // The cancel-date filters are blanked after being copied from the request, so the
            // archive query always runs without a cancel range.
            FromDate_Cancel = "";
            ToDate_Cancel = "";

            LeaveListRes resp = new LeaveListRes();
            if (clientReq.TokenNo != TokenNo)
            {
                resp.Message = "Invalid Token Number.";
                resp.Status = false;
                return resp;
            }
            DataTable dt = objLeaveModules.GetLeaveDetails("", "", FromDate, ToDate, FromDate_Cancel, ToDate_Cancel, "", "", "", "", "", "", "", UserID, "", "REQNO", 0);
            if (dt.Rows.Count > 0)
            {
                List<leaveGetDetailsRes> _leaveList = new List<leaveGetDetailsRes>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    _leaveList.Add(new leaveGetDetailsRes
                    {

                        LeaveFinalStatus = (dt.Rows[i]["LEAVE_FINAL_STATUS"]).ToString(),
                        ReqNo = (dt.Rows[i]["REQ_NO"]).ToString(),
                        Period = dt.Rows[i]["FROM_DATE"].ToString() + " - " + dt.Rows[i]["TO_DATE"].ToString(),
                        ReqDate = Convert.ToString(dt.Rows[i]["REQ_DATE"]),
                        Leave_Name = Convert.ToString(dt.Rows[i]["LEAVE_NAME"]),
                        No_of_Days = dt.Rows[i]["NO_OF_DAYS"].ToString(),
                        LeaveId = (dt.Rows[i]["LEAVE_ID"]).ToString(),
                        EmpCode = (dt.Rows[i]["EMP_CODE"]).ToString(),
                        EmpName = (dt.Rows[i]["EMP_FULL_NAME"]).ToString(),
                        Mode = "Archived",
                    });
                }
                resp.TotalNoOfRecord = dt.Rows.Count.ToString();
                resp.objleaveGetDetailsRes = _leaveList;
                resp.Status = true;
                resp.Message = "Success";
            }
            else
            {
                resp.TotalNoOfRecord = "0";
                resp.Message = "No Request to Display.";
                resp.Status = false;
            }
            return resp;
        }

        /// <summary>
        /// Lists the user's requests that can still be cancelled, marked Mode "Cancel" so the
        /// client knows which action to offer.
        /// </summary>
        public LeaveListRes LeaveUserCancelDetails(LeaveListReq clientReq, string TokenNo)
        {
            LeaveListRes resp = new LeaveListRes();
            if (clientReq.TokenNo != TokenNo)
            {
                resp.Message = "Invalid Token Number.";
                resp.Status = false;
                return resp;
            }
            // Restricts to statuses "0,1" and passes today's date as dd/MM/yyyy in the fifteenth
            // filter position, so the result depends on the server's current date.
            DataTable dt = objLeaveModules.GetLeaveDetails(clientReq.UserID, "0,1", "", "", "", "", "", "", "", "", "", "", "", "", DateTime.Now.ToString("dd/MM/yyyy"), "", 0);
            if (dt.Rows.Count > 0)
            {
                List<leaveGetDetailsRes> _leaveList = new List<leaveGetDetailsRes>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    _leaveList.Add(new leaveGetDetailsRes
                    {
                        LeaveFinalStatus = (dt.Rows[i]["LEAVE_FINAL_STATUS"]).ToString(),
                        ReqNo = (dt.Rows[i]["REQ_NO"]).ToString(),
                        Period = dt.Rows[i]["FROM_DATE"].ToString() + " - " + dt.Rows[i]["TO_DATE"].ToString(),
                        ReqDate = Convert.ToString(dt.Rows[i]["REQ_DATE"]),
                        Leave_Name = Convert.ToString(dt.Rows[i]["LEAVE_NAME"]),
                        No_of_Days = dt.Rows[i]["NO_OF_DAYS"].ToString(),
                        Mode = "Cancel",
                        LeaveId = (dt.Rows[i]["LEAVE_ID"]).ToString()
                    });
                }
                resp.TotalNoOfRecord = dt.Rows.Count.ToString();
                resp.objleaveGetDetailsRes = _leaveList;
                resp.Status = true;
                resp.Message = "Success";
            }
            else
            {
                resp.TotalNoOfRecord = "0";
                resp.Message = "No Request to Display.";
                resp.Status = false;
            }
            return resp;
        }

        /// <summary>
        /// Cancels a leave through LeaveModule.Cancel_Leave and returns its message unchanged.
        /// </summary>
        public LeaveApprovelRes LeaveCancel(LeaveCancelReq clientReq, string TokenNo)
        {
            LeaveApprovelRes resp = new LeaveApprovelRes();
            if (clientReq.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.LeaveId))
                {
                    if (!string.IsNullOrEmpty(clientReq.UserID))
                    {
                        Welleto.LeaveModule.LeaveModule objLeave = new Welleto.LeaveModule.LeaveModule();
                        string str_message = objLeave.Cancel_Leave(clientReq.UserID, clientReq.LeaveId, clientReq.Remarks);
                        resp.Message = str_message;
                        // Success is read from the message text: it counts only if the lowercased
                        // message contains "successfully". Any other wording gives a false Status,
                        // even if the cancellation took effect.
                        resp.Status = str_message.ToLower().Contains("successfully");
                    }
                    else
                    {
                        resp.Message = "Invalid Employee ID";
                        resp.Status = false;
                    }
                }
                else
                {
                    resp.Status = false;
                    resp.Message = "Invalid Leave ID";
                }
            }
            else
            {
                resp.Status = false;
                resp.Message = "Invalid Token No";
            }
            return resp;
        }

        /// <summary>
        /// Builds the HTML table describing one request from LeaveDetailsBy_ID: a greeting, request
        /// number and date, type, days, range, one half-day row, contact and purpose. An empty
        /// string is returned when no row is found.
        /// </summary>
        public string GetMailBody(string ReqID)
        {
            StringBuilder message = new StringBuilder();
            SqlParameter[] p = new SqlParameter[1];
            p[0] = new SqlParameter("@ReqID", ReqID);
            DataTable dt = DataAccess.GetDataTable("[dbo].[LeaveDetailsBy_ID]", CommandType.StoredProcedure, p);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                MailBodyDetails mailBody = new MailBodyDetails();
                string divStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Div);
                string tableStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Table);
                string tableHeadtableStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TableHead);
                string trAlterStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TRAlter);
                string tdStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TD);

                // The greeting is built for the request's owner (UID), not for the mail's
                // recipient.
                message.Append(mailBody.GetMailBody(MailBodyDetails.MailBodyType.Greeting, dr["UID"].ToString()));
                message.Append("<div " + divStyle + ">");
                message.Append("<table " + tableStyle + ">");
                message.Append("<tr>");
                message.Append("<th COLSPAN=5 " + tableHeadtableStyle + ">Leave Application Details</th>");
                message.Append("</tr>");
                message.Append("<tr>");
                message.Append("<td " + tdStyle + "><b>Request No.</b> </td><td " + tdStyle + ">" + dr["ReqNo"].ToString() + "</td>");
                message.Append("<td " + tdStyle + "><b>Submission Date  </b> </td><td " + tdStyle + ">" + dr["REQDATE"].ToString() + "</td>");
                message.Append("</tr>");
                message.Append("<tr " + trAlterStyle + ">");
                message.Append("<td " + tdStyle + "><b>Leave Type </b> </td><td " + tdStyle + ">" + dr["LEAVE_NAME"].ToString() + "</td>");
                message.Append("<td " + tdStyle + "><b>No. Of Days</b></td><td " + tdStyle + ">" + dr["NO_OF_DAYS"].ToString() + "</td>");
                message.Append("</tr>");
                message.Append("<tr>");
                message.Append("<td " + tdStyle + "><b>From Date</b> </td><td " + tdStyle + ">" + dr["FROMDATE"].ToString() + "</td>");
                message.Append("<td " + tdStyle + "><b>To Date</b></td><td " + tdStyle + ">" + dr["TODATE"].ToString() + "</td>");
                message.Append("</tr>");
                // Only one half-day row is written: the first-half text wins when
                // FIRST_HALF_STATUS is not "0", and the second half is shown only otherwise.
                if (dr["FIRST_HALF_STATUS"].ToString() != "0")
                {
                    message.Append("<tr " + trAlterStyle + ">");
                    message.Append("<td " + tdStyle + "><b>Half Days</b> </td><td " + tdStyle + "colspan='3'>" + dr["FirstHalf"].ToString() + "</td>");
                    message.Append("</tr>");
                }
                else if (dr["SECOND_HALF_STATUS"].ToString() != "0")
                {
                    message.Append("<tr " + trAlterStyle + ">");
                    message.Append("<td " + tdStyle + "><b>Half Days\t</b> </td><td " + tdStyle + "colspan='3'>" + dr["SecondHalf"].ToString() + "</td>");
                    message.Append("</tr>");
                }
                message.Append("<tr " + trAlterStyle + ">");
                message.Append("<td " + tdStyle + "><b>Contact No.</b> </td><td " + tdStyle + ">" + dr["CONTACT_NO"].ToString() + "</td>");
                message.Append("<td " + tdStyle + "><b>Purpose</b> </td><td " + tdStyle + ">" + dr["REASON"].ToString() + "</td>");
                message.Append("</tr>");
            }

            return message.ToString();
        }

        /// <summary>
        /// Sends the submission mails for a new request: the same body goes from the admin portal
        /// address to the user, and from the user to the RM with an approval link added. When
        /// either address is missing, or on any exception, a SendMail_ErrorLog entry is written
        /// instead, and nothing is rethrown.
        /// </summary>
        private void SendMail(string RequestNo, string ReqID, string UserID)
        {
            try
            {
                MailBodyDetails mailBody = new MailBodyDetails();

                Mail_LeaveApplication Mail = new Mail_LeaveApplication();

                // The body is built by Mail_LeaveApplication.GetMailBody from the request number
                // and wrapped by GetMailFormat.
                string msg = mailBody.GetMailFormat(Mail.GetMailBody(RequestNo), 0);


                string UserEmailID = GeneralFunction.GetEmailID(UserEmailType.Email, UserID);
                string RMEmailID = Mail.GetLvRMEmailID(Convert.ToInt32(UserID));


                // An address of "" or "0" counts as not set, and both the user's and the RM's
                // addresses must be set for either mail to go out.
                if (UserEmailID != "" && UserEmailID != "0" && RMEmailID != "" && RMEmailID != "0")
                {
                    //Send Mail to User from Admin Portal
                    GeneralFunction.SendMailWithService("Leave Application Submission Form Admin Portal to User - Mobile APP", msg, GeneralFunction.GetEmailIDForAdminPortal(), UserEmailID, "Leave Application Form-( Submitted BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")");
                    //Send Mail to RM from User api link added
                    msg = msg + "<table><tr><td><p><a href='" + GeneralFunction.GetMailURL() + "Admin/'><b>Click here to Approve/Disapprove</b></a></p></td></tr></table>";
                    // The approval link is added only after the user's copy has gone out, so only
                    // the RM's copy contains it.
                    GeneralFunction.SendMailWithService("Leave Application Submission Form User to RM - Mobile APP", msg, UserEmailID, RMEmailID, "Leave Application Form-( Submitted BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")");
                }
                else
                    GeneralFunction.SendMail_ErrorLog("Leave Application Form Submission - Mobile APP", "RM/User Email id is not set.", RequestNo);
            }
            catch (Exception ex)
            {
                // Exceptions from building or sending are logged with the request number and
                // swallowed, so the submission that called this still succeeds.
                GeneralFunction.SendMail_ErrorLog("Leave Application Approval Mail - Mobile APP", ex.Message.ToString(), RequestNo);
            }
        }

        /// <summary>
        /// Sends the mails that follow an approval decision. The body is the request table plus an
        /// "Approval Details" table, and the recipients are chosen from ApprovalType and
        /// ActionStatus. The acting approver (UserID) is the sender, and missing addresses or
        /// exceptions are written to SendMail_ErrorLog.
        /// </summary>
        private void SendMail(string ReqNo, string ApprovalType, string ActionStatus, string UserID, string ReqID)
        {
            try
            {
                MailBodyDetails mailBody = new MailBodyDetails();
                Mail_LeaveApplication Mail = new Mail_LeaveApplication();
                StringBuilder message = new StringBuilder();
                SqlParameter[] p = new SqlParameter[1];
                p[0] = new SqlParameter("@ReqNo", ReqNo);
                // leave_requisitionBy_ID supplies the request owner, the statuses and the approver
                // fields; when it returns no row, no mail is sent and nothing is logged.
                DataTable dt = DataAccess.GetDataTable("[dbo].[leave_requisitionBy_ID]", CommandType.StoredProcedure, p);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    string tableStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Table);
                    string tableHeadtableStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TableHead);
                    string trAlterStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TRAlter);
                    string tdStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TD);


                    // The request table comes from Mail_LeaveApplication.GetMailBody, and the
                    // approval table is appended after it.
                    message.Append(Mail.GetMailBody(ReqNo));

                    StringBuilder message1 = new StringBuilder();
                    message1.Append("<table " + tableStyle + ">");
                    message1.Append("<tr " + trAlterStyle + ">");
                    message1.Append("<th COLSPAN=5  " + tableHeadtableStyle + ">Approval Details</td>");
                    message1.Append("</tr>");
                    // The RM row is added once LEAVE_STATUS is neither empty nor "0", that is,
                    // after the RM has acted.
                    if (dt.Rows[0]["LEAVE_STATUS"].ToString() != "" && dt.Rows[0]["LEAVE_STATUS"].ToString() != "0")
                    {
                        message1.Append("<tr " + trAlterStyle + ">");
                        message1.Append("<td " + tdStyle + "><b>RM Status</b> </td><td " + tdStyle + ">" + dr["RMStatus"].ToString() + "</td>");
                        message1.Append("<td " + tdStyle + "><b>Date</b></td><td " + tdStyle + ">" + dr["APPROVER1_DATE"].ToString() + "</td>");
                        message1.Append("</tr>");
                        message1.Append("<tr>");
                        message1.Append("<td " + tdStyle + "><b>Remarks</b></td><td colspan='3' " + tdStyle + ">" + dr["APPROVER1_REMARKS"].ToString() + "</td>");
                        message1.Append("</tr>");
                    }
                    // The HOD row needs both a two-level setting on the request and an
                    // APPROVER2_DATE, so a request still waiting for the HOD shows only the RM
                    // row.
                    if (dt.Rows[0]["ApprovalLevel"].ToString() == "2" && dr["APPROVER2_DATE"].ToString() != "")
                    {
                        message1.Append("<tr " + trAlterStyle + ">");
                        message1.Append("<td " + tdStyle + "><b>HOD Status</b></td><td " + tdStyle + ">" + dr["HODStatus"].ToString() + "</td>");
                        message1.Append("<td " + tdStyle + "><b>Date </b></td><td " + tdStyle + ">" + dr["APPROVER2_DATE"].ToString() + "</td>");
                        message1.Append("</tr>");
                        message1.Append("<tr>");
                        message1.Append("<td " + tdStyle + "><b>Remarks</b></td><td colspan='3' " + tdStyle + ">" + dr["APPROVER2_REMARKS"].ToString() + "</td>");
                        message1.Append("</tr>");
                    }
                    message1.Append("</table>");
                    message.Append(message1);

                    // The combined body is wrapped once here; later changes to msg only append to
                    // the wrapped text.
                    string msg = mailBody.GetMailFormat(message.ToString(), 0);

                    string UserMailID = GeneralFunction.GetEmailID(UserEmailType.Email, dt.Rows[0]["UID"].ToString());
                    string RMMailID = Mail.GetLvRMEmailID(Convert.ToInt32(dt.Rows[0]["UID"]));
                    string HODMailID = Mail.GetLvHODEmailID(Convert.ToInt32(dt.Rows[0]["UID"]));
                    // The sender address is the acting approver's, looked up from UserID, and mail
                    // goes out only when both this address and the recipient's are set.
                    string ReportMngEmailID = GeneralFunction.GetEmailID(UserEmailType.Email, UserID);

                    // An RM approval mails the user, and also the HOD unless IsRMHODSame reports
                    // that both roles are held by the same person. The HOD copy gets the approval
                    // link, because the HOD acts next.
                    if (ApprovalType == "RM" && ActionStatus == "APPROVE")
                    {
                        if (UserMailID != "" && ReportMngEmailID != "")
                        {
                            GeneralFunction.SendMailWithService("Leave Application " + ActionStatus + " Mail From RM To User - Mobile APP", msg, ReportMngEmailID, UserMailID, "Leave Application " + ActionStatus + "-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")");

                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Leave Application " + ActionStatus + " Mail From RM To User - Mobile APP", "User Mail is Not Set", dt.Rows[0]["ReqNo"].ToString());
                        }

                        if (!GeneralFunction.IsRMHODSame(dt.Rows[0]["UID"].ToString()))
                        {
                            if (HODMailID != "" && ReportMngEmailID != "")
                            {
                                // The link is added after the user's mail has gone out, so only
                                // the HOD receives it.
                                msg = msg + "<table><tr><td><p><a href='" + GeneralFunction.GetMailURL() + "Admin/'><b>Click here to Approve/Disapprove</b></a></p></td></tr></table>";
                                GeneralFunction.SendMailWithService("Leave Application " + ActionStatus + " Mail From RM To HOD - Mobile APP", msg, ReportMngEmailID, HODMailID, "Leave Application " + ActionStatus + "-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")");
                            }
                            else
                            {
                                GeneralFunction.SendMail_ErrorLog("Leave Applicationn " + ActionStatus + " Mail From RM To HOD - Mobile APP", "HOD Mail is Not Set", dt.Rows[0]["ReqNo"].ToString());
                            }
                        }
                    }
                    else if (ApprovalType == "RM" && ActionStatus == "DISAPPROVE")
                    {
                        // An RM refusal ends the flow, so only the user is told.
                        if (UserMailID != "" && ReportMngEmailID != "")
                        {
                            GeneralFunction.SendMailWithService("Leave Application " + ActionStatus + " Mail From RM To User - Mobile APP", msg, ReportMngEmailID, UserMailID, "PLeave Application " + ActionStatus + "-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Leave Application " + ActionStatus + " Mail From RM To User - Mobile APP", "User Mail is Not Set", dt.Rows[0]["ReqNo"].ToString());
                        }
                    }
                    else if (ApprovalType == "HOD" && ActionStatus == "APPROVE")
                    {
                        // A HOD decision, approval or refusal, goes only to the user.
                        if (UserMailID != "" && ReportMngEmailID != "")
                        {
                            GeneralFunction.SendMailWithService("Leave Application " + ActionStatus + " Mail From HOD To User - Mobile APP", msg, ReportMngEmailID, UserMailID, "Leave Application " + ActionStatus + "-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Leave Application " + ActionStatus + " Mail From HOD To User - Mobile APP", "User Mail is Not Set", dt.Rows[0]["ReqNo"].ToString());
                        }
                    }
                    else if (ApprovalType == "HOD" && ActionStatus == "DISAPPROVE")
                    {
                        if (UserMailID != "" && ReportMngEmailID != "")
                        {
                            GeneralFunction.SendMailWithService("Leave Application " + ActionStatus + " Mail From HOD To User - Mobile APP", msg, ReportMngEmailID, UserMailID, "Leave Application " + ActionStatus + "-(BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Leave Application " + ActionStatus + " Mail From HOD To User - Mobile APP", "User Mail is Not Set", dt.Rows[0]["ReqNo"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the request number and swallowed, so the decision
                // already saved in LeaveApproveDisApprove stays in place.
                GeneralFunction.SendMail_ErrorLog("Leave Application Approval Mail - Mobile APP", ex.Message.ToString(), ReqNo);
            }
        }

        /// <summary>
        /// Builds and sends cancellation mails in the same way as the submission mail: the body
        /// comes from MailApplication.GetLeaveMailBody plus a cancel-status row, and it goes from
        /// the admin portal address to the user and from the user to the RM.
        /// </summary>
        private void SendCancellationMail(string ReqNo, string UserID)
        {
            try
            {
                MailBodyDetails mailBody = new MailBodyDetails();
                MailApplication Mail = new MailApplication();
                StringBuilder message = new StringBuilder();
                SqlParameter[] p = new SqlParameter[1];
                p[0] = new SqlParameter("@ReqNo", ReqNo);
                DataTable dt = DataAccess.GetDataTable("[dbo].[leave_requisitionBy_ID]", CommandType.StoredProcedure, p);
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    string tableStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Table);
                    string tableHeadtableStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TableHead);
                    string trAlterStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TRAlter);
                    string tdStyle = mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TD);


                    message.Append(Mail.GetLeaveMailBody(ReqNo));

                    StringBuilder message1 = new StringBuilder();
                    message1.Append("<table " + tableStyle + ">");
                    message1.Append("<tr " + trAlterStyle + ">");
                    message1.Append("<th COLSPAN=5  " + tableHeadtableStyle + ">Approval Details</td>");
                    message1.Append("</tr>");
                    // The cancel row is added only when LEAVE_STATUS is "3"; for any other status
                    // the "Approval Details" table has only its heading.
                    if (dt.Rows[0]["LEAVE_STATUS"].ToString() == "3")
                    {
                        message1.Append("<tr " + trAlterStyle + ">");
                        message1.Append("<td " + tdStyle + "><b>Cancel Status</b></td><td " + tdStyle + ">" + dr["CancelStatus"].ToString() + "</td>");
                        message1.Append("<td " + tdStyle + "><b>Date</b></td><td " + tdStyle + ">" + dr["Cancle_Date"].ToString() + "</td>");
                        message1.Append("</tr>");
                    }
                    message1.Append("</table>");
                    message.Append(message1);

                    string msg = mailBody.GetMailFormat(message.ToString(), 0);

                    string UserMailID = GeneralFunction.GetEmailID(UserEmailType.Email, UserID);
                    string RMMailID = GeneralFunction.GetEmailID(UserEmailType.RMEmail, UserID);
                    // Unlike the approval mails, the RM address here comes from
                    // GeneralFunction.GetEmailID with RMEmail for the given user, and "0" also
                    // counts as not set.
                    if (UserMailID != "" && UserMailID != "0" && RMMailID != "" && RMMailID != "0")
                    {
                        //Send Mail to User from Admin Portal
                        GeneralFunction.SendMailWithService("Leave Application Cancelation Form Admin Portal to User - Mobile APP", msg, GeneralFunction.GetEmailIDForAdminPortal(), UserMailID, "Leave Application Form-( Cancel BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")");
                        //Send Mail to RM from User
                        GeneralFunction.SendMailWithService("Leave Application Cancelation Form User to RM - Mobile APP", msg, UserMailID, RMMailID, "Leave Application Form-( Cancel BY " + GeneralFunction.GetUserName(UserNameType.Name, UserID) + ")");
                    }
                    else
                        GeneralFunction.SendMail_ErrorLog("Leave Application Form Cancelation - Mobile APP", "RM/User Email id is not set.", ReqNo);
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Leave Application Form Cancelation - Mobile APP", ex.Message.ToString(), ReqNo);
            }
        }

        /// <summary>
        /// Forwards a message to one device after the token check. On success, Status and Message
        /// are left at the response's defaults.
        /// </summary>
        public LeaveSubmitRes SendPushNotification(PushNotificationReq clientReq, string TokenNo)
        {
            LeaveSubmitRes resp = new LeaveSubmitRes();
            if (clientReq.TokenNo != TokenNo)
            {
                resp.Message = "Invalid Token Number.";
                resp.Status = false;
                return resp;
            }
            FCMPushNotification.SendPushNotification(clientReq.DeviceID, clientReq.Message);
            return resp;
        }
        #endregion 
        #region Variables
        /// <summary>
        /// The invariant culture makes every dd/MM/yyyy ParseExact in this class independent of the
        /// server's regional settings.
        /// </summary>
        CultureInfo provider = CultureInfo.InvariantCulture;
        /// <summary>
        /// System leave names exempt from balance checks. GetDataOnLeaveTypeChange skips the
        /// zero-balance refusal for them, and ValidateLeaves skips every balance comparison for
        /// them.
        /// </summary>
        string[] BalancenottobeChecked = { "LWP", "MRGL", "ML", "PTL", "BL", };
        // The medical document of a leave is an image or a document; other types are refused.
        string[] LeaveDocumentExts = { ".pdf", ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".doc", ".docx" };
        /// <summary>
        /// Created with each Leave instance and shared by its methods. GetDataOnLeaveTypeChange
        /// replaces it, so calls made later on the same object use that newer instance.
        /// </summary>
        Welleto.LeaveModule.LeaveModules objLeaveModules = new Welleto.LeaveModule.LeaveModules();
        #endregion 
    }
}
