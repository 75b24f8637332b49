/*
 * Handles the database side of leave handling. Each public method puts its arguments into a
 * SqlParameter array whose names match a stored procedure or SQL text, runs it through
 * ConDataAccess (in ConLeaveModules) or DataAccess (in LeaveModule), and returns one of three
 * things: the DataTable, a column of its first row, or an output parameter's value.
 * ConLeaveModules is also a typed CollectionBase of LeaveModule items, filled through Add and
 * FillProperties and read through its indexer. The static helpers YearBeg, YearEnd and
 * Leave_Calculation_Type share one rule: a row with CAL_TYPE 'F' in LEAVE_CALCULATION_TYPE
 * switches the leave year from calendar to April–March. Apart from the collection's list, nothing
 * is kept between calls.
 */
using PELNONO.Solbedex.AppServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using PELNONO.BaseLibrary;

namespace Welleto.LeaveModule
{
    #region LEAVE MODULE
    /// <summary>
    /// LEAVE MODULE
    /// </summary>
    [Serializable]
    public class ConLeaveModules : CollectionBase
    {
        #region Constructor

        public ConLeaveModules()
        {
        }
        #endregion Constructor

        #region Indexer

        /// <summary>
        /// Indexer
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>LeaveModule</returns>
        public LeaveModule this[int index]
        {
            get
            {
                // The cast assumes the list holds only LeaveModule items. Add accepts nothing
                // else, but an object of another type placed through the base class's untyped
                // IList makes this cast throw InvalidCastException.
                return (LeaveModule)List[index];
            }
            set
            {
                // Writing through List runs CollectionBase's validation hooks. An index outside
                // 0..Count-1 throws ArgumentOutOfRangeException, and a null value is rejected
                // there rather than returning -1 as Add does.
                List[index] = value;
            }
        }
        #endregion Indexer

        #region Public Methods

        /// <summary>
        /// Returns the first day of the leave year as a dd/MM/yyyy string. For year Y it is
        /// "01/01/Y" in calendar mode. In 'F' mode it is "01/04/(Y-1)", so Y names the year by the
        /// calendar year in which it closes, matching YearEnd's "31/03/Y".
        /// </summary>
        public static string YearBeg(int Year)
        {
            string _DT = "01/01/" + Year.ToString();
            // Each call runs the database lookup in Leave_Calculation_Type, so asking for both
            // YearBeg and YearEnd costs two queries.
            if (Leave_Calculation_Type() == "F")
                _DT = "01/04/" + (Year - 1).ToString();
            return _DT;
        }

        /// <summary>
        /// Appends one item per year, with text and value both set to the year number, from the
        /// fixed start year through the current year inclusive. Existing items are kept, so calling
        /// it twice on the same list duplicates every year.
        /// </summary>
        public static void FillYear(ref DropDownList ddlYear)
        {
            int StartYear = 2017;

            // DateTime.Now reads the web server's local clock, so around New Year the last item
            // offered depends on the server's time zone.
            for (int i = StartYear; i <= DateTime.Now.Year; i++)
                ddlYear.Items.Add(new ListItem(i.ToString(), i.ToString()));
        }

        /// <summary>
        /// Mirrors YearBeg, giving "31/12/Y" in calendar mode and "31/03/Y" in 'F' mode. For the
        /// same Y the two helpers bound one twelve-month span, April of Y-1 to March of Y in 'F'
        /// mode.
        /// </summary>
        public static string YearEnd(int Year)
        {
            string _DT = "31/12/" + Year.ToString();
            if (Leave_Calculation_Type() == "F")
                _DT = "31/03/" + Year.ToString();
            return _DT;
        }

        /// <summary>
        /// Returns "F" when at least one row of LEAVE_CALCULATION_TYPE has CAL_TYPE 'F', otherwise
        /// "C". The value is not cached, so a change in that table takes effect on the next call.
        /// </summary>
        public static string Leave_Calculation_Type()
        {
            string _CalType = "C";
            DataTable dtCalType = ConDataAccess.GetDataTable("SELECT 1 FROM LEAVE_CALCULATION_TYPE WHERE CAL_TYPE='F'", CommandType.Text, null);

            // Any other content of the table, including an empty table, leaves the default "C".
            if (dtCalType.Rows.Count > 0)
                _CalType = "F";

            return _CalType;
        }

