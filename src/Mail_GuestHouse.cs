/*
 * Builds an HTML summary of one guest house booking and mails it to the requester and to the guest
 * house admins of the booking's location. The booking is read as a single row from the
 * GHB_BookingDetail_ByID procedure. The AppDis action decides who receives mail. Both methods
 * follow the same path: fetch the row, read five style strings from a MailBodyDetails instance,
 * append a header, a detail table and an approval table to one StringBuilder, wrap the result with
 * GetMailFormat, then send mail or write a log entry for each recipient. A missing address is
 * logged through SendMail_ErrorLog and the run goes on. Each method returns the unwrapped HTML
 * body.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

/// <summary>
/// Holds static mail builders only and keeps no fields, so each call queries the database afresh
/// and shares nothing with other calls.
/// </summary>
public class Mail_GuestHouse
{
    /// <summary>
    /// Renders the booking identified by ReqID and sends mail. AppDis "Cancelled" and "Submitted"
    /// each have a fixed branch. Any other AppDis mails the requester only when Type is "Level1" or
    /// "Level2"; for other Type values nothing is sent or logged. UserID names the actor in every
    /// subject and is the sender address for submission and approval mails. The returned HTML is
    /// the same whichever branch runs.
    /// </summary>
    public static string Email_GuestHouse(string ReqID, string AppDis, string Type, string UserID=null)
    {
        // Collects the whole body; it is read again for the wrapped mail, for each admin's link
        // mail and for the return value.
        StringBuilder ps = new StringBuilder();
        // The procedure takes one parameter, and ReqID is passed as the string it arrives as.
        System.Data.SqlClient.SqlParameter[] param = new System.Data.SqlClient.SqlParameter[1];
        param[0] = new System.Data.SqlClient.SqlParameter("@ReqID", ReqID);
        DataTable dt = PELNONO.BaseLibrary.DataAccess.GetDataTable("GHB_BookingDetail_ByID", CommandType.StoredProcedure, param);
        // Only the first row is used. If the procedure yields no rows, no mail is sent, nothing is
        // logged and an empty string is returned.
        if (dt.Rows.Count > 0)
        {
            DataRow dr = dt.Rows[0];
            // One MailBodyDetails instance supplies the style strings, the user header and later
            // the outer wrapper through GetMailFormat.
            PELNONO.Solbedex.BaseLibrary.MailBodyDetails MBody = new PELNONO.Solbedex.BaseLibrary.MailBodyDetails();
            // Each style string is spliced verbatim into a tag, so it must be attribute text.
            // Design_Tabstyle follows "<div" with no space between them, so it must carry its own
            // leading space.
            string Design_Tabstyle = MBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.Design_Tabstyle);
            string Design_PurBorder = MBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.Design_PurBorder);
            string Design_th = MBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.Design_th);
            string Design_bggray = MBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.Design_bggray);
            string Design_th_light = MBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.Design_th_light);
            // The header is built for the requester's uid, who receives the user mails, also when
            // an approver acts.
            ps.Append(MBody.GetMailBody(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.MailBodyType.UserMailHeader, dr["uid"].ToString()));
            ps.Append("<div" + Design_Tabstyle + ">");
            ps.Append("<table " + Design_PurBorder + ">");
            ps.Append("<tr>");
            // Each data row below holds two label/value pairs, giving four cells per row.
            ps.Append("<th COLSPAN=5 " + Design_th + ">Guest House Booking Details</th>");
            ps.Append("</tr>");
            ps.Append("<tr>");
            // An empty spacer row separates the heading from the data rows.
            ps.Append("<td colspan='4'><b></b> </td>");
            ps.Append("</tr>");
            // Rows alternate between Design_bggray and a plain tr to band the table. The family
            // row, the guest row and the hotel rows keep this alternation.
            ps.Append("<tr " + Design_bggray + ">");
            // Text that users enter goes through HttpUtility.HtmlEncode, so characters such as <
            // and & show literally. Location, request number and dates are appended as the
            // procedure returns them.
            ps.Append("<td " + Design_th_light + "><b>Request For</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Req_for"].ToString()) + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Location</b></td><td " + Design_th_light + ">" + dr["locn_desc"].ToString() + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr>");
            ps.Append("<td " + Design_th_light + "><b>Req. No</b></td><td " + Design_th_light + ">" + dr["reqno"].ToString() + "</td>");
            // Only CreatedOn goes through DateConvert. Fromdates and Todates below appear in
            // whatever form the procedure gives them.
            ps.Append("<td " + Design_th_light + "><b>Requested Date\t </b></td><td " + Design_th_light + ">" + PELNONO.BaseLibrary.CommonFunction.DateConvert(dr["CreatedOn"].ToString()) + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr " + Design_bggray + ">");
            ps.Append("<td " + Design_th_light + "><b>Date From </b></td><td " + Design_th_light + ">" + dr["Fromdates"].ToString() + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Date To </b></td><td " + Design_th_light + ">" + dr["Todates"].ToString() + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr>");
            ps.Append("<td " + Design_th_light + "><b>Check In Time </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["CheckInTime"].ToString()) + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Check Out Time </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["CheckOutTime"].ToString()) + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr " + Design_bggray + ">");
            ps.Append("<td " + Design_th_light + "><b>Mobile No </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Phone"].ToString()) + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Email Id </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["EmailId"].ToString()) + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr>");
            ps.Append("<td " + Design_th_light + "><b>Purpose </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["purpose"].ToString()) + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Visit Type </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Visit_Type"].ToString()) + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr " + Design_bggray + ">");
            // IS_Family must turn into exactly "1" as text. Any other value, including DBNull
            // (which becomes the empty string), produces the "No" row.
            if (dr["IS_Family"].ToString() == "1")
            {
                ps.Append("<td " + Design_th_light + "><b>With Family Member </b></td><td " + Design_th_light + ">Yes</td>");
                ps.Append("<td " + Design_th_light + "><b>No of family member </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["No_Of_Family"].ToString()) + "</td>");
            }
            else
            {
                // With no family count, the "No" cell spans 3 columns so that the row still fills
                // four cells.
                ps.Append("<td " + Design_th_light + "><b>With Family Member </b></td><td colspan=3 " + Design_th_light + ">No</td>");
            }
            ps.Append("</tr>");
            ps.Append("<tr>");
            // Remarks spans the remaining three columns, so long text wraps inside one wide cell.
            ps.Append("<td " + Design_th_light + "><b>Remarks </b></td><td colspan=3 " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Remarks"].ToString()) + "</td>");
            ps.Append("</tr>");
            // The guest row appears when either the guest name or the company is non-empty. DBNull
            // converts to "" and so counts as empty; both empty skips the row.
            if (dr["GuestEmpName"].ToString() != ""  || dr["GuestCompany"].ToString()!="")
            {
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<td " + Design_th_light + "><b>Guest Name </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["GuestEmpName"].ToString()) + "</td>");
                ps.Append("<td " + Design_th_light + "><b>Guest Company </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["GuestCompany"].ToString()) + "</td>");
                ps.Append("</tr>");
               
            }
            // Hotel details appear only once Approval1_Status is "1". Before that, these columns
            // are not read at all.
            if (dr["Approval1_Status"].ToString() == "1")
            {
                ps.Append("<tr>");
                ps.Append("<td " + Design_th_light + "><b>Guest House /Hotel Name </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_Name"].ToString()) + "</td>");
                ps.Append("<td " + Design_th_light + "><b>Guest House /Hotel Address :</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_Address"].ToString()) + "</td>");
                ps.Append("</tr>");
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<td " + Design_th_light + "><b>Contact Person name</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_ContactPersonName"].ToString()) + "</td>");
                ps.Append("<td " + Design_th_light + "><b>Contact Number</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_ContactPersonNo"].ToString()) + "</td>");
                ps.Append("</tr>");
            }

            // Closing the details table here lets the approval section start a new table with the
            // same border style.
            ps.Append("</table>");
            // The approval table is always opened and closed, even when neither block below adds a
            // row.
            ps.Append("<table " + Design_PurBorder + ">");
            // Cancellation details appear only for a booking cancelled while Approval1_Status is
            // still "0". cancel_status is compared with "True", the text that a boolean value
            // gives.
            if (dt.Rows[0]["cancel_status"].ToString() == "True" && dt.Rows[0]["Approval1_Status"].ToString() == "0")
            {
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<th COLSPAN=4  " + Design_th + ">Approval Details</th>");
                ps.Append("</tr>");
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<td " + Design_th_light + "><b>Cancel Status</b></td><td " + Design_th_light + ">" + dr["CancelBy"].ToString() + "</td>");
                ps.Append("<td " + Design_th_light + "><b>Date</b></td><td " + Design_th_light + ">" + dr["CancelDate"].ToString() + "</td>");
                ps.Append("</tr>");
            }
            // Any status other than "0", including an empty one from DBNull, adds the approval
            // block. So a cancelled row with status "0" shows only the cancel block, and a row
            // with status "1" shows only the approval block.
            if (dr["Approval1_Status"].ToString() != "0")
            {
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<th COLSPAN=4  " + Design_th + ">Approval Details</th>");
                ps.Append("</tr>");
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<td " + Design_th_light + "><b>Status</b> </td><td " + Design_th_light + ">" + dr["AdminStatus"].ToString() + "</td>");
                ps.Append("<td " + Design_th_light + "><b>Date</b></td><td " + Design_th_light + ">" + PELNONO.BaseLibrary.CommonFunction.DateConvert(dr["Approval1_Date"].ToString()) + "</td>");
                ps.Append("</tr>");
                ps.Append("<tr>");
                ps.Append("<td " + Design_th_light + "><b>Remarks</b></td><td colspan='3' " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Approval1_Remarkas"].ToString()) + "</td>");
                ps.Append("</tr>");
            }
            // Closes the approval table and the div opened before the first table. From here on ps
            // is complete and is only read.
            ps.Append("</table></div>");
            // pagename is the base for the link in the admin mail. The page path is appended to it
            // directly, so it must end with a slash.
            string pagename = PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetMailURL();
            // The requester's address is looked up from uid. It is the recipient of every user
            // mail, and it is the sender of the cancellation mails to admins.
            string UserMail = PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, dr["uid"].ToString());
            string Reqby_id = dr["uid"].ToString();
            // resmsg wraps the body once and is reused for every mail except the per-admin
            // submission mail, which adds a link table.
            string resmsg = MBody.GetMailFormat(ps.ToString(), 0);
            // HotelCity is the location ID used to find the guest house admins in
            // ADMIN_LOCATION_EMPDETAILS.
            string LocnIDforAdmin = dr["HotelCity"].ToString();

            // Cancellation mails the requester from the admin-portal address, then mails every
            // admin of the location with the requester as sender.
            if (AppDis == "Cancelled")
            {
                // Only the empty string counts as missing here, whereas the Submitted branch also
                // rejects "0".
                if (UserMail != "")
                {
                    // The subject is fixed text plus the actor's name looked up from UserID. The
                    // body is the same resmsg that every recipient gets.
                    PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMailWithService("Guest House Booking Cancellation Mail From Admin Portal To User", resmsg.ToString(), PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailIDForAdminPortal(), UserMail, "Guest House Booking Cancelled-(BY " + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType.UID, UserID) + ")", "", "");
                }
                else
                {
                    // The request number identifies the booking in the error log. DataRow lookups
                    // ignore case, so ReqNo here and reqno in the table reach the same column.
                    PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking  Mail To User", "User Mail is Not Set", dr["ReqNo"].ToString());
                }
                // Admins are looked up only when a location is known. This step runs whether or
                // not the requester mail was sent.
                if (LocnIDforAdmin != "")
                {
                    // Only users flagged IS_GuestHouseLocation=1 for this location are returned.
                    // The location ID goes in as a SqlParameter rather than being spliced into the
                    // SQL text.
                    DataTable dtlocn = PELNONO.BaseLibrary.DataAccess.GetDataTable("SELECT User_ID FROM ADMIN_LOCATION_EMPDETAILS where IS_GuestHouseLocation=1 and Locn_ID=@LocnID", CommandType.Text, new System.Data.SqlClient.SqlParameter[] { new System.Data.SqlClient.SqlParameter("@LocnID", LocnIDforAdmin) });
                    if (dtlocn.Rows.Count > 0)
                    {
                        foreach (DataRow dr_locn in dtlocn.Rows)
                        {
                            // GetEmailID runs twice for each admin, once to test the address and
                            // once to use it. An admin without an address is logged and the loop
                            // moves on to the next one.
                            if (PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, dr_locn["User_ID"].ToString()) != "")
                            {
                                // For example, an actor named Ravi gives the subject "Guest House
                                // Booking  Cancelled-(BY Ravi)", with two spaces after Booking.
                                PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMailWithService("Guest House Booking Cancellation Mail From User To Location Admin", resmsg.ToString(), UserMail, PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, dr_locn["User_ID"].ToString()), "Guest House Booking  " + AppDis + "-(BY " + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType.UID, UserID) + ")", "", "");

                            }
                            else
                            {
                                PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking Cancellation Mail From User To Location Admin", "Location Admin Mail is Not Set", dr["ReqNo"].ToString());
                            }
                        }
                    }
                }
                else
                {
                    PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking Cancellation Mail From User To Location Admin", "User Mail is Not Set", dr["ReqNo"].ToString());
                }

            }
            else if (AppDis == "Submitted")
            {
                // A UserMail of "" or "0" counts as unset and skips every mail in this branch, the
                // admin mails included.
                if (UserMail != "" && UserMail !="0")
                {
                    PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMailWithService("Guest House Booking Submission Mail From Admin Portal to User", resmsg, PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailIDForAdminPortal(), UserMail, "Guest House Booking Form -(Submitted By " + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType.UID, UserID) + ")", "", "");
                    // This is the same admin query as in the cancellation branch, but here no
                    // check that HotelCity is non-empty comes first.
                    DataTable dtlocn = PELNONO.BaseLibrary.DataAccess.GetDataTable("SELECT User_ID FROM ADMIN_LOCATION_EMPDETAILS where IS_GuestHouseLocation=1 and Locn_ID=@LocnID", CommandType.Text, new System.Data.SqlClient.SqlParameter[] { new System.Data.SqlClient.SqlParameter("@LocnID", LocnIDforAdmin) });
                    if (dtlocn.Rows.Count > 0)
                    {
                        foreach (DataRow dr_locn in dtlocn.Rows)
                        {
                            // As above, an admin with no address is logged and skipped. Only
                            // admins with an address get the link mail.
                            if (PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, dr_locn["User_ID"].ToString()) != "")
                            {
                                string appom = PELNONO.Solbedex.BaseLibrary.GeneralFunction.EmailApproval(ReqID, "GuestHouseBooking", "PENDING", dr_locn["User_ID"].ToString(), UserID);
                                string appcom = "<table " + Design_PurBorder + ">";
                                // The link opens the pending list with _Type set to the encrypted
                                // word "PENDING". It carries no request ID, so the admin finds the
                                // booking within that list.
                                appcom = appcom + "<tr><td  align='center'><a href='" + pagename + "GuestHouseBooking/PendingDetails.aspx?_Type=" + PELNONO.BaseLibrary.CommonFunction.Encrypt("PENDING", null) + "' target='_blank' style='font-size:14px;padding: 2px 10px 6px 10px;width: auto;background-color: #000000;color:#fff;text-decoration:none;border-radius: 4px;display: inline-block;margin: 0 4px 0px 4px;'>Click here to proceed</a></td></tr></table>";
                                // ps.ToString() copies the body, so adding the link here leaves ps
                                // and resmsg unchanged for the next admin and for the return
                                // value.
                                appcom = ps.ToString() + appcom + "</div>";
                                // Each admin's mail is wrapped separately because its body differs
                                // from resmsg.
                                string resomm = MBody.GetMailFormat(appcom, 0);

                                // The sender is the actor's address (from UserID) and the
                                // recipient is the admin's; both are looked up again for each
                                // admin.
                                PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMailWithService("Guest House Booking  " + AppDis + " Mail From User To Location Admin", resomm.ToString(), PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, UserID), PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, dr_locn["User_ID"].ToString()), "Guest House Booking  " + AppDis + "-(BY " + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType.UID, UserID) + ")", "", "");
                            }
                            else
                            {
                                PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking   " + AppDis + " Mail From Location Admin To User", "Location Admin Mail is Not Set", dr["ReqNo"].ToString());
                            }
                        }
                    }
                }
                else
                    PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking Form Submission", "User Email id is not set.", dr["ReqNo"].ToString());
            }
            else
            {
                // Any other AppDis, such as an approval action, mails only the requester, and only
                // for Type "Level1" or "Level2".
                if (Type == "Level1" || Type == "Level2")
                {
                    // IsNullOrEmpty is the test here, so an address of "0" would still be used.
                    if (!String.IsNullOrEmpty(UserMail))
                    {
                        // The approver (UserID) is both the sender and the name in the subject.
                        // The body is resmsg, so it includes the approval block whenever
                        // Approval1_Status is not "0".
                        PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMailWithService("Guest House Booking " + AppDis + " Mail From Admin Location To User", resmsg.ToString(), PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, UserID), UserMail, "Guest House Booking  " + AppDis + "-(BY " + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType.UID, UserID) + ")", "", "");
                    }
                    else
                    {
                        PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking   " + AppDis + " Mail From Admin Location To User", "User Mail is Not Set", dr["ReqNo"].ToString());
                    }
                }
            }
        }
        // Returns the raw body, without the GetMailFormat wrapper or any link table. It is empty
        // when no row was found.
        return ps.ToString();
    }
    /// <summary>
    /// Same flow as Email_GuestHouse for a booking made on someone's behalf. The mail header is
    /// built for the requester (uid), as there, and there is no separate guest row.
    /// </summary>
    public static string Email_GuestHouseOnBehalf(string ReqID, string AppDis, string Type, string UserID = null)
    {
        // Builds and sends mail exactly as Email_GuestHouse does. The differences lie in the table
        // rows noted below and in some subject and log titles.
        StringBuilder ps = new StringBuilder();
        System.Data.SqlClient.SqlParameter[] param = new System.Data.SqlClient.SqlParameter[1];
        param[0] = new System.Data.SqlClient.SqlParameter("@ReqID", ReqID);
        // Uses the same procedure and the same single-row read as Email_GuestHouse, so both
        // methods depend on the same column names.
        DataTable dt = PELNONO.BaseLibrary.DataAccess.GetDataTable("GHB_BookingDetail_ByID", CommandType.StoredProcedure, param);
        if (dt.Rows.Count > 0)
        {
            DataRow dr = dt.Rows[0];
            PELNONO.Solbedex.BaseLibrary.MailBodyDetails MBody = new PELNONO.Solbedex.BaseLibrary.MailBodyDetails();
            string Design_Tabstyle = MBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.Design_Tabstyle);
            string Design_PurBorder = MBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.Design_PurBorder);
            string Design_th = MBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.Design_th);
            string Design_bggray = MBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.Design_bggray);
            string Design_th_light = MBody.GetMailFormatStyle(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.EmailFormatStyle.Design_th_light);
            ps.Append(MBody.GetMailBody(PELNONO.Solbedex.BaseLibrary.MailBodyDetails.MailBodyType.UserMailHeader, dr["uid"].ToString()));
            ps.Append("<div" + Design_Tabstyle + ">");
            ps.Append("<table " + Design_PurBorder + ">");
            ps.Append("<tr>");
            ps.Append("<th COLSPAN=5 " + Design_th + ">Guest House Booking Details</th>");
            ps.Append("</tr>");
            ps.Append("<tr>");
            ps.Append("<td colspan='4'><b></b> </td>");
            ps.Append("</tr>");
            ps.Append("<tr " + Design_bggray + ">");
            ps.Append("<td " + Design_th_light + "><b>Request For</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Req_for"].ToString()) + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Location</b></td><td " + Design_th_light + ">" + dr["locn_desc"].ToString() + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr>");
            ps.Append("<td " + Design_th_light + "><b>Req. No</b></td><td " + Design_th_light + ">" + dr["reqno"].ToString() + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Requested Date\t </b></td><td " + Design_th_light + ">" + PELNONO.BaseLibrary.CommonFunction.DateConvert(dr["CreatedOn"].ToString()) + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr " + Design_bggray + ">");
            ps.Append("<td " + Design_th_light + "><b>Date From </b></td><td " + Design_th_light + ">" + dr["Fromdates"].ToString() + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Date To </b></td><td " + Design_th_light + ">" + dr["Todates"].ToString() + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr>");
            ps.Append("<td " + Design_th_light + "><b>Check In Time </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["CheckInTime"].ToString()) + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Check Out Time </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["CheckOutTime"].ToString()) + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr " + Design_bggray + ">");
            ps.Append("<td " + Design_th_light + "><b>Mobile No </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Phone"].ToString()) + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Email Id </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["EmailId"].ToString()) + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr>");
            ps.Append("<td " + Design_th_light + "><b>Purpose </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["purpose"].ToString()) + "</td>");
            ps.Append("<td " + Design_th_light + "><b>Visit Type </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Visit_Type"].ToString()) + "</td>");
            ps.Append("</tr>");
            ps.Append("<tr " + Design_bggray + ">");
            // The family row follows the same "1"-only rule as in Email_GuestHouse.
            if (dr["IS_Family"].ToString() == "1")
            {
                ps.Append("<td " + Design_th_light + "><b>With Family Member </b></td><td " + Design_th_light + ">Yes</td>");
                ps.Append("<td " + Design_th_light + "><b>No of family member </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["No_Of_Family"].ToString()) + "</td>");
            }
            else
            {
                // Here the "No" cell spans 2 columns, so this family row has three cells, not the
                // four it has in Email_GuestHouse.
                ps.Append("<td " + Design_th_light + "><b>With Family Member </b></td><td colspan=2 " + Design_th_light + ">No</td>");
            }
            ps.Append("</tr>");
            ps.Append("<tr>");
            ps.Append("<td " + Design_th_light + "><b>Remarks </b></td><td colspan=3 " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Remarks"].ToString()) + "</td>");
            ps.Append("</tr>");
            // With no guest row before them, the hotel rows start on a gray row right after the
            // Remarks row.
            if (dr["Approval1_Status"].ToString() == "1")
            {
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<td " + Design_th_light + "><b>Guest House /Hotel Name </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_Name"].ToString()) + "</td>");
                ps.Append("<td " + Design_th_light + "><b>Guest House /Hotel Address :</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_Address"].ToString()) + "</td>");
                ps.Append("</tr>");
                ps.Append("<tr>");
                ps.Append("<td " + Design_th_light + "><b>Contact Person name</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_ContactPersonName"].ToString()) + "</td>");
                ps.Append("<td " + Design_th_light + "><b>Contact Number</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_ContactPersonNo"].ToString()) + "</td>");
                ps.Append("</tr>");
            }

            ps.Append("</table>");
            ps.Append("<table " + Design_PurBorder + ">");
            // The cancellation block keeps the same rule: cancel_status "True" while
            // Approval1_Status is still "0".
            if (dt.Rows[0]["cancel_status"].ToString() == "True" && dt.Rows[0]["Approval1_Status"].ToString() == "0")
            {
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<th COLSPAN=4  " + Design_th + ">Approval Details</th>");
                ps.Append("</tr>");
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<td " + Design_th_light + "><b>Cancel Status</b></td><td " + Design_th_light + ">" + dr["CancelBy"].ToString() + "</td>");
                ps.Append("<td " + Design_th_light + "><b>Date</b></td><td " + Design_th_light + ">" + dr["CancelDate"].ToString() + "</td>");
                ps.Append("</tr>");
            }
            // Any status other than "0" adds the approval block, as in Email_GuestHouse.
            if (dr["Approval1_Status"].ToString() != "0")
            {
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<th COLSPAN=4  " + Design_th + ">Approval Details</th>");
                ps.Append("</tr>");
                ps.Append("<tr " + Design_bggray + ">");
                ps.Append("<td " + Design_th_light + "><b>Status</b> </td><td " + Design_th_light + ">" + dr["AdminStatus"].ToString() + "</td>");
                ps.Append("<td " + Design_th_light + "><b>Date</b></td><td " + Design_th_light + ">" + PELNONO.BaseLibrary.CommonFunction.DateConvert(dr["Approval1_Date"].ToString()) + "</td>");
                ps.Append("</tr>");
                ps.Append("<tr>");
                ps.Append("<td " + Design_th_light + "><b>Remarks</b></td><td colspan='3' " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Approval1_Remarkas"].ToString()) + "</td>");
                ps.Append("</tr>");
                // When the status is "1", the hotel rows are appended a second time inside the
                // approval table. An approved booking therefore lists the hotel both in the
                // details table and under the approval details.
                if (dr["Approval1_Status"].ToString() == "1")
                {
                    ps.Append("<tr>");
                    ps.Append("<td " + Design_th_light + "><b>Guest House /Hotel Name </b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_Name"].ToString()) + "</td>");
                    ps.Append("<td " + Design_th_light + "><b>Guest House /Hotel Address :</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_Address"].ToString()) + "</td>");
                    ps.Append("</tr>");
                    ps.Append("<tr " + Design_bggray + ">");
                    ps.Append("<td " + Design_th_light + "><b>Contact Person name</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_ContactPersonName"].ToString()) + "</td>");
                    ps.Append("<td " + Design_th_light + "><b>Contact Number</b></td><td " + Design_th_light + ">" + HttpUtility.HtmlEncode(dr["Hotel_ContactPersonNo"].ToString()) + "</td>");
                    ps.Append("</tr>");
                }
            }
            ps.Append("</table></div>");
            string pagename = PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetMailURL();
            // The requester address comes from uid, as in Email_GuestHouse, and the user mails go
            // to it.
            string UserMail = PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, dr["uid"].ToString());
            string Reqby_id = dr["uid"].ToString();
            string resmsg = MBody.GetMailFormat(ps.ToString(), 0);
            // HotelCity again selects which location admins receive mail.
            string LocnIDforAdmin = dr["HotelCity"].ToString();

            // The cancellation flow matches Email_GuestHouse: the requester is mailed from the
            // admin portal, then each location admin is mailed with the requester as sender.
            if (AppDis == "Cancelled")
            {
                if (UserMail != "")
                {
                    PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMailWithService("Guest House Booking Cancellation Mail From Admin Portal To User", resmsg.ToString(), PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailIDForAdminPortal(), UserMail, "Guest House Booking Cancelled-(BY " + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType.UID, UserID) + ")", "", "");
                }
                else
                {
                    PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking  Mail To User", "User Mail is Not Set", dr["ReqNo"].ToString());
                }
                // As before, admins are looked up only when a location ID is present, regardless
                // of whether the requester mail went out.
                if (LocnIDforAdmin != "")
                {
                    DataTable dtlocn = PELNONO.BaseLibrary.DataAccess.GetDataTable("SELECT User_ID FROM ADMIN_LOCATION_EMPDETAILS where IS_GuestHouseLocation=1 and Locn_ID=@LocnID", CommandType.Text, new System.Data.SqlClient.SqlParameter[] { new System.Data.SqlClient.SqlParameter("@LocnID", LocnIDforAdmin) });
                    if (dtlocn.Rows.Count > 0)
                    {
                        foreach (DataRow dr_locn in dtlocn.Rows)
                        {
                            if (PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, dr_locn["User_ID"].ToString()) != "")
                            {
                                PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMailWithService("Guest House Booking Cancellation Mail From User To Location Admin", resmsg.ToString(), UserMail, PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, dr_locn["User_ID"].ToString()), "Guest House Booking  " + AppDis + "-(BY " + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType.UID, UserID) + ")", "", "");
                            }
                            else
                            {
                                PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking Cancellation Mail From User To Location Admin", "Location Admin Mail is Not Set", dr["ReqNo"].ToString());
                            }
                        }
                    }
                }
                else
                {
                    PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking Cancellation Mail From User To Location Admin", "User Mail is Not Set", dr["ReqNo"].ToString());
                }

            }
            else if (AppDis == "Submitted")
            {
                // A UserMail of "" or "0" skips both the requester mail and every admin mail.
                if (UserMail != "" && UserMail != "0")
                {
                    PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMailWithService("Guest House Booking Submission Mail From Admin Portal to User", resmsg, PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailIDForAdminPortal(), UserMail, "Guest House Booking Form -(Submitted By " + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType.UID, UserID) + ")", "", "");
                    // This admin lookup runs without first checking that HotelCity is non-empty,
                    // as in the other method.
                    DataTable dtlocn = PELNONO.BaseLibrary.DataAccess.GetDataTable("SELECT User_ID FROM ADMIN_LOCATION_EMPDETAILS where IS_GuestHouseLocation=1 and Locn_ID=@LocnID", CommandType.Text, new System.Data.SqlClient.SqlParameter[] { new System.Data.SqlClient.SqlParameter("@LocnID", LocnIDforAdmin) });
                    if (dtlocn.Rows.Count > 0)
                    {
                        foreach (DataRow dr_locn in dtlocn.Rows)
                        {
                            if (PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, dr_locn["User_ID"].ToString()) != "")
                            {
                                string appom = PELNONO.Solbedex.BaseLibrary.GeneralFunction.EmailApproval(ReqID, "GuestHouseBooking", "PENDING", dr_locn["User_ID"].ToString(), UserID);
                                string appcom = "<table " + Design_PurBorder + ">";
                                // The link table is built the same way, pointing at the pending
                                // list through the encrypted "PENDING" value.
                                appcom = appcom + "<tr><td  align='center'> <a href='" + pagename + "GuestHouseBooking/PendingDetails.aspx?_Type=" + PELNONO.BaseLibrary.CommonFunction.Encrypt("PENDING", null) + "' target='_blank' style='font-size:14px;padding: 2px 10px 6px 10px;width: auto;background-color: #000000;color:#fff;text-decoration:none;border-radius: 4px;display: inline-block;margin: 0 4px 0px 4px;'>Click here to proceed</a></td></tr></table>";
                                // Adding the link to a copy of ps leaves resmsg and the returned
                                // HTML without the link.
                                appcom = ps.ToString() + appcom + "</div>";
                                string resomm = MBody.GetMailFormat(appcom, 0);

                                // The sender is the actor's address and the recipient is each
                                // admin's, both looked up for each admin.
                                PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMailWithService("Guest House Booking  " + AppDis + " Mail From User To Location Admin", resomm.ToString(), PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, UserID), PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, dr_locn["User_ID"].ToString()), "Guest House Booking  " + AppDis + "-(BY " + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType.UID, UserID) + ")", "", "");
                            }
                            else
                            {
                                PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking   " + AppDis + " Mail From User To Location Admin", "Location Admin Mail is Not Set", dr["ReqNo"].ToString());
                            }
                        }
                    }
                }
                else
                    PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking Form Submission", "User Email id is not set.", dr["ReqNo"].ToString());
            }
            else
            {
                // Other actions mail only the requester, and only for Type "Level1" or "Level2";
                // any other Type sends nothing.
                if (Type == "Level1" || Type == "Level2")
                {
                    if (!String.IsNullOrEmpty(UserMail))
                    {
                        // This is the same requester-only mail as in Email_GuestHouse, except that
                        // the subject title names the Location Admin as sender.
                        PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMailWithService("Guest House Booking " + AppDis + " Mail From Location Admin To User", resmsg.ToString(), PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType.UID, UserID), UserMail, "Guest House Booking  " + AppDis + "-(BY " + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType.UID, UserID) + ")", "", "");
                    }
                    else
                    {
                        PELNONO.Solbedex.BaseLibrary.GeneralFunction.SendMail_ErrorLog("Guest House Booking   " + AppDis + " Mail From Location Admin  To User", "User Mail is Not Set", dr["ReqNo"].ToString());
                    }
                }
            }
        }
        // For an approved booking, the returned body contains the hotel rows twice. It is empty
        // when no row was found.
        return ps.ToString();
    }
}
