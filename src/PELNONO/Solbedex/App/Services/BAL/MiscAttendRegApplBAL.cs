/*
 * Defines the request and response shapes for the leave, financial-year and push-notification
 * calls, and builds the HTML body of a leave-application mail. Most request types carry a TokenNo
 * next to their data. MyTeamList in MyTeam.cs shows how such a token is compared with the caller's
 * before any work is done. Response types pair a Status flag and a Message with result lists or
 * single values. MailApplication.GetLeaveMailBody loads one request by number through a stored
 * procedure and writes its columns into HTML table rows. It returns an empty string when no row
 * comes back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Collections.Generic;
using PELNONO.BaseLibrary;

namespace PELNONO.Solbedex.App.Services.BAL
{
    #region Request Responce Class

    #region 
    /// <summary>
    /// Result of a year lookup: Status and Message report the outcome, and YearList holds the years
    /// to offer. Only members marked [DataMember] are serialized, and each keeps its property name
    /// as its key.
    /// </summary>
    [DataContract]
    public class GetFinancialCalendarYearRes
    {
        [DataMember] public string Message { get; set; }
        [DataMember] public bool Status { get; set; }
        [DataMember] public List<YearList> YearList { get; set; }
    }
    
    /// <summary>
    /// One selectable year. All three members are strings, so YearSelected carries its marker as
    /// text rather than as a bool, and both sides must agree on that text.
    /// </summary>
    [DataContract]
    public class YearList
    {
        [DataMember] public string YearId { get; set; }
        [DataMember] public string YearName { get; set; }
        [DataMember] public string YearSelected { get; set; }
    }   

    [DataContract]
    public class GetFinancialCalendarYearReq
    {
        /// <summary>
        /// TokenNo
        /// </summary>
        [DataMember] public string TokenNo { get; set; }
        /// <summary>
        /// UserId here ends in a lowercase d, while most other requests use UserID. A [DataMember]
        /// without a Name is sent under its property name, so renaming either spelling changes the
        /// key clients must send.
        /// </summary>
        [DataMember] public string UserId { get; set; }
    }



    /// <summary>
    /// Carries the text to push and the target DeviceID together with the token.
    /// </summary>
    [DataContract]
    public class PushNotificationReq
    {
        /// <summary>
        /// TokenNo
        /// </summary>
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string Message { get; set; }
        [DataMember] public string DeviceID { get; set; }
    }
    #endregion

    #region Perosnal leave

    /// <summary>
    /// Input for computing the day count of a leave. Dates arrive as strings. SystemLeaveName,
    /// MaximumFrequency, CertificateReqDayLmt and FutureGracePeriod mirror the same-named string
    /// members of LeaveTypeRes.
    /// </summary>
    [DataContract]
    public class CalDaysReq
    {
        [DataMember] public string FYear { get; set; }
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string UserID { get; set; }
        [DataMember] public string LeaveTypeID { get; set; }
        [DataMember] public string LeaveTypeText { get; set; }
        /// <summary>
        /// FirstHalfLeave and SecondHalfLeave are separate flags, so a request can mark either
        /// half, both halves or neither.
        /// </summary>
        [DataMember] public bool FirstHalfLeave { get; set; }
        [DataMember] public bool SecondHalfLeave { get; set; }
        [DataMember] public string FromDate { get; set; }
        [DataMember] public string ToDate { get; set; }
        [DataMember] public string MaximumFrequency { get; set; }
        [DataMember] public string SystemLeaveName { get; set; }
        [DataMember] public string CertificateReqDayLmt { get; set; }
        [DataMember] public string FutureGracePeriod { get; set; }
    }

    /// <summary>
    /// Basic lookup keyed by user, plant and year. All values travel as text.
    /// </summary>
    [DataContract]
    public class LeaveBasicReq
    {
        /// <summary>
        /// TokenNo
        /// </summary>
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string UserID { get; set; }
        [DataMember] public string PlantID { get; set; }
        [DataMember] public string Year { get; set; }
    }

    /// <summary>
    /// Full leave-application payload in which every value is text, including NoOfDays and the
    /// dates. An attachment travels inline as FileInBase64, with FileExt holding its extension. The
    /// two lists carry single-ID wrappers whose ID members match those of UsersCompOff and
    /// UsersWeekOff.
    /// </summary>
    [DataContract]
    public class LeaveSubmitReq
    {
        /// <summary>
        /// TokenNo
        /// </summary>
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string UserID { get; set; }
        [DataMember] public string LeaveTypeID { get; set; }
        [DataMember] public string LeaveTypeText { get; set; }
        [DataMember] public string FromDate { get; set; }
        [DataMember] public string ToDate { get; set; }
        [DataMember] public string NoOfDays { get; set; }
        [DataMember] public string Reason { get; set; }
        [DataMember] public string Address { get; set; }
        [DataMember] public string ContactNo { get; set; }
        /// <summary>
        /// Here the half-day markers are strings, unlike the bool flags of CalDaysReq. CalDaysRes
        /// also returns them as strings, in firstHalfStatus and SecondHalfStatus.
        /// </summary>
        [DataMember] public string FirstHalfStatus { get; set; }
        [DataMember] public string SecondHalfStatus { get; set; }
        [DataMember] public string DeliveryDate { get; set; }
        [DataMember] public string SystemLeaveType { get; set; }
        [DataMember] public string BalanceYearType { get; set; }
        [DataMember] public string FileInBase64 { get; set; }
        [DataMember] public string FileExt { get; set; }
        [DataMember] public List<LeaveCompOffReq> LeaveCompOffReq { get; set; }
        [DataMember] public List<WKOffIDReq> WKOffIDReq { get; set; }
    }

    /// <summary>
    /// Wraps a single ID, so the list serializes as an array of objects, each with a CompOffID key,
    /// rather than as bare strings.
    /// </summary>
    [DataContract]
    public class LeaveCompOffReq
    {
        [DataMember] public string CompOffID { get; set; }
    }

    /// <summary>
    /// Same single-ID wrapper for week-off entries, keyed WKOffID.
    /// </summary>
    [DataContract]
    public class WKOffIDReq
    {
        [DataMember] public string WKOffID { get; set; }
    }

    /// <summary>
    /// Asks for one request by ReqNo; Mode travels as free text. The lowercase class name is used
    /// as it stands.
    /// </summary>
    [DataContract]
    public class leaveviewReq
    {
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string ReqNo { get; set; }
        [DataMember] public string Mode { get; set; }
    }

    /// <summary>
    /// Identifies the leave type chosen by a user for a given FYear.
    /// </summary>
    [DataContract]
    public class LeaveTypeReq
    {
        [DataMember] public string FYear { get; set; }
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string UserID { get; set; }
        [DataMember] public string LeaveTypeID { get; set; }
        [DataMember] public string LeaveTypeText { get; set; }
    }

    /// <summary>
    /// Carries an approver's decision on ReqNo. RM_HOD_Flag and Command are free strings, and this
    /// type fixes no set of allowed values for them.
    /// </summary>
    [DataContract]
    public class LeaveApprovelReq
    {
        /// <summary>
        /// TokenNo
        /// </summary>
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string EmpID { get; set; }
        [DataMember] public string UserID { get; set; }
        [DataMember] public string ReqNo { get; set; }
        [DataMember] public string RM_HOD_Flag { get; set; }
        [DataMember] public string Command { get; set; }
        [DataMember] public string Remarks { get; set; }
    }

    /// <summary>
    /// Cancellation of one request, identified by both ReqNo and LeaveId, with Remarks and a
    /// free-text Type.
    /// </summary>
    [DataContract]
    public class LeaveCancelReq
    {
        /// <summary>
        /// TokenNo
        /// </summary>
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string UserID { get; set; }
        [DataMember] public string ReqNo { get; set; }
        [DataMember] public string LeaveId { get; set; }
        [DataMember] public string Remarks { get; set; }
        [DataMember] public string Type { get; set; }
    }

    /// <summary>
    /// Date-range filter for a user's leave list. The dates are strings, so their format is
    /// whatever the receiving side parses.
    /// </summary>
    [DataContract]
    public class LeaveListReq
    {
        /// <summary>
        /// TokenNo
        /// </summary>
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string UserID { get; set; }
        [DataMember] public string FromDate { get; set; }
        [DataMember] public string ToDate { get; set; }
    }

    [DataContract]
    public class LeaveYearReq
    {
        /// <summary>
        /// TokenNo
        /// </summary>
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string UserID { get; set; }
        [DataMember] public string Year { get; set; }
    }

    /// <summary>
    /// Leave_Type is typed int, unlike every other request member in this file, so its wire value
    /// must be a number.
    /// </summary>
    [DataContract]
    public class LeaveuserListReq
    {
        /// <summary>
        /// TokenNo
        /// </summary>
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string UserId { get; set; }
        [DataMember] public string Leave_Status { get; set; }
        [DataMember] public string FromLeaveDate { get; set; }
        [DataMember] public string ToLeaveDate { get; set; }
        [DataMember] public int Leave_Type { get; set; }
    }

    /// <summary>
    /// Despite a name close to LeaveCancelReq, this is a separate contract that carries only the
    /// token and a UID.
    /// </summary>
    [DataContract]
    public class LeaveCancleReq
    {
        /// <summary>
        /// TokenNo
        /// </summary>
        [DataMember] public string TokenNo { get; set; }
        [DataMember] public string UID { get; set; }
    }
    #endregion


    #region Personal leave

    /// <summary>
    /// The response classes from here on carry no [DataContract] or [DataMember] attributes. This
    /// one returns the RM and HOD names along with the leave types available to the user.
    /// </summary>
    public class LeaveBasicResList
    {
        public bool Status { get; set; }
        public string Message { get; set; }

        //RM Name
        public string RMName { get; set; } 
        public string HODName { get; set; }

        public List<LeaveType> objLeaveType { get; set; }
    }

    /// <summary>
    /// One leave type as an ID/text pair; LeaveTypeReq sends back the same two values.
    /// </summary>
    public class LeaveType
    {
        public string LeaveTypeID { get; set; }
        public string LeaveTypeText { get; set; }
    }

    /// <summary>
    /// Combines the leave types, the per-type balances and the selectable years in one reply, so a
    /// screen can be filled by a single call.
    /// </summary>
    public class LeaveBalanceTypeResList
    {
        public bool Status { get; set; }
        public string Message { get; set; }

        //RM Name
        public string RMName { get; set; }
        public string HODName { get; set; }

        public List<LeaveType> objLeaveType { get; set; }
        public List<LeaveBalanceType> objLeaveBalanceType { get; set; }
        public List<LeaveCalFinYear> objLeaveCalFinYear { get; set; }
    }

    /// <summary>
    /// One balance line per leave type. Every figure is a string, so no arithmetic is possible on
    /// it without parsing first.
    /// </summary>
    public class LeaveBalanceType
    {
        public string LeaveType { get; set; }
        public string CarryForwarded { get; set; }
        public string CreditedIn { get; set; }
        public string AvailedIn { get; set; }
        public string PendingForApproval { get; set; }
        public string Balance { get; set; }
    }

    /// <summary>
    /// A year value paired with its display name.
    /// </summary>
    public class LeaveCalFinYear
    {
        public string Year { get; set; }
        public string YearName { get; set; }
    }

    /// <summary>
    /// Balances only, for the year asked for in LeaveYearReq.
    /// </summary>
    public class LeaveYearResList
    {
        public bool Status { get; set; }
        public string Message { get; set; }

        public List<LeaveBalanceType> objLeaveBalanceType { get; set; }
    }

    /// <summary>
    /// Outcome of a submission; RequestNo holds the request number returned for the application.
    /// </summary>
    public class LeaveSubmitRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string RequestNo { get; set; }
    }

    /// <summary>
    /// Rules and form switches for one leave type. The Is...Visable flags say which inputs apply.
    /// UsersCompOff and UsersWeekOff list the entries the user can draw on, each with its own
    /// NoOfDays, AvailedDays and Balance.
    /// </summary>
    public class LeaveTypeRes
    {
        public bool IsWeekOffVisable { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
        public string SystemLeaveName { get; set; }
        public string Credit_Type { get; set; }
        public string AtAtimedays { get; set; }
        public string CertificateReqDayLmt { get; set; }
        public string FutureGracePeriod { get; set; }
        public string MaximumFrequency { get; set; }

        public bool IsDeliveryDateVisable { get; set; }
        public bool IsFirstHalfVisable { get; set; }
        public bool IsSecondHalfVisable { get; set; }

        public bool IsCompOffVisable { get; set; }
        public List<UsersCompOff> UsersCompOff { get; set; }
        public List<UsersWeekOff> UsersWeekOff { get; set; }
    }

    /// <summary>
    /// One week-off entry. Its day counts and balance are strings, as are those of UsersCompOff.
    /// </summary>
    public class UsersWeekOff
    {
        public string WeekOffID { get; set; }
        public string WeekOffDate { get; set; }
        public string WeekOfType { get; set; }
        public string NoOfDays { get; set; }
        public string AvailedDays { get; set; }
        public string Balance { get; set; }
    }

    public class UsersCompOff
    {
        public string CompOffID { get; set; }
        public string CompOffDate { get; set; }
        public string ReqDate { get; set; }
        public string NoOfDays { get; set; }
        public string AvailedDays { get; set; }
        public string Balance { get; set; }
    }

    /// <summary>
    /// Detail view of one request. It brings together the request fields, employee details, RM and
    /// HOD decisions and cancellation data, plus flags that say which sections apply.
    /// </summary>
    public class leaveviewRes
    {
        public string RM_HOD_Flag { get; set; }
        public string Req_No { get; set; }
        public string Req_Date { get; set; }
        public string Leave_Type { get; set; }
        public string From_Date { get; set; }
        public string To_Date { get; set; }
        public string NoOfDays { get; set; }
        public string Contact { get; set; }
        public string Reason { get; set; }
        public string DeliveryDate { get; set; }

        //Employee Details
        public string EmpID { get; set; }
        public string EmpName { get; set; }
        public string EmpCode { get; set; }
        public string EmpDepartment { get; set; }
        public string EmpDesignation { get; set; }
        public string EmpLocation { get; set; }
        public string EmpDOJ { get; set; }

        public string FilePath { get; set; }

        public string RMStatus { get; set; }
        public string RMDate { get; set; }
        public string RMRemarks { get; set; }

        public string HODStatus { get; set; }
        public string HODDate { get; set; }
        public string HODRemarks { get; set; }

        public string CancelStatus { get; set; }
        public string CancelDate { get; set; }
        public string CancelBy { get; set; }
        public string CancelRemarks { get; set; }

        public bool IsCancelDetailsVisable { get; set; }

        public bool IsDeliveryDateVisible { get; set; }

        public bool IsRMApprovalDetailsVisible { get; set; }
        public bool IsHODApprovalDetailsVisible { get; set; }

        public bool IsApprovalSectionVisible { get; set; }
        public bool IsCancelSectionVisible { get; set; }

        public string Submitted_By { get; set; }
        public string Message { get; set; }
        public bool Status { get; set; }
        public string HODName { get; set; }
        public string RMName { get; set; }
    }

    public class LeaveApprovelRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    

    /// <summary>
    /// Paged-style list reply. TotalNoOfRecord is a string count kept separate from the list
    /// itself.
    /// </summary>
    public class LeaveListRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string TotalNoOfRecord { get; set; }
        public List<leaveGetDetailsRes> objleaveGetDetailsRes { get; set; }
    }

    public class leaveGetDetailsRes
    {
        public string LeaveId { get; set; }
        public string ReqID { get; set; }
        public string ReqNo { get; set; }
        public string ReqDate { get; set; }
        public string Leave_Name { get; set; }
        public string Period { get; set; }
        public string No_of_Days { get; set; }
        public string User_Status { get; set; }
        public string Rm_Status { get; set; }
        public string HODStatus { get; set; }

        public string EmpID { get; set; }
        public string EmpCode { get; set; }
        public string EmpName { get; set; }
        public string LeaveFinalStatus { get; set; }
        public string Mode { get; set; }
    }

    /// <summary>
    /// Holds two lists of the same element type, so either one can be filled independently.
    /// </summary>
    public class LeaveuserListRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string TotalNoOfRecord { get; set; }
        public List<leaveGetDatauserListRes> objleaveGetDatauserListRes { get; set; }
        public List<leaveGetDatauserListRes> objARGetDataRes { get; set; }

    }

    public class leaveGetDatauserListRes
    {
        public string ReqID { get; set; }
        public string ReqNo { get; set; }
        public string ReqDate { get; set; }
        public string Leave_Name { get; set; }
        public string Period { get; set; }
        public string No_of_Days { get; set; }
        public string User_Status { get; set; }
        public string Rm_Status { get; set; }
        public string Mode { get; set; }

    }

    /// <summary>
    /// Reply for the cancellable-leave list; its rows are leaveGetCancleRes.
    /// </summary>
    public class leaveCancleRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string TotalNoOfRecord { get; set; }
        public List<leaveGetCancleRes> objARGetDataRes { get; set; }

    }

    public class leaveGetCancleRes
    {
        public string ReqNo { get; set; }
        public string ReqDate { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string LeaveType { get; set; }
        public string No_of_days { get; set; }
    }

    /// <summary>
    /// NoOfDays is a double, so fractional counts such as 0.5 can be returned. The half-day
    /// statuses come back as strings.
    /// </summary>
    public class CalDaysRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public double NoOfDays { get; set; }
        public string firstHalfStatus { get; set; }
        public string SecondHalfStatus { get; set; }
        public bool IsUploadDocumentVisable { get; set; }
    }

    public class MailApplication
    {
        /// <summary>
        /// Builds the HTML body for one leave request. It runs [dbo].[leave_requisitionBy_ID] with
        /// ReqNo, reads the first row, and appends a header, an opening div, a table heading and
        /// label/value rows. When no row is returned, nothing is appended and the result is an
        /// empty string.
        /// </summary>
        public string GetLeaveMailBody(string ReqNo)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // The one parameter is bound by name, so the procedure must declare @ReqNo.
            SqlParameter[] p = new SqlParameter[1]
                {
                    new SqlParameter("@ReqNo",ReqNo)
                         
                };

            //Get leave Request details
            DataTable dt = DataAccess.GetDataTable("[dbo].[leave_requisitionBy_ID]", CommandType.StoredProcedure, p);

            // Only the first row is used. With zero rows, the whole block is skipped and the empty
            // builder is returned.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                PELNONO.Solbedex.BaseLibrary.MailBodyDetails MBD = new PELNONO.Solbedex.BaseLibrary.MailBodyDetails();

                // The five style strings are fetched once and then pasted into the opening tags as
                // raw attribute text.
                string MailDivStyle = MBD.GetMailFormatStyle(BaseLibrary.MailBodyDetails.EmailFormatStyle.Div);
                string MailTableStyle = MBD.GetMailFormatStyle(BaseLibrary.MailBodyDetails.EmailFormatStyle.Table);
                string MailHeadingStyle = MBD.GetMailFormatStyle(BaseLibrary.MailBodyDetails.EmailFormatStyle.TableHeading);
                string MailTableRowStyle = MBD.GetMailFormatStyle(BaseLibrary.MailBodyDetails.EmailFormatStyle.TableRow);
                string LableStyle = MBD.GetMailFormatStyle(BaseLibrary.MailBodyDetails.EmailFormatStyle.LableStyle);

                // The header section is built from the request's UID column, so that column must
                // be present in the procedure's result.
                sb.Append(MBD.GetMailBody(BaseLibrary.MailBodyDetails.MailBodyType.Header, dr["UID"].ToString()));
                sb.Append("<div" + MailDivStyle + ">");

                #region Records

                sb.Append("<table " + MailTableStyle + ">");


                // Rows without MailTableRowStyle and rows with it alternate. Request/date, then
                // type/days, then from/to make three rows, each with two label/value cell pairs.
                sb.Append("<tr>");
                sb.Append("<th COLSPAN=5 " + MailHeadingStyle + ">Leave Application Details</th>");
                sb.Append("</tr>");

                sb.Append("<tr>");
                sb.Append("<td " + LableStyle + "><b>Request No.</b> </td><td " + LableStyle + ">" + dr["REQ_NO"].ToString() + "</td>");
                sb.Append("<td " + LableStyle + "><b>Submission Date  </b> </td><td " + LableStyle + ">" + dr["REQDATE"].ToString() + "</td>");
                sb.Append("</tr>");

                sb.Append("<tr " + MailTableRowStyle + ">");
                sb.Append("<td " + LableStyle + "><b>Leave Type </b> </td><td " + LableStyle + ">" + dr["LEAVE_NAME"].ToString() + "</td>");
                sb.Append("<td " + LableStyle + "><b>No. Of Days</b></td><td " + LableStyle + ">" + dr["NO_OF_DAYS"].ToString() + "</td>");
                sb.Append("</tr>");

                sb.Append("<tr>");
                sb.Append("<td " + LableStyle + "><b>From Date</b> </td><td " + LableStyle + ">" + dr["FROMDATE"].ToString() + "</td>");
                sb.Append("<td " + LableStyle + "><b>To Date</b></td><td " + LableStyle + ">" + dr["TODATE"].ToString() + "</td>");
                sb.Append("</tr>");

                // At most one half-day row is written, and FIRST_HALF_STATUS wins when both
                // statuses are set. The check compares text with "0", so a null column, which
                // becomes an empty string through ToString, also counts as set.
                if (dr["FIRST_HALF_STATUS"].ToString() != "0")
                {
                    sb.Append("<tr " + MailTableRowStyle + ">");
                    sb.Append("<td " + LableStyle + "><b>Half Days</b> </td><td " + LableStyle + "colspan='3'>" + dr["FirstHalf"].ToString() + "</td>");
                    sb.Append("</tr>");
                }

                else if (dr["SECOND_HALF_STATUS"].ToString() != "0")
                {
                    sb.Append("<tr " + MailTableRowStyle + ">");
                    sb.Append("<td " + LableStyle + "><b>Half Days	</b> </td><td " + LableStyle + "colspan='3'>" + dr["SecondHalf"].ToString() + "</td>");
                    sb.Append("</tr>");
                }

                sb.Append("<tr " + MailTableRowStyle + ">");
                // Contact number and reason pass through HtmlEncode, so characters such as < and &
                // show as text rather than as markup. The other columns are appended as returned.
                sb.Append("<td " + LableStyle + "><b>Contact No.</b> </td><td " + LableStyle + ">" + System.Net.WebUtility.HtmlEncode(dr["CONTACT_NO"].ToString()) + "</td>");
                sb.Append("<td " + LableStyle + "><b>Purpose</b> </td><td " + LableStyle + ">" + System.Net.WebUtility.HtmlEncode(dr["REASON"].ToString()) + "</td>");
                sb.Append("</tr>");

                #endregion  
            }


            // Returns the markup built so far, which is empty when the request number matched
            // nothing.
            return sb.ToString();
        }
    }
    #endregion
  
    #endregion
}