        /// <summary>
        /// Runs Leave_NoClubbingMaster_CheckClubbing for one user, leave type, date range and the
        /// two half-day flags, and reads only the first returned row. IsClubExist becomes the
        /// return value and NoClubLvNames is copied to the out parameter. When no row comes back
        /// the method returns false and the names stay empty.
        /// </summary>
        public bool CheckClubbing(string UserID, string LeaveType, string FromDate, string ToDate, string SndHfLeave, string FstHfLeave, out string NoClubLvNames)
        {
            bool Flag = false;
            // The out parameter is assigned before the query so that callers also get an empty
            // string on the no-row path.
            NoClubLvNames = "";

            SqlParameter[] PRM = new SqlParameter[6];

            PRM[0] = new SqlParameter("@Leave_Type", LeaveType);
            // Both dates go through CommonFunction.DateConvert before binding. The ledger, detail
            // and check queries below send their date strings unchanged instead.
            PRM[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(FromDate));
            PRM[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(ToDate));
            PRM[3] = new SqlParameter("@SndHfLv", SndHfLeave);
            PRM[4] = new SqlParameter("@FstHfLv", FstHfLeave);
            PRM[5] = new SqlParameter("@UserID", UserID);
            DataTable dt = ConDataAccess.GetDataTable("[dbo].[Leave_NoClubbingMaster_CheckClubbing]", CommandType.StoredProcedure, PRM);
            if (dt.Rows.Count > 0)
            {
                // Only the first row is used; any further rows from the procedure are ignored.
                Flag = Convert.ToBoolean(dt.Rows[0]["IsClubExist"]);
                NoClubLvNames = dt.Rows[0]["NoClubLvNames"].ToString();
            }
            return Flag;
        }

        /// <summary>
        /// Method to Get Leave Ledger
        /// </summary>
        /// <param name="Year">Year</param>
        /// <param name="UID">User ID</param>
        /// <param name="Leave_Type">Leave Type</param>
        /// <param name="Fromdate">Fromdate</param>
        /// <param name="AsonDate">AsonDate</param>
        /// <returns>Leave Ledger For Given Year</returns>
        public DataTable ShowLeaveLedger(int Year, int UID, int Leave_Type, string AsonDate, string ExcludeLeaveType = "", string Fromdate = "", bool IsUserView = false)
        {
            // The array order differs from the signature: Fromdate is bound before AsonDate. For a
            // stored procedure call, SqlClient matches parameters by name, so only the names must
            // agree with the procedure.
            SqlParameter[] PRM = new SqlParameter[7];

            PRM[0] = new SqlParameter("@YEAR", Year);
            PRM[1] = new SqlParameter("@UID", UID);
            PRM[2] = new SqlParameter("@LEAVE_TYPE", Leave_Type);
            // Optional strings default to "" and are sent as empty strings, not DBNull, so the
            // procedure always receives a value for every parameter.
            PRM[3] = new SqlParameter("@FROMDATE", Fromdate);
            PRM[4] = new SqlParameter("@ASONDATE", AsonDate);
            PRM[5] = new SqlParameter("@EXCLUDELEAVETYPE", ExcludeLeaveType);
            PRM[6] = new SqlParameter("@IsUserView", IsUserView);

            DataTable Dt = ConDataAccess.GetDataTable("[dbo].[LEAVE_GET_LEAVE_LEDGER]", CommandType.StoredProcedure, PRM);

            return Dt;
        }

