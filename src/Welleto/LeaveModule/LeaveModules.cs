/*
 * Holds a typed list of LeaveModule objects on top of CollectionBase and also serves as the
 * data-access entry point for leave screens. The static helpers give the leave-year start and end
 * as dd/MM/yyyy strings. They use a calendar year, or an April–March year when
 * LEAVE_CALCULATION_TYPE has a row with CAL_TYPE 'F'. Each query method builds a SqlParameter
 * array, passes it with a stored procedure name to DataAccess.GetDataTable, and returns that
 * DataTable as is. The list members cast items on read, skip nulls on add and replace the whole
 * contents on refill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PELNONO.BaseLibrary;
using PELNONO.Solbedex.BaseLibrary;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Welleto.LeaveModule
{
  /// <summary>
  /// Marked serializable so an instance can go through .NET serialization, which also needs every
  /// stored LeaveModule to be serializable.
  /// </summary>
  [Serializable()]
  public class LeaveModules : CollectionBase
  {
    #region "Methods"

    /// <summary>
    /// Builds the first day of the leave year as a dd/MM/yyyy string, and each call queries the
    /// database through Leave_Calculation_Type. For example, Year 2024 gives "01/01/2024" in
    /// calendar mode and "01/04/2023" in financial mode.
    /// </summary>
    public static string YearBeg(int Year)
    {
      string YearBegD;
      YearBegD = "01/01/" + Year; //Calendar
      if (Leave_Calculation_Type() == "F")
        YearBegD = "01/04/" + (Year - 1).ToString();
      return YearBegD;
    }

    /// <summary>
    /// Appends one item per year from 2017 through the current year, with the same text and value.
    /// Items already in the list stay, so a second call adds the years again.
    /// </summary>
    public static void FillYear(ref DropDownList ddlYear)
    {
      int year = 2017;
      for (int i = year; i <= DateTime.Now.Year; i++)
        ddlYear.Items.Add(new ListItem(i.ToString(), i.ToString()));
    }


    /// <summary>
    /// Counterpart of YearBeg for the same Year. In financial mode, 2024 gives "31/03/2024", so the
    /// two together cover 01/04/2023 to 31/03/2024.
    /// </summary>
    public static string YearEnd(int Year)
    {
      string YearEndD;
      YearEndD = "31/12/" + Year; //Calendar
      if (Leave_Calculation_Type() == "F")
        YearEndD = "31/03/" + Year;
      return YearEndD;
    }

    /// <summary>
    /// Returns "F" when at least one row matches and "C" otherwise, including when the table is
    /// empty. Callers that need it several times pay one query per call.
    /// </summary>
    public static string Leave_Calculation_Type()
    {
      string Ret = "C";
      // Only whether a row exists matters here; the selected value is never read.
      DataTable dt = DataAccess.GetDataTable("SELECT 1 FROM LEAVE_CALCULATION_TYPE WHERE CAL_TYPE='F'", CommandType.Text, null);
      if (dt.Rows.Count > 0) Ret = "F";
      return Ret;
    }
    #endregion

    /// <summary>
    /// checkclubbing -No clubbing with other leavetypes
    /// </summary>
    /// <param name="UserID">UserID and Leave type</param>
    public bool CheckClubbing(string UserID, string LeaveType, string FromDate, string ToDate, string SndHfLeave, string FstHfLeave, out string NoClubLvNames)
    {
      // Returns true when the stored procedure reports a clash for the period. It also hands back
      // the clashing leave names through NoClubLvNames. Both dates go through
      // CommonFunction.DateConvert before they are sent.
      bool IsClubExist = false;
      NoClubLvNames = "";
      SqlParameter[] parms = new SqlParameter[] {
                                            new SqlParameter("@Leave_Type", LeaveType), 
                                            new SqlParameter ("@FromDate", CommonFunction.DateConvert(FromDate)), 
                                            new SqlParameter ("@ToDate", CommonFunction.DateConvert(ToDate)),
                                            new SqlParameter ("@SndHfLv", SndHfLeave),
                                            new SqlParameter ("@FstHfLv", FstHfLeave),
                                            new SqlParameter ("@UserID", UserID) };
      DataTable Dt = DataAccess.GetDataTable("[dbo].[Leave_NoClubbingMaster_CheckClubbing]", CommandType.StoredProcedure, parms);

      // Only the first row is read. With no rows the method returns false and an empty name
      // string.
      if (Dt.Rows.Count > 0)
      {
        IsClubExist = Convert.ToBoolean(Dt.Rows[0]["IsClubExist"]);
        NoClubLvNames = Dt.Rows[0]["NoClubLvNames"].ToString();
      }

      return IsClubExist;
    }

    /// <summary>
    /// Leave ledger show based on year and UID.
    /// </summary>
    public DataTable ShowLeaveLedger(int Year, int UID, int Leave_Type, string AsonDate, string ExcludeLeaveType = "", String Fromdate = "", bool IsUserView = false)
    {
      // The optional filters go to the procedure as their default values, such as empty strings
      // and false. How it reads them is up to the procedure.
      SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@YEAR", Year), new SqlParameter("@UID", UID), new SqlParameter("@LEAVE_TYPE", Leave_Type), new SqlParameter("@FROMDATE", Fromdate), new SqlParameter("@ASONDATE", AsonDate), new SqlParameter("@EXCLUDELEAVETYPE", ExcludeLeaveType), new SqlParameter("@IsUserView", IsUserView) };
      DataTable dt = DataAccess.GetDataTable("[dbo].[LEAVE_GET_LEAVE_LEDGER]", CommandType.StoredProcedure, parms);
      return dt;
    }

    /// <summary>
    /// Method to show all leave types from database
    /// </summary>
    public DataTable GetAllLeaveTypes(int Leave_Type = 0, string Status = "Y", int Locn_Code = 0)
    {
      // The defaults 0, "Y" and 0 go through unchanged as @LEAVE_TYPE, @STATUS and @LEAVE_LOCNID.
      SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@LEAVE_TYPE", Leave_Type), new SqlParameter("@STATUS", Status), new SqlParameter("@LEAVE_LOCNID", Locn_Code) };
      DataTable dt = DataAccess.GetDataTable("[dbo].[LEAVE_GETALL_LEAVETYPES]", CommandType.StoredProcedure, parms);
      return dt;
    }


    /// <summary>
    /// Method to get a list of eligible leave types for a UID, applied on behalf by the current user.
    /// </summary>
    public DataTable GetEligibleLeaveTypes_onbehalf(string UID, int LeaveType)
    {
      DataTable dt;
      // Unlike GetEligibleLeaveTypes, this one calls a separate procedure and also sends the
      // current user's id from GeneralFunction.GetUserID() as @OnBehalfId.
      SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@UID", UID), new SqlParameter("@LEAVE_TYPE", LeaveType), new SqlParameter("@OnBehalfId", GeneralFunction.GetUserID()) };
      dt = DataAccess.GetDataTable("[dbo].[LEAVE_GETELIGIBLE_LEAVES_New]", CommandType.StoredProcedure, parms);
      return dt;
    }

    /// <summary>
    /// Method to get a list of eligible leave types for a particular UID.
    /// </summary>
    public DataTable GetEligibleLeaveTypes(string UID, int LeaveType)
    {
      DataTable dt;
      SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@UID", UID), new SqlParameter("@LEAVE_TYPE", LeaveType) };
      dt = DataAccess.GetDataTable("[dbo].[LEAVE_GETELIGIBLE_LEAVES]", CommandType.StoredProcedure, parms);
      return dt;
    }


    public DataTable GetWeekOffLeaveDetails(string UID)
    {
      DataTable dt;
      SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@UserID", UID) };
      dt = DataAccess.GetDataTable("[dbo].[Leave_Get_WeekOff_Data]", CommandType.StoredProcedure, parms);
      return dt;
    }

    /// <summary>
    /// Same form as GetWeekOffLeaveDetails, but it reads comp-off data from its own procedure.
    /// </summary>
    public DataTable GetCompOffLeaveDetails(string UID)
    {
      DataTable dt;
      SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@UserID", UID) };
      dt = DataAccess.GetDataTable("[dbo].[Leave_Get_CompOff_Data]", CommandType.StoredProcedure, parms);
      return dt;
    }

    /// <summary>
    /// 	GetLeaveDetails
    /// </summary>
    public DataTable GetLeaveDetails(string UID, string Leave_Status,
      string FromLeaveDate = "", string ToLeaveDate = "",
      string FromSubmissionDate = "", string ToSubmissionDate = "",
      string FromRMApprovedDate = "", string ToRMApprovedDate = "",
      string FromHODApprovedDate = "", string ToHODApprovedDate = "",
      string Req_No = "", string RM_UID = "", string HOD_UID = "", string RM_HOD_ID = "", string CancellationEligibleDates = "", string OrderBy = "", int LeaveType = 0)
    {
      DataTable dt;
      // Every filter is sent as a string, and unused ones go as empty strings rather than DBNull.
      // The RM_HOD_ID argument binds to @RM_HOD_UID.
      SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@UID", UID),
        new SqlParameter("@LEAVE_STATUS", Leave_Status),
        new SqlParameter("@FROM_LEAVE_DATE", FromLeaveDate),
        new SqlParameter("@TO_LEAVE_DATE", ToLeaveDate),
        new SqlParameter("@FROM_SUBMISSION_DATE", FromSubmissionDate),
        new SqlParameter("@TO_SUBMISSION_DATE", ToSubmissionDate),
        new SqlParameter("@FROM_RM_APPROVED_DATE", FromRMApprovedDate),
        new SqlParameter("@TO_RM_APPROVED_DATE", ToRMApprovedDate),
        new SqlParameter("@FROM_HOD_APPROVED_DATE", FromHODApprovedDate),
        new SqlParameter("@TO_HOD_APPROVED_DATE", ToHODApprovedDate),
        new SqlParameter("@REQ_NO", Req_No),
        new SqlParameter("@RM_UID", RM_UID),
        new SqlParameter("@HOD_UID", HOD_UID),
        new SqlParameter("@RM_HOD_UID", RM_HOD_ID),
        new SqlParameter("@CANCELLATIONELIGIBLEDATES", CancellationEligibleDates),
        new SqlParameter("@ORDERBY", OrderBy),
      new SqlParameter("@LEAVE_TYPE", LeaveType)
      };
      dt = DataAccess.GetDataTable("[dbo].[LEAVE_GETDETAILS]", CommandType.StoredProcedure, parms);
      return dt;
    }

    public DataTable GetLeaveDetails_DayWise(string UID, string Leave_Status, string FromLeaveDate = "", string ToLeaveDate = "", int Leave_Type = 0)
    {
      DataTable dt;
      // A day-by-day version of GetLeaveDetails with only the user, status, date range and leave
      // type filters.
      SqlParameter[] parms = new SqlParameter[] {
                                    new SqlParameter("@UID", UID),
                                    new SqlParameter("@LEAVE_STATUS", Leave_Status),
                                    new SqlParameter("@FROM_LEAVE_DATE", FromLeaveDate),
                                    new SqlParameter("@TO_LEAVE_DATE", ToLeaveDate),
                                    new SqlParameter("@LEAVE_TYPE", Leave_Type) };
      dt = DataAccess.GetDataTable("[dbo].[LEAVE_GETDETAILS_DAYWISE]", CommandType.StoredProcedure, parms);
      return dt;
    }

    public DataTable GetLeavesPendingForApproval(int RM_HOD_ID, string FromLeaveDate, string ToLeaveDate, string FromSubmissionDate, string ToSubmissionDate, string reqNo = "", string OrderBy = "")
    {
      DataTable dt;
      // The approver id is an int here, and the optional request number binds to @ReqNo.
      SqlParameter[] parms = new SqlParameter[] { 
                                    new SqlParameter("@FROM_LEAVE_DATE", FromLeaveDate),
                                    new SqlParameter("@TO_LEAVE_DATE", ToLeaveDate),
                                    new SqlParameter("@FROM_SUBMISSION_DATE", FromSubmissionDate),
                                    new SqlParameter("@TO_SUBMISSION_DATE", ToSubmissionDate),
        new SqlParameter("@RM_HOD_ID", RM_HOD_ID),
        new SqlParameter("@ORDERBY", OrderBy),
      new SqlParameter("@ReqNo", reqNo)
      };
      dt = DataAccess.GetDataTable("[dbo].[LEAVE_GETLEAVES_FOR_APPROVAL]", CommandType.StoredProcedure, parms);
      return dt;
    }

    public DataTable Get_RM(string UID)
    {
      DataTable dt;
      SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@UID", UID) };
      // Returns whatever rows SELECT_RM gives for the user, with no checks on the result.
      dt = DataAccess.GetDataTable("[dbo].[SELECT_RM]", CommandType.StoredProcedure, parms);
      return dt;
    }


    /// <summary>
    /// OD check for leave in the given period.
    /// </summary>
    public DataTable OD_Check(string UID, string FromDate, string ToDate)
    {
      DataTable dt;
      // The dates go in as raw strings, unlike CheckClubbing, which converts them with
      // CommonFunction.DateConvert first.
      SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@UID", UID), new SqlParameter("@FROM_DATE", FromDate), new SqlParameter("@TO_DATE", (ToDate)) };
      dt = DataAccess.GetDataTable("[dbo].[LEAVE_ODCHECKFORLEAVE]", CommandType.StoredProcedure, parms);
      return dt;
    }


    /// <summary>
    /// shortleavecheck
    /// </summary>
    public DataTable ShortLeave_Check(string UID, string FromDate, string ToDate)
    {
      DataTable dt;
      // Same parameter form as OD_Check, sent to the short-leave procedure.
      SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@UID", UID), new SqlParameter("@FROM_DATE", FromDate), new SqlParameter("@TO_DATE", ToDate) };
      dt = DataAccess.GetDataTable("[dbo].[LEAVE_SHORTLEAVECHECK]", CommandType.StoredProcedure, parms);
      return dt;
    }

    /// <summary>
    /// Indexer that returns the LeaveModule at the given index.
    /// </summary>
    public LeaveModule this[int index]
    {
      get
      {
        // Casts the stored object back to LeaveModule. An out-of-range index throws from
        // CollectionBase.
        return (LeaveModule)(this.List[index]);
      }
      set
      {
        this.List[index] = value;
      }
    }

    /// <summary>
    /// Method to add a LeaveModule.
    /// </summary>
    public int Add(LeaveModule value)
    {
      // Insert value to the last position of the ITEM LIST.
      if (value != null)
      {
        // Returns the zero-based position of the new item. A null value is not stored and gives
        // -1, which callers can check.
        return (List.Add(value));
      }
      else
        return -1;
    }

    /// <summary>
    /// Method to fill Class Object propertied with Collection list.
    /// </summary>
    public void FillProperties(ArrayList objects)
    {
      // Clearing first makes this a full replacement rather than an append.
      Clear();
      // The foreach casts each element to LeaveModule, so any other type throws partway and leaves
      // the list partly filled. Null elements are dropped by Add.
      foreach (LeaveModule m in objects)
      {
        this.Add(m);
      }
    }
  }

}
