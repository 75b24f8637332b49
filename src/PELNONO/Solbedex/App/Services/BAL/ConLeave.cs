/*
 * Serves the mobile leave endpoints. Each public method first compares the request's token with
 * the token passed in and checks the required ids. It then reads leave data through stored
 * procedures or the shared objLeaveModules instance and copies the rows into a response object,
 * setting Status and Message. LeaveBalance and GetDataOnLeaveTypeChange prepare an application:
 * the first checks the user's profile and approver setup, then returns eligible types, cycle years
 * and ledger balances; the second returns one type's rules and whether its balance permits
 * applying, and CalculateDays then checks the chosen dates against those rules.
 * ConLeaveApproveDisApprove records a decision, mails the parties and pushes a notification to the
 * employee, while the list methods return pending, history, archived and cancellable requests.
 * Only GetFinancialCalendarYear and CalculateDays catch exceptions and turn them into a message;
 * elsewhere a failing parse or query propagates to the caller.
 */
using PELNONO.Solbedex.AppServices;
using PELNONO.Solbedex.BaseLibrary;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Globalization;
using System.Collections.Generic;
using System.Text;

namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Leave
    /// </summary>
    public class ConLeave: UploadFile
    {
        #region OBJECT

        /// <summary>
        /// CultureInfo Object
        /// </summary>
        private CultureInfo provider = CultureInfo.InvariantCulture;

        /// <summary>
        /// LeaveType Array which cannot needed to be Validated for Balance
        /// </summary>
        private string[] BalancenottobeChecked = { "LWP", "MRGL", "ML", "PTL", "BL" };

        /// <summary>
        /// LeaveModules Object for ConLeaveModules Class
        /// </summary>
        private Welleto.LeaveModule.ConLeaveModules objLeaveModules = new Welleto.LeaveModule.ConLeaveModules();

        #endregion OBJECT

        #region METHODS

        /// <summary>
        /// This Method is Used to Get RM_DETAILS of USER
        /// </summary>
        public DataTable Get_RM(string UID)
        {
            DataTable ret;
            // Runs SELECT_RM for the given user id and returns its rows unchanged; LeaveBalance
            // runs the same procedure directly and reads RM, HOD, GENDER and MARITAL_STATUS from
            // its first row.
            SqlParameter[] param = new SqlParameter[1];
            param[0] = new SqlParameter("@UID", UID);
            ret = ConDataAccess.GetDataTable("[dbo].[SELECT_RM]", CommandType.StoredProcedure, param);
            return ret;
        }

        /// <summary>
        /// This Method is Used to Get EligiblleLeaveDetails of the LeaveType
        /// </summary>
        /// <param name="UID">Set UserID</param>
        /// <param name="LeaveType">Set LeaveType</param>
        /// <returns></returns>
        public DataTable GetEligibleLeaveTypes(string UID, int LeaveType)
        {
            DataTable ret;
            // LeaveBalance passes 0 as LeaveType and lists every returned row, while
            // GetDataOnLeaveTypeChange passes one type id and reads only the first row; the rows
            // from LEAVE_GETELIGIBLE_LEAVES are returned as they come.
            SqlParameter[] param = new SqlParameter[2];
            param[0] = new SqlParameter("@UID", UID);
            param[1] = new SqlParameter("@LEAVE_TYPE", LeaveType);
            ret = ConDataAccess.GetDataTable("[dbo].[LEAVE_GETELIGIBLE_LEAVES]", CommandType.StoredProcedure, param);
            return ret;
        }

        /// <summary>
        /// This Method is Used to Get LeaveBalanceDetails from the Databse
        /// </summary>
        /// <param name="Year">Set Year</param>
        /// <param name="UID">Set UserID</param>
        /// <param name="Leave_Type">Set LeaveType</param>
        /// <param name="PlantID">Set PlantID</param>
        /// <param name="AsonDate">Set AsonDate</param>
        /// <param name="ExcludeLeaveType">Set ExcludeLeaveType</param>
        /// <param name="Fromdate">Set Fromdate</param>
        /// <returns></returns>
        public DataTable ShowLeaveLedger(int Year, int UID, int Leave_Type, int PlantID, string AsonDate, string ExcludeLeaveType = "", string Fromdate = "")
        {
            // All seven procedure parameters are always sent, and ExcludeLeaveType and Fromdate
            // default to empty strings, so callers that omit them send '' rather than a null
            // value. The service methods in this class read the ledger through
            // objLeaveModules.ShowLeaveLedger instead.
            SqlParameter[] param = new SqlParameter[7];
            param[0] = new SqlParameter("@YEAR", Year);
            param[1] = new SqlParameter("@UID", UID);
            param[2] = new SqlParameter("@LEAVE_TYPE", Leave_Type);
            param[3] = new SqlParameter("@PlantID", PlantID);
            param[4] = new SqlParameter("@FROMDATE", Fromdate);
            param[5] = new SqlParameter("@ASONDATE", AsonDate);
            param[6] = new SqlParameter("@EXCLUDELEAVETYPE", ExcludeLeaveType);
            DataTable ret = ConDataAccess.GetDataTable("LEAVE_GET_LEAVE_LEDGER", CommandType.StoredProcedure, param);
            return ret;
        }

        #region Service Parameters

        /// <summary>
        /// Get Financial Calendar Year List
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>
        public GetFinancialCalendarYearRes GetFinancialCalendarYear(GetFinancialCalendarYearReq clientReq, string tokenNo)
        {
            // The response is filled in place and returned from every path, including the catch
            // block.
            GetFinancialCalendarYearRes ret = new GetFinancialCalendarYearRes();
            // The try block turns any exception from the query or from a column read, such as a
            // missing LvCycleYear column, into Status false carrying the exception's message.
            try
            {
                // The token check is a plain ordinal string comparison against the token the host
                // passes in; a null request token matches only a null tokenNo.
                if (clientReq.TokenNo == tokenNo)
                {
                    if (!string.IsNullOrEmpty(clientReq.UserId))
                    {
                        SqlParameter[] param = new SqlParameter[1];
                        param[0] = new SqlParameter("@UserID", clientReq.UserId);
                        // The same procedure also feeds the year list in LeaveBalance, but only
                        // this method copies SelYear as well.
                        DataTable dt = ConDataAccess.GetDataTable("[dbo].[Leave_CycleMaster_SelectForLeave]", CommandType.StoredProcedure, param);
                        // When the procedure returns no rows, neither Message nor Status is set
                        // here, so the response keeps its type's default values.
                        if (dt.Rows.Count > 0)
                        {
                            // Rows are copied in the order the procedure returns them, and every
                            // value is kept as a string, so a DBNull column becomes an empty
                            // string.
                            List<YearList> yearList = new List<YearList>();
                            foreach (DataRow dr in dt.Rows)
                            {
                                yearList.Add(new YearList
                                {
                                    YearId = dr["LvCycleYear"].ToString(),
                                    YearName = dr["LvCycleName"].ToString(),
                                    YearSelected = dr["SelYear"].ToString()
                                });
                            }
                            ret.YearList = yearList;
                            ret.Message = "Success";
                            ret.Status = true;
                        }
                    }
                    else
                    {
                        ret.Message = "Invalid User ID";
                        ret.Status = false;
                        return ret;
                    }
                }
                else
                {
                    ret.Message = "Invalid Token Number.";
                    ret.Status = false;
                    return ret;
                }
            }
            catch (Exception ex)
            {
                // The exception message is passed back to the client as is.
                ret.Message = ex.Message.ToString();
                ret.Status = false;
            }
            return ret;
        }

        /// <summary>
        /// Get Leave Balance
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>
        public LeaveBalanceTypeResList LeaveBalance(LeaveBasicReq clientReq, string tokenNo)
        {
            // This method has no try block, so a failed query or a non-numeric UserID throws to
            // the caller instead of producing a message.
            LeaveBalanceTypeResList ret = new LeaveBalanceTypeResList();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    // Gender stays empty when SELECT_RM returns no rows, and an empty Gender later
                    // lets female-only leave types through the ledger filter.
                    string Gender = "";
                    SqlParameter[] param1 = new SqlParameter[1];
                    param1[0] = new SqlParameter("@UID", clientReq.UserID);
                    // The profile and approver checks below run only when SELECT_RM returns a row;
                    // with no row they are all skipped and the method goes straight to the ledger.
                    DataTable dtRM = ConDataAccess.GetDataTable("SELECT_RM", CommandType.StoredProcedure, param1);
                    if (dtRM.Rows.Count > 0)
                    {
                        ret.RMName = dtRM.Rows[0]["RM"].ToString();
                        Gender = dtRM.Rows[0]["GENDER"].ToString();
                        // The checks run in a fixed order and stop at the first failure: gender,
                        // then marital status, then the approver setup for the configured approval
                        // level.
                        if (string.IsNullOrEmpty(dtRM.Rows[0]["GENDER"].ToString()))
                        {
                            ret.Message = "Your Gender is not assigned!";
                            ret.Status = false;
                            return ret;
                        }
                        if (string.IsNullOrEmpty(dtRM.Rows[0]["MARITAL_STATUS"].ToString()))
                        {
                            ret.Message = "Your Marital Status is not assigned";
                            ret.Status = false;
                            return ret;
                        }
                        // With approval level '2' and both RM and HOD empty, the combined message
                        // is returned. This check comes before the single-HOD check below so that
                        // a user missing both gets one message naming both.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.Leave) == "2" && dtRM.Rows[0]["RM"].ToString() == "" && dtRM.Rows[0]["HOD"].ToString() == "")
                        {
                            ret.Message = "Your RM and HOD is not set.";
                            ret.Status = false;
                            return ret;
                        }
                        // With approval level '1' only the RM must be present, and the HOD value
                        // is not looked at.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.Leave) == "1" && dtRM.Rows[0]["RM"].ToString() == "")
                        {
                            ret.Message = "Your RM is not set.";
                            ret.Status = false;
                            return ret;
                        }
                        // Reached only when the combined check did not match, so with level '2'
                        // this fires when the HOD is empty but the RM is set.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.Leave) == "2" && dtRM.Rows[0]["HOD"].ToString() == "")
                        {
                            ret.Message = "Your HOD is not assigned.";
                            ret.Status = false;
                            return ret;
                        }
                        // The value 0 is the type argument used for listing; each returned row
                        // becomes an id/name pair, and an empty result leaves objLeaveType unset
                        // rather than empty.
                        DataTable dtLeaveType = GetEligibleLeaveTypes(clientReq.UserID, 0);
                        if (dtLeaveType.Rows.Count > 0)
                        {
                            // Types carry the raw LEAVE_TYPE id together with the display
                            // LEAVE_NAME.
                            List<LeaveType> lstleavetype = new List<LeaveType>();
                            for (int a = 0; a < dtLeaveType.Rows.Count; a++)
                            {
                                lstleavetype.Add(new LeaveType
                                {
                                    LeaveTypeID = dtLeaveType.Rows[a]["LEAVE_TYPE"].ToString(),
                                    LeaveTypeText = dtLeaveType.Rows[a]["LEAVE_NAME"].ToString(),
                                });
                            }
                            ret.objLeaveType = lstleavetype;
                        }
                        SqlParameter[] param3 = new SqlParameter[1];
                        param3[0] = new SqlParameter("@UserID", clientReq.UserID);
                        // Same cycle procedure as GetFinancialCalendarYear, but only the year and
                        // its name are copied here.
                        DataTable dtYearList = ConDataAccess.GetDataTable("[dbo].[Leave_CycleMaster_SelectForLeave]", CommandType.StoredProcedure, param3);
                        if (dtYearList.Rows.Count > 0)
                        {
                            List<LeaveCalFinYear> lstLvBalanceCalYear = new List<LeaveCalFinYear>();
                            for (int a = 0; a < dtYearList.Rows.Count; a++)
                            {
                                lstLvBalanceCalYear.Add(new LeaveCalFinYear
                                {
                                    Year = dtYearList.Rows[a]["LvCycleYear"].ToString(),
                                    YearName = dtYearList.Rows[a]["LvCycleName"].ToString(),

                                });
                            }
                            ret.objLeaveCalFinYear = lstLvBalanceCalYear;
                        }

                    }
                    // The ledger is read for the requested Year even when SELECT_RM returned
                    // nothing. Convert.ToInt32 turns a null Year into 0, while int.Parse throws on
                    // an empty or non-numeric UserID. The type argument 0 and the two empty
                    // strings are passed unchanged to objLeaveModules.
                    DataTable dt = objLeaveModules.ShowLeaveLedger(Convert.ToInt32(clientReq.Year), int.Parse(clientReq.UserID), 0, "", "");
                    if (dt.Rows.Count > 0)
                    {
                        List<LeaveBalanceType> lstLvBalanceType = new List<LeaveBalanceType>();
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            // ALLOWED_GENDER 'F' maps to '2'; any other value, including empty or
                            // DBNull, maps to '1'.
                            string allowedGender = Convert.ToString(dt.Rows[j]["ALLOWED_GENDER"]) == "F" ? "2" : "1";
                            string systemLeaveName = Convert.ToString(dt.Rows[j]["LEAVE_NAME_SYSTEM"]);
                            // A row is listed if it is open to all genders and its system name is
                            // not ML, or if it is female-only and the user's GENDER is not '1'.
                            // For example, with GENDER '1' a female-only row is dropped, while an
                            // empty GENDER keeps it. An ML row not marked 'F' fails both tests and
                            // is always dropped.
                            if (allowedGender == "1" && systemLeaveName.ToUpper() != "ML")
                                lstLvBalanceType.Add(new LeaveBalanceType
                                {
                                    LeaveType = GetLeaveType(Convert.ToString(dt.Rows[j]["LEAVE_NAME"])),
                                    CarryForwarded = dt.Rows[j]["CARRYFORWARDED"].ToString(),
                                    CreditedIn = dt.Rows[j]["CREDITED"].ToString(),
                                    AvailedIn = Convert.ToString(dt.Rows[j]["AVAILED"]),
                                    PendingForApproval = Convert.ToString(dt.Rows[j]["PENDING"]),
                                    Balance = Convert.ToString(dt.Rows[j]["BALANCE"]),
                                });
                            else if (allowedGender == "2" && Gender != "1")
                                lstLvBalanceType.Add(new LeaveBalanceType
                                {
                                    LeaveType = GetLeaveType(Convert.ToString(dt.Rows[j]["LEAVE_NAME"])),
                                    CarryForwarded = dt.Rows[j]["CARRYFORWARDED"].ToString(),
                                    CreditedIn = dt.Rows[j]["CREDITED"].ToString(),
                                    AvailedIn = Convert.ToString(dt.Rows[j]["AVAILED"]),
                                    PendingForApproval = Convert.ToString(dt.Rows[j]["PENDING"]),
                                    Balance = Convert.ToString(dt.Rows[j]["BALANCE"]),
                                });
                        }
                        // Status is true whenever the ledger had rows, even if the gender filter
                        // removed every one and the list is empty.
                        ret.objLeaveBalanceType = lstLvBalanceType;
                        ret.Status = true;
                        ret.Message = "Success";
                    }
                    else
                    {
                        // Only Status and Message change here; RMName, the type list and the year
                        // list filled above are still returned.
                        ret.Status = false;
                        ret.Message = "Leave Details Balance Not Available";
                    }

                }
                else
                {
                    ret.Message = "Invalid User Id";
                    ret.Status = false;
                }
            }
            else
            {
                ret.Message = "Invalid Token Number.";
                ret.Status = false;
            }
            return ret;
        }

        /// <summary>
        /// Used to Get Leave Type
        /// </summary>
        /// <param name="LeaveType">Set LeaveType</param>
        /// <returns></returns>
        public string GetLeaveType(string LeaveType)
        {
            // Matches the four long names and 'lwp' case-insensitively through ToLower and returns
            // their short codes; any other name, for example 'Comp Off', is returned unchanged.
            // LeaveBalance passes Convert.ToString of the column, which gives an empty string for
            // DBNull, so an empty name comes back empty.
            string Type = "";
            if (LeaveType.ToLower() == "earned leave")
            {
                Type = "EL";
            }
            else if (LeaveType.ToLower() == "casual leave")
            {
                Type = "CL";
            }
            else if (LeaveType.ToLower() == "sick leave")
            {
                Type = "SL";
            }
            else if (LeaveType.ToLower() == "maternity leave")
            {
                Type = "ML";
            }
            else if (LeaveType.ToLower() == "lwp")
            {
                Type = "LWP";
            }
            else
            {
                Type = LeaveType;
            }
            return Type;
        }

        /// <summary>
        /// Get data on LeaveType Change
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>

        public LeaveTypeRes GetDataOnLeaveTypeChange(LeaveTypeReq clientReq, string tokenNo)
        {
            // This method has no try block, so a non-numeric LeaveTypeID, FYear or UserID, or a
            // BALANCE that does not parse as a double, throws to the caller.
            LeaveTypeRes ret = new LeaveTypeRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    // Only the first returned row is read. With LeaveTypeID '0' that is whichever
                    // row the procedure returns first, and the balance section further down is
                    // skipped.
                    DataTable dt = GetEligibleLeaveTypes(clientReq.UserID, int.Parse(clientReq.LeaveTypeID));
                    if (dt.Rows.Count > 0)
                    {
                        // SystemLeaveName drives the later checks. Both the ML test and the
                        // BalancenottobeChecked lookup compare it exactly and are case-sensitive.
                        ret.SystemLeaveName = dt.Rows[0]["LEAVE_NAME_SYSTEM"].ToString();
                        ret.Credit_Type = dt.Rows[0]["CREDIT_TYPE"].ToString();
                        // An empty AT_ATIME_TAKEN, including DBNull, is sent as '0'.
                        if (!string.IsNullOrEmpty(dt.Rows[0]["AT_ATIME_TAKEN"].ToString()))
                        {
                            ret.AtAtimedays = dt.Rows[0]["AT_ATIME_TAKEN"].ToString();
                        }
                        else
                        {
                            ret.AtAtimedays = "0";
                        }
                        if (ret.AtAtimedays == null)
                        {
                            ret.AtAtimedays = "0";
                        }
                        // CertificateReqDayLmt is copied unchanged; CalculateDays later compares
                        // the day count with it to decide whether a document upload is offered.
                        ret.CertificateReqDayLmt = dt.Rows[0]["AttachDocAfterDays"].ToString();
                        // When the column is empty FutureGracePeriod is not assigned, so the
                        // client receives the response type's default; CalculateDays treats '' and
                        // '0' as no advance-notice rule.
                        if (!string.IsNullOrEmpty(dt.Rows[0]["FUTUREDATE_GRACEPERIOD"].ToString()))
                            ret.FutureGracePeriod = dt.Rows[0]["FUTUREDATE_GRACEPERIOD"].ToString();
                        // Both '0' and empty become '0', which CalculateDays treats as no limit on
                        // how often the type may be taken.
                        if (dt.Rows[0]["MAXIMUM_FREQUENCY"].ToString() != "0" && !string.IsNullOrEmpty(dt.Rows[0]["MAXIMUM_FREQUENCY"].ToString()))
                        {
                            ret.MaximumFrequency = dt.Rows[0]["MAXIMUM_FREQUENCY"].ToString();
                        }
                        else
                        {
                            ret.MaximumFrequency = "0";
                        }
                        // Only the system name 'ML' shows the delivery date field.
                        if (dt.Rows[0]["LEAVE_NAME_SYSTEM"].ToString() == "ML")
                        {
                            ret.IsDeliveryDateVisable = true;
                        }
                        else
                        {
                            ret.IsDeliveryDateVisable = false;
                        }
                        // A LeaveTypeID of '0' skips the balance and comp-off checks and offers
                        // both half-day options.
                        if (clientReq.LeaveTypeID != "0")
                        {
                            double Balance = 0;
                            // Types in BalancenottobeChecked skip the ledger and only have their
                            // half-day setting read. Every other type must show a non-zero balance
                            // in the ledger for the chosen financial year.
                            if (Array.IndexOf(BalancenottobeChecked, ret.SystemLeaveName) == -1)
                            {
                                // dt is reused for the ledger, so the checks below see ledger
                                // rows, not the eligibility rows read above.
                                dt = objLeaveModules.ShowLeaveLedger(Convert.ToInt32(clientReq.FYear), int.Parse(clientReq.UserID), int.Parse(clientReq.LeaveTypeID), "", "");

                                // Balance stays 0 when the ledger returns no rows, so a type with
                                // no ledger entry is rejected just like an exhausted one.
                                if (dt.Rows.Count > 0)
                                    Balance = double.Parse(dt.Rows[0]["BALANCE"].ToString());
                                // Only an exact zero is rejected, so a negative balance passes.
                                // The single exemption matches the client's display text 'ALWP',
                                // not the system name. For example, LeaveTypeText 'Casual Leave'
                                // with a balance of 0 returns 'Your Casual Leave Balance is 0'.
                                if (Balance == 0 && clientReq.LeaveTypeText != "ALWP")
                                {
                                    ret.Status = false;
                                    ret.Message = "Your " + clientReq.LeaveTypeText + " Balance is 0";
                                    return ret;
                                }
                                // Comp-off is recognised by the ledger's system name 'COMP OFF'.
                                // The user's comp-off entries are listed with their dates, days,
                                // availed days and balance, half days are turned off, and having
                                // no entries ends the call with Status false.
                                if (dt.Rows.Count > 0 && dt.Rows[0]["LEAVE_NAME_SYSTEM"].ToString() == "COMP OFF")
                                {
                                    ret.IsCompOffVisable = true;
                                    DataTable Compoffs = objLeaveModules.GetCompOffLeaveDetails(clientReq.UserID);
                                    if (Compoffs.Rows.Count > 0)
                                    {
                                        List<UsersCompOff> lstCompoffs = new List<UsersCompOff>();
                                        for (int a = 0; a < Compoffs.Rows.Count; a++)
                                        {
                                            lstCompoffs.Add(new UsersCompOff
                                            {
                                                CompOffID = Compoffs.Rows[a]["CompOffID"].ToString(),
                                                CompOffDate = Compoffs.Rows[a]["COMPOFFDATE"].ToString(),
                                                NoOfDays = Compoffs.Rows[a]["NOOFDAYS"].ToString(),
                                                ReqDate = Compoffs.Rows[a]["REQDATE"].ToString(),
                                                AvailedDays = Compoffs.Rows[a]["AVAILEDDAYS"].ToString(),
                                                Balance = Compoffs.Rows[a]["BALANCE"].ToString()
                                            });
                                        }
                                        ret.UsersCompOff = lstCompoffs;
                                        ret.IsFirstHalfVisable = false;
                                        ret.IsSecondHalfVisable = false;
                                    }
                                    else
                                    {
                                        ret.Status = false;
                                        ret.Message = "Your Compoff is 0.";
                                        return ret;
                                    }
                                }
                                else if (dt.Rows.Count > 0 && dt.Rows[0]["LEAVE_NAME_SYSTEM"].ToString() == "Week Off")
                                {
                                    ret.IsWeekOffVisable = true;
                                    DataTable Weekoff = null;
                                    if (Weekoff != null && Weekoff.Rows.Count > 0)
                                    {
                                        List<UsersWeekOff> lstWeekoff = new List<UsersWeekOff>();
                                        for (int a = 0; a < Weekoff.Rows.Count; a++)
                                        {
                                            lstWeekoff.Add(new UsersWeekOff
                                            {
                                                WeekOffID = Weekoff.Rows[a]["WeekOffID"].ToString(),
                                                WeekOffDate = Weekoff.Rows[a]["WeekOffDate"].ToString(),
                                                NoOfDays = Weekoff.Rows[a]["NOOFDAYS"].ToString(),
                                                WeekOfType = Weekoff.Rows[a]["Remarks"].ToString(),
                                                AvailedDays = Weekoff.Rows[a]["AVAILEDDAYS"].ToString(),
                                                Balance = Weekoff.Rows[a]["BALANCE"].ToString()
                                            });
                                        }
                                        ret.UsersWeekOff = lstWeekoff;
                                        ret.IsFirstHalfVisable = false;
                                        ret.IsSecondHalfVisable = false;
                                    }
                                    else
                                    {
                                        ret.Status = false;
                                        ret.Message = "No weekoff found.";
                                        return ret;
                                    }
                                }
                                else
                                {
                                    // For ordinary types both half-day flags start false and are
                                    // turned on only when ALLOW_HALFDAY reads 'TRUE' in any case,
                                    // which also covers a boolean column that renders as 'True'.
                                    ret.IsCompOffVisable = false;
                                    ret.IsFirstHalfVisable = false;
                                    ret.IsSecondHalfVisable = false;
                                    // This is objLeaveModules' own eligibility lookup, separate
                                    // from this class's method of the same name; only its first
                                    // row is read.
                                    DataTable dth = objLeaveModules.GetEligibleLeaveTypes(clientReq.UserID, int.Parse(clientReq.LeaveTypeID));
                                    if (dth.Rows.Count > 0)
                                    {
                                        if (dth.Rows[0]["ALLOW_HALFDAY"].ToString().ToUpper() == "TRUE")
                                        {
                                            ret.IsFirstHalfVisable = true;
                                            ret.IsSecondHalfVisable = true;
                                        }
                                    }
                                }
                                // Status true here means the selected type passed the balance
                                // check and its type-specific checks.
                                ret.Status = true;
                                ret.Message = "Success";
                            }
                            else
                            {
                                // Balance-exempt types never read the ledger. IsCompOffVisable is
                                // not assigned in this branch, so it keeps the response default.
                                DataTable dth = objLeaveModules.GetEligibleLeaveTypes(clientReq.UserID, int.Parse(clientReq.LeaveTypeID));
                                if (dth.Rows.Count > 0)
                                {
                                    if (dth.Rows[0]["ALLOW_HALFDAY"].ToString().ToUpper() == "TRUE")
                                    {
                                        ret.IsFirstHalfVisable = true;
                                        ret.IsSecondHalfVisable = true;
                                    }
                                }
                                ret.Status = true;
                                ret.Message = "Success";
                            }
                        }
                        else
                        {
                            // When no specific type is selected, both half-day options are offered
                            // and the call succeeds.
                            ret.IsFirstHalfVisable = true;
                            ret.IsSecondHalfVisable = true;
                            ret.Status = true;
                            ret.Message = "Success";
                        }
                    }
                    else
                    {
                        // When no eligibility row comes back for the user and type, 'Data Not
                        // Found' is returned before any balance lookup.
                        ret.Message = "Data Not Found";
                        ret.Status = false;
                    }
                }
                else
                {
                    ret.Message = "Invalid User Id";
                    ret.Status = false;
                }
            }
            else
            {
                ret.Message = "Invalid Token Number.";
                ret.Status = false;
            }
            return ret;
        }

        /// <summary>
        /// Leave Get Balance On Year change
        /// </summary>
        /// <param name="clientReq"></param>
        /// <param name="TokenNo"></param>
        /// <returns></returns>

        public LeaveYearResList LeaveGetBalanceOnYear(LeaveYearReq clientReq, string TokenNo)
        {
            LeaveYearResList ret = new LeaveYearResList();
            // Only the token is checked. An empty or non-numeric UserID makes int.Parse throw
            // instead of returning a message.
            if (clientReq.TokenNo != TokenNo)
            {
                ret.Message = "Invalid Token Number.";
                ret.Status = false;
                return ret;
            }
            // Unlike LeaveBalance, every ledger row is returned with its full LEAVE_NAME, and
            // there is no gender or ML filtering and no short-code mapping.
            DataTable dt = objLeaveModules.ShowLeaveLedger(Convert.ToInt32(clientReq.Year), int.Parse(clientReq.UserID), 0, "", "");
            if (dt.Rows.Count > 0)
            {
                List<LeaveBalanceType> lstLvBalanceType = new List<LeaveBalanceType>();
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    lstLvBalanceType.Add(new LeaveBalanceType
                    {
                        LeaveType = dt.Rows[j]["LEAVE_NAME"].ToString(),
                        CarryForwarded = dt.Rows[j]["CARRYFORWARDED"].ToString(),
                        CreditedIn = dt.Rows[j]["CREDITED"].ToString(),
                        AvailedIn = dt.Rows[j]["AVAILED"].ToString(),
                        PendingForApproval = dt.Rows[j]["PENDING"].ToString(),
                        Balance = dt.Rows[j]["BALANCE"].ToString(),
                    });
                }
                ret.objLeaveBalanceType = lstLvBalanceType;
                ret.Status = true;
                ret.Message = "Success";
            }
            else
            {
                // No rows for the year gives Status false with an empty balance list.
                ret.Status = false;
                ret.Message = "Leave Details Balance Not Available";
            }
            return ret;
        }

        /// <summary>
        /// Calculate Days on Date Selection
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>

        public CalDaysRes CalculateDays(CalDaysReq clientReq, string tokenNo)
        {
            CalDaysRes ret = new CalDaysRes();
            // All validation runs inside one try block. A bad date format, a non-numeric
            // MaximumFrequency, FutureGracePeriod or CertificateReqDayLmt, or a failed query
            // therefore comes back as Status false with the exception text.
            try
            {
                if (clientReq.TokenNo == tokenNo)
                {
                    if (!string.IsNullOrEmpty(clientReq.UserID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.FromDate))
                        {
                            // Choosing both halves on a single-day leave is rejected. The dates
                            // are compared as raw strings, so two differently formatted strings
                            // for the same day do not match. A null half-day flag counts as false,
                            // while an empty string makes Convert.ToBoolean throw.
                            if (clientReq.FromDate == clientReq.ToDate && Convert.ToBoolean(clientReq.SecondHalfLeave) && Convert.ToBoolean(clientReq.FirstHalfLeave))
                            {
                                ret.Message = "from date and to date are same then user is not allowed to select both first half and second half";
                                ret.Status = false;
                                return ret;
                            }
                            SqlParameter[] paramDoj = new SqlParameter[2];
                            paramDoj[0] = new SqlParameter("@UID", clientReq.UserID);
                            // JSON-escaped slashes '\/' are turned into '/' before the date
                            // reaches SQL, where CONVERT style 103 reads it as day/month/year.
                            paramDoj[1] = new SqlParameter("@FromDate", clientReq.FromDate.Replace(@"\/", "/"));
                            // Any returned row means the from-date falls before the user's DOJ.
                            // This check and the frequency check are skipped entirely when
                            // FromDate is empty.
                            DataTable dt = ConDataAccess.GetDataTable("SELECT 1 FROM [dbo].[USERS] WHERE UID = @UID AND CONVERT(DATE, @FromDate, 103) < DOJ ", CommandType.Text, paramDoj);
                            if (dt.Rows.Count > 0)
                            {
                                ret.Message = "You can not apply for a leave before joining date.";
                                ret.Status = false;
                                return ret;
                            }
                            // The frequency limit applies only when MaximumFrequency is above
                            // zero; GetDataOnLeaveTypeChange sends '0' when the type has no limit.
                            if (int.Parse(clientReq.MaximumFrequency) > 0)
                            {
                                // Counts the user's requests of this type with the '0,1' filter
                                // between YearBeg and YearEnd of the current calendar year,
                                // whatever the requested dates are. The number of rows returned is
                                // the count that gets compared.
                                dt = objLeaveModules.GetLeaveDetails(clientReq.UserID, "0,1", Welleto.LeaveModule.LeaveModules.YearBeg(DateTime.Now.Year), Welleto.LeaveModule.LeaveModules.YearEnd(DateTime.Now.Year), "", "", "", "", "", "", "", "", "", "", "", "", int.Parse(clientReq.LeaveTypeID));
                                // Reaching the limit blocks the request: with MaximumFrequency '2'
                                // and two rows returned, 2 >= 2 fails. For ML the message leaves
                                // out 'in a Year'.
                                if (dt.Rows.Count >= int.Parse(clientReq.MaximumFrequency))
                                {
                                    if (clientReq.SystemLeaveName == "ML")
                                    {
                                        ret.Message = "You can avail " + clientReq.LeaveTypeText + " only " + clientReq.MaximumFrequency + " times.";
                                    }
                                    else
                                    {
                                        ret.Message = "You can avail " + clientReq.LeaveTypeText + " only " + clientReq.MaximumFrequency + " times in a Year.";
                                    }
                                    ret.Status = false;
                                    return ret;
                                }
                            }
                        }
                        // Both dates must be present to get past this point; a missing ToDate
                        // gives 'Invalid From Date or To Date' even though the checks above may
                        // have passed.
                        if (!string.IsNullOrEmpty(clientReq.FromDate) && !string.IsNullOrEmpty(clientReq.ToDate))
                        {
                            string firstHalfStatus = string.Empty;
                            string SecondHalfStatus = string.Empty;
                            double NoOfDays = 0, existingLeaveDays = 0;
                            string strError = null;
                            if (string.IsNullOrEmpty(strError))
                            {
                                // A grace period of '' or '0' disables the advance-notice check;
                                // any other value must parse as an integer.
                                if (clientReq.FutureGracePeriod != "" && clientReq.FutureGracePeriod != "0")
                                {
                                    int FutureGracePeriod = Convert.ToInt32(clientReq.FutureGracePeriod);
                                    // For types other than PL, the from-date must be at least
                                    // FutureGracePeriod - 1 days after today. With a grace period
                                    // of 3 and today as day D, a from-date of D+1 is rejected (D+2
                                    // > D+1) and D+2 passes. The date must be exactly in
                                    // dd/MM/yyyy form or ParseExact throws.
                                    if ((DateTime.Today.AddDays(FutureGracePeriod - 1) > DateTime.ParseExact(clientReq.FromDate.Replace(@"\/", "/"), "dd/MM/yyyy", provider) && clientReq.SystemLeaveName != "PL")
                                        || (clientReq.SystemLeaveName == "PL" && existingLeaveDays >= 7))
                                    {
                                        ret.Message = "You can apply leave in " + FutureGracePeriod.ToString() + " days advance only.";
                                        ret.Status = false;
                                        return ret;
                                    }
                                }
                                if (NoOfDays <= 0)
                                {
                                    ret.firstHalfStatus = firstHalfStatus;
                                    ret.SecondHalfStatus = SecondHalfStatus;
                                    ret.NoOfDays = 0;
                                    ret.Status = true;
                                    ret.Message = "Success";
                                }
                                else
                                {
                                    ret.firstHalfStatus = firstHalfStatus;
                                    ret.SecondHalfStatus = SecondHalfStatus;
                                    ret.NoOfDays = NoOfDays;
                                    ret.Status = true;
                                    ret.Message = "Success";
                                }
                                // A CertificateReqDayLmt of -1 or lower never shows the upload
                                // prompt; otherwise the prompt shows when the day count is
                                // strictly greater than the limit, so 3 days against a limit of 2
                                // shows it and 2 days does not.
                                if (Convert.ToDouble(clientReq.CertificateReqDayLmt) > -1 && double.Parse(NoOfDays.ToString()) > double.Parse(clientReq.CertificateReqDayLmt))
                                    ret.IsUploadDocumentVisable = true;
                                else
                                    ret.IsUploadDocumentVisable = false;
                            }
                            else
                            {
                                ret.Status = false;
                                ret.Message = strError;
                            }
                        }
                        else
                        {
                            ret.firstHalfStatus = string.Empty;
                            ret.SecondHalfStatus = string.Empty;
                            ret.Message = "Invalid From Date or To Date";
                            ret.Status = false;
                        }
                    }
                    else
                    {
                        // Every failure path also sets both half-day statuses to empty strings, so
                        // the client never receives them unset.
                        ret.firstHalfStatus = string.Empty;
                        ret.SecondHalfStatus = string.Empty;
                        ret.Message = "Invalid User ID";
                        ret.Status = false;
                        return ret;
                    }
                }
                else
                {
                    ret.firstHalfStatus = string.Empty;
                    ret.SecondHalfStatus = string.Empty;
                    ret.Message = "Invalid Token Number.";
                    ret.Status = false;
                    return ret;
                }
            }
            catch (Exception ex)
            {
                ret.firstHalfStatus = string.Empty;
                ret.SecondHalfStatus = string.Empty;
                ret.Message = ex.Message.ToString();
                ret.Status = false;
            }
            return ret;
        }

        /// <summary>
        /// Used To Get LeaveDetails from the Database
        /// </summary>
        /// <param name="leaveID">Leave ID</param>
        /// <param name="sndHfStatus">LeaveHalf Status for Second Half</param>
        /// <param name="fstHfStatus">LeaveHalf Status for First Half</param>
        private void GetLvHfStatus(string leaveID, out string sndHfStatus, out string fstHfStatus)
        {
            // Both out values start empty, so callers get '' rather than null when the leave id
            // has no row; only the first row is read.
            sndHfStatus = fstHfStatus = "";
            SqlParameter[] param = new SqlParameter[1];
            param[0] = new SqlParameter("@leaveID", leaveID);
            DataTable dt = ConDataAccess.GetDataTable("[dbo].[Leave_UserDetails_GetLvHfStatus]", CommandType.StoredProcedure, param);
            if (dt.Rows.Count > 0)
            {
                sndHfStatus = dt.Rows[0]["LvSndHfStatus"].ToString();
                fstHfStatus = dt.Rows[0]["LvFstHfStatus"].ToString();
            }
        }

        /// <summary>
        /// This Method is Used to Get RequestDetails from Database
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>
        public leaveviewRes ConViewRequestDetails(leaveviewReq clientReq, string tokenNo)
        {
            leaveviewRes ret = new leaveviewRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.ReqNo))
                {
                    // All three sections start hidden. Mode 'RMHOD', which ConLeavePendingDetails
                    // stamps on every pending item, opens the RM details and the approval section.
                    ret.IsRMApprovalDetailsVisible = false;
                    ret.IsHODApprovalDetailsVisible = false;
                    ret.IsApprovalSectionVisible = false;
                    if (clientReq.Mode == "RMHOD")
                    {
                        ret.IsRMApprovalDetailsVisible = true;
                        ret.IsApprovalSectionVisible = true;
                    }

                    // The request is looked up by ReqNo alone, passed as the eleventh filter with
                    // every other filter empty and type 0, and only the first matching row is
                    // shown.
                    DataTable dt = objLeaveModules.GetLeaveDetails("", "", "", "", "", "", "", "", "", "", clientReq.ReqNo, "", "", "", "", "", 0);
                    if (dt.Rows.Count > 0)
                    {
                        var dr = dt.Rows[0];
                        // LEAVE_STATUS '0' gives the flag 'RM'; any other value gives 'HOD'.
                        if (dr["LEAVE_STATUS"].ToString() == "0")
                        {
                            ret.RM_HOD_Flag = "RM";
                        }
                        else
                        {
                            ret.RM_HOD_Flag = "HOD";
                        }
                        // With one approval level the RM details always show; with two, the RM and
                        // HOD details show together only once the flag is 'HOD'. These checks only
                        // ever switch sections on, so they never hide what Mode 'RMHOD' opened.
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.Leave).Equals("1"))
                        {
                            ret.IsRMApprovalDetailsVisible = true;
                        }
                        if (GeneralFunction.GetApprovalLevel(ModuleApprovalLevel.Leave).Equals("2") && ret.RM_HOD_Flag.Equals("HOD"))
                        {
                            ret.IsRMApprovalDetailsVisible = true;
                            ret.IsHODApprovalDetailsVisible = true;
                        }    
                        string sndHfStatus = "", fstHfStatus = "";

                        // The half-day statuses are fetched by Leave_ID and appended in brackets
                        // to the two dates, so empty statuses produce a date followed by ' ()'.
                        GetLvHfStatus(dr["Leave_ID"].ToString(), out sndHfStatus, out fstHfStatus);
                        // EmpID is the UID that owns the request, not the caller.
                        ret.EmpID = dr["UID"].ToString();

                        SqlParameter[] param1 = new SqlParameter[1];
                        param1[0] = new SqlParameter("UserID", dr["UID"].ToString());
                        // The profile fields come from UserDetails_Select for the request's owner;
                        // if that returns no row, they stay unset and the call still succeeds.
                        DataTable dtuser = ConDataAccess.GetDataTable("[dbo].[UserDetails_Select]", CommandType.StoredProcedure, param1);
                        if (dtuser.Rows.Count > 0)
                        {
                            DataRow drloc = dtuser.Rows[0];
                            ret.EmpCode = drloc["EMP_CODE"].ToString();
                            ret.EmpName = drloc["Name"].ToString();
                            ret.EmpDepartment = drloc["DEPT_Name"].ToString();
                            ret.EmpDesignation = drloc["Desg_Desc"].ToString();
                            ret.EmpLocation = drloc["Locn_desc"].ToString();
                            ret.EmpDOJ = drloc["DOJ"].ToString();
                        }
                        ret.Req_No = dr["REQ_NO"].ToString();
                        ret.Req_Date = dr["REQ_DATE"].ToString();
                        ret.Leave_Type = dr["LEAVE_NAME"].ToString();
                        ret.From_Date = dr["FROM_DATE"].ToString() + " (" + sndHfStatus + ")";
                        ret.To_Date = dr["TO_DATE"].ToString() + " (" + fstHfStatus + ")";
                        ret.NoOfDays = dr["NO_OF_DAYS"].ToString();
                        ret.Contact = dr["CONTACT_NO"].ToString();
                        ret.Reason = dr["REASON"].ToString();
                        // An empty OnBehalfCreator means the employee submitted the request, which
                        // is reported as 'Self'.
                        if (dr["OnBehalfCreator"].ToString() != "")
                            ret.Submitted_By = dr["OnBehalfCreator"].ToString();
                        else
                            ret.Submitted_By = "Self";
                        ret.RMName = dr["RMName"].ToString();
                        ret.RMStatus = dr["RM_STATUS"].ToString();
                        ret.RMDate = dr["APPROVER1_DATE"].ToString();
                        ret.RMRemarks = dr["APPROVER1_REMARKS"].ToString();
                        ret.HODName = dr["HODName"].ToString();
                        ret.HODStatus = dr["HOD_STATUS"].ToString();
                        ret.HODDate = dr["APPROVER2_DATE"].ToString();
                        ret.HODRemarks = dr["APPROVER2_REMARKS"].ToString();

                        // The cancellation fields are always copied, but the section is marked
                        // visible only when CancelledOn has a value.
                        if (dr["CancelledOn"].ToString() != "")
                        {
                            ret.IsCancelDetailsVisable = true;
                        }
                        ret.CancelBy = dr["CancelledBy"].ToString();
                        ret.CancelDate = dr["CancelledOn"].ToString();
                        ret.CancelRemarks = dr["CancelRmrks"].ToString();
                        ret.DeliveryDate = dr["DELIVERY_DATE"].ToString();
                        // The attachment link is the 'Url' app setting plus the fixed
                        // Leave/Leave_User_Docs folder and the stored file name; if the setting is
                        // missing, ToString throws.
                        if (!string.IsNullOrEmpty(dr["FILE_NAME"].ToString()))
                        {
                            string urlLocalPath = System.Configuration.ConfigurationManager.AppSettings["Url"].ToString();
                            ret.FilePath = urlLocalPath + "/Leave/Leave_User_Docs/" + dr["FILE_NAME"].ToString();
                        }
                        // The delivery date section shows whenever DELIVERY_DATE is non-empty,
                        // whatever the leave type.
                        if (!string.IsNullOrEmpty(ret.DeliveryDate))
                        {
                            ret.IsDeliveryDateVisible = true;
                        }
                        ret.Message = "Success";
                        ret.Status = true;
                    }
                    else
                    {
                        ret.Message = "No Request to Display.";
                        ret.Status = false;
                    }
                }
                else
                {
                    ret.Message = "Invalid Request No.";
                    ret.Status = false;
                }
            }
            else
            {
                ret.Message = "Invalid Token No";
                ret.Status = false;
            }
            return ret;
        }

        /// <summary>
        /// This Method is Used to Approve & DisApprove the Leave of the Employee
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>
        public LeaveApprovelRes ConLeaveApproveDisApprove(LeaveApprovelReq clientReq, string TokenNo)
        {
            LeaveApprovelRes ret = new LeaveApprovelRes();
            // The checks run in order (token, ReqNo, EmpID, then RM_HOD_Flag), each failing with
            // its own message. UserID, Command and Remarks are passed on without being checked
            // here.
            if (clientReq.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.ReqNo))
                {
                    if (!string.IsNullOrEmpty(clientReq.EmpID))
                    {
                        if (!string.IsNullOrEmpty(clientReq.RM_HOD_Flag))
                        {
                            Welleto.LeaveModule.ConLeaveModule objLeave = new Welleto.LeaveModule.ConLeaveModule();
                            // The decision is recorded before any notification, so the mail built
                            // in SendMail rereads the request with the approver's status, date and
                            // remarks already in place.
                            objLeave.Approve_Leave(clientReq.EmpID, clientReq.ReqNo, clientReq.UserID, clientReq.Command, clientReq.RM_HOD_Flag, clientReq.Remarks);
                            SqlParameter[] paramReq = new SqlParameter[1];
                            paramReq[0] = new SqlParameter("@ReqNo", clientReq.ReqNo);
                            // Leave_ID is looked up by Req_No and passed to SendMail along with
                            // the request number.
                            string ReqID = Convert.ToString(ConDataAccess.ExecuteScaler("SELECT Leave_ID from Leave_User_Details WHERE Req_No=@ReqNo", CommandType.Text, paramReq));
                            // SendMail catches and logs its own errors, so a mail failure neither
                            // stops the push notification nor changes the Success result.
                            SendMail(clientReq.ReqNo, clientReq.RM_HOD_Flag, clientReq.Command, clientReq.UserID, ReqID);
                            SqlParameter[] param = new SqlParameter[1];
                            param[0] = new SqlParameter("@UserID", clientReq.EmpID);
                            // The push goes only to the employee who owns the request, and only
                            // when a UserDeviceID is stored for them.
                            DataTable dtuser = ConDataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, param);
                            if (dtuser.Rows.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(dtuser.Rows[0]["UserDeviceID"].ToString()))
                                {
                                    string Message = "";
                                    // A Command other than APPROVE or DISAPPROVE still sends a
                                    // push, with an empty message.
                                    if (clientReq.Command == "APPROVE")
                                    {
                                        Message = "Your leave request approve.";
                                    }
                                    else if (clientReq.Command == "DISAPPROVE")
                                    {
                                        Message = "Your leave request disapprove.";
                                    }
                                    FCMPushNotification.SendPushNotification(dtuser.Rows[0]["UserDeviceID"].ToString(), Message);
                                    SqlParameter[] param1 = new SqlParameter[3];
                                    param1[0] = new SqlParameter("@UserID", clientReq.EmpID);
                                    param1[1] = new SqlParameter("@Message", Message);
                                    param1[2] = new SqlParameter("@ModuleID", "1");
                                    // Every push sent is also saved for the employee under
                                    // ModuleID '1'.
                                    ConDataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, param1);
                                }
                            }

                            ret.Message = "Success";
                            ret.Status = true;
                        }
                        else
                        {
                            ret.Message = "RM/HOD not identified";
                            ret.Status = false;
                            return ret;
                        }

                    }
                    else
                    {
                        ret.Message = "Invalid Employee ID";
                        ret.Status = false;
                        return ret;
                    }
                }
                else
                {
                    ret.Status = false;
                    ret.Message = "Invalid Request No";
                    return ret;
                }
            }
            else
            {
                ret.Status = false;
                ret.Message = "Invalid Token No";
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// This Method is Used to Get Leave Pending Details from Databse
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>
        public LeaveListRes ConLeavePendingDetails(LeaveListReq clientReq, string TokenNo)
        {
            LeaveListRes ret = new LeaveListRes();
            if (clientReq.TokenNo != TokenNo)
            {
                ret.Message = "Invalid Token Number.";
                ret.Status = false;
                return ret;
            }
            // Pending items come from GetLeavesPendingForApproval for UserID and the client's
            // dates, with the last argument 'REQNO'. Unlike the other list methods, these dates
            // are passed without replacing '\/'. Each item is marked 'Pending' with Mode 'RMHOD',
            // which ConViewRequestDetails reads to open the approval view.
            DataTable dt = objLeaveModules.GetLeavesPendingForApproval(Convert.ToInt32(clientReq.UserID), clientReq.FromDate, clientReq.ToDate, "", "", "", "REQNO");
            if (dt.Rows.Count > 0)
            {
                List<leaveGetDetailsRes> lstleaveGetDetailsRes = new List<leaveGetDetailsRes>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    lstleaveGetDetailsRes.Add(new leaveGetDetailsRes
                    {
                        LeaveId = dt.Rows[i]["LEAVE_ID"].ToString(),
                        LeaveFinalStatus = "Pending",
                        EmpID = dt.Rows[i]["UID"].ToString(),
                        EmpCode = dt.Rows[i]["EMP_CODE"].ToString(),
                        EmpName = dt.Rows[i]["EMP_FULL_NAME"].ToString(),
                        ReqNo = dt.Rows[i]["REQ_NO"].ToString(),
                        Period = dt.Rows[i]["FROM_DATE"].ToString() + " - " + dt.Rows[i]["TO_DATE"].ToString(),
                        ReqDate = dt.Rows[i]["REQ_DATE"].ToString(),
                        Leave_Name = dt.Rows[i]["LEAVE_NAME"].ToString(),
                        No_of_Days = dt.Rows[i]["NO_OF_DAYS"].ToString(),
                        Mode = "RMHOD",
                    });
                }
                // TotalNoOfRecord is the full row count as a string; no paging is applied.
                ret.TotalNoOfRecord = dt.Rows.Count.ToString();
                ret.objleaveGetDetailsRes = lstleaveGetDetailsRes;
                ret.Status = true;
                ret.Message = "Success";
            }
            else
            {
                ret.TotalNoOfRecord = "0";
                ret.Message = "No Request to Display.";
                ret.Status = false;
            }
            return ret;
        }
        /// <summary>
        /// This Method is Used to Get User Leave Details
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>
        public LeaveListRes LeaveUserHistoryDetails(LeaveListReq clientReq, string TokenNo)
        {
            LeaveListRes ret = new LeaveListRes();
            if (clientReq.TokenNo != TokenNo)
            {
                ret.Message = "Invalid Token Number.";
                ret.Status = false;
                return ret;
            }
            // The user's own requests are filtered by UserID in the first position and by the
            // unescaped date range. No try block surrounds this, so a null FromDate or ToDate
            // throws on Replace before the query runs.
            DataTable dt = objLeaveModules.GetLeaveDetails(clientReq.UserID, "", clientReq.FromDate.Replace(@"\/", "/"), clientReq.ToDate.Replace(@"\/", "/"),
                "", "", "", "", "", "", "", "", "", "", "", "REQNO", 0);
            if (dt.Rows.Count > 0)
            {
                List<leaveGetDetailsRes> lstleaveGetDetailsRes = new List<leaveGetDetailsRes>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // History rows carry the user, RM and HOD statuses along with the final status
                    // and are tagged Mode 'USER'.
                    lstleaveGetDetailsRes.Add(new leaveGetDetailsRes
                    {
                        LeaveId = dt.Rows[i]["LEAVE_ID"].ToString(),
                        LeaveFinalStatus = dt.Rows[i]["LEAVE_FINAL_STATUS"].ToString(),
                        ReqNo = dt.Rows[i]["REQ_NO"].ToString(),
                        Period = dt.Rows[i]["FROM_DATE"].ToString() + " - " + dt.Rows[i]["TO_DATE"].ToString(),
                        ReqDate = dt.Rows[i]["REQ_DATE"].ToString(),
                        Leave_Name = dt.Rows[i]["LEAVE_NAME"].ToString(),
                        No_of_Days = dt.Rows[i]["NO_OF_DAYS"].ToString(),
                        User_Status = dt.Rows[i]["USER_STATUS"].ToString(),
                        Rm_Status = dt.Rows[i]["RM_STATUS"].ToString(),
                        HODStatus = dt.Rows[i]["HOD_STATUS"].ToString(),
                        Mode = "USER",
                    });
                }
                ret.TotalNoOfRecord = dt.Rows.Count.ToString();
                ret.objleaveGetDetailsRes = lstleaveGetDetailsRes;
                ret.Status = true;
                ret.Message = "Success";
            }
            else
            {
                ret.TotalNoOfRecord = "0";
                ret.Message = "No Request to Display.";
                ret.Status = false;
            }
            return ret;
        }

        /// <summary>
        /// This Method is Used to Get UserLeaveINformation
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>

        public LeaveListRes ConLeaveUserArchiveDetails(LeaveListReq clientReq, string TokenNo)
        {
            // The dates are unescaped before the token check, so a null FromDate or ToDate throws
            // even when the token is wrong.
            string FromDate = clientReq.FromDate.Replace(@"\/", "/");
            string ToDate = clientReq.ToDate.Replace(@"\/", "/");
            string LvFromDate = clientReq.FromDate.Replace(@"\/", "/");
            string LvToDate = clientReq.ToDate.Replace(@"\/", "/");
            string UserID = clientReq.UserID;
            LvFromDate = "";
            LvToDate = "";
            LeaveListRes ret = new LeaveListRes();
            if (clientReq.TokenNo != TokenNo)
            {
                ret.Message = "Invalid Token Number.";
                ret.Status = false;
                return ret;
            }
            // Here UserID goes in the fourteenth filter position instead of the first, the two
            // leave-period filters are empty strings, and the rows are tagged Mode 'Archived'.
            DataTable dt = objLeaveModules.GetLeaveDetails("", "", FromDate, ToDate,
                LvFromDate, LvToDate, "", "", "", "", "", "", "", UserID, "", "REQNO", 0);
            if (dt.Rows.Count > 0)
            {
                List<leaveGetDetailsRes> lstleaveGetDetailsRes = new List<leaveGetDetailsRes>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    lstleaveGetDetailsRes.Add(new leaveGetDetailsRes
                    {
                        LeaveFinalStatus = dt.Rows[i]["LEAVE_FINAL_STATUS"].ToString(),
                        ReqNo = dt.Rows[i]["REQ_NO"].ToString(),
                        Period = dt.Rows[i]["FROM_DATE"].ToString() + " - " + dt.Rows[i]["TO_DATE"].ToString(),
                        ReqDate = dt.Rows[i]["REQ_DATE"].ToString(),
                        Leave_Name = dt.Rows[i]["LEAVE_NAME"].ToString(),
                        No_of_Days = dt.Rows[i]["NO_OF_DAYS"].ToString(),
                        LeaveId = dt.Rows[i]["LEAVE_ID"].ToString(),
                        EmpCode = dt.Rows[i]["EMP_CODE"].ToString(),
                        EmpName = dt.Rows[i]["EMP_FULL_NAME"].ToString(),
                        Mode = "Archived",
                    });
                }
                ret.TotalNoOfRecord = dt.Rows.Count.ToString();
                ret.objleaveGetDetailsRes = lstleaveGetDetailsRes;
                ret.Status = true;
                ret.Message = "Success";
            }
            else
            {
                ret.TotalNoOfRecord = "0";
                ret.Message = "No Request to Display.";
                ret.Status = false;
            }
            return ret;
        }

        /// <summary>
        /// This Method is Used to Get User Leave Cancel Details
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>

        public LeaveListRes LeaveUserCancelDetails(LeaveListReq clientReq, string TokenNo)
        {
            LeaveListRes ret = new LeaveListRes();
            if (clientReq.TokenNo != TokenNo)
            {
                ret.Message = "Invalid Token Number.";
                ret.Status = false;
                return ret;
            }
            // The filters are the user, '0,1' and today's date in the fifteenth position; the
            // client sends no date range. In the format, '/' is replaced by the current culture's
            // date separator. The rows are tagged Mode 'Cancel'.
            DataTable dt = objLeaveModules.GetLeaveDetails(clientReq.UserID, "0,1", "", "", "", "", "", "", "", "", "", "", "", "", DateTime.Now.ToString("dd/MM/yyyy"), "", 0);
            if (dt.Rows.Count > 0)
            {
                List<leaveGetDetailsRes> lstleaveGetDetailsRes = new List<leaveGetDetailsRes>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    lstleaveGetDetailsRes.Add(new leaveGetDetailsRes
                    {
                        LeaveFinalStatus = dt.Rows[i]["LEAVE_FINAL_STATUS"].ToString(),
                        ReqNo = dt.Rows[i]["REQ_NO"].ToString(),
                        Period = dt.Rows[i]["FROM_DATE"].ToString() + " - " + dt.Rows[i]["TO_DATE"].ToString(),
                        ReqDate = dt.Rows[i]["REQ_DATE"].ToString(),
                        Leave_Name = dt.Rows[i]["LEAVE_NAME"].ToString(),
                        No_of_Days = dt.Rows[i]["NO_OF_DAYS"].ToString(),
                        Mode = "Cancel",
                        LeaveId = dt.Rows[i]["LEAVE_ID"].ToString(),
                    });
                }
                ret.TotalNoOfRecord = dt.Rows.Count.ToString();
                ret.objleaveGetDetailsRes = lstleaveGetDetailsRes;
                ret.Status = true;
                ret.Message = "Success";
            }
            else
            {
                ret.TotalNoOfRecord = "0";
                ret.Message = "No Request to Display.";
                ret.Status = false;
            }
            return ret;
        }

        /// <summary>
        /// This method is used to cancel Leave
        /// </summary>
        /// <param name="clientReq"></param>
        /// <returns></returns>
        public LeaveApprovelRes LeaveCancel(LeaveCancelReq clientReq, string TokenNo)
        {
            LeaveApprovelRes ret = new LeaveApprovelRes();
            if (clientReq.TokenNo == TokenNo)
            {
                // LeaveId is checked before UserID, so a request missing both reports 'Invalid
                // Leave ID'.
                if (!string.IsNullOrEmpty(clientReq.LeaveId))
                {
                    if (!string.IsNullOrEmpty(clientReq.UserID))
                    {
                        Welleto.LeaveModule.ConLeaveModule objLeave = new Welleto.LeaveModule.ConLeaveModule();
                        // Success is read from the text Cancel_Leave returns: any text containing
                        // 'successfully' in any case sets Status true, and the same text goes back
                        // as Message. A null result throws on ToLower.
                        string result = objLeave.Cancel_Leave(clientReq.UserID, clientReq.LeaveId, clientReq.Remarks);
                        ret.Message = result;
                        ret.Status = result.ToLower().Contains("successfully");
                    }
                    else
                    {
                        ret.Message = "Invalid Employee ID";
                        ret.Status = false;
                        return ret;
                    }
                }
                else
                {
                    ret.Status = false;
                    ret.Message = "Invalid Leave ID";
                    return ret;
                }
            }
            else
            {
                ret.Status = false;
                ret.Message = "Invalid Token No";
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// This Method is Get MailBody
        /// </summary>
        /// <param name="ReqID"></param>
        /// <returns></returns>
        public string GetMailBody(string ReqID)
        {
            // Builds an HTML summary of one request: the personalised greeting for the request's
            // UID, then a table of the request number, dates, type, days, an optional half-day
            // row, contact and purpose. If LeaveDetailsBy_ID returns no row, the result is an
            // empty string.
            StringBuilder sbt = new StringBuilder();
            SqlParameter[] param = new SqlParameter[1];
            param[0] = new SqlParameter("@ReqID", ReqID);
            DataTable dt = ConDataAccess.GetDataTable("[dbo].[LeaveDetailsBy_ID]", CommandType.StoredProcedure, param);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                MailBodyDetails mail = new MailBodyDetails();
                string style = mail.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Body);
                string tabstyle = mail.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Table);
                string thstyle = mail.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TableHeader);
                string trstyle = mail.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TR);
                string tdstyle = mail.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TD);
                // The greeting is the Personalized body for the UID that owns the request.
                sbt.Append(mail.GetMailBody(MailBodyDetails.MailBodyType.Personalized, dr["UID"].ToString()));
                sbt.Append("<div " + style + ">");
                #region list
                sbt.Append("<table " + tabstyle + ">");
                sbt.Append("<tr>");
                sbt.Append("<th COLSPAN=5 " + thstyle + ">Leave Application Details</th>");
                sbt.Append("</tr>");

                sbt.Append("<tr>");
                sbt.Append("<td " + tdstyle + "><b>Request No.</b> </td><td " + tdstyle + ">" + dr["ReqNo"].ToString() + "</td>");
                sbt.Append("<td " + tdstyle + "><b>Submission Date  </b> </td><td " + tdstyle + ">" + dr["REQDATE"].ToString() + "</td>");
                sbt.Append("</tr>");

                sbt.Append("<tr " + trstyle + ">");
                sbt.Append("<td " + tdstyle + "><b>Leave Type </b> </td><td " + tdstyle + ">" + dr["LEAVE_NAME"].ToString() + "</td>");
                sbt.Append("<td " + tdstyle + "><b>No. Of Days</b></td><td " + tdstyle + ">" + dr["NO_OF_DAYS"].ToString() + "</td>");
                sbt.Append("</tr>");

                sbt.Append("<tr>");
                sbt.Append("<td " + tdstyle + "><b>From Date</b> </td><td " + tdstyle + ">" + dr["FROMDATE"].ToString() + "</td>");
                sbt.Append("<td " + tdstyle + "><b>To Date</b></td><td " + tdstyle + ">" + dr["TODATE"].ToString() + "</td>");
                sbt.Append("</tr>");
                // At most one half-day row is added: first-half text when FIRST_HALF_STATUS is not
                // '0', and second-half text only when it is '0' and SECOND_HALF_STATUS is not.
                if (dr["FIRST_HALF_STATUS"].ToString() != "0")
                {
                    sbt.Append("<tr " + trstyle + ">");
                    sbt.Append("<td " + tdstyle + "><b>Half Days</b> </td><td " + tdstyle + "colspan='3'>" + dr["FirstHalf"].ToString() + "</td>");
                    sbt.Append("</tr>");
                }
                else if (dr["SECOND_HALF_STATUS"].ToString() != "0")
                {
                    sbt.Append("<tr " + trstyle + ">");
                    sbt.Append("<td " + tdstyle + "><b>Half Days	</b> </td><td " + tdstyle + "colspan='3'>" + dr["SecondHalf"].ToString() + "</td>");
                    sbt.Append("</tr>");
                }

                sbt.Append("<tr " + trstyle + ">");
                sbt.Append("<td " + tdstyle + "><b>Contact No.</b> </td><td " + tdstyle + ">" + dr["CONTACT_NO"].ToString() + "</td>");
                sbt.Append("<td " + tdstyle + "><b>Purpose</b> </td><td " + tdstyle + ">" + dr["REASON"].ToString() + "</td>");
                sbt.Append("</tr>");
                #endregion list
            }
            return sbt.ToString();
        }

        /// <summary>
        /// This Method is Used to Send Mail
        /// </summary>
        /// <param name="RequestNo"></param>
        /// <param name="ReqID"></param>
        /// <param name="UserID"></param>
        private void SendMail(string RequestNo, string ReqID, string UserID)
        {
            // Every error, including a non-numeric UserID in GetLvRMEmailID, is caught and logged
            // through SendMail_ErrorLog with the request number.
            try
            {
                MailBodyDetails MailStyle = new MailBodyDetails();
                Mail_LeaveApplication mail = new Mail_LeaveApplication();
                // The body comes from Mail_LeaveApplication.GetMailBody for the request number and
                // is wrapped once by GetMailFormat.
                string userMailContent = MailStyle.GetMailFormat(mail.GetMailBody(RequestNo), MailBodyDetails.MailHeadFormat.TestMail);
                string userEmailID = GeneralFunction.GetEmailID(UserEmailType.Primary_Mail, UserID);
                string rmEmailID = mail.GetLvRMEmailID(Convert.ToInt32(UserID));

                // Both addresses must be non-empty and not '0' before anything is sent; otherwise
                // a single error-log entry is written and neither mail goes out.
                if (userEmailID != "" && userEmailID != "0" && rmEmailID != "" && rmEmailID != "0")
                {
                    // The user's copy is sent from the admin portal address, while the RM's copy
                    // is sent from the user's own address.
                    GeneralFunction.SendMailWithService("Leave Application Submission Form Admin Portal to User - Mobile APP", userMailContent, GeneralFunction.GetEmailIDForAdminPortal(), userEmailID,
                        "Leave Application Form-( Submitted BY " + GeneralFunction.GetUserName(UserNameType.EmployeeFullName, UserID) + ")", "", "");

                    // The approve link is appended after the user's copy has gone, so only the
                    // RM's mail carries it.
                    userMailContent = userMailContent + "<table><tr><td><p><a href='" + GeneralFunction.GetMailURL()+@"Admin/'><b>Click here to Approve/Disapprove</b></a></p></td></tr></table>";

                    GeneralFunction.SendMailWithService("Leave Application Submission Form User to RM - Mobile APP", userMailContent, userEmailID, rmEmailID,
                        "Leave Application Form-( Submitted BY " + GeneralFunction.GetUserName(UserNameType.EmployeeFullName, UserID) + ")", "", "");
                }
                else
                    GeneralFunction.SendMail_ErrorLog("Leave Application Form Submission - Mobile APP", "RM/User Email id is not set.", RequestNo);
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Leave Application Approval Mail - Mobile APP", ex.Message.ToString(), RequestNo);
            }
        }

        /// <summary>
        /// This Method is Used to Send Mail
        /// </summary>
        /// <param name="ReqNo"></param>
        /// <param name="ApprovalType"></param>
        /// <param name="ActionStatus"></param>
        /// <param name="UserID"></param>
        /// <param name="ReqID"></param>
        private void SendMail(string ReqNo, string ApprovalType, string ActionStatus, string UserID, string ReqID)
        {
            try
            {
                MailBodyDetails MailStyle = new MailBodyDetails();
                Mail_LeaveApplication mail = new Mail_LeaveApplication();
                StringBuilder mailBody = new StringBuilder();

                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@ReqNo", ReqNo);
                // The request is reread by number, after Approve_Leave has run in
                // ConLeaveApproveDisApprove. With no row, nothing is sent and nothing is logged.
                DataTable dtReqDetails = ConDataAccess.GetDataTable("[dbo].[leave_requisitionBy_ID]", CommandType.StoredProcedure, param);
                if (dtReqDetails.Rows.Count > 0)
                {
                    DataRow dr = dtReqDetails.Rows[0];
                    string style = MailStyle.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Table);
                    string thstyle = MailStyle.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TableHeader);
                    string trstyle = MailStyle.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TR);
                    string tdstyle = MailStyle.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TD);

                    // The request summary from Mail_LeaveApplication comes first, and the approval
                    // table is appended after it.
                    mailBody.Append(mail.GetMailBody(ReqNo));
                   
                    #region Table
                    StringBuilder sbt = new StringBuilder();
                    sbt.Append("<table "+style+">");
                    sbt.Append("<tr " + trstyle + ">");
                    sbt.Append("<th COLSPAN=5  " + thstyle + ">Approval Details</td>");
                    sbt.Append("</tr>");
                    // The RM block is added only when LEAVE_STATUS is neither empty nor '0'.
                    if (dtReqDetails.Rows[0]["LEAVE_STATUS"].ToString() != "" && dtReqDetails.Rows[0]["LEAVE_STATUS"].ToString() != "0")
                    {
                        sbt.Append("<tr " + trstyle + ">");
                        sbt.Append("<td " + tdstyle + "><b>RM Status</b> </td><td " + tdstyle + ">" + dr["RMStatus"].ToString() + "</td>");
                        sbt.Append("<td " + tdstyle + "><b>Date</b></td><td " + tdstyle + ">" + dr["APPROVER1_DATE"].ToString() + "</td>");
                        sbt.Append("</tr>");
                        sbt.Append("<tr>");
                        sbt.Append("<td " + tdstyle + "><b>Remarks</b></td><td colspan='3' " + tdstyle + ">" + dr["APPROVER1_REMARKS"].ToString() + "</td>");
                        sbt.Append("</tr>");
                    }
                    // The HOD block needs ApprovalLevel '2' on the request and a non-empty
                    // APPROVER2_DATE.
                    if (dtReqDetails.Rows[0]["ApprovalLevel"].ToString() == "2" && dr["APPROVER2_DATE"].ToString() != "")
                    {
                        sbt.Append("<tr " + trstyle + ">");
                        sbt.Append("<td " + tdstyle + "><b>HOD Status</b></td><td " + tdstyle + ">" + dr["HODStatus"].ToString() + "</td>");
                        sbt.Append("<td " + tdstyle + "><b>Date </b></td><td " + tdstyle + ">" + dr["APPROVER2_DATE"].ToString() + "</td>");
                        sbt.Append("</tr>");
                        sbt.Append("<tr>");
                        sbt.Append("<td " + tdstyle + "><b>Remarks</b></td><td colspan='3' " + tdstyle + ">" + dr["APPROVER2_REMARKS"].ToString() + "</td>");
                        sbt.Append("</tr>");
                    }
                    sbt.Append("</table>");
                    mailBody.Append(sbt);
                    #endregion Table
                    // GetMailFormat wraps the finished body once; the HOD's approve link is later
                    // appended to this wrapped content.
                    string userMailContent = MailStyle.GetMailFormat(mailBody.ToString(), MailBodyDetails.MailHeadFormat.TestMail);
                    string userEmailID = GeneralFunction.GetEmailID(UserEmailType.Primary_Mail, dr["UID"].ToString());
                    // The RM and HOD addresses are looked up for the employee who owns the
                    // request, while actionTakenUserEmailId belongs to the acting UserID and is
                    // used as the sender.
                    string rmEmailID = mail.GetLvRMEmailID(Convert.ToInt32(dr["UID"]));
                    string hodEmailID = mail.GetLvHODEmailID(Convert.ToInt32(dr["UID"]));
                    string actionTakenUserEmailId = GeneralFunction.GetEmailID(UserEmailType.Primary_Mail, UserID);
                    // Only these four ApprovalType and ActionStatus pairs send mail; any other
                    // pair builds the body and then sends nothing.
                    if (ApprovalType == "RM" && ActionStatus == "APPROVE")
                    {
                       
                        if (userEmailID != "" && actionTakenUserEmailId != "")
                        {
                            GeneralFunction.SendMailWithService("Leave Application " + ActionStatus + " Mail From RM To User - Mobile APP", userMailContent, actionTakenUserEmailId, userEmailID,
                            "Leave Application " + ActionStatus + "-(BY " + GeneralFunction.GetUserName(UserNameType.EmployeeFullName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Leave Application " + ActionStatus + " Mail From RM To User - Mobile APP",
                                "User Mail is Not Set", dr["ReqNo"].ToString());
                        }
                        // After an RM approval the HOD also receives the mail, with the approve
                        // link added, unless IsRMHODSame returns true for the request's owner.
                        if (!GeneralFunction.IsRMHODSame(dr["UID"].ToString()))
                        {
                            if ( hodEmailID != "" && actionTakenUserEmailId != "")
                            {
                                userMailContent = userMailContent + "<table><tr><td><p><a href='" + GeneralFunction.GetMailURL() + @"Admin/'><b>Click here to Approve/Disapprove</b></a></p></td></tr></table>";
                                GeneralFunction.SendMailWithService("Leave Application " + ActionStatus + " Mail From RM To HOD - Mobile APP", userMailContent,
                                    actionTakenUserEmailId, hodEmailID, "Leave Application " + ActionStatus + "-(BY " + GeneralFunction.GetUserName(UserNameType.EmployeeFullName, UserID) + ")", "", "");
                            }
                            else
                            {
                                GeneralFunction.SendMail_ErrorLog("Leave Applicationn " + ActionStatus + " Mail From RM To HOD - Mobile APP",
                                    "HOD Mail is Not Set", dr["ReqNo"].ToString());
                            }
                        }
                    }
                    else if (ApprovalType == "RM" && ActionStatus == "DISAPPROVE")
                    {
                        if ( userEmailID != "" && actionTakenUserEmailId != "")
                        {
                            GeneralFunction.SendMailWithService("Leave Application " + ActionStatus + " Mail From RM To User - Mobile APP", userMailContent,
                            actionTakenUserEmailId, userEmailID, "PLeave Application " + ActionStatus + "-(BY " + GeneralFunction.GetUserName(UserNameType.EmployeeFullName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Leave Application " + ActionStatus + " Mail From RM To User - Mobile APP",
                                "User Mail is Not Set", dr["ReqNo"].ToString());
                        }
                    }
                    else if (ApprovalType == "HOD" && ActionStatus == "APPROVE")
                    {
                        // HOD decisions mail only the employee; the RM is not notified.
                        if (userEmailID != "" && actionTakenUserEmailId != "")
                        {
                            GeneralFunction.SendMailWithService("Leave Application " + ActionStatus + " Mail From HOD To User - Mobile APP", userMailContent, actionTakenUserEmailId, userEmailID,
                            "Leave Application " + ActionStatus + "-(BY " + GeneralFunction.GetUserName(UserNameType.EmployeeFullName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Leave Application " + ActionStatus + " Mail From HOD To User - Mobile APP",
                                "User Mail is Not Set", dr["ReqNo"].ToString());
                        }
                    }
                    else if (ApprovalType == "HOD" && ActionStatus == "DISAPPROVE")
                    {
                        if (userEmailID != "" && actionTakenUserEmailId != "")
                        {
                            GeneralFunction.SendMailWithService("Leave Application " + ActionStatus + " Mail From HOD To User - Mobile APP", userMailContent,
                            actionTakenUserEmailId, userEmailID, "Leave Application " + ActionStatus + "-(BY " + GeneralFunction.GetUserName(UserNameType.EmployeeFullName, UserID) + ")", "", "");
                        }
                        else
                        {
                            GeneralFunction.SendMail_ErrorLog("Leave Application " + ActionStatus + " Mail From HOD To User - Mobile APP",
                                "User Mail is Not Set", dr["ReqNo"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in this method, including a non-numeric UID, is logged
                // against the request number instead of reaching the caller.
                GeneralFunction.SendMail_ErrorLog("Leave Application Approval Mail - Mobile APP",
                    ex.Message.ToString(), ReqNo);
            }
        }

        /// <summary>
        /// Used To Send Mail on Cancel Button Pressing
        /// </summary>
        /// <param name="ReqNo"></param>
        /// <param name="UserID"></param>
        private void SendCancellationMail(string ReqNo, string UserID)
        {
            // Mails the user and the RM about a cancellation, using
            // MailApplication.GetLeaveMailBody followed by a cancel-status table; errors are
            // logged, not thrown.
            try
            {
                MailBodyDetails MailStyle = new MailBodyDetails();
                MailApplication mail = new MailApplication();
                StringBuilder mailBody = new StringBuilder();

                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@ReqNo", ReqNo);
                DataTable dtReqDetails = ConDataAccess.GetDataTable("[dbo].[leave_requisitionBy_ID]", CommandType.StoredProcedure, param);
                if (dtReqDetails.Rows.Count > 0)
                {
                    DataRow dr = dtReqDetails.Rows[0];
                    string style = MailStyle.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Table);
                    string thstyle = MailStyle.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TableHeader);
                    string trstyle = MailStyle.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TR);
                    string tdstyle = MailStyle.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.TD);

                    mailBody.Append(mail.GetLeaveMailBody(ReqNo));
                   
                    StringBuilder sbt = new StringBuilder();
                    sbt.Append("<table " + style + ">");
                    sbt.Append("<tr " + trstyle + ">");
                    sbt.Append("<th COLSPAN=5  " + thstyle + ">Approval Details</td>");
                    sbt.Append("</tr>");
                    // The cancel row is added only when LEAVE_STATUS is '3'; otherwise the table
                    // holds just its header.
                    if (dtReqDetails.Rows[0]["LEAVE_STATUS"].ToString() == "3")
                    {
                        sbt.Append("<tr " + trstyle + ">");
                        sbt.Append("<td " + tdstyle + "><b>Cancel Status</b></td><td " + tdstyle + ">" + dr["CancelStatus"].ToString() + "</td>");
                        sbt.Append("<td " + tdstyle + "><b>Date</b></td><td " + tdstyle + ">" + dr["Cancle_Date"].ToString() + "</td>");
                        sbt.Append("</tr>");
                    }
                    sbt.Append("</table>");
                    mailBody.Append(sbt);
                    string userMailContent = MailStyle.GetMailFormat(mailBody.ToString(), MailBodyDetails.MailHeadFormat.TestMail);
                    string userEmailID = GeneralFunction.GetEmailID(UserEmailType.Primary_Mail, UserID);
                    // Unlike SendMail, the RM address comes from GetEmailID with RMEmail for the
                    // given UserID, and both addresses must be non-empty and not '0'.
                    string rmEmailID = GeneralFunction.GetEmailID(UserEmailType.RMEmail, UserID);
                    if (userEmailID != "" && userEmailID != "0" && rmEmailID != "" && rmEmailID != "0")
                    {
                        // As in the submission mail, the user's copy comes from the admin portal
                        // address and the RM's copy from the user's address.
                        GeneralFunction.SendMailWithService("Leave Application Cancelation Form Admin Portal to User - Mobile APP", userMailContent, GeneralFunction.GetEmailIDForAdminPortal(), userEmailID,
                            "Leave Application Form-( Cancel BY " + GeneralFunction.GetUserName(UserNameType.EmployeeFullName, UserID) + ")", "", "");
                        GeneralFunction.SendMailWithService("Leave Application Cancelation Form User to RM - Mobile APP", userMailContent, userEmailID, rmEmailID,
                            "Leave Application Form-( Cancel BY " + GeneralFunction.GetUserName(UserNameType.EmployeeFullName, UserID) + ")", "", "");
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
        /// SendPushNotification
        /// </summary>
        /// <param name="clientReq"></param>
        /// <param name="TokenNo"></param>
        /// <returns></returns>
        public LeaveSubmitRes SendPushNotification(PushNotificationReq clientReq, string TokenNo)
        {
            LeaveSubmitRes ret = new LeaveSubmitRes();
            if (clientReq.TokenNo != TokenNo)
            {
                ret.Message = "Invalid Token Number.";
                ret.Status = false;
                return ret;
            }
            // After the token check the message goes straight to the given DeviceID. Status and
            // Message are not set on success, so the response keeps its type's defaults.
            FCMPushNotification.SendPushNotification(clientReq.DeviceID, clientReq.Message);
            return ret;
        }
        #endregion Service Parameters

        #endregion METHODS
    }
}