        /// <summary>
        /// The defaults, 0 for type and location and "Y" for status, are sent as ordinary values.
        /// What a 0 filter selects is decided inside LEAVE_GETALL_LEAVETYPES.
        /// </summary>
        public DataTable GetAllLeaveTypes(int Leave_Type = 0, string Status = "Y", int Locn_Code = 0)
        {
            SqlParameter[] PRM = new SqlParameter[3];
            PRM[0] = new SqlParameter("@LEAVE_TYPE", Leave_Type);
            PRM[1] = new SqlParameter("@STATUS", Status);
            PRM[2] = new SqlParameter("@LEAVE_LOCNID", Locn_Code);

            DataTable Dt = ConDataAccess.GetDataTable("[dbo].[LEAVE_GETALL_LEAVETYPES]", CommandType.StoredProcedure, PRM);

            return Dt;
        }

        /// <summary>
        /// UID is bound as a string here, while ShowLeaveLedger binds it as an int. SqlParameter
        /// infers the SQL type from the .NET value it is given.
        /// </summary>
        public DataTable GetEligibleLeaveTypes(string UID, int LeaveType)
        {
            DataTable DT;

            SqlParameter[] PRM = new SqlParameter[2];
            PRM[0] = new SqlParameter("@UID", UID);
            PRM[1] = new SqlParameter("@LEAVE_TYPE", LeaveType);

            DT = ConDataAccess.GetDataTable("[dbo].[LEAVE_GETELIGIBLE_LEAVES]", CommandType.StoredProcedure, PRM);

            return DT;
        }

        /// <summary>
        /// Returns the rows of Leave_Get_CompOff_Data for the user as they come, with no filtering
        /// here.
        /// </summary>
        public DataTable GetCompOffLeaveDetails(string UID)
        {
            DataTable DT;

            SqlParameter[] PRM = new SqlParameter[1];
            PRM[0] = new SqlParameter("@UserID", UID);

            DT = ConDataAccess.GetDataTable("[dbo].[Leave_Get_CompOff_Data]", CommandType.StoredProcedure, PRM);

            return DT;
        }

        /// <summary>
        /// Method to Get Leaves for Given User
        /// </summary>
        /// <param name="UID">User ID</param>
        /// <param name="Leave_Status">Leave Status</param>
        /// <param name="FromLeaveDate">From Leave Date</param>
        /// <param name="ToLeaveDate">To Leave Date</param>
        /// <param name="Req_No">Request Number</param>
        /// <param name="RM_UID">RM UID</param>
        /// <param name="HOD_UID">HOD UID</param>
        /// <returns>DataTable with Leaves for Given User</returns>
        public DataTable GetLeaveDetails(string UID, string Leave_Status, string FromLeaveDate = "", string ToLeaveDate = "", string FromSubmissionDate = "", string ToSubmissionDate = "", string FromRMApprovedDate = "", string ToRMApprovedDate = "", string FromHODApprovedDate = "", string ToHODApprovedDate = "", string Req_No = "", string RM_UID = "", string HOD_UID = "", string RM_HOD_ID = "", string CancellationEligibleDates = "", string OrderBy = "", int LeaveType=0)
        {
            DataTable DT;

            // There is one slot per argument, seventeen in all. Every optional filter defaults to
            // "" (0 for the leave type), so callers set only the filters they need, by name. A new
            // argument needs a larger array, or its index assignment throws
            // IndexOutOfRangeException.
            SqlParameter[] PRM = new SqlParameter[17];
            PRM[0] = new SqlParameter("@UID", UID);
            PRM[1] = new SqlParameter("@LEAVE_STATUS", Leave_Status);
            PRM[2] = new SqlParameter("@FROM_LEAVE_DATE", FromLeaveDate);
            PRM[3] = new SqlParameter("@TO_LEAVE_DATE", ToLeaveDate);
            PRM[4] = new SqlParameter("@FROM_SUBMISSION_DATE", FromSubmissionDate);
            PRM[5] = new SqlParameter("@TO_SUBMISSION_DATE", ToSubmissionDate);
            PRM[6] = new SqlParameter("@FROM_RM_APPROVED_DATE", FromRMApprovedDate);
            PRM[7] = new SqlParameter("@TO_RM_APPROVED_DATE", ToRMApprovedDate);
            PRM[8] = new SqlParameter("@FROM_HOD_APPROVED_DATE", FromHODApprovedDate);
            PRM[9] = new SqlParameter("@TO_HOD_APPROVED_DATE", ToHODApprovedDate);
            PRM[10] = new SqlParameter("@REQ_NO", Req_No);
            PRM[11] = new SqlParameter("@RM_UID", RM_UID);
            PRM[12] = new SqlParameter("@HOD_UID", HOD_UID);
            // The RM_HOD_ID argument is bound under the name @RM_HOD_UID. Only the parameter name
            // reaches the procedure, so renaming either side must keep that name in step.
            PRM[13] = new SqlParameter("@RM_HOD_UID", RM_HOD_ID);
            PRM[14] = new SqlParameter("@CANCELLATIONELIGIBLEDATES", CancellationEligibleDates);
            PRM[15] = new SqlParameter("@ORDERBY", OrderBy);
            PRM[16] = new SqlParameter("@LEAVE_TYPE", LeaveType);

            DT = ConDataAccess.GetDataTable("[dbo].[LEAVE_GETDETAILS]", CommandType.StoredProcedure, PRM);

            return DT;
        }

