/*
 * Builds the HTML fragment for a short leave request mail. It loads the request through a stored
 * procedure and, if a row comes back, puts the shared header keyed by the row's UserID first. It
 * then adds one styled table of request fields laid out as label and value pairs. The string is
 * returned for a caller to wrap and send.
 */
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
/// Summary description for Mail_ShortLeave
/// </summary>
public class Mail_ShortLeave
{
    public Mail_ShortLeave()
    {
    }
    /// <summary>
    /// Returns an empty string when no row is found; extra rows are ignored because only Rows[0] is
    /// read.
    /// </summary>
    public string GetMailBody(string ReqID)
    {
        StringBuilder MailBody = new StringBuilder();
        SqlParameter[] Param = new SqlParameter[1];
        Param[0] = new SqlParameter("@ReqID", ReqID);
        System.Data.DataTable Dt = DataAccess.GetDataTable("[dbo].[ShortLeave_SelectById]", System.Data.CommandType.StoredProcedure, Param);
        if (Dt.Rows.Count > 0)
        {
            System.Data.DataRow Dr = Dt.Rows[0];
            MailBodyDetails ObjMailBodyDetails = new MailBodyDetails();

            // The style strings are spliced into opening tags as attribute text; trstyle is
            // applied only to the second and fourth data rows.
            string divstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.div);
            string tablestyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.table);
            string thstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.th);
           
            string trstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.tr);
            string tdstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.td);


            MailBody.Append(ObjMailBodyDetails.GetMailBody(MailBodyDetails.MailBodyType.middle,Dr["UserID"].ToString()));
            MailBody.Append("<div " + divstyle + ">");
            MailBody.Append("<table " + tablestyle + ">");
            MailBody.Append("<tr>");
            MailBody.Append("<th COLSPAN=5 " + thstyle + "> Short Leave Form Details</th>");
            MailBody.Append("</tr>");



            MailBody.Append("<tr>");
            MailBody.Append("<td " + tdstyle + "><b>Req. No.</b> </td><td " + tdstyle + ">" + Dr["ReqNo"].ToString() + "</td>");
            MailBody.Append("<td " + tdstyle + "><b>Req. Date</b> </td><td " + tdstyle + ">" + Dr["ReqDate"].ToString() + "</td>");
            MailBody.Append("</tr>");

            MailBody.Append("<tr  " + trstyle + ">");
            MailBody.Append("<td " + tdstyle + "><b>Leave Date</b>  </td><td " + tdstyle + ">" + Dr["LeaveDate"].ToString() + "</td>");
            // Contact number and purpose are free text and are HTML-encoded; dates and times are
            // written as returned.
            MailBody.Append("<td " + tdstyle + "><b>Contact No.</b>  </td><td " + tdstyle + ">" + HttpUtility.HtmlEncode(Dr["ContactNo"].ToString()) + "</td>");
         
            MailBody.Append("</tr>");

            MailBody.Append("<tr >");
            MailBody.Append("<td " + tdstyle + "><b>From Time</b>  </td><td " + tdstyle + ">" + Dr["FromTime"].ToString() + "</td>");
            MailBody.Append("<td " + tdstyle + "><b>To Time</b>  </td><td " + tdstyle + ">" + Dr["ToTime"].ToString() + "</td>");
            MailBody.Append("</tr>");

            MailBody.Append("<tr " + trstyle + ">");
            // Purpose spans the three remaining cells, so this row keeps the four-column width of
            // the rows above it.
            MailBody.Append("<td " + tdstyle + "><b>Purpose/Place</b> </td><td " + tdstyle + " colspan='3'>" + HttpUtility.HtmlEncode(Dr["Purpose"].ToString()) + "</td>");
            MailBody.Append("</tr>");
            MailBody.Append("</table>");
            MailBody.Append("</div>");
        }
        return MailBody.ToString();

    }
}
