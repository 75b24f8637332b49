/*
 * Provides the approver address lookup and the HTML body for a PJP request mail. GetMailBody loads
 * the request through a stored procedure and puts the shared header, keyed by the caller's UserID,
 * first. It then lays out the request summary and, when a second result set exists, a nested table
 * of plan rows. Styling is written inline in each tag instead of coming from MailBodyDetails style
 * strings.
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
/// Summary description for Mail_PJP
/// </summary>
public class Mail_Pjp
{
    public Mail_Pjp()
    {
    }
    /// <summary>
    /// Uses the same first-level approver function as the leave lookup; Convert.ToString turns a
    /// null or DBNull result into an empty string.
    /// </summary>
    public string GetRMEmailID(int userID)
    {
        string query = "SELECT Email_ID FROM [dbo].[Users] WHERE UID=[dbo].[GetLeaveApprover1](@UserID)";
        SqlParameter[] Param = new SqlParameter[1];
        Param[0] = new SqlParameter("@UserID", userID);
        return Convert.ToString(DataAccess.ExecuteScaler(query, System.Data.CommandType.Text, Param));
    }

    /// <summary>
    /// Returns an empty string when the first table has no row; UserID only selects the header and
    /// is not checked against the request.
    /// </summary>
    public string GetMailBody(string ReqID, string UserID)
    {
        StringBuilder MailBody = new StringBuilder();

        SqlParameter[] Param = new SqlParameter[1];
        Param[0] = new SqlParameter("@ReqID", ReqID);
        System.Data.DataSet ds = DataAccess.GetDataSet("[dbo].[PJP_ViewDetail_ByID]", System.Data.CommandType.StoredProcedure, Param);
        // Tables[0] is read without a count check, while the detail table below is guarded by
        // ds.Tables.Count > 1.
        if (ds.Tables[0].Rows.Count > 0)
        {
            System.Data.DataRow Dr = ds.Tables[0].Rows[0];
            MailBodyDetails ObjMailBodyDetails = new MailBodyDetails();
            MailBody.Append(ObjMailBodyDetails.GetMailBody(MailBodyDetails.MailBodyType.middle, UserID));

            MailBody.Append("<div style='max-width: 800px; width:100%; margin: 0 auto; background: #efefef;'>");
            MailBody.Append("<table width=100% style='background-color: #FFF; margin-bottom: 10px;    font-size: 13px; font-family: -apple-system,system-ui,BlinkMacSystemFont,Arial,sans-serif; color: #292b2c; border: none; cellpadding=0 cellspacing=0'>");
            MailBody.Append("<tr>");
            MailBody.Append("<td style='padding: 6px;'><b>Req. No. :</b></td><td style='padding: 6px;'>" + Dr["ReqNo"].ToString() + "</td>");
            MailBody.Append("<td style='padding: 6px;'><b>Req. Date. :</b></td><td colspan=3 style='padding: 6px;'>" + Dr["CreationDate"].ToString() + "</td>");
            MailBody.Append("</tr>");

            MailBody.Append("<tr>");
            MailBody.Append("<th COLSPAN=4 style=' background:#00BCD4;  color: #fff;   padding: 4px; text-align:left;  font-size: 14px;   font-weight: normal; '><b> PJP Details</b></th>");
            MailBody.Append("</tr>");
            // With a single result set, the mail shows only the request number, the date and the
            // PJP Details heading.
            if (ds.Tables.Count > 1)
            {
                MailBody.Append("<tr>");
          

                // The detail rows sit in a nested table inside one cell that spans the four outer
                // columns, so their ten columns need not match the outer grid.
                MailBody.Append("<td COLSPAN=4>");
                MailBody.Append("<table width=100% style='background-color: #FFF; margin-bottom: 10px;    font-size: 13px; font-family: -apple-system,system-ui,BlinkMacSystemFont,Arial,sans-serif; color: #292b2c; border: none; cellpadding=0 cellspacing=0'>");

                MailBody.Append("<tr>");
                MailBody.Append("<th><b> S.No.</b></th><th><b>Employee Name</b></th><th><b>Applied Date</b></th><th><b> From</b></th><th><b>To</b></th><th><b> Market Name</b></th><th><b>Distributor</b></th><th><b>Location</b></th><th><b> Travel by</b></th><th><b>Amount</b></th>");
                MailBody.Append("</tr>");

                // Serial numbers are i + 1, so the first detail row is 1. Text fields are
                // HTML-encoded, while CreationDate and Amount are inserted as returned.
                for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                {
                    MailBody.Append("<tr>");
                    MailBody.Append("<td>" + (i + 1).ToString() + "</td><td>" + HttpUtility.HtmlEncode(ds.Tables[1].Rows[i]["Name"].ToString()) + "</td><td>" + ds.Tables[1].Rows[i]["CreationDate"].ToString() + "</td><td>" + HttpUtility.HtmlEncode(ds.Tables[1].Rows[i]["Pjp_From"].ToString()) + "</td><td>" + HttpUtility.HtmlEncode(ds.Tables[1].Rows[i]["Pjp_To"].ToString()) + "</td><td>" + HttpUtility.HtmlEncode(ds.Tables[1].Rows[i]["MarketName"].ToString()) + "</td><td>" + HttpUtility.HtmlEncode(ds.Tables[1].Rows[i]["Distributor"].ToString()) + "</td><td>" + HttpUtility.HtmlEncode(ds.Tables[1].Rows[i]["Location"].ToString()) + "</td><td>" + HttpUtility.HtmlEncode(ds.Tables[1].Rows[i]["Travel_Mode"].ToString()) + "</td><td>" + ds.Tables[1].Rows[i]["Amount"].ToString() + "</td>");
                    MailBody.Append("</tr>");
                }
                MailBody.Append("</table>");
                MailBody.Append("</td>");
                MailBody.Append("</tr>");
            }
            MailBody.Append("</table></div>");

        }
        return MailBody.ToString();

    }

}