        /// <summary>
        /// Method to Get Leaves for Given User - Leave Detail Day Wise
        /// </summary>
        /// <param name="UID">User ID</param>
        /// <param name="Leave_Status">Leave Status</param>
        /// <param name="FromLeaveDate">From Leave Date</param>
        /// <param name="ToLeaveDate">To Leave Date</param>
        /// <returns>DataTable with Leaves for Given User - Leave Detail Day Wise or All Leaves</returns>
        public DataTable GetLeaveDetails_DayWise(string UID, string Leave_Status, string FromLeaveDate = "", string ToLeaveDate = "", int Leave_Type=0)
        {
            DataTable DT;

            // The first four filters match GetLeaveDetails, plus the leave type, but they are sent
            // to the day-wise procedure.
            SqlParameter[] PRM = new SqlParameter[5];
            PRM[0] = new SqlParameter("@UID", UID);
            PRM[1] = new SqlParameter("@LEAVE_STATUS", Leave_Status);
            PRM[2] = new SqlParameter("@FROM_LEAVE_DATE", FromLeaveDate);
            PRM[3] = new SqlParameter("@TO_LEAVE_DATE", ToLeaveDate);
            PRM[4] = new SqlParameter("@LEAVE_TYPE", Leave_Type);

            DT = ConDataAccess.GetDataTable("[dbo].[LEAVE_GETDETAILS_DAYWISE]", CommandType.StoredProcedure, PRM);

            return DT;
        }

        /// <summary>
        /// Get Leave Details Pending for Approval by User
        /// </summary>
        public DataTable GetLeavesPendingForApproval(int RM_HOD_ID, string FromLeaveDate, string ToLeaveDate, string FromSubmissionDate, string ToSubmissionDate, string reqNo = "", string OrderBy = "")
        {
            DataTable DT;

            // The int RM_HOD_ID is the only approver filter. The request number and ordering
            // default to "" and are sent as empty strings like the date filters.
            SqlParameter[] PRM = new SqlParameter[7];
            PRM[0] = new SqlParameter("@FROM_LEAVE_DATE", FromLeaveDate);
            PRM[1] = new SqlParameter("@TO_LEAVE_DATE", ToLeaveDate);
            PRM[2] = new SqlParameter("@FROM_SUBMISSION_DATE", FromSubmissionDate);
            PRM[3] = new SqlParameter("@TO_SUBMISSION_DATE", ToSubmissionDate);
            PRM[4] = new SqlParameter("@RM_HOD_ID", RM_HOD_ID);
            PRM[5] = new SqlParameter("@ORDERBY", OrderBy);
            PRM[6] = new SqlParameter("@ReqNo", reqNo);

            DT = ConDataAccess.GetDataTable("[dbo].[LEAVE_GETLEAVES_FOR_APPROVAL]", CommandType.StoredProcedure, PRM);

            return DT;
        }

