/*
 * Composes and sends the notification mails for a local conveyance claim, choosing senders,
 * recipients and approval links from the claim's current ApprovalMode. SendMail loads one dataset
 * through a stored procedure and builds a single HTML body from the claim header, travel rows,
 * miscellaneous rows and totals. It wraps that body once as the plain notification. For mails that
 * ask for a decision, it appends Approve, Disapprove and pending-list links to a copy of the body
 * and wraps that copy again. In the User stage, a missing address is recorded through the
 * error-log call instead of being thrown.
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
/// Summary description for Mail_LocalConveyance
/// </summary>
public class Mail_LocalConveyance
{
    /// Path for Support Document
    public static string LocalConyMisscellneousDoc = "/LocalConveyance/LocalConyMiscellaneous_Doc/";
    public static string LocalCoyDetailsDocument = "/LocalConveyance/LocalConyDetailsDocument/";

    /// <summary>
    /// Nothing is sent when the first table has no row, or when ApprovalMode is none of "User",
    /// "Level1" and "Level2".
    /// </summary>
    public void SendMail(string ReqID, string Action = "")
    {
        // Get Details
        StringBuilder MailBody = new StringBuilder();
        SqlParameter[] Param = new SqlParameter[1];
        Param[0] = new SqlParameter("@ReqID", ReqID);
        System.Data.DataSet ds = DataAccess.GetDataSet("[DBO].[LocalConveyance_SelectLocalClaimDetails]", System.Data.CommandType.StoredProcedure, Param);

        // The six tables are taken by position, so the procedure's result sets must arrive in this
        // order; a dataset with fewer than six tables makes the indexer throw before any mail is
        // built.
        System.Data.DataTable DtDetail = ds.Tables[0];
        System.Data.DataTable DtBifDetail = ds.Tables[1];
        System.Data.DataTable DtMisscellaneous = ds.Tables[2];
        System.Data.DataTable DataYear = ds.Tables[3];
        System.Data.DataTable DataMonth = ds.Tables[4];
        System.Data.DataTable DtApprover1 = ds.Tables[5];

        if (DtDetail.Rows.Count > 0)
        {
            // Only the first detail row is read; it carries the header fields, totals, stage and
            // status columns for the whole claim.
            System.Data.DataRow Dr = DtDetail.Rows[0];
            MailBodyDetails ObjMailBodyDetails = new MailBodyDetails();
            string divstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.div);
            string tablestyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.table);
            string thstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.th);
            string trstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.tr);
            string tdstyle = ObjMailBodyDetails.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle.td);


            ////////////// EMAIL BODY STARTS HERE//////////////////////
            MailBody.Append(ObjMailBodyDetails.GetMailBody(MailBodyDetails.MailBodyType.middle, Dr["USERID"].ToString()));
            MailBody.Append("<div" + divstyle + ">");
            MailBody.Append("<table " + tablestyle + ">");
            MailBody.Append("<tr>");
            MailBody.Append("<th COLSPAN=4 " + thstyle + "> Local Conveyance Details</th>");
            MailBody.Append("</tr>");
            MailBody.Append("<tr " + trstyle + ">");
            MailBody.Append("<td " + tdstyle + "><b>Request No.</b> </td><td " + tdstyle + ">" + Dr["REQNO"].ToString() + "</td>");
            MailBody.Append("<td " + tdstyle + "><b>Request Date </b> </td><td " + tdstyle + ">" + Dr["RqDate"].ToString() + "</td>");
            MailBody.Append("</tr>");
            MailBody.Append("</table></div>");
            ////////////////////// DETAIL START HERE//////////////////
            MailBody.Append("<div" + divstyle + ">");
            MailBody.Append("<table " + tablestyle + ">");
            MailBody.Append("<tr>");
            MailBody.Append("<td " + tdstyle + "><b>S.No.\t </b> </td>");
            MailBody.Append("<td " + tdstyle + "><b>Date Of Travel</b></td>");
            MailBody.Append("<td " + tdstyle + "><b>City</b></td>");
            MailBody.Append("<td " + tdstyle + "><b>Place From</b></td>");
            MailBody.Append("<td " + tdstyle + "><b>Place To</b></td>");
            MailBody.Append("<td " + tdstyle + "><b>Mode Of Travel</b></td>");
            MailBody.Append("<td " + tdstyle + "><b>Disance(K.M.)</b></td>");
            MailBody.Append("<td " + tdstyle + "><b>Amount</b></td>");
            MailBody.Append("<td " + tdstyle + "><b>Purpose</b></td>");
            MailBody.Append("<td " + tdstyle + "><b>Arranged By</b></td>");
            MailBody.Append("</tr>");
            // Serial numbers are counted here, not read from the data: three travel rows are
            // numbered 1, 2 and 3.
            int i1 = 0;
            // An empty travel table leaves only the column-heading row in this table.
            foreach (System.Data.DataRow DrBifDetail in DtBifDetail.Rows)
            {
                i1 = i1 + 1;
                MailBody.Append("<tr>");
                MailBody.Append("<td " + tdstyle + "> " + i1.ToString() + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + DrBifDetail["TRDATE"].ToString() + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + DrBifDetail["CITYNAME"].ToString() + " </td>");
                // Place, purpose and arranged-by text are HTML-encoded; date, city, mode, distance
                // and amount are written as stored.
                MailBody.Append("<td " + tdstyle + "> " + HttpUtility.HtmlEncode(DrBifDetail["FROM_PLACE"].ToString()) + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + HttpUtility.HtmlEncode(DrBifDetail["TO_PLACE"].ToString()) + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + DrBifDetail["MODE"].ToString() + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + DrBifDetail["KM"].ToString() + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + DrBifDetail["AMOUNT"].ToString() + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + HttpUtility.HtmlEncode(DrBifDetail["PURPOSE"].ToString()) + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + HttpUtility.HtmlEncode(DrBifDetail["Arranged_by"].ToString()) + " </td>");
                MailBody.Append("</tr>");
            }
            MailBody.Append("</table></div>");
       

            /////////////////////Misscellaneous Details Start Here/////////////// 
            MailBody.Append("<div" + divstyle + ">");
            MailBody.Append("<table " + tablestyle + ">");
            MailBody.Append("<tr>");
            MailBody.Append("<th COLSPAN=5 " + thstyle + ">Local Conveynce Miscellaneous Expenses</th>");
            MailBody.Append("</tr>");

            MailBody.Append("<tr>");
            MailBody.Append("<td " + tdstyle + "><b>S.No.\t </b> </td>");
            MailBody.Append("<td " + tdstyle + "><b>Particular</b></td>");
            MailBody.Append("<td " + tdstyle + "><b>Amount In Rs.</b></td>");
            MailBody.Append("<td " + tdstyle + "><b>Support Document</b></td>");
            MailBody.Append("</tr>");
            // The miscellaneous rows have their own counter, which starts again at 1.
            int i2 = 0;
            foreach (System.Data.DataRow DrMisscellaneous in DtMisscellaneous.Rows)
            {
                i2 = i2 + 1;
                MailBody.Append("<tr>");
                MailBody.Append("<td " + tdstyle + "> " + i2.ToString() + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + HttpUtility.HtmlEncode(DrMisscellaneous["PARTICULAR"].ToString()) + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + DrMisscellaneous["AMOUNT"].ToString() + " </td>");
                MailBody.Append("<td " + tdstyle + "> " + DrMisscellaneous["SDOC"].ToString() + " </td>");
                MailBody.Append("</tr>");
            }
            MailBody.Append("</table></div>");
         

            /// Amount Detail
            MailBody.Append("<div" + divstyle + ">");
            MailBody.Append("<table " + tablestyle + ">");
            MailBody.Append("<tr>");
            MailBody.Append("<th COLSPAN=5 " + thstyle + ">Amount Details</th>");
            MailBody.Append("</tr>");
            MailBody.Append("<tr " + trstyle + ">");
            // The totals come from the header row rather than from summing the rows above, so they
            // show whatever the procedure computed.
            MailBody.Append("<td " + tdstyle + "><b>Self Total in INR</b> </td><td " + tdstyle + ">" + Dr["SELFTOTAL"].ToString() + "</td>");
            MailBody.Append("<td " + tdstyle + "><b>Company Total in INR</b> </td><td " + tdstyle + ">" + Dr["COMPANYTOTAL"].ToString() + "</td>");
            MailBody.Append("</tr>");
            MailBody.Append("<tr>");
            MailBody.Append("<td " + tdstyle + "><b>Grand Total in INR</b> </td><td " + tdstyle + ">" + Dr["TOTAL_AMOUNT"].ToString() + "</td>");
            MailBody.Append("<td " + tdstyle + "><b>Local Conveyance Amount in INR</b> </td><td " + tdstyle + ">" + Dr["LOCALCONVEYANCE_TOTAL"].ToString() + "</td>");
            MailBody.Append("</tr>");
            MailBody.Append("<tr " + trstyle + ">");
            MailBody.Append("<td " + tdstyle + "><b>Miscellaneous Expenses in INR</b> </td><td colspan='3'" + tdstyle + ">" + Dr["MISC_TOTAL"].ToString() + "</td>");
            MailBody.Append("</tr>");
            MailBody.Append("</table></div>");
       

            // MailFormat is the complete mail without approval links, and it is reused for every
            // mail sent to the requester.
            String MailFormat = ObjMailBodyDetails.GetMailFormat(MailBody.ToString());
            // Both addresses are looked up for the requester's own ID: UserMail with the Email
            // type and Rmmail with the AltEmail type. The checks below treat an empty string as a
            // missing address.
            String UserMail = GeneralFunction.GetEmailID(UserEmailType.Email, Dr["UserID"].ToString());
            String Rmmail = GeneralFunction.GetEmailID(UserEmailType.AltEmail, Dr["UserID"].ToString());
            string _ApprovalMode = Dr["ApprovalMode"].ToString();
            // Base URL of the portal; the approval and pending-list links are built on it.
            string _MailURL = GeneralFunction.GetMailURL();

            // ApprovalMode is compared exactly and case-sensitively. In "User", the requester gets
            // the plain copy from the admin portal address and Rmmail gets the approval request,
            // and a missing address is logged. In "Level1", the requester gets the plain copy from
            // Rmmail with RMSTATUS in the subject, then the level-two rows get approval requests.
            // In "Level2", the requester's Email address is both sender and recipient, with
            // FINANCESTATUS in the subject. Dr["reqno"] finds REQNO because DataTable column
            // lookup falls back to a case-insensitive match.
            if (_ApprovalMode == "User")
            {

                //User to User mail
                if (UserMail != "")
                    GeneralFunction.SendMailWithService("Local Conveyance Submission Mail From Admin Portal to User", MailFormat, GeneralFunction.GetEmailIDForAdminPortal(), UserMail, "Local Conveyance Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.FirstName, Dr["UserID"].ToString()) + ")");
                else
                    GeneralFunction.SendMail_ErrorLog("Local Conveyance Submission Mail From Admin Portal to User", "User Email id is not set.", Dr["reqno"].ToString());

                //User to RM mail
                if (UserMail != "" && Rmmail != "")
                {
                    // This request goes from UserMail to Rmmail, so both must be set; when only
                    // UserMail is empty, the RM error entry is skipped and only the user entry is
                    // logged. EmailApproval takes the request, module name, stage and two user
                    // identifiers, and its result becomes the payload of both decision links.
                    String temp = GeneralFunction.EmailApproval(ReqID, "LocalConveyance", "User", GeneralFunction.GetUserID(UserIDType.Email_ID, Dr["UserID"].ToString()).ToString(), Dr["UserID"].ToString());
                    string MailApproval = "<table>";
                    // "|1" (approve) or "|2" (disapprove) is appended before encryption, so each
                    // link carries one encrypted UC value for EmailApproval.aspx.
                    MailApproval += "<tr><td  align='center'><a href='" + _MailURL + "EmailApproval.aspx?UC=" + CommonFunction.Encrypt(temp + "|1") + "' target='_blank' style='font-size:14px;padding: 2px 10px 6px 10px;width: auto;background-color:Green;color:#fff;text-decoration:none;border-radius: 4px;display: inline-block;margin: 0 4px 0px 4px;'>Approve</a>";
                    MailApproval += "<a href='" + _MailURL + "EmailApproval.aspx?UC=" + CommonFunction.Encrypt(temp + "|2") + "' target='_blank' style='font-size:14px;padding: 2px 10px 6px 10px;width: auto;background-color:Red;color:#fff;text-decoration:none;border-radius: 4px;display: inline-block;margin: 0 4px 0px 4px;'>Disapprove</a>";
                    MailApproval += "<a href='" + _MailURL + "LocalConveyance/PendingDetails.aspx' target='_blank' style='font-size:14px;padding: 2px 10px 6px 10px;width: auto;background-color: #000000;color:#fff;text-decoration:none;border-radius: 4px;display: inline-block;margin: 0 4px 0px 4px;'>Click here to proceed</a></td></tr></table>";
                    // Body is a new string and MailBody is left unchanged; the extra "</div>"
                    // follows the button table, and GetMailFormat wraps the result as a second
                    // complete mail.
                    string Body = MailBody.ToString() + MailApproval + "</div>";
                    String MailFormat1 = ObjMailBodyDetails.GetMailFormat(Body);
                    GeneralFunction.SendMailWithService("Local Conveyance Submission Mail From User To RM", MailFormat1, UserMail, Rmmail, "Local Conveyance Form -(Submitted By " + GeneralFunction.GetUserName(UserNameType.FirstName, Dr["UserID"].ToString()) + ")");
                }
                else if (Rmmail == "")
                    GeneralFunction.SendMail_ErrorLog("Local Conveyance Submission Mail From User to RM", "RM Email id is not set.", Dr["reqno"].ToString());

            }
            else if (_ApprovalMode == "Level1")
            {
                //Level1 to User
                if (UserMail != "" && Rmmail != "")
                    GeneralFunction.SendMailWithService("Local Conveyance Submission Mail From RM to User", MailFormat, Rmmail, UserMail, "Local Conveyance Form -(" + Dr["RMSTATUS"].ToString() + ")");

                //Level1 to Level2
                if (DtApprover1.Rows.Count > 0)
                {
                    // Runs only when approver rows exist; each row gets its own EmailApproval
                    // value from its UID, so the links in one approver's mail differ from
                    // another's.
                    foreach (System.Data.DataRow Drtemp in DtApprover1.Rows)
                    {
                        // EmailApproval is called for every row before the status and address
                        // checks, so it runs even for rows that receive no mail.
                        String temp = GeneralFunction.EmailApproval(ReqID, "LocalConveyance", "Level1", Drtemp["UID"].ToString(), Dr["UserID"].ToString());
                        string MailApproval = "<table>";
                        MailApproval += "<tr><td  align='center'><a href='" + _MailURL + "EmailApproval.aspx?UC=" + CommonFunction.Encrypt(temp + "|1") + "' target='_blank' style='font-size:14px;padding: 2px 10px 6px 10px;width: auto;background-color:Green;color:#fff;text-decoration:none;border-radius: 4px;display: inline-block;margin: 0 4px 0px 4px;'>Approve</a>";
                        MailApproval += "<a href='" + _MailURL + "EmailApproval.aspx?UC=" + CommonFunction.Encrypt(temp + "|2") + "' target='_blank' style='font-size:14px;padding: 2px 10px 6px 10px;width: auto;background-color:Red;color:#fff;text-decoration:none;border-radius: 4px;display: inline-block;margin: 0 4px 0px 4px;'>Disapprove</a>";
                        MailApproval += "<a href='" + _MailURL + "LocalConveyance/PendingDetails.aspx' target='_blank' style='font-size:14px;padding: 2px 10px 6px 10px;width: auto;background-color: #000000;color:#fff;text-decoration:none;border-radius: 4px;display: inline-block;margin: 0 4px 0px 4px;'>Click here to proceed</a></td></tr></table>";
                        // Each iteration starts from the same MailBody text, so buttons built for
                        // an earlier approver never carry over.
                        string Body = MailBody.ToString() + MailApproval + "</div>";
                        // A row is mailed only when APPROVER1_STATUS is "1" and the row's Email_id
                        // is non-empty, with Rmmail as the sender; other rows are skipped without
                        // an error entry.
                        String MailFormat1 = ObjMailBodyDetails.GetMailFormat(Body);
                        //Level1 to Level2
                        if (Dr["APPROVER1_STATUS"].ToString() == "1")
                            if (Drtemp["Email_id"].ToString() != "")
                                GeneralFunction.SendMailWithService("Local Conveyance Submission Mail From RM to Finance", MailFormat1, Rmmail, Drtemp["Email_id"].ToString(), "Local Conveyance Form -(" + Dr["RMSTATUS"].ToString() + ")");
                    }
                }
            }
            else if (_ApprovalMode == "Level2")
            {
                //Level2 to User
                if (UserMail != "" && GeneralFunction.GetEmailID(UserEmailType.Email, Dr["UserID"].ToString()) != "")
                    GeneralFunction.SendMailWithService("Local Conveyance Submission Mail From Finance to User", MailFormat, GeneralFunction.GetEmailID(UserEmailType.Email, Dr["UserID"].ToString()), UserMail, "Local Conveyance Form -(" + Dr["FINANCESTATUS"].ToString() + ")");
            }
        }
    }
}
