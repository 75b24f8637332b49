/*
 * Exercises the comp-off workflow for the employee with UID 4. The employee claims a worked Sunday
 * between 30 and 70 days ago, the RM (UID 3) acts at Level1 and the HOD (UID 2) at Level2. Each
 * test picks its own Sunday through Sunday(n), so tests do not collide on a date. Worked writes
 * that day's register punches and clears earlier claims, and Submit creates the request and
 * returns its number and id. The tests then check list membership, view flags, table columns,
 * queued mails and counted pushes. Mail and push checks record a baseline before the action and
 * then look only at what was added after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;
using static AppServices.Tests.Service;

namespace AppServices.Tests
{
    /// <summary>
    /// Comp-off (CompOff_* operations). Ravi (UID 4, Sunday off) claims a Sunday he worked, 30 to 70
    /// days back; the test writes that day's punches into the attendance register (TBLTIMEREGISTER)
    /// and removes his earlier claim for the date first. Meena (UID 3) is his RM (Level1), Arjun
    /// (UID 2) his HOD (Level2). Policy (db/960_compoff_seed.sql): 8 hours a full day, 4 a half.
    /// </summary>
    public class CompOffTests
    {
        /// <summary>
        /// User ids are passed to the service as strings.
        /// </summary>
        const string Ravi = "4", Meena = "3", Arjun = "2";

        [Fact]
        public void ValidationThenSubmitQueuesMailsAndPushesTheRm()
        {
            // 09:05 to 17:40 is 8 h 35 min, which reaches the 8-hour policy for a full day.
            DateTime day = Sunday(0);
            Worked(day, "09:05", "17:40");
            var check = Call("CompOff_CheckValidation", new { TokenNo = Token, UserID = Ravi, Date = Text(day) });
            Assert.True(check.GetProperty("Status").GetBoolean(), check.GetProperty("Message").GetString());
            Assert.Equal("Full Day", check.GetProperty("DayStatus").GetString());
            Assert.Equal(Text(day) + " 09:05", check.GetProperty("InTime").GetString());
            Assert.Equal(Text(day) + " 17:40", check.GetProperty("OutTime").GetString());

            // The baselines are taken before the submit, so the later checks count only mails and
            // pushes that this request produced.
            long mails = LastMailId();
            int pushes = PushCount("device-meena", "Ravi Kumar requested for comp-off.");
            var (reqNo, reqId) = Submit(day, "Full Day");

            var row = Query("SELECT NoOfDays, DayType, Approver1_ID, Approver2_ID, Approver1_Status, IsApproved FROM LEAVE_COMPOFF_DATA WHERE CompOffID = @id", ("@id", reqId)).Single();
            Assert.Equal(1.0m, Convert.ToDecimal(row["NoOfDays"]));
            // A Sunday may also be a plant holiday, so either day type is accepted.
            Assert.Contains((string)row["DayType"], new[] { "Week Off", "Holiday" });
            // The RM and HOD are recorded as approvers 3 and 2. The first approval status is 0 and
            // the request is not approved.
            Assert.Equal((3, 2, 0, 0), (Convert.ToInt32(row["Approver1_ID"]), Convert.ToInt32(row["Approver2_ID"]),
                Convert.ToInt32(row["Approver1_Status"]), Convert.ToInt32(row["IsApproved"])));
            var sent = MailsSince(mails, reqNo);
            Assert.Contains(("Comp Off Requisition Submission Form Admin Portal to User - Mobile APP", "ravi.kumar@ess.example"), sent);
            Assert.Contains(("Comp Off Requisition Submission Form User to RM - Mobile APP", "meena.iyer@ess.example"), sent);
            Assert.True(PushCount("device-meena", "Ravi Kumar requested for comp-off.") > pushes);
            // The push is also stored as a row for the RM. The five-minute window keeps rows from
            // older runs from satisfying the check.
            Assert.NotEmpty(Query("SELECT 1 FROM MobApp_PushNotification WHERE UserID = 3 AND ModuleID = 4 AND Message = 'Ravi Kumar requested for comp-off.' AND CreateDate >= NOW() - INTERVAL 5 MINUTE"));
        }

        [Fact]
        public void ListsAndViewShowTheRequestToRequesterAndRm()
        {
            DateTime day = Sunday(1);
            // 10:00 to 15:00 is 5 hours: at least the 4-hour half-day minimum but below 8, so the
            // test submits a half day and expects 0.5 days.
            Worked(day, "10:00", "15:00");
            var (reqNo, reqId) = Submit(day, "Half Day");

            var mine = ListRow("CompOff_MyRequest", Ravi, reqNo);
            Assert.Equal((Text(day), "0.5", "Pending", "Pending"), (mine.GetProperty("CompOffDate").GetString(),
                mine.GetProperty("NoOfDays").GetString(), mine.GetProperty("RMStatus").GetString(), mine.GetProperty("HODStatus").GetString()));
            var pending = ListRow("CompOff_PendingRequest", Meena, reqNo);
            Assert.Equal(("Level1", "Pending with RM", "Ravi Kumar"), (pending.GetProperty("Type").GetString(),
                pending.GetProperty("CommonStatus").GetString(), pending.GetProperty("EmpName").GetString()));
            // The HOD does not see the request as pending until the RM has approved it.
            Assert.False(Listed("CompOff_PendingRequest", Arjun, reqNo));
            // Filtering the requester's list by another employee code finds nothing, so Status is
            // false.
            var otherCode = Call("CompOff_MyRequest", new { TokenNo = Token, UserID = Ravi, DateType = "", FromDate = "", ToDate = "", ReqNo = reqNo, EmpCode = "E1002" });
            Assert.False(otherCode.GetProperty("Status").GetBoolean());

            // The Type argument selects the viewer's role. As the requester, the Cancel button is
            // shown and the first-approval details are hidden; as Level1, the approval button is
            // shown.
            var view = Call("CompOff_ViewRequest", new { TokenNo = Token, ReqID = reqId.ToString(), Type = "UserView" });
            Assert.True(view.GetProperty("Status").GetBoolean(), view.GetProperty("Message").GetString());
            Assert.Equal(("E1001", "Meena Iyer", "Arjun Rao", "Night audit support", "Not Apply"), (view.GetProperty("EmpCode").GetString(),
                view.GetProperty("RMName").GetString(), view.GetProperty("HODName").GetString(),
                view.GetProperty("Purpose").GetString(), view.GetProperty("LeaveApplyDate").GetString()));
            Assert.True(view.GetProperty("IsCancelButtonVisable").GetBoolean());
            Assert.False(view.GetProperty("IsFirstApprovalDetailsVisable").GetBoolean());
            var asRm = Call("CompOff_ViewRequest", new { TokenNo = Token, ReqID = reqId.ToString(), Type = "Level1" });
            Assert.True(asRm.GetProperty("IsApprovalButtonVisable").GetBoolean());
        }

        [Fact]
        public void RmThenHodApprovalCreditsTheCompOffAndArchivesIt()
        {
            DateTime day = Sunday(2);
            Worked(day, "08:55", "18:05");
            var (reqNo, reqId) = Submit(day, "Full Day");

            long mails = LastMailId();
            int pushes = PushCount("device-ravi", "Your comp-off request approve.");
            var rm = Act("CompOff_Approve", Meena, reqId, reqNo, "Level1", "Verified with shift register");
            Assert.Equal("Approved successfully.", rm.GetProperty("Message").GetString());
            var sent = MailsSince(mails, reqNo);
            Assert.Contains(("Comp Off Approval Mail From RM To User - Mobile APP", "ravi.kumar@ess.example"), sent);
            Assert.Contains(("Comp Off Approval Mail From RM To HOD - Mobile APP", "arjun.rao@ess.example"), sent);
            Assert.True(PushCount("device-ravi", "Your comp-off request approve.") > pushes);
            // After the RM approves, the request moves to the HOD's pending list as Level2 and to
            // the RM's archive as "Pending with HOD".
            Assert.Equal("Level2", ListRow("CompOff_PendingRequest", Arjun, reqNo).GetProperty("Type").GetString());
            Assert.Equal("Pending with HOD", ListRow("CompOff_ArchiveRequest", Meena, reqNo).GetProperty("CommonStatus").GetString());

            mails = LastMailId();
            var hod = Act("CompOff_Approve", Arjun, reqId, reqNo, "Level2", "");
            Assert.True(hod.GetProperty("Status").GetBoolean());
            Assert.Contains(("Comp Off Approval Mail From HOD To User - Mobile APP", "ravi.kumar@ess.example"), MailsSince(mails, reqNo));

            var row = Query("SELECT Approver1_Status, Approver2_Status, IsApproved, NoOfDays - AvailedDays AS Balance, DATEDIFF(ExpiryDate, CompOffDate) AS Days FROM LEAVE_COMPOFF_DATA WHERE CompOffID = @id", ("@id", reqId)).Single();
            // After both approvals, both statuses and IsApproved are 1. None of the credited day
            // is availed yet, so the balance is 1.0, and the expiry falls 120 days after the
            // comp-off date.
            Assert.Equal((1, 1, 1, 1.0m, 120), (Convert.ToInt32(row["Approver1_Status"]), Convert.ToInt32(row["Approver2_Status"]),
                Convert.ToInt32(row["IsApproved"]), Convert.ToDecimal(row["Balance"]), Convert.ToInt32(row["Days"])));
            // A fully approved request leaves the requester's open list and the HOD's pending list
            // and appears only in the archive.
            Assert.False(Listed("CompOff_MyRequest", Ravi, reqNo));
            Assert.False(Listed("CompOff_PendingRequest", Arjun, reqNo));
            Assert.Equal("Approved", ListRow("CompOff_ArchiveRequest", Ravi, reqNo).GetProperty("CommonStatus").GetString());
            var view = Call("CompOff_ViewRequest", new { TokenNo = Token, ReqID = reqId.ToString(), Type = "Archived" });
            Assert.Equal(("Approved", "Verified with shift register", "Approved"), (view.GetProperty("RMStatus").GetString(),
                view.GetProperty("RMRemarks").GetString(), view.GetProperty("HODStatus").GetString()));
            // the credit would show in the leave module's comp-off balance of Ravi: take it away again
            Execute("DELETE FROM LEAVE_COMPOFF_DATA WHERE CompOffID = @id", ("@id", reqId));
        }

        [Fact]
        public void RmDisapprovalNeedsRemarksAndClosesTheRequest()
        {
            DateTime day = Sunday(3);
            Worked(day, "09:00", "18:00");
            var (reqNo, reqId) = Submit(day, "Full Day");

            // A disapproval without remarks is refused. The next call, with remarks, goes through.
            var noRemarks = Act("CompOff_Disapprove", Meena, reqId, reqNo, "Level1", "");
            Assert.Equal("Enter Remarks", noRemarks.GetProperty("Message").GetString());

            long mails = LastMailId();
            int pushes = PushCount("device-ravi", "Your comp-off request disapprove.");
            var done = Act("CompOff_Disapprove", Meena, reqId, reqNo, "Level1", "Not on the Sunday roster");
            Assert.Equal("Disapproved Successfully.", done.GetProperty("Message").GetString());
            Assert.Contains(("Comp Off Disapproval Mail From RM To User - Mobile APP", "ravi.kumar@ess.example"), MailsSince(mails, reqNo));
            Assert.True(PushCount("device-ravi", "Your comp-off request disapprove.") > pushes);
            var row = Query("SELECT Approver1_Status, IsApproved, Approver1_Remarks FROM LEAVE_COMPOFF_DATA WHERE CompOffID = @id", ("@id", reqId)).Single();
            // Disapproval by the RM stores status 2 and the remarks, and leaves IsApproved at 0.
            Assert.Equal((2, 0, "Not on the Sunday roster"), (Convert.ToInt32(row["Approver1_Status"]), Convert.ToInt32(row["IsApproved"]), row["Approver1_Remarks"]));
            Assert.Equal("Disapproved by RM", ListRow("CompOff_ArchiveRequest", Ravi, reqNo).GetProperty("CommonStatus").GetString());
            Assert.False(Listed("CompOff_PendingRequest", Meena, reqNo));
        }

        [Fact]
        public void RequesterCancelsBeforeAnyDecision()
        {
            DateTime day = Sunday(4);
            Worked(day, "09:00", "18:00");
            var (reqNo, reqId) = Submit(day, "Full Day");

            long mails = LastMailId();
            int pushes = PushCount("device-ravi", "Your comp-off request cancelled.");
            var cancel = Act("CompOff_Cancel", Ravi, reqId, reqNo, "UserView", "Plans changed");
            Assert.Equal("Cancelled successfully.", cancel.GetProperty("Message").GetString());
            var sent = MailsSince(mails, reqNo);
            Assert.Contains(("Comp Off Cancellation Mail Form Admin Portal to To User - Mobile APP", "ravi.kumar@ess.example"), sent);
            Assert.Contains(("Comp Off Cancellation Mail From User To RM - Mobile APP", "meena.iyer@ess.example"), sent);
            Assert.True(PushCount("device-ravi", "Your comp-off request cancelled.") > pushes);
            Assert.Equal(1, Convert.ToInt32(Query("SELECT isCancel FROM LEAVE_COMPOFF_DATA WHERE CompOffID = @id", ("@id", reqId)).Single()["isCancel"]));
            // Once cancelled, the request refuses any further cancel. StartsWith lets the message
            // carry more text after the fixed sentence.
            var again = Act("CompOff_Cancel", Ravi, reqId, reqNo, "UserView", "Again");
            Assert.False(again.GetProperty("Status").GetBoolean());
            Assert.StartsWith("The comp off request is not open for this action.", again.GetProperty("Message").GetString());
            Assert.Equal("Cancelled", ListRow("CompOff_ArchiveRequest", Ravi, reqNo).GetProperty("CommonStatus").GetString());
            Assert.False(Listed("CompOff_PendingRequest", Meena, reqNo));
            var view = Call("CompOff_ViewRequest", new { TokenNo = Token, ReqID = reqId.ToString(), Type = "UserView" });
            // The cancelled request's view reports "Cancelled" and hides the Cancel button.
            Assert.Equal(("Cancelled", false), (view.GetProperty("CancelStatus").GetString(), view.GetProperty("IsCancelButtonVisable").GetBoolean()));
        }

        [Fact]
        public void RefusesEmptyUserARepeatedDateAndDaysThePolicyDoesNotAllow()
        {
            // The empty-user message differs between operations in letter case and final dot, so
            // each is matched exactly.
            Assert.Equal("Invalid User ID.", Call("CompOff_CheckValidation", new { TokenNo = Token, UserID = "", Date = Text(Sunday(0)) }).GetProperty("Message").GetString());
            Assert.Equal("Invalid User ID.", Call("CompOff_SubmitRequest", new { TokenNo = Token, UserID = "", Date = Text(Sunday(0)), Purpose = "x", DayStatus = "Full Day" }).GetProperty("Message").GetString());
            Assert.Equal("Invalid User Id", Call("CompOff_MyRequest", new { TokenNo = Token, UserID = "", DateType = "", FromDate = "", ToDate = "", ReqNo = "" }).GetProperty("Message").GetString());

            DateTime day = Sunday(0);
            Worked(day, "09:00", "18:00");
            // The first claim for the date must succeed; the second claim for the same date is
            // refused with Status false.
            Submit(day, "Full Day");
            var again = Call("CompOff_SubmitRequest", new { TokenNo = Token, UserID = Ravi, Date = Text(day), Purpose = "Again", DayStatus = "Full Day" });
            Assert.Equal(("You have already applied Comp off for this date.", false), (again.GetProperty("Message").GetString(), again.GetProperty("Status").GetBoolean()));

            // Takes the first Monday-to-Friday date, 30 to 70 days back, that is not a plant-1
            // holiday. Punches on that day are refused because it is neither a holiday nor a week
            // off.
            DateTime weekday = Enumerable.Range(30, 41).Select(k => DateTime.Today.AddDays(-k))
                .First(d => d.DayOfWeek >= DayOfWeek.Monday && d.DayOfWeek <= DayOfWeek.Friday && !Query("SELECT 1 FROM Holiday_Plant_Wise WHERE Plant_id = 1 AND Holiday_Date = @d", ("@d", d)).Any());
            Worked(weekday, "09:00", "18:00");
            Assert.Equal("Comp off can be applied only for a holiday or week off worked.", Validate(weekday));

            DateTime shortDay = Sunday(1);
            // 09:00 to 11:30 is 2.5 hours, below the 4-hour minimum.
            Worked(shortDay, "09:00", "11:30");
            Assert.Equal("Hours worked are less than the comp off minimum of 4 hours.", Validate(shortDay));
            // Today is refused as not being a past date, even without any punches written for it.
            Assert.Equal("Comp off can be applied only for a past date.", Validate(DateTime.Today));
        }

        // The n-th Sunday (0 = the latest) 30 to 70 days back.
        static DateTime Sunday(int n) =>
            Enumerable.Range(30, 41).Select(k => DateTime.Today.AddDays(-k)).Where(d => d.DayOfWeek == DayOfWeek.Sunday).ElementAt(n);

        static string Text(DateTime d) => d.ToString("dd/MM/yyyy");

        // Ravi's punches for the day in the attendance register; his earlier claims for it removed.
        static void Worked(DateTime day, string inTime, string outTime)
        {
            // Earlier claims for the date are removed first. Otherwise, a rerun would hit "already
            // applied" before the step under test.
            Execute("DELETE FROM LEAVE_COMPOFF_DATA WHERE UserID = 4 AND CompOffDate = @d", ("@d", day.Date));
            // TIMESTAMP joins the date with each time of day. If a register row already conflicts
            // on a unique key, the upsert only rewrites the punches and the 'WOP' status, so
            // reruns keep one row per day.
            Execute("INSERT INTO TBLTIMEREGISTER (PAYCODE, UserID, DATEOFFICE, ShiftID, IN1, OUT2, STATUS, Source) " +
                    "VALUES ('E1001', 4, @d, 1, TIMESTAMP(@d, @i), TIMESTAMP(@d, @o), 'WOP', 'DEVICE') " +
                    "ON DUPLICATE KEY UPDATE IN1 = VALUES(IN1), OUT2 = VALUES(OUT2), STATUS = 'WOP'",
                    ("@d", day.Date), ("@i", inTime), ("@o", outTime));
        }

        static string Validate(DateTime day) =>
            Call("CompOff_CheckValidation", new { TokenNo = Token, UserID = Ravi, Date = Text(day) }).GetProperty("Message").GetString();

        /// <summary>
        /// Asserts the submit succeeded, then looks up the numeric CompOffID by the returned ReqNo.
        /// Single requires exactly one table row with that number.
        /// </summary>
        static (string ReqNo, int ReqId) Submit(DateTime day, string dayStatus)
        {
            var answer = Call("CompOff_SubmitRequest", new { TokenNo = Token, UserID = Ravi, Date = Text(day), Purpose = "Night audit support", DayStatus = dayStatus });
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.GetProperty("Message").GetString());
            string reqNo = answer.GetProperty("ReqNo").GetString();
            int id = Convert.ToInt32(Query("SELECT CompOffID FROM LEAVE_COMPOFF_DATA WHERE ReqNo = @r", ("@r", reqNo)).Single()["CompOffID"]);
            return (reqNo, id);
        }

        /// <summary>
        /// Approve, disapprove and cancel share one request shape. Type names the acting role:
        /// "Level1", "Level2" or "UserView".
        /// </summary>
        static JsonElement Act(string operation, string user, int reqId, string reqNo, string type, string remarks) =>
            Call(operation, new { TokenNo = Token, ReqID = reqId.ToString(), UserID = user, Remarks = remarks, Type = type, ReqNo = reqNo });

        /// <summary>
        /// A default JsonElement has ValueKind Undefined, which is how ListRow signals that the
        /// request is absent.
        /// </summary>
        static bool Listed(string operation, string user, string reqNo) => ListRow(operation, user, reqNo).ValueKind != JsonValueKind.Undefined;

        // The row of request reqNo in a list of the user (Undefined when absent).
        static JsonElement ListRow(string operation, string user, string reqNo)
        {
            // The answer counts as absent both when the list call returns Status false and when no
            // row carries this ReqNo.
            var answer = Call(operation, new { TokenNo = Token, UserID = user, DateType = "", FromDate = "", ToDate = "", ReqNo = reqNo, EmpCode = "" });
            if (!answer.GetProperty("Status").GetBoolean()) return default;
            foreach (var r in answer.GetProperty("objGPGetDataRes").EnumerateArray())
                if (r.GetProperty("ReqNo").GetString() == reqNo) return r;
            return default;
        }

        /// <summary>
        /// IFNULL yields 0 on an empty mail table, so every mail counts as new.
        /// </summary>
        static long LastMailId() => Convert.ToInt64(Query("SELECT IFNULL(MAX(ID), 0) AS Id FROM Mails_Details").Single()["Id"]);

        /// <summary>
        /// The pattern requires the request number to sit directly between '&gt;' and '&lt;' in the
        /// HTML body. For example, for R1, the pattern "%&gt;R1&lt;%" does not match a body holding
        /// "&gt;R10&lt;".
        /// </summary>
        static List<(string, string)> MailsSince(long id, string reqNo) =>
            Query("SELECT AlertType, Mail_to FROM Mails_Details WHERE ID > @id AND Mail_body LIKE @r", ("@id", id), ("@r", "%>" + reqNo + "<%"))
                .Select(r => ((string)r["AlertType"], (string)r["Mail_to"])).ToList();

        /// <summary>
        /// Counts the captured pushes whose "to" equals the device token and whose notification
        /// body equals the message exactly. Callers compare the count before and after an action.
        /// </summary>
        static int PushCount(string device, string message) =>
            Pushes().Count(p => p.GetProperty("to").GetString() == device && p.GetProperty("notification").GetProperty("body").GetString() == message);
    }
}