        /// <summary>
        /// Method to Get RM for User
        /// </summary>
        /// <param name="UID">User ID</param>
        /// <returns>DataTable with RM for User</returns>
        public DataTable Get_RM(string UID)
        {
            DataTable DT;

            // This sends a single parameter; the returned table comes straight from SELECT_RM.
            SqlParameter[] PRM = new SqlParameter[1];
            PRM[0] = new SqlParameter("@UID", UID);

            DT = ConDataAccess.GetDataTable("[dbo].[SELECT_RM]", CommandType.StoredProcedure, PRM);

            return DT;
        }

        /// <summary>
        /// Method to Check OD
        /// </summary>
        /// <param name="UID">User ID</param>
        /// <param name="FromDate">From Date</param>
        /// <param name="ToDate">To Date</param>
        /// <returns>[dbo].[LEAVE_ODCHECKFORLEAVE]</returns>
        public DataTable OD_Check(string UID, string FromDate, string ToDate)
        {
            DataTable DT;

            // OD_Check and ShortLeave_Check take the same three arguments, sent under the same
            // names, and differ only in the procedure they call.
            SqlParameter[] PRM = new SqlParameter[3];
            PRM[0] = new SqlParameter("@UID", UID);
            PRM[1] = new SqlParameter("@FROM_DATE", FromDate);
            PRM[2] = new SqlParameter("@TO_DATE", ToDate);

            DT = ConDataAccess.GetDataTable("[dbo].[LEAVE_ODCHECKFORLEAVE]", CommandType.StoredProcedure, PRM);

            return DT;
        }

        /// <summary>
        /// Method to Check Short Leave
        /// </summary>
        /// <param name="UID">User ID</param>
        /// <param name="FromDate">From Date</param>
        /// <param name="ToDate">To Date</param>
        /// <returns>Datatble for Leave</returns>
        public DataTable ShortLeave_Check(string UID, string FromDate, string ToDate)
        {
            DataTable DT;

            SqlParameter[] PRM = new SqlParameter[3];
            PRM[0] = new SqlParameter("@UID", UID);
            PRM[1] = new SqlParameter("@FROM_DATE", FromDate);
            PRM[2] = new SqlParameter("@TO_DATE", ToDate);

            DT = ConDataAccess.GetDataTable("[dbo].[LEAVE_SHORTLEAVECHECK]", CommandType.StoredProcedure, PRM);

            return DT;
        }

        /// <summary>
        /// Method to Add Value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>Integer</returns>
        public int Add(LeaveModule value)
        {
            // A null item is refused with -1 instead of reaching CollectionBase, whose validation
            // would throw. Otherwise the return is the new element's zero-based index, for example
            // 0 for the first item.
            if (value != null)
            {
                return List.Add(value);
            }
            else return -1;
        }

        /// <summary>
        /// Method to Fill Property
        /// </summary>
        /// <param name="objects">Objects</param>
        public void FillProperties(ArrayList objects)
        {
            // Clearing first makes the collection a copy of the given list rather than an
            // extension of what it held.
            Clear();
            // The foreach casts each element to LeaveModule. An element of another type therefore
            // throws InvalidCastException partway through, after Clear has emptied the collection
            // and with earlier items already added. Null elements pass the cast and are dropped by
            // Add.
            foreach (LeaveModule item in objects)
            {
                Add(item);
            }
        }
        #endregion Methods
    }
    #endregion CON LEAVE LEDGER
    #region LEAVE DETAILS

