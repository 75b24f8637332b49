/*
 * Builds the HTML fragment for a leave application mail, and looks up the mail addresses of a
 * requester's two approvers. Each address lookup runs one parameterized SQL query in which a
 * database function maps the user ID to an approver UID. The body builder loads the request
 * through a stored procedure and wraps table markup around the shared header and style strings
 * from MailBodyDetails. Every method returns a string, and the caller decides whether anything is
 * sent.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using PELNONO.BaseLibrary;
using PELNONO.Solbedex.BaseLibrary;
using System.Text;
using System.Net.Mail;
/// <summary>
/// Summary description for Mail_LeaveApplication
/// </summary>
public class Mail_LeaveApplication
{
    public Mail_LeaveApplication()
    {
    }

    /// <summary>
    /// Resolves the first-level approver: the SQL function maps the requester's UID to the
    /// approver's UID, and the outer query reads that user's Email_ID.
    /// </summary>
    public string GetLvRMEmailID(int userID)
    {
        string query = "SELECT Email_ID FROM [dbo].[Users] WHERE UID=[dbo].[GetLeaveApprover1](@UserID)";
        SqlParameter[] Param = new SqlParameter[1];
        Param[0] = new SqlParameter("@UserID", userID);
        // Convert.ToString returns an empty string for a null or DBNull scalar, so a requester
        // with no approver or no address yields "" rather than null.
        return Convert.ToString(DataAccess.ExecuteScaler(query, System.Data.CommandType.Text, Param));
    }

    /// <summary>
    /// Same lookup as GetLvRMEmailID, but through the second-level approver function.
    /// </summary>
    public string GetLvHODEmailID(int userID)
    {
        string query = "SELECT Email_ID FROM [dbo].[Users] WHERE UID=[dbo].[GetLeaveApprover2](@UserID)";
        SqlParameter[] Param = new SqlParameter[1];
        Param[0] = new SqlParameter("@UserID", userID);
        return Convert.ToString(DataAccess.ExecuteScaler(query, System.Data.CommandType.Text, Param));
    }

    /// <summary>
    /// Returns the leave-request HTML for ReqID, or an empty string when the procedure returns no
    /// row; only the first row is read.
    /// </summary>
    public string GetMailBody(string ReqID)
    {
        StringBuilder MailBody = new StringBuilder();
        SqlParameter[] Param = new SqlParameter[1];
        Param[0] = new SqlParameter("@ReqNo", ReqID);
        System.Data.DataTable Dt = DataAccess.GetDataTable("[dbo].[leave_requisitionBy_ID]", System.Data.CommandType.StoredProcedure, Param);
        if (Dt.Rows.Count > 0)
        {
            System.Data.DataRow Dr = Dt.Rows[0];
            MailBodyDetails ObjMailBodyDetails = new MailBodyDetails();

            // Each style string is attribute text spliced into an opening tag, as in "<td " +
            // tdstyle + ">".
            string divstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.div);
            string tablestyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.table);
            string thstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.th);
           
            string trstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.tr);
            string tdstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.td);


         
            // The shared header comes first and is keyed by the requester's UID from the row, not
            // by anything the caller passes.
            MailBody.Append(ObjMailBodyDetails.GetMailBody(MailBodyDetails.MailBodyType.middle,Dr["UID"].ToString()));

            MailBody.Append("<div " + divstyle + ">");
            MailBody.Append("<table " + tablestyle + ">");
            MailBody.Append("<tr>");
            MailBody.Append("<th COLSPAN=5 " + thstyle + ">Leave Application Details</th>");
            MailBody.Append("</tr>");



            MailBody.Append("<tr>");
            MailBody.Append("<td " + tdstyle + "><b>Request No.</b> </td><td " + tdstyle + ">" + Dr["REQ_NO"].ToString() + "</td>");
            MailBody.Append("<td " + tdstyle + "><b>Submission Date  </b> </td><td " + tdstyle + ">" + Dr["REQDATE"].ToString() + "</td>");
            MailBody.Append("</tr>");
            MailBody.Append("<tr " + trstyle + ">");
            MailBody.Append("<td " + tdstyle + "><b>Leave Type </b> </td><td " + tdstyle + ">" + Dr["LEAVE_NAME"].ToString() + "</td>");
            MailBody.Append("<td " + tdstyle + "><b>No. Of Days</b></td><td " + tdstyle + ">" + Dr["NO_OF_DAYS"].ToString() + "</td>");
            MailBody.Append("</tr>");
            MailBody.Append("<tr>");
            MailBody.Append("<td " + tdstyle + "><b>From Date</b> </td><td " + tdstyle + ">" + Dr["FROMDATE"].ToString() + "</td>");
            MailBody.Append("<td " + tdstyle + "><b>To Date</b></td><td " + tdstyle + ">" + Dr["TODATE"].ToString() + "</td>");
            MailBody.Append("</tr>");
            // At most one half-day row is added, and the first half takes precedence: with
            // FIRST_HALF_STATUS "1" and SECOND_HALF_STATUS "1", only FirstHalf is shown. The
            // statuses are compared as text, so any value other than "0", including the empty
            // string from DBNull, adds the row.
            if (Dr["FIRST_HALF_STATUS"].ToString() != "0")
            {
                MailBody.Append("<tr " + trstyle + ">");
                MailBody.Append("<td " + tdstyle + "><b>Half Days</b> </td><td " + tdstyle + "colspan='3'>" + Dr["FirstHalf"].ToString() + "</td>");
                MailBody.Append("</tr>");
            }
            else if (Dr["SECOND_HALF_STATUS"].ToString() != "0")
            {
                MailBody.Append("<tr " + trstyle + ">");
                MailBody.Append("<td " + tdstyle + "><b>Half Days\t</b> </td><td " + tdstyle + "colspan='3'>" + Dr["SecondHalf"].ToString() + "</td>");
                MailBody.Append("</tr>");
            }
            MailBody.Append("<tr " + trstyle + ">");
            // Contact number and purpose are free text and are HTML-encoded; the other cells are
            // inserted exactly as the procedure returns them.
            MailBody.Append("<td " + tdstyle + "><b>Contact No.</b> </td><td " + tdstyle + ">" + HttpUtility.HtmlEncode(Dr["CONTACT_NO"].ToString()) + "</td>");
            MailBody.Append("<td " + tdstyle + "><b>Purpose</b> </td><td " + tdstyle + ">" + HttpUtility.HtmlEncode(Dr["REASON"].ToString()) + "</td>");
            MailBody.Append("</tr>");
         
        }
        return MailBody.ToString();
    }

   
}
