/*
 * Builds the HTML body of an attendance-regularisation notification mail for one request. It reads
 * the request through the AR_Regularisation_Select stored procedure and takes the first row. It
 * writes a header block that MailBodyDetails builds from that row's UserID. It then wraps the
 * row's fields in a table styled with attribute strings from MailBodyDetails. The date and time
 * rows change shape with the regularisation type ID, while the place, contact and reason rows are
 * the same for every type.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Net;
using PELNONO.BaseLibrary;
using PELNONO.Solbedex.BaseLibrary;


namespace PELNONO.Solbedex.App.Services
{
    public class Mail_ARegularisation
    {
        public Mail_ARegularisation()
        { }
        /// <summary>
        /// Returns the assembled HTML, or an empty string when the procedure returns no rows, so
        /// callers should treat an empty result as "request not found" and not as a body to send.
        /// </summary>
        public string GetMailBody(string ReqID)
        {
            StringBuilder strEmailBody = new StringBuilder();
            SqlParameter[] oParam = new SqlParameter[1];
            oParam[0] = new SqlParameter("@ReqID", ReqID);
            DataTable dtbl = DataAccess.GetDataTable("AR_Regularisation_Select", CommandType.StoredProcedure, oParam);
            if (dtbl.Rows.Count > 0)
            {
                // Only the first row is read, and any further rows returned for the same ReqID are
                // ignored.
                DataRow drRow = dtbl.Rows[0];
                MailBodyDetails objMailBodyDetails = new MailBodyDetails();

                // Each style string is an attribute fragment spliced inside an opening tag, as in
                // "<td " + strRowTag + ">", so it has to be valid attribute text or the markup
                // breaks.
                string strBodyTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Body);
                string strTableTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Table);
                string strHeaderTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Header);
                string strRowTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Row);
                string strRowColor = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.RowColor);
                strEmailBody.Append(objMailBodyDetails.GetMailBody(MailBodyDetails.MailBodyType.Header, drRow["UserID"].ToString()));
                strEmailBody.Append("<div " + strBodyTag + ">");
                strEmailBody.Append("<table " + strTableTag + ">");
                strEmailBody.Append("<tr>");
                strEmailBody.Append("<th COLSPAN=5 " + strHeaderTag + "> Attendance Regularisation Form Details</th>");
                strEmailBody.Append("</tr>");
                strEmailBody.Append("<tr>");
                strEmailBody.Append("<td " + strRowTag + "><b>Req. No.</b> </td><td " + strRowTag + ">" + drRow["ReqNo"].ToString() + "</td>");
                strEmailBody.Append("<td " + strRowTag + ">   <b>Regularization Type </b> </td><td " + strRowTag + ">" + drRow["RegularisationType"].ToString() + "</td>");
                strEmailBody.Append("</tr>");
                // Type IDs 6, 7, 1 and 2 are treated as single-day, single-time requests: one date
                // row spanning three cells and one time row. Any other ID, including an empty or
                // unexpected value, falls to the else branch, which shows from/to date and from/to
                // time pairs.
                if (drRow["RegularisationTypeID"].ToString()=="6"  || drRow["RegularisationTypeID"].ToString() == "7" || drRow["RegularisationTypeID"].ToString() == "1"
                    || drRow["RegularisationTypeID"].ToString() == "2")
                {
                    strEmailBody.Append("<tr  " + strRowColor + ">");
                    strEmailBody.Append("<td " + strRowTag + "><b>Request Date</b>  </td><td " + strRowTag + " colspan='3'>" + drRow["FromDate"].ToString() + "</td>");
                    strEmailBody.Append("</tr>");
                    strEmailBody.Append("<tr>");
                    // Only the label depends on the type, and the value shown is FromTime in both
                    // cases. For example, type 7 or 1 shows FromTime under "To Time", while type 6
                    // or 2 shows it under "From Time".
                    if (drRow["RegularisationTypeID"].ToString() == "7" || drRow["RegularisationTypeID"].ToString() == "1")
                        strEmailBody.Append("<td " + strRowTag + "><b>To Time</b> </td><td " + strRowTag + " colspan='3'>" + drRow["FromTime"].ToString() + "</td>");
                    else
                        strEmailBody.Append("<td " + strRowTag + "><b>From Time</b> </td><td " + strRowTag + " colspan='3'>" + drRow["FromTime"].ToString() + "</td>");
                    strEmailBody.Append("</tr>");
                }
                else
                {
                    strEmailBody.Append("<tr " + strRowColor + ">");
                    strEmailBody.Append("<td " + strRowTag + "><b>From Date </b> </td><td " + strRowTag + ">" + drRow["FromDate"].ToString() + "</td>");
                    strEmailBody.Append("<td " + strRowTag + "><b>To Date </b> </td><td " + strRowTag + ">" + drRow["ToDate"].ToString() + "</td>");
                    strEmailBody.Append("</tr>");
                    strEmailBody.Append("<tr>");
                    strEmailBody.Append("<td " + strRowTag + "><b>From Time</b> </td><td " + strRowTag + ">" + drRow["FromTime"].ToString() + "</td>");
                    strEmailBody.Append("<td " + strRowTag + "><b>To Time</b> </td><td " + strRowTag + ">" + drRow["ToTime"].ToString() + "</td>");
                    strEmailBody.Append("</tr>");
                }
                // Place, ContactNo and Reason go through WebUtility.HtmlEncode, so characters such
                // as < or & appear as text instead of being read as markup.
                strEmailBody.Append("<tr  " + strRowColor + ">");
                strEmailBody.Append("<td " + strRowTag + "><b>Place</b></td><td " + strRowTag + ">" + WebUtility.HtmlEncode(drRow["Place"].ToString()) + "</td>");
                strEmailBody.Append("<td " + strRowTag + "><b>Contact No </b></td><td " + strRowTag + ">" + WebUtility.HtmlEncode(drRow["ContactNo"].ToString()) + "</td>");
                strEmailBody.Append("</tr>");
                strEmailBody.Append("<tr>");
                strEmailBody.Append("<td " + strRowTag + "> <b>Submit Date </b></td><td " + strRowTag + ">" + drRow["ReqDate"].ToString() + "</td>");
                strEmailBody.Append("<td " + strRowTag + "><b>Reason</b></td><td " + strRowTag + ">" + WebUtility.HtmlEncode(drRow["Reason"].ToString()) + "</td>");
                strEmailBody.Append("</tr>");
                strEmailBody.Append("</table></div>");                
            }
            return strEmailBody.ToString();         

        }

    }
}