    #region LEAVE DETAILS CLASS
    /// <summary>
    /// LEAVE DETAILS CLASS
    /// </summary>
    [Serializable]
    public class LeaveModule
    {
        #region Constructor
        /// <summary>
        /// LeaveModule holds no fields, and its methods use only their arguments, so a freshly
        /// constructed instance serves for any call.
        /// </summary>
        public LeaveModule()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Method to Approve / Reject Leave
        /// </summary>
        /// <param name="EmpID">Employee ID</param>
        /// <param name="Req_No">Request Number</param>
        /// <param name="RM_HOD_ID">RM and HOD ID</param>
        /// <param name="Flag">Flag</param>
        /// <param name="RM_HOD_Flag">RM and HOD Flag</param>
        /// <param name="Remarks">Remarks</param>
        /// <returns>Var Character Length - 300</returns>
        public string Approve_Leave(string EmpID, string Req_No, string RM_HOD_ID, string Flag, string RM_HOD_Flag, string Remarks)
        {
            // The result is the OUTMESSAGE column of the first row from
            // Leave_UserDetails_EditApprovalStatus, or "" when no row comes back. Flag and
            // RM_HOD_Flag travel as strings whose values the procedure interprets.
            string _MSG = "";

            SqlParameter[] PRM = new SqlParameter[6];
            PRM[0] = new SqlParameter("@EMPID", EmpID);
            PRM[1] = new SqlParameter("@REQ_NO", Req_No);
            PRM[2] = new SqlParameter("@RM_HOD_ID", RM_HOD_ID);
            PRM[3] = new SqlParameter("@FLAG", Flag);
            PRM[4] = new SqlParameter("@RM_HOD_FLAG", RM_HOD_Flag);
            PRM[5] = new SqlParameter("@REMARKS", Remarks);



            DataTable _DT = DataAccess.GetDataTable("[dbo].[Leave_UserDetails_EditApprovalStatus]", CommandType.StoredProcedure, PRM);
            if (_DT.Rows.Count > 0)
                _MSG = _DT.Rows[0]["OUTMESSAGE"].ToString();

            return _MSG;
        }

        public bool IsOnbhfNCancelAdm(int userID, byte privilegeType)
        {
            bool result = false;

            // User ID 1 short-circuits to true without touching the database, whatever
            // privilegeType is.
            if (userID == 1)
                result = true;
            else
            {
                SqlParameter[] PRM = new SqlParameter[2];
                PRM[0] = new SqlParameter("@UserID", userID);
                PRM[1] = new SqlParameter("@PrivilegeType", privilegeType);

                // The scalar from Leave_OnBehalfAdmin_Check for the given privilege type is
                // converted to bool; a null scalar converts to false.
                result = Convert.ToBoolean(DataAccess.ExecuteScaler("[dbo].[Leave_OnBehalfAdmin_Check]", CommandType.StoredProcedure, PRM));
            }
            return result;
        }

        /// <summary>
        /// Consume Comp Off violation flag setting
        /// </summary>
        public bool IsCompOffExpViolation(string userID)
        {
            bool Flag = false;

            SqlParameter[] PRM = new SqlParameter[2];
            PRM[0] = new SqlParameter("@UserID", userID);
            // The answer comes only from this bit output parameter, which starts with no value and
            // is set by the procedure.
            PRM[1] = new SqlParameter("@Flag", SqlDbType.Bit);
            PRM[1].Direction = ParameterDirection.Output;
            // The scalar returned by the call is discarded. Output parameters are filled in once
            // the command has run, so @Flag is read only after this line.
            DataAccess.ExecuteScaler("[dbo].[Leave_CompOff_IsExpiryViolation]", CommandType.StoredProcedure, PRM);

            Flag = Convert.ToBoolean(PRM[1].Value);
            return Flag;
        }

