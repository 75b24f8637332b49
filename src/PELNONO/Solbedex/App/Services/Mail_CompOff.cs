/*
 * Builds the HTML body of a comp-off approval mail from the first row that the
 * CompoffDetails_Select stored procedure returns for a request ID. Style attribute strings and the
 * leading header block come from MailBodyDetails, and the header is keyed by the row's UserID. The
 * detail rows show request number and date, comp-off date and day count, and the purpose text.
 */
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
    public class Mail_CompOff
    {
        public Mail_CompOff()
        { }
        /// <summary>
        /// Returns an empty string when no row comes back for ReqID. Otherwise it returns the
        /// header block followed by one closed table inside a div.
        /// </summary>
        public string GetMailBody(string ReqID)
        {
            StringBuilder strEmailBody = new StringBuilder();
            SqlParameter[] oParam = new SqlParameter[1];
            oParam[0] = new SqlParameter("@ReqID", ReqID);
            DataTable dtbl = DataAccess.GetDataTable("CompoffDetails_Select", CommandType.StoredProcedure, oParam);
            if (dtbl.Rows.Count > 0)
            {
                //Fetching data from the table
                DataRow drRow = dtbl.Rows[0];

                //Inclusing Parameter We are Creating the mail
                MailBodyDetails objMailBodyDetails = new MailBodyDetails();
                string strBodyTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Body);
                string strTableTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Table);
                string strHeaderTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Header);
                string strRowColor = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.RowColor);
                string strRowTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Row);

                // The header is appended before the div opens, so it sits outside the styled table
                // block. Its content is decided by MailBodyDetails from the UserID value.
                strEmailBody.Append(objMailBodyDetails.GetMailBody(MailBodyDetails.MailBodyType.Header, drRow["UserID"].ToString()));
                strEmailBody.Append("<div " + strBodyTag + ">");
                strEmailBody.Append("<table " + strTableTag + ">");
                strEmailBody.Append("<tr>");
                strEmailBody.Append("<th COLSPAN=5  " + strHeaderTag + ">Comp Off Approval</th>");
                strEmailBody.Append("</tr>");

                strEmailBody.Append("<tr>");
                // An empty full-width row that separates the title from the detail rows.
                strEmailBody.Append("<td colspan='4'><b></b> </td>");
                strEmailBody.Append("</tr>");
                // Rows alternate with strRowColor: the first and third detail rows get it, giving
                // a striped layout.
                strEmailBody.Append("<tr " + strRowColor + ">");
                strEmailBody.Append("<td " + strRowTag + "><b>Req. No.</b></td><td " + strRowTag + ">" + drRow["ReqNo"].ToString() + "</td>");
                strEmailBody.Append("<td " + strRowTag + "><b>Request Date</b></td><td " + strRowTag + ">" + drRow["ReqDate"].ToString() + "</td>");
                strEmailBody.Append("</tr>");
                strEmailBody.Append("<tr>");
                strEmailBody.Append("<td " + strRowTag + "><b>Comp Off Date</b></td><td " + strRowTag + "> " + drRow["CompOffDate"].ToString() + "</td>");
                strEmailBody.Append("<td " + strRowTag + "><b>No. Of Days</b></td><td " + strRowTag + ">" + drRow["NoOfDays"].ToString() + "</td>");
                strEmailBody.Append("</tr>");
                strEmailBody.Append("<tr " + strRowColor + ">");
                // Remarks appears under the Purpose label and is HTML-encoded so that characters
                // such as < and & display literally. Colspan 3 lets it fill the rest of the row
                // after its label cell.
                strEmailBody.Append("<td " + strRowTag + "><b>Purpose</b> </td><td " + strRowTag + " colspan='3'>" + WebUtility.HtmlEncode(drRow["Remarks"].ToString()) + "</td>");
                strEmailBody.Append("</tr>");
                strEmailBody.Append("</table></div>");
            }
            return strEmailBody.ToString();
        }
    }
}
