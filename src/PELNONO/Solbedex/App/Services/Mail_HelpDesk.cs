/*
 * Builds the HTML body of a help-desk ticket mail. It loads the ticket's first row from the
 * HelpDesk_GetTicketDetails_Select stored procedure. It writes a header block from
 * MailBodyDetails, followed by a table of ticket details. Then, depending on the Type string, it
 * appends one more table describing the action taken on the ticket. The matched Type values are
 * ReAssign, Solved, Hold, Closed and Unsatisfied, and any other value, null included, yields only
 * the details table.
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
    public class Mail_HelpDesk
    {
        public Mail_HelpDesk()
        { }
        /// <summary>
        /// ReqID is the numeric ticket ID passed to the procedure. Type selects the extra section
        /// by exact, case-sensitive string comparison. The result is an empty string when the
        /// procedure returns no rows.
        /// </summary>
        public string GetMailBody(int ReqID, string Type)
        {
            StringBuilder strEmailBody = new StringBuilder();
            SqlParameter[] oParam = new SqlParameter[1];
            oParam[0] = new SqlParameter("@ReqID", ReqID);
            // The result columns, such as TicketNo, Submittedby, Approvedby, Solution and
            // UserRemark, feed the sections below by name. If a column is renamed in the
            // procedure, the matching DataRow indexer throws an ArgumentException.
            DataTable dtbl = DataAccess.GetDataTable("[dbo].[HelpDesk_GetTicketDetails_Select]", CommandType.StoredProcedure, oParam);
            if (dtbl.Rows.Count > 0)
            {
                DataRow drRow = dtbl.Rows[0];
                MailBodyDetails objMailBodyDetails = new MailBodyDetails();

                // The style strings are fetched once and reused throughout, and each one is
                // attribute text placed inside an opening tag.
                string strBodyTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Body);
                string strTableTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Table);
                string strHeaderTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Header);
                string strRowColor = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.RowColor);
                string strRowTag = objMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.Row);

                // The header block is built by MailBodyDetails from the row's UserID and written
                // ahead of the div.
                strEmailBody.Append(objMailBodyDetails.GetMailBody(MailBodyDetails.MailBodyType.Header, drRow["UserID"].ToString()));
                strEmailBody.Append("<div" + strBodyTag + ">");
                strEmailBody.Append("<table " + strTableTag + ">");
                strEmailBody.Append("<tr>");
                strEmailBody.Append("<th COLSPAN=5 " + strHeaderTag + "> Raised Ticket Details</th>");
                strEmailBody.Append("</tr>");
                strEmailBody.Append("<tr>");
                strEmailBody.Append("<td " + strRowTag + "><b>Request Number.</b> </td><td " + strRowTag + ">" + drRow["TicketNo"].ToString() + "</td>");
                strEmailBody.Append("<td " + strRowTag + "><b>Submitted By </b> </td><td " + strRowTag + ">" + drRow["Submittedby"].ToString() + "</td>");
                strEmailBody.Append("<tr " + strRowColor + ">");
                // Department, category and sub category names are inserted as returned, while
                // MobileNo and Issue pass through HtmlEncode so that markup characters show
                // literally.
                strEmailBody.Append("<td " + strRowTag + "><b>Department</b></td><td " + strRowTag + ">" + drRow["DeptName"].ToString() + "</td>");
                strEmailBody.Append("<td " + strRowTag + "> <b>Category</b></td><td " + strRowTag + ">" + drRow["CategoryName"].ToString() + "</td>");
                strEmailBody.Append("</tr>");
                strEmailBody.Append("<tr " + strRowColor + ">");
                strEmailBody.Append("<td " + strRowTag + "><b>Sub Category</b></td><td " + strRowTag + ">" + drRow["SubCategoryName"].ToString() + "</td>");
                strEmailBody.Append("<td " + strRowTag + "> <b>Contact No</b></td><td " + strRowTag + ">" + WebUtility.HtmlEncode(drRow["MobileNo"].ToString()) + "</td>");
                strEmailBody.Append("</tr>");
                strEmailBody.Append("<tr " + strRowColor + ">");
                strEmailBody.Append("<td " + strRowTag + "><b>Issues</b></td><td " + strRowTag + " colspan='3'>" + WebUtility.HtmlEncode(drRow["Issue"].ToString()) + "</td>");
                strEmailBody.Append("</tr>");
                strEmailBody.Append("</table>");

                // At most one of these blocks runs, because each compares Type with a different
                // literal, and the order of the blocks does not matter. For example, Type "Hold"
                // skips ReAssign and Solved, appends the On Hold table, and then skips Closed and
                // Unsatisfied.
                if (Type == "ReAssign")
                {
                    strEmailBody.Append("<table " + strTableTag + ">");
                    strEmailBody.Append("<tr>");
                    strEmailBody.Append("<th COLSPAN=5 " + strHeaderTag + ">Ticket Re-Assign Details</th>");
                    strEmailBody.Append("</tr>");

                    strEmailBody.Append("<tr>");
                    // The re-assigner's name comes from GeneralFunction.GetUserName with EmpName
                    // and "0", not from the ticket row. The remark comes from the row's
                    // ReAssignRemark column.
                    strEmailBody.Append("<td " + strRowTag + "><b>Re Assigned By.</b> </td><td " + strRowTag + ">" + GeneralFunction.GetUserName(UserNameType.EmpName, "0") + "</td>");
                    strEmailBody.Append("<td " + strRowTag + "><b>Remarks </b> </td><td " + strRowTag + ">" + WebUtility.HtmlEncode(drRow["ReAssignRemark"].ToString()) + "</td>");

                    strEmailBody.Append("<tr " + strRowColor + ">");
                    strEmailBody.Append("</table>");
                }

                // Solved and Hold read the same columns, Approvedby as the actor and Solution as
                // the remark, and differ only in their title and label.
                if (Type == "Solved")
                {
                    strEmailBody.Append("<table " + strTableTag + ">");
                    strEmailBody.Append("<tr>");
                    strEmailBody.Append("<th COLSPAN=5 " + strHeaderTag + ">Ticket Solved Details</th>");
                    strEmailBody.Append("</tr>");

                    strEmailBody.Append("<tr>");
                    strEmailBody.Append("<td " + strRowTag + "><b>Solved by</b> </td><td " + strRowTag + ">" + drRow["Approvedby"].ToString() + "</td>");
                    strEmailBody.Append("<td " + strRowTag + "><b>Remarks </b> </td><td " + strRowTag + ">" + WebUtility.HtmlEncode(drRow["Solution"].ToString()) + "</td>");
                    strEmailBody.Append("<tr " + strRowColor + ">");
                    strEmailBody.Append("</table>");
                }

                if (Type == "Hold")
                {
                    strEmailBody.Append("<table " + strTableTag + ">");
                    strEmailBody.Append("<tr>");
                    strEmailBody.Append("<th COLSPAN=5 " + strHeaderTag + ">Ticket On Hold Details</th>");
                    strEmailBody.Append("</tr>");

                    strEmailBody.Append("<tr>");
                    strEmailBody.Append("<td " + strRowTag + "><b>Hold by</b> </td><td " + strRowTag + ">" + drRow["Approvedby"].ToString() + "</td>");
                    strEmailBody.Append("<td " + strRowTag + "><b>Remarks </b> </td><td " + strRowTag + ">" + WebUtility.HtmlEncode(drRow["Solution"].ToString()) + "</td>");
                    strEmailBody.Append("<tr " + strRowColor + ">");
                    strEmailBody.Append("</table>");
                }

                // Closed and Unsatisfied both show Submittedby as the actor and UserRemark as the
                // text, labelled Remark and Reason respectively.
                if (Type == "Closed")
                {
                    strEmailBody.Append("<table " + strTableTag + ">");
                    strEmailBody.Append("<tr>");
                    strEmailBody.Append("<th COLSPAN=5 " + strHeaderTag + ">Ticket Closed Details</th>");
                    strEmailBody.Append("</tr>");

                    strEmailBody.Append("<tr>");
                    strEmailBody.Append("<td " + strRowTag + "><b>Closed by</b> </td><td " + strRowTag + ">" + drRow["Submittedby"].ToString() + "</td>");
                    strEmailBody.Append("<td " + strRowTag + "><b>Remark</b> </td><td " + strRowTag + ">" + WebUtility.HtmlEncode(drRow["UserRemark"].ToString()) + "</td>");
                    strEmailBody.Append("<tr " + strRowColor + ">");
                    strEmailBody.Append("</table>");
                }

                if (Type == "Unsatisfied")
                {
                    strEmailBody.Append("<table " + strTableTag + ">");
                    strEmailBody.Append("<tr>");
                    strEmailBody.Append("<th COLSPAN=5 " + strHeaderTag + ">Ticket Unsatisfied Details</th>");
                    strEmailBody.Append("</tr>");
                    strEmailBody.Append("<tr>");
                    strEmailBody.Append("<td " + strRowTag + "><b>Unsatisfied by</b> </td><td " + strRowTag + ">" + drRow["Submittedby"].ToString() + "</td>");
                    strEmailBody.Append("<td " + strRowTag + "><b>Reason </b> </td><td " + strRowTag + ">" + WebUtility.HtmlEncode(drRow["UserRemark"].ToString()) + "</td>");
                    strEmailBody.Append("<tr " + strRowColor + ">");
                    strEmailBody.Append("</table>");
                }
                // The closing div is written after any action table, so every appended section
                // stays inside the styled body block.
                strEmailBody.Append("</div>");
            }
            // When no rows came back, nothing was appended to the builder, so this returns an
            // empty string.
            return strEmailBody.ToString();
        }

    }
}