        /// <summary>
        /// Method to Cancel Leave
        /// </summary>
        /// <param name="cancelBy">Cancel By</param>
        /// <param name="leaveID">Leave ID</param>
        /// <param name="remarks">Remarks</param>
        /// <returns>Var Character Length - 300</returns>
        public string Cancel_Leave(string cancelBy, string leaveID, string remarks)
        {
            SqlParameter[] PRM = new SqlParameter[4];
            PRM[0] = new SqlParameter("@CancelBy", cancelBy);
            PRM[1] = new SqlParameter("@LeaveID", leaveID);
            PRM[2] = new SqlParameter("@Remarks", remarks);
            // This 300-character VarChar output carries the procedure's message back; nothing else
            // from the call is used.
            PRM[3] = new SqlParameter("@OutMessage", SqlDbType.VarChar, 300);
            PRM[3].Direction = ParameterDirection.Output;

            // The returned table is not read. The call is made for its effect and for filling the
            // output parameter.
            DataTable DT = DataAccess.GetDataTable("[dbo].[Leave_UserDetails_EditCancelStatus]", CommandType.StoredProcedure, PRM);

            // A DBNull output value becomes "" through ToString.
            string Msg = PRM[3].Value.ToString();
            return Msg;
        }
        /// <summary>
        /// Method to Cancel AttReg
        /// </summary>
        /// <param name="cancelBy">Cancel By</param>
        /// <param name="attRegID">AttReg ID</param>
        /// <param name="remarks">Remarks</param>
        /// <returns>Var Character Length - 300</returns>
        public string Cancel_AttReg(string cancelBy, string attRegID, string remarks)
        {
            // Follows the same output-message pattern as Cancel_Leave, passing the AttReg
            // identifier to its own procedure.
            SqlParameter[] PRM = new SqlParameter[4];
            PRM[0] = new SqlParameter("@CancelBy", cancelBy);
            PRM[1] = new SqlParameter("@AttRegID", attRegID);
            PRM[2] = new SqlParameter("@Remarks", remarks);
            PRM[3] = new SqlParameter("@OutMessage", SqlDbType.VarChar, 300);
            PRM[3].Direction = ParameterDirection.Output;

            // As in Cancel_Leave, the returned table is unused and the message is read from
            // @OutMessage after the call.
            DataTable DT = DataAccess.GetDataTable("[dbo].[AttReg_UserDetails_EditCancelStatus]", CommandType.StoredProcedure, PRM);

            string Msg = PRM[3].Value.ToString();
            return Msg;
        }

        /// <summary>
        /// Method to Cancel ShLeave
        /// </summary>
        /// <param name="cancelBy">Cancel By</param>
        /// <param name="shLeaveID">ShLeave ID</param>
        /// <param name="remarks">Remarks</param>
        /// <returns>Var Character Length - 300</returns>
        public string Cancel_ShLeave(string cancelBy, string shLeaveID, string remarks)
        {
            // Follows the same output-message pattern again, this time passing the ShLeave
            // identifier under @ShLeaveID.
            SqlParameter[] PRM = new SqlParameter[4];
            PRM[0] = new SqlParameter("@CancelBy", cancelBy);
            PRM[1] = new SqlParameter("@ShLeaveID", shLeaveID);
            PRM[2] = new SqlParameter("@Remarks", remarks);
            PRM[3] = new SqlParameter("@OutMessage", SqlDbType.VarChar, 300);
            PRM[3].Direction = ParameterDirection.Output;

            // The message comes from the output parameter once the procedure has run; a DBNull
            // value becomes "".
            DataTable DT = DataAccess.GetDataTable("[dbo].[ShLeave_UserDetails_EditCancelStatus]", CommandType.StoredProcedure, PRM);

            string Msg = PRM[3].Value.ToString();
            return Msg;
        }

