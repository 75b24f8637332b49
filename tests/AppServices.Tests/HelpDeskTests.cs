/*
 * Exercises the help desk ticket lifecycle for requester UID 4 at plant 1: raise, hold, solve,
 * close or reopen, and reassign. It checks the stored rows in HelpDesk_UserDetails, saved
 * attachment files, queued mails in Mails_Details and captured push notifications. Raise creates a
 * ticket with a fresh Guid in its issue text, and Row reads back the newest row matching a
 * condition. MailMark and the Pushes() count are taken just before an action, so MailsSince and
 * PushesSince report only what that action produced. The admin and requester list helpers return
 * an Undefined element when the ticket is absent, which lets a test assert that it is not visible.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;
using static AppServices.Tests.Service;

namespace AppServices.Tests
{
    /// <summary>
    /// Help desk (HelpDesk_*): Ravi (UID 4, plant 1, RM Meena) raises tickets. In the seed, Pune IT
    /// tickets (department 1) are handled by Arjun (2) with ADMIN (1) as the IT admin; Pune HR tickets
    /// (department 2) by Meena (3) with Arjun as the HR admin. Every ticket's issue text is new
    /// (a Guid), so the tests find their rows by it and run on any database, any number of times.
    /// </summary>
    public class HelpDeskTests
    {
        /// <summary>
        /// The tests read saved attachments straight from this folder, so they must run where the
        /// service writes its files.
        /// </summary>
        const string AttachmentDir = "/tmp/appservices/files/Helpdesk/Attachment/";
        static string Today => DateTime.Today.ToString("dd/MM/yyyy");

        /// <summary>
        /// Routes every ticket to department 1 and plant 1, with category and subcategory 1 by
        /// default. A three-byte file is attached only when fileExt is given, and fileExt is the
        /// part of the name the service checks.
        /// </summary>
        static JsonElement Submit(string issue, string sub = "1", string fileExt = null, string refNo = "", string cat = "1") =>
            Call("HelpDesk_SubmitRequest", new
            {
                TokenNo = Token, UserID = "4", DepartmentID = "1", CategoryID = cat, SubCategoryID = sub, PlantID = "1",
                Issue = issue, MobileNo = "9000000004", TicketRefNo = refNo, FileExt = fileExt,
                FileInBase64 = fileExt == null ? null : Convert.ToBase64String(new byte[] { 1, 2, 3 }), FileName = "screen"
            });

        // Raises a Pune laptop ticket and returns its row.
        static Dictionary<string, object> Raise(string fileExt = null, string refNo = "")
        {
            // The Guid keeps the issue text unique, so the repeated-issue check never fires across
            // runs, and Row can find this ticket by its text.
            string issue = "Laptop will not start " + Guid.NewGuid();
            Assert.Equal("Ticket submitted successfully.", Submit(issue, fileExt: fileExt, refNo: refNo).GetProperty("Message").GetString());
            return Row("Issue = @i", ("@i", issue));
        }

        /// <summary>
        /// Orders by ReqID descending and takes the first row, so the newest match wins. First
        /// throws when nothing matches.
        /// </summary>
        static Dictionary<string, object> Row(string where, params (string, object)[] args) =>
            Query("SELECT * FROM HelpDesk_UserDetails WHERE " + where + " ORDER BY ReqID DESC", args).First();

        static Dictionary<string, object> Row(object reqId) => Row("ReqID = @r", ("@r", reqId));

        static JsonElement View(object reqId, string op = "HelpDesk_ViewDetails") => Call(op, new { TokenNo = Token, ReqID = reqId.ToString() });

        /// <summary>
        /// Sends a two-byte attachment only when fileExt is given. Otherwise both file fields are
        /// null.
        /// </summary>
        static JsonElement Act(string op, object reqId, string user, string solution, string fileExt = null) =>
            Call(op, new { TokenNo = Token, ReqID = reqId.ToString(), UserID = user, Solution = solution, FileExt = fileExt,
                           FileInBase64 = fileExt == null ? null : Convert.ToBase64String(new byte[] { 4, 5 }) });

        /// <summary>
        /// IsSatisfied "0" closes a solved ticket and "1" reopens it. An empty value or an empty
        /// remark on a reopen is refused.
        /// </summary>
        static JsonElement Answer(object reqId, string satisfied, string remarks, string user = "4") =>
            Call("HelpDesk_SubmitStatus", new { TokenNo = Token, ReqID = reqId.ToString(), UserID = user, IsSatisfied = satisfied, Remarks = remarks });

        // The admin's list row of ticket reqId (Undefined when the list does not hold it).
        static JsonElement AdminRow(string admin, string ticketNo, object reqId)
        {
            // The "%" values match every category, subcategory and submitter. The date range is
            // today only, so just tickets raised today can be found, and they are further narrowed
            // by TicketNo.
            var answer = Call("HelpDesk_AdminRequestList", new { TokenNo = Token, UserID = admin, CategoryID = "%", SubCategoryID = "%",
                SubmittedByID = "%", FromDate = Today, ToDate = Today, TicketNo = ticketNo, StatusID = "" });
            // default(JsonElement) has ValueKind Undefined, which tests compare against to assert
            // that a ticket is absent.
            if (!answer.GetProperty("Status").GetBoolean()) return default;
            return answer.GetProperty("HelpDeskAdminList").EnumerateArray().FirstOrDefault(r => r.GetProperty("ReqID").GetString() == reqId.ToString());
        }

        static JsonElement MyRow(object reqId, string status = "")
        {
            // StatusID "" lists tickets in every status, while a value such as "2" limits the list
            // to closed tickets.
            var answer = Call("HelpDesk_GetDetails", new { TokenNo = Token, UserID = "4", StatusID = status, Priority = "" });
            if (!answer.GetProperty("Status").GetBoolean()) return default;
            return answer.GetProperty("HelpDeskDetailsList").EnumerateArray().FirstOrDefault(r => r.GetProperty("ReqID").GetString() == reqId.ToString());
        }

        /// <summary>
        /// Returns the highest mail ID, or 0 on an empty table. Mails queued afterwards get larger
        /// IDs and so pass the ID &gt; mark filter.
        /// </summary>
        static long MailMark() => Convert.ToInt64(Query("SELECT IFNULL(MAX(ID), 0) AS M FROM Mails_Details")[0]["M"]);

        // "AlertType -> Mail_to" of the mails about ticket ticketNo queued after mark.
        static List<string> MailsSince(long mark, object ticketNo) =>
            Query("SELECT AlertType, Mail_to FROM Mails_Details WHERE ID > @m AND Mail_body LIKE @t ORDER BY ID", ("@m", mark), ("@t", "%>" + ticketNo + "<%"))
                .Select(r => r["AlertType"] + " -> " + r["Mail_to"]).ToList();

        /// <summary>
        /// Skips the first mark notifications and renders the rest as "target: body". This assumes
        /// Pushes() only appends, in order.
        /// </summary>
        static List<string> PushesSince(int mark) =>
            Pushes().Skip(mark).Select(p => p.GetProperty("to").GetString() + ": " + p.GetProperty("notification").GetProperty("body").GetString()).ToList();

        static string Msg(JsonElement answer) => answer.GetProperty("Message").GetString();

        [Fact]
        public void MastersListDepartmentsCategoriesAndTheSubcategoriesOfAPlant()
        {
            var depts = Call("HelpDesk_DepartmentList", new { TokenNo = Token }).GetProperty("HelpDeskDepartmentList").EnumerateArray()
                .Select(d => d.GetProperty("DepartmentID").GetString() + " " + d.GetProperty("DepartmentName").GetString()).ToList();
            Assert.Contains("1 Information Technology", depts);
            Assert.Contains("2 Human Resources", depts);

            var cats = Call("HelpDesk_CategoryList", new { TokenNo = Token, DepartmentID = "1" }).GetProperty("HelpDeskCategoryList")
                .EnumerateArray().Select(c => c.GetProperty("CategoryName").GetString()).ToList();
            // The category list for department 1 is compared in this exact order.
            Assert.Equal(new[] { "Hardware", "Network", "Software" }, cats);
            Assert.Equal("Data Not Found", Msg(Call("HelpDesk_CategoryList", new { TokenNo = Token, DepartmentID = "99" })));

            // Subcategories of category 1 depend on the plant: plant 1 yields two and plant 2 one.
            List<string> Subs(string plant) => Call("HelpDesk_SubCategoryList", new { TokenNo = Token, CategoryID = "1", PlantID = plant })
                .GetProperty("HelpDeskSubCategoryList").EnumerateArray().Select(s => s.GetProperty("SubCategoryName").GetString()).ToList();
            Assert.Equal(new[] { "Laptop", "Printer" }, Subs("1"));
            Assert.Equal(new[] { "Desktop" }, Subs("2"));
        }

        [Fact]
        public void SubmittedTicketShowsInMyListAndWithTheHandlerAndAdmins()
        {
            // The marks are taken before raising, so only the mails and pushes of this submission
            // are counted.
            long mails = MailMark(); int pushes = Pushes().Count;
            var t = Raise(".txt");
            var reqId = t["ReqID"]; var ticketNo = (string)t["TicketNo"]; var file = (string)t["Attachment"];
            // A new ticket starts at EscalationStatus 0, which lists as Pending, and is assigned
            // to handler UID 2 by the routing for department 1 at plant 1.
            Assert.Equal(0, Convert.ToInt32(t["EscalationStatus"]));
            Assert.Equal(2, Convert.ToInt32(t["Escalation_UserId"]));
            // The stored file name begins with the ReqID and the requester's UID, and the bytes
            // are saved unchanged.
            Assert.StartsWith(reqId + "_4_", file);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(AttachmentDir + file));
            // Raising queues exactly two mails: one to the handler and a mobile-app mail to the IT
            // admin.
            Assert.Equal(new[] { "Raised Ticket -> arjun.rao@ess.example", "Raised Ticket - Mobile APP -> admin@ess.example" }, MailsSince(mails, ticketNo));
            Assert.Contains("device-meena: Ravi Kumar raised issue.", PushesSince(pushes));
            // The push is also recorded for UID 3, the requester's RM, under module 5, and must be
            // under a minute old.
            Assert.Single(Query("SELECT MsgID FROM MobApp_PushNotification WHERE UserID = 3 AND ModuleID = 5 AND Message = 'Ravi Kumar raised issue.' AND CreateDate >= NOW() - INTERVAL 1 MINUTE LIMIT 1"));

            var mine = MyRow(reqId);
            Assert.Equal(ticketNo, mine.GetProperty("TicketNo").GetString());
            Assert.Equal("Pending", mine.GetProperty("Status").GetString());
            Assert.Equal("Laptop", mine.GetProperty("SubCategory").GetString());
            Assert.Equal(Today, mine.GetProperty("SubmissionDate").GetString());

            var view = View(reqId);
            Assert.Equal("Ravi Kumar", view.GetProperty("SubmittedBy").GetString());
            Assert.EndsWith("/Helpdesk/Attachment/" + file, view.GetProperty("AttachedDocumentPath").GetString());
            // A fresh ticket shows no user status controls, reassignment details or referred
            // ticket.
            Assert.False(view.GetProperty("IsUserStatusControlVisable").GetBoolean());
            Assert.False(view.GetProperty("IsReassignDetailsVisable").GetBoolean());
            Assert.False(view.GetProperty("IsRefTicketVisable").GetBoolean());

            // The handler and the IT admin see it; the HR handler does not.
            Assert.Equal("Pending", AdminRow("2", ticketNo, reqId).GetProperty("Status").GetString());
            Assert.Equal("Laptop", AdminRow("1", ticketNo, reqId).GetProperty("SubCategory").GetString());
            // The HR handler, UID 3, gets nothing for an IT ticket.
            Assert.Equal(JsonValueKind.Undefined, AdminRow("3", ticketNo, reqId).ValueKind);
            // The handler's submitted-by list offers the requester as a filter value.
            Assert.Contains(Call("HelpDesk_SubmittedByUsersList", new { TokenNo = Token, UserID = "2" }).GetProperty("SubmittedByList").EnumerateArray(),
                u => u.GetProperty("SubmittedByID").GetString() == "4" && u.GetProperty("SubmittedByName").GetString() == "Ravi Kumar");
            var adminView = View(reqId, "HelpDesk_AdminViewDetails");
            Assert.True(adminView.GetProperty("IsHoldButtonVisable").GetBoolean());
            Assert.True(adminView.GetProperty("IsSolvedButtonVisable").GetBoolean());
        }

        [Fact]
        public void SubmitRefusesARepeatedIssueAnUnroutedSubcategoryAndABadFileName()
        {
            // A repeated issue text is refused with a single stored row. An unrouted subcategory
            // is refused. A file name with a path part or a ".aspx" name is refused, and no row is
            // stored.
            string issue = "Printer jams " + Guid.NewGuid();
            Assert.Equal("Ticket submitted successfully.", Msg(Submit(issue, sub: "2")));
            Assert.Equal("Issue already submitted.", Msg(Submit(issue, sub: "2")));
            Assert.Single(Query("SELECT ReqID FROM HelpDesk_UserDetails WHERE Issue = @i", ("@i", issue)));
            // Wi-Fi (Network, Pune) has no handler.
            Assert.Equal("Admin is not set for your location and department.", Msg(Submit("Wi-Fi " + Guid.NewGuid(), sub: "12", cat: "3")));
            Assert.Equal("Invalid file name.", Msg(Submit("Bad file " + Guid.NewGuid(), fileExt: "/../x.txt")));
            string script = "Script file " + Guid.NewGuid();
            Assert.Equal("Invalid file name.", Msg(Submit(script, fileExt: ".aspx")));
            Assert.Empty(Query("SELECT ReqID FROM HelpDesk_UserDetails WHERE Issue = @i", ("@i", script)));
        }

        [Fact]
        public void ReferredTicketIsCheckedAndShown()
        {
            var first = Raise(); var ticketNo = (string)first["TicketNo"];
            Assert.True(Call("HelpDesk_ValidateTicketRefNo", new { TokenNo = Token, UserID = "4", TicketRefNo = ticketNo }).GetProperty("Status").GetBoolean());
            // Validating a ticket number for another user, UID 5, is refused, so only the
            // requester's own tickets may be referred to.
            Assert.Equal("Ticket No. is not valid.", Msg(Call("HelpDesk_ValidateTicketRefNo", new { TokenNo = Token, UserID = "5", TicketRefNo = ticketNo })));

            var second = Raise(refNo: ticketNo);
            var view = View(second["ReqID"]);
            Assert.Equal(ticketNo, view.GetProperty("RefTicketNo").GetString());
            Assert.True(view.GetProperty("IsRefTicketVisable").GetBoolean());

            var referred = Call("HelpDesk_ViewRefTicketDetails", new { TokenNo = Token, RefTicketNo = ticketNo });
            Assert.Equal(first["Issue"], referred.GetProperty("Issues").GetString());
            Assert.Equal("Ravi Kumar", referred.GetProperty("SubmittedBy").GetString());
            Assert.Equal("Hardware", referred.GetProperty("Category").GetString());
            // The first ticket was raised without a file, so its attachment flag is false.
            Assert.False(referred.GetProperty("IsAttachmentVisable").GetBoolean());
            Assert.Equal("Invalid Ticket No", Msg(Call("HelpDesk_ViewRefTicketDetails", new { TokenNo = Token, RefTicketNo = "" })));
        }

        [Fact]
        public void SolvedTicketIsClosedBySatisfiedRequester()
        {
            var t = Raise(); var reqId = t["ReqID"]; var ticketNo = t["TicketNo"];
            long mails = MailMark(); int pushes = Pushes().Count;
            // Solving with a ".pdf" file stores a handler attachment named with the ReqID and the
            // handler's UID 2. It sets EscalationStatus 1 and records the handler as ApproverId.
            Assert.Equal("Ticket Solved successfully.", Msg(Act("HelpDesk_Solved", reqId, "2", "Replaced the battery", ".pdf")));
            t = Row(reqId);
            Assert.Equal(1, Convert.ToInt32(t["EscalationStatus"]));
            Assert.Equal(2, Convert.ToInt32(t["ApproverId"]));
            Assert.StartsWith(reqId + "_2_", (string)t["AppoverAttachment"]);
            Assert.True(File.Exists(AttachmentDir + t["AppoverAttachment"]));
            // Solving mails only the requester. Closing, below, mails only the handler.
            Assert.Equal(new[] { "Ticket Status Solved - Mobile APP -> ravi.kumar@ess.example" }, MailsSince(mails, ticketNo));
            Assert.Contains("device-ravi: Ticket Solved successfully.", PushesSince(pushes));

            var view = View(reqId);
            Assert.Equal("Solved", view.GetProperty("AdminStatus").GetString());
            Assert.Equal("Replaced the battery", view.GetProperty("AdminRemarks").GetString());
            Assert.Equal("Arjun Rao", view.GetProperty("AdminActionBy").GetString());
            Assert.EndsWith("/Helpdesk/Attachment/" + t["AppoverAttachment"], view.GetProperty("AdminAttachedDocumentPath").GetString());
            Assert.True(view.GetProperty("IsUserStatusControlVisable").GetBoolean());
            Assert.True(view.GetProperty("IsAdminDetailsVisable").GetBoolean());

            mails = MailMark(); pushes = Pushes().Count;
            // A satisfied answer moves the ticket to EscalationStatus 2, closed, and stores
            // Is_Satisfied as the string "0".
            Assert.Equal("Ticket closed successfully.", Msg(Answer(reqId, "0", "Works now")));
            t = Row(reqId);
            Assert.Equal(2, Convert.ToInt32(t["EscalationStatus"]));
            Assert.Equal("0", t["Is_Satisfied"]);
            Assert.Equal(new[] { "Ticket Status Closed - Mobile APP -> arjun.rao@ess.example" }, MailsSince(mails, ticketNo));
            Assert.Contains("device-ravi: Ticket closed successfully.", PushesSince(pushes));

            view = View(reqId);
            Assert.Equal("Closed", view.GetProperty("UserStatus").GetString());
            Assert.Equal("Works now", view.GetProperty("UserRemarks").GetString());
            Assert.Equal(Today, view.GetProperty("UserActionDate").GetString());
            Assert.Equal("Closed", MyRow(reqId, "2").GetProperty("Status").GetString());
            // A closed ticket cannot be solved again.
            Assert.False(View(reqId, "HelpDesk_AdminViewDetails").GetProperty("IsSolvedButtonVisable").GetBoolean());
        }

        [Fact]
        public void HeldTicketIsSolvedThenReopenedByUnsatisfiedRequester()
        {
            // Hold sets EscalationStatus 3, mails the requester and the IT admin, and names the
            // handler as ticket holder.
            var t = Raise(); var reqId = t["ReqID"]; var ticketNo = (string)t["TicketNo"];
            long mails = MailMark(); int pushes = Pushes().Count;
            Assert.Equal("Ticket Onholded.", Msg(Act("HelpDesk_Hold", reqId, "2", "Waiting for a spare part")));
            Assert.Equal(3, Convert.ToInt32(Row(reqId)["EscalationStatus"]));
            Assert.Equal(new[] { "Ticket Status onhold - Mobile APP -> ravi.kumar@ess.example", "Ticket Status onhold - Mobile APP -> admin@ess.example" },
                MailsSince(mails, ticketNo));
            Assert.Contains("device-ravi: Ticket Onhold.", PushesSince(pushes));
            var row = AdminRow("2", ticketNo, reqId);
            Assert.Equal("OnHold", row.GetProperty("Status").GetString());
            Assert.Equal("Arjun Rao", row.GetProperty("TicketHolder").GetString());
            var adminView = View(reqId, "HelpDesk_AdminViewDetails");
            // While held, the ticket can no longer be held but can still be solved.
            Assert.False(adminView.GetProperty("IsHoldButtonVisable").GetBoolean());
            Assert.True(adminView.GetProperty("IsSolvedButtonVisable").GetBoolean());

            Act("HelpDesk_Solved", reqId, "2", "Part fitted");
            // An unsatisfied answer without a remark is refused and leaves the ticket solved, at
            // status 1.
            Assert.Equal("Enter Remark.", Msg(Answer(reqId, "1", "")));
            Assert.Equal(1, Convert.ToInt32(Row(reqId)["EscalationStatus"]));

            mails = MailMark(); pushes = Pushes().Count;
            // Reopening resets the status to 0, so the ticket is Pending for the handler again,
            // and it keeps the requester's remark.
            Assert.Equal("Ticket Reopened.", Msg(Answer(reqId, "1", "Still will not start")));
            t = Row(reqId);
            Assert.Equal(0, Convert.ToInt32(t["EscalationStatus"]));
            Assert.Equal("Still will not start", t["UserRemark"]);
            Assert.Equal(new[] { "Ticket Status Unsatisfied - Mobile APP -> arjun.rao@ess.example", "Ticket Status Unsatisfied - Mobile APP -> admin@ess.example" },
                MailsSince(mails, ticketNo));
            Assert.Contains("device-ravi: Ticket Reopened.", PushesSince(pushes));
            Assert.Equal("Pending", AdminRow("2", ticketNo, reqId).GetProperty("Status").GetString());
        }

        [Fact]
        public void ReassignedTicketMovesToTheNewHandler()
        {
            var t = Raise(); var oldId = t["ReqID"]; var ticketNo = (string)t["TicketNo"];
            long mails = MailMark(); int pushes = Pushes().Count;
            // Moving the ticket to department 2, category 4, subcategory 6 leaves the old row at
            // EscalationStatus 4. It creates a new row whose ParentReqID is the old ReqID, with
            // the same TicketNo, handler UID 3 and status 0.
            var answer = Call("HelpDesk_ReassignSubmitRequest", new { TokenNo = Token, UserID = "2", ReqID = oldId.ToString(),
                Issues = "This is a payroll question", DepartmentID = "2", CategoryID = "4", SubCategoryID = "6" });
            Assert.Equal("Success", Msg(answer));
            Assert.Equal(4, Convert.ToInt32(Row(oldId)["EscalationStatus"]));
            var moved = Row("ParentReqID = @p", ("@p", oldId));
            var newId = moved["ReqID"];
            Assert.Equal(ticketNo, moved["TicketNo"]);
            Assert.Equal(3, Convert.ToInt32(moved["Escalation_UserId"]));
            Assert.Equal(0, Convert.ToInt32(moved["EscalationStatus"]));
            // The new handler gets the reassignment mail, and the old handler gets the status
            // mail.
            Assert.Equal(new[] { "Re-Assign Ticket -> meena.iyer@ess.example", "Ticket Status Reassigned - Mobile APP -> arjun.rao@ess.example" },
                MailsSince(mails, ticketNo));
            Assert.Contains("device-ravi: Ticket Reassign.", PushesSince(pushes));

            // The requester sees the ticket once, now under payroll; the new handler has it pending;
            // the old handler's list keeps the moved leg as Re_Assigned.
            Assert.Equal(JsonValueKind.Undefined, MyRow(oldId).ValueKind);
            Assert.Equal("Salary Slip", MyRow(newId).GetProperty("SubCategory").GetString());
            Assert.Equal("Pending", AdminRow("3", ticketNo, newId).GetProperty("Status").GetString());
            Assert.Equal("Re_Assigned", AdminRow("2", ticketNo, oldId).GetProperty("Status").GetString());
            var view = View(newId);
            Assert.True(view.GetProperty("IsReassignDetailsVisable").GetBoolean());
            Assert.Equal("Arjun Rao", view.GetProperty("ReAssignBy").GetString());
            Assert.Equal("This is a payroll question", view.GetProperty("ReAssignRemarks").GetString());
            // UID 3's admin category list now offers the category the ticket moved into.
            Assert.Contains(Call("HelpDesk_AdminCategoryList", new { TokenNo = Token, UserID = "3" }).GetProperty("HelpDeskCategoryList").EnumerateArray(),
                c => c.GetProperty("CategoryName").GetString() == "Payroll");

            // Reassigning to a subcategory with no handler at the plant is refused with the same
            // message that submission gives.
            Assert.Equal("Admin is not set for your location and department.", Msg(Call("HelpDesk_ReassignSubmitRequest",
                new { TokenNo = Token, UserID = "3", ReqID = newId.ToString(), Issues = "x", DepartmentID = "1", CategoryID = "3", SubCategoryID = "12" })));
        }

        [Fact]
        public void HelpDeskAdminsAreKnownAndEmptyIdsAreRefused()
        {
            // UIDs 1, 2 and 3 are help desk admins in the data, and the requester, UID 4, is not.
            bool IsAdmin(string user) => Call("HelpDesk_IsHelpDeskAdmin", new { TokenNo = Token, UserID = user }).GetProperty("Status").GetBoolean();
            Assert.True(IsAdmin("1"));
            Assert.True(IsAdmin("2"));
            Assert.True(IsAdmin("3"));
            Assert.False(IsAdmin("4"));
            Assert.Equal("Invalid Ticket No", Msg(Call("HelpDesk_IsHelpDeskAdmin", new { TokenNo = Token, UserID = "" })));
            Assert.Equal("Data Not Found", Msg(Call("HelpDesk_AdminCategoryList", new { TokenNo = Token, UserID = "4" })));

            // Each operation checks its required IDs first, with its own wording of the refusal.
            Assert.Equal("Invalid User ID", Msg(Act("HelpDesk_Solved", "1", "", "x")));
            Assert.Equal("Invalid Req. ID", Msg(Act("HelpDesk_Hold", "", "2", "x")));
            Assert.Equal("Invalid Req ID.", Msg(View("")));
            Assert.Equal("Invalid Request ID.", Msg(Answer("", "0", "x")));
            Assert.Equal("Invalid User ID.", Msg(Answer("1", "0", "x", user: "")));
            Assert.Equal("Please enter IsSatisfied", Msg(Answer("1", "", "x")));

            // The list needs a user and both dates; each missing field gets its own message.
            JsonElement List(string user, string from, string to) => Call("HelpDesk_AdminRequestList", new { TokenNo = Token, UserID = user,
                CategoryID = "%", SubCategoryID = "%", SubmittedByID = "%", FromDate = from, ToDate = to, TicketNo = "", StatusID = "" });
            Assert.Equal("Invalid User ID", Msg(List("", Today, Today)));
            Assert.Equal("Invalid from date", Msg(List("2", "", Today)));
            Assert.Equal("Invalid to date", Msg(List("2", Today, "")));
        }
    }
}