        /// <summary>
        /// Method to Insert Leave
        /// </summary>
        /// <param name="LeaveLocation">Leave Location</param>
        /// <param name="LeaveType">Leave Type</param>
        /// <param name="LName">Leave Name</param>
        /// <param name="LNameSystem">Leave Name - System</param>
        /// <param name="MaxFrequency">Max Frequency</param>
        /// <param name="MaxLeave">Max Leave</param>
        /// <param name="MinLeave">Min Leave</param>
        /// <param name="AT_ATime">AT AT Time</param>
        /// <param name="BackDate">Back Date</param>
        /// <param name="FutureDate">Future Date</param>
        /// <param name="WOFF_Management">WOFF Management</param>
        /// <param name="WOFF_Staff">WOFF Staff</param>
        /// <param name="WOFF_Worker">WOFF Worker</param>
        /// <param name="Holiday_Management">Holiday Management</param>
        /// <param name="Holiday_Staff">Holiday Staff</param>
        /// <param name="Holiday_Worker">Holiday Worker</param>
        /// <param name="Halfday">Half Day</param>
        /// <param name="Probation">Probation</param>
        /// <param name="daysfornewemp">Days for New Employee</param>
        /// <param name="allowmarried">Allow Married</param>
        /// <param name="gender">Gender</param>
        /// <param name="priority">Priority</param>
        /// <param name="Certificate">Certificate</param>
        /// <param name="CompoffExpire">Compoff Expire</param>
        /// <param name="status">Status</param>
        /// <param name="CompOffAllowFlag">Comp Off Allow</param>
        /// <returns>Message</returns>
        public string Insert_Leave(int LeaveLocation, int LeaveType, string LName, string LNameSystem, int MaxFrequency, double MaxLeave, int MinLeave, int AT_ATime, int BackDate, int FutureDate, int WOFF_Management, int WOFF_Staff, int WOFF_Worker, int Holiday_Management, int Holiday_Staff, int Holiday_Worker, int Halfday, int Probation, int daysfornewemp, int allowmarried, string gender, int priority, int Certificate, int CompoffExpire, int status, int CompOffAllowFlag)
        {
            string _MSG = "";
            // There are twenty-six parameters in the same order as the arguments. MaxLeave is the
            // only double, so a fractional maximum such as 1.5 reaches the procedure as is, while
            // MinLeave and the other limits are whole numbers.
            SqlParameter[] PRM = new SqlParameter[26];
            PRM[0] = new SqlParameter("@LEAVE_LOCNID", LeaveLocation);
            PRM[1] = new SqlParameter("@LEAVETYPE", LeaveType);
            PRM[2] = new SqlParameter("@LEAVENAME", LName);
            PRM[3] = new SqlParameter("@LNAMESYSTEM", LNameSystem);
            PRM[4] = new SqlParameter("@MAXFREQ", MaxFrequency);
            PRM[5] = new SqlParameter("@MAXLEAVE", MaxLeave);
            PRM[6] = new SqlParameter("@MINLEAVE", MinLeave);
            PRM[7] = new SqlParameter("@AT_ATime", AT_ATime);
            PRM[8] = new SqlParameter("@BACKDATE", BackDate);
            PRM[9] = new SqlParameter("@FUTUREDATE", FutureDate);
            PRM[10] = new SqlParameter("@WOFF_MANAGEMENT", WOFF_Management);
            PRM[11] = new SqlParameter("@WOFF_STAFF", WOFF_Staff);
            PRM[12] = new SqlParameter("@WOFF_WORKER", WOFF_Worker);
            PRM[13] = new SqlParameter("@HOLIDAY_MANAGEMENT", Holiday_Management);
            PRM[14] = new SqlParameter("@HOLIDAY_STAFF", Holiday_Staff);
            PRM[15] = new SqlParameter("@HOLIDAY_WORKER", Holiday_Worker);
            PRM[16] = new SqlParameter("@HALFDAY", Halfday);
            PRM[17] = new SqlParameter("@PROBATION", Probation);
            PRM[18] = new SqlParameter("@DAYSFORNEWEMP", daysfornewemp);
            PRM[19] = new SqlParameter("@ALLOWMARRIED", allowmarried);
            PRM[20] = new SqlParameter("@GENDER", gender);
            PRM[21] = new SqlParameter("@PRIORITY", priority);
            PRM[22] = new SqlParameter("@CERTIFICATE", Certificate);
            PRM[23] = new SqlParameter("@COMPOFFEXPIRE", CompoffExpire);
            PRM[24] = new SqlParameter("@STATUS", status);
            PRM[25] = new SqlParameter("@COMPOFFALLOWFLAG", CompOffAllowFlag);

            // Returns the MESSAGE column of the first row from LEAVE_TYPE_INSERT, or "" when the
            // procedure returns no row.
            DataTable dtMsg = DataAccess.GetDataTable("[dbo].[LEAVE_TYPE_INSERT]", CommandType.StoredProcedure, PRM);
            if (dtMsg.Rows.Count > 0)
                _MSG = dtMsg.Rows[0]["MESSAGE"].ToString();

            return _MSG;
        }
        #endregion
    }
    #endregion LEAVE DETAILS CLASS
    #endregion LEAVE DETAILS
}
