/*
 * Exercises the short leave operations: the date and time lookups, submission, RM then HOD
 * approval, RM disapproval, cancellation by the requester, and the refusals of bad requests. Each
 * stateful test starts with Clean, which deletes every short leave of UID 4, and picks its date
 * through WindowDay, which asks database functions for a non-holiday working day or week-off day
 * in the window. Mail and push effects are measured as differences: the last mail ID or push count
 * is recorded before an action and compared after it, so older records do not matter. Request IDs
 * come from ShortLeave_Details via Submit, because the submit answer carries only the request
 * number.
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
    /// Short leave (SL_* operations). Ravi (UID 4, 09:00-18:00 shift, Sunday off) applies; Meena
    /// (UID 3) is his RM (Level1), Arjun (UID 2) his HOD (Level2). Request dates: 21 to 30 days
    /// ahead. Each test starts by removing Ravi's short leaves.
    /// </summary>
    public class ShortLeaveTests
    {
        /// <summary>
        /// UIDs are sent as strings; the direct SQL uses the number 4 for the requester.
        /// </summary>
        const string Ravi = "4", Meena = "3", Arjun = "2";

        [Fact]
        public void BasicDetailsAndTheDateAndTimeLookups()
        {
            var basic = Call("SL_GetBasicDetails", new { TokenNo = Token, UserID = Ravi });
            Assert.Equal("Meena Iyer", basic.GetProperty("RMName").GetString());
            Assert.True(basic.GetProperty("Status").GetBoolean());
            Assert.Equal("9000000004", basic.GetProperty("MobileNo").GetString());

            // A working day is needed, since a week off is refused by the date lookup.
            string day = WindowDay(weekOff: false);
            var onDate = Call("SL_GetDataOnDateChange", new { TokenNo = Token, UserID = Ravi, Date = day });
            Assert.True(onDate.GetProperty("Status").GetBoolean(), onDate.GetProperty("Message").GetString());
            // Shift times come back prefixed with the chosen date.
            Assert.Equal(day + " 09:00", onDate.GetProperty("ShiftFromTime").GetString());
            Assert.Equal(day + " 18:00", onDate.GetProperty("ShiftToTime").GetString());
            // "NA" is returned when there is no attendance for the day.
            Assert.Equal("NA", onDate.GetProperty("AttendanceFromTime").GetString());
            // The from-times start at shift start and end at 17:30, the last slot before the 18:00
            // shift end.
            var from = onDate.GetProperty("SLAttendanceTimeList").EnumerateArray().Select(e => e.GetProperty("ShiftFromTimeID").GetString()).ToList();
            Assert.Equal("09:00", from.First());
            Assert.Equal("17:30", from.Last());

            var onTime = Call("SL_GetDataOnShiftFromTimeChange_OnTime", new { TokenNo = Token, UserID = Ravi, FromDate = day, FromTime = "10:00" });
            Assert.True(onTime.GetProperty("Status").GetBoolean());
            // A 10:00 start gives a default end one hour later, with choices in half-hour steps up
            // to two hours.
            Assert.Equal("11:00", onTime.GetProperty("ToTime").GetString());
            Assert.Equal(new[] { "10:30", "11:00", "11:30", "12:00" },
                onTime.GetProperty("SLShiftTimeList").EnumerateArray().Select(e => e.GetProperty("ShifttoTime").GetString()));

            // From 17:00 the to-times stop at the 18:00 shift end.
            var toTimes = Call("SL_GetDataOnShiftFromTimeChange", new { TokenNo = Token, UserID = Ravi, FromTimeID = "17:00" });
            Assert.True(toTimes.GetProperty("Status").GetBoolean());
            Assert.Equal(new[] { "17:30", "18:00" },
                toTimes.GetProperty("SLAttendanceToTimeList").EnumerateArray().Select(e => e.GetProperty("ShiftToTimeID").GetString()));

            // A 19:00 start lies outside the shift, so no times are found.
            var outside = Call("SL_GetDataOnShiftFromTimeChange_OnTime", new { TokenNo = Token, UserID = Ravi, FromDate = day, FromTime = "19:00" });
            Assert.Equal("Data Not Found", outside.GetProperty("Message").GetString());
        }

        [Fact]
        public void SubmitThenRmAndHodApprovalMovesItToTheArchive()
        {
            Clean();
            string day = WindowDay(weekOff: false);
            long mails = LastMailId();
            // The push count is taken before submitting so that the increase can be checked.
            int rmPushes = PushCount("device-meena", "Ravi Kumar requested for short leave");

            var (reqNo, reqId) = Submit(day, "10:00", "11:00");
            // MailsSince gives (AlertType, recipient) pairs, so the alert type and recipient are
            // checked together.
            Assert.Contains(("Short Leave Submission Form User to RM - Mobile APP", "meena.iyer@ess.example"), MailsSince(mails));
            Assert.Equal(rmPushes + 1, PushCount("device-meena", "Ravi Kumar requested for short leave"));
            // The push is also recorded in MobApp_PushNotification for the RM (UserID 3) under
            // ModuleID 2.
            Assert.NotEmpty(Query("SELECT 1 FROM MobApp_PushNotification WHERE UserID = 3 AND ModuleID = 2 AND Message = 'Ravi Kumar requested for short leave'"));

            var mine = Row(List("SL_MyRequest", Ravi), reqNo);
            Assert.Equal("Pending", mine.GetProperty("RMStatus").GetString());
            // The list shows the period as "from - to".
            Assert.Equal("10:00 - 11:00", mine.GetProperty("Period").GetString());
            Assert.Equal(day, mine.GetProperty("LeaveDate").GetString());
            // Type Level1 marks the RM stage; the HOD does not see the request before the RM
            // approves it.
            Assert.Equal("Level1", Row(List("SL_PendingRequest", Meena), reqNo).GetProperty("Type").GetString());
            Assert.False(Has(List("SL_PendingRequest", Arjun), reqNo));
            // Viewing as Level1 shows the approve button to the RM.
            var view = Call("SL_ViewRequestDetails", new { TokenNo = Token, ReqID = reqId, Type = "Level1" });
            Assert.True(view.GetProperty("IsApprovalbuttonVisable").GetBoolean());
            Assert.Equal("E1001", view.GetProperty("EmpCode").GetString());

            // The mark is reset so that only the approval mails are counted.
            mails = LastMailId();
            int userPushes = PushCount("device-ravi", "Your short leave request approve.");
            Assert.Equal("Approved successfully.", Act("SL_ApproveRequest", reqId, Meena, "Level1", "ok").GetProperty("Message").GetString());
            var sent = MailsSince(mails);
            Assert.Contains(("Short Leave Approval Mail From RM To User - Mobile APP", "ravi.kumar@ess.example"), sent);
            Assert.Contains(("Short Leave Approval Mail From RM To HOD - Mobile APP", "arjun.rao@ess.example"), sent);
            Assert.Equal(userPushes + 1, PushCount("device-ravi", "Your short leave request approve."));
            // After RM approval the RM's archive shows it as pending with the HOD, and it is
            // pending for the HOD as Level2.
            Assert.Equal("Pending with HOD", Row(List("SL_ArchiveRequest", Meena), reqNo).GetProperty("RMStatus").GetString());
            Assert.Equal("Level2", Row(List("SL_PendingRequest", Arjun), reqNo).GetProperty("Type").GetString());

            mails = LastMailId();
            Act("SL_ApproveRequest", reqId, Arjun, "Level2", "fine");
            Assert.Contains(("Short Leave Approval Mail From HOD To User - Mobile APP", "ravi.kumar@ess.example"), MailsSince(mails));
            Assert.Equal("Approved", Row(List("SL_ArchiveRequest", Arjun), reqNo).GetProperty("RMStatus").GetString());
            Assert.False(Has(List("SL_PendingRequest", Arjun), reqNo));
            // Dictionary values are joined in the order of the selected columns.
            var db = Query("SELECT Approver1_Status, Approver2_Status, Approver1_By, Approver2_By FROM ShortLeave_Details WHERE ReqNo = @r", ("@r", reqNo)).Single();
            // Both approval statuses are 1, set by UID 3 and then UID 2.
            Assert.Equal("1,1,3,2", string.Join(",", db.Values));

            view = Call("SL_ViewRequestDetails", new { TokenNo = Token, ReqID = reqId, Type = "UserView" });
            // After both approvals the requester's view shows the HOD's remarks, and cancelling is
            // still offered.
            Assert.True(view.GetProperty("IsSecondApprovalDetailsVisable").GetBoolean());
            Assert.Equal("fine", view.GetProperty("Approver2_Remarks").GetString());
            Assert.True(view.GetProperty("IsCancelButtonVisable").GetBoolean());
        }

        [Fact]
        public void RmDisapprovalClosesTheRequest()
        {
            Clean();
            var (reqNo, reqId) = Submit(WindowDay(weekOff: false), "14:00", "15:00");
            long mails = LastMailId();
            int pushes = PushCount("device-ravi", "Your short leave request disapprove.");

            // RM disapproval ends the request: no HOD stage follows, so neither approver has it
            // pending.
            Assert.Equal("Disapproved successfully.", Act("SL_DisapproveRequest", reqId, Meena, "Level1", "busy day").GetProperty("Message").GetString());
            Assert.Contains(("Short Leave Disapproval Mail From RM To User - Mobile APP", "ravi.kumar@ess.example"), MailsSince(mails));
            Assert.Equal(pushes + 1, PushCount("device-ravi", "Your short leave request disapprove."));
            Assert.Equal("Disapproved", Row(List("SL_ArchiveRequest", Meena), reqNo).GetProperty("RMStatus").GetString());
            Assert.Equal("Disapproved", Row(List("SL_MyRequest", Ravi), reqNo).GetProperty("RMStatus").GetString());
            Assert.False(Has(List("SL_PendingRequest", Meena), reqNo));
            Assert.False(Has(List("SL_PendingRequest", Arjun), reqNo));
        }

        [Fact]
        public void RequesterCancelsOnceWithMailsAndPush()
        {
            Clean();
            var (reqNo, reqId) = Submit(WindowDay(weekOff: false), "09:00", "10:00");
            long mails = LastMailId();
            int pushes = PushCount("device-ravi", "Your short leave request cancelled.");

            // The requester cancels with type UserView; mails go to the requester and to the RM.
            Assert.Equal("Cancelled successfully.", Act("SL_CancelledRequest", reqId, Ravi, "UserView", "plans changed").GetProperty("Message").GetString());
            var sent = MailsSince(mails);
            Assert.Contains(("Short Leave Cancellation Mail From User To User - Mobile APP", "ravi.kumar@ess.example"), sent);
            Assert.Contains(("Short Leave Cancellation Mail From User To RM - Mobile APP", "meena.iyer@ess.example"), sent);
            Assert.Equal(pushes + 1, PushCount("device-ravi", "Your short leave request cancelled."));
            // The row is marked isCancel = 1 and keeps the cancellation remark.
            Assert.Equal("plans changed", Query("SELECT CancelRmrk FROM ShortLeave_Details WHERE isCancel = 1 AND ReqNo = @r", ("@r", reqNo)).Single()["CancelRmrk"]);
            Assert.False(Has(List("SL_PendingRequest", Meena), reqNo));
            var view = Call("SL_ViewRequestDetails", new { TokenNo = Token, ReqID = reqId, Type = "UserView" });
            Assert.Equal("Cancelled", view.GetProperty("CancelStatus").GetString());
            // Once cancelled, the view no longer offers cancelling.
            Assert.False(view.GetProperty("IsCancelButtonVisable").GetBoolean());

            // A second cancel is refused by the database and answered as a failure: no further cancellation mail or push.
            mails = LastMailId();
            var again = Act("SL_CancelledRequest", reqId, Ravi, "UserView", "again");
            Assert.Equal((false, "This short leave is already closed."), (again.GetProperty("Status").GetBoolean(), again.GetProperty("Message").GetString()));
            Assert.DoesNotContain(MailsSince(mails), m => m.Item1.StartsWith("Short Leave Cancellation"));
            Assert.Equal(pushes + 1, PushCount("device-ravi", "Your short leave request cancelled."));
        }

        [Fact]
        public void SubmitAndDateChecksRefuseBadRequests()
        {
            Clean();
            string day = WindowDay(weekOff: false), sunday = WindowDay(weekOff: true);

            // The empty-user message differs between submission and the date lookup.
            Assert.Equal("User Id is not valid", Call("SL_SubmitRequest", SubmitReq("", day, "10:00", "11:00")).GetProperty("Message").GetString());
            Assert.Equal("Invalid User Id", Call("SL_GetDataOnDateChange", new { TokenNo = Token, UserID = "", Date = day }).GetProperty("Message").GetString());

            // Policy: not on a week off, neither on date selection nor on submission.
            var onSunday = Call("SL_GetDataOnDateChange", new { TokenNo = Token, UserID = Ravi, Date = sunday });
            Assert.False(onSunday.GetProperty("Status").GetBoolean());
            Assert.Equal("Short leave cannot be applied on a week off.", onSunday.GetProperty("Message").GetString());
            // Submission repeats the week-off check, so it does not depend on the date lookup
            // having been called.
            Assert.Equal("Short leave cannot be applied on a week off.", Call("SL_SubmitRequest", SubmitReq(Ravi, sunday, "10:00", "11:00")).GetProperty("Message").GetString());

            // A repeated or overlapping from-time is refused, and taken slots leave the from-time list.
            Submit(day, "10:00", "11:00");
            // The same slot and a half-hour overlap (10:30 to 11:30) are both refused.
            Assert.Equal("Short leave is already applied for this date and time.", Call("SL_SubmitRequest", SubmitReq(Ravi, day, "10:00", "11:00")).GetProperty("Message").GetString());
            Assert.Equal("Short leave is already applied for this date and time.", Call("SL_SubmitRequest", SubmitReq(Ravi, day, "10:30", "11:30")).GetProperty("Message").GetString());
            var from = Call("SL_GetDataOnDateChange", new { TokenNo = Token, UserID = Ravi, Date = day })
                .GetProperty("SLAttendanceTimeList").EnumerateArray().Select(e => e.GetProperty("ShiftFromTimeID").GetString()).ToList();
            Assert.DoesNotContain("10:00", from);
            Assert.DoesNotContain("10:30", from);
            // Booked starts 10:00 and 10:30 leave the list, but 11:00 stays, because the booked
            // leave ends at 11:00.
            Assert.Contains("11:00", from);

            // Policy: at most 2 live short leaves a month.
            Submit(day, "14:00", "15:00");
            Assert.Equal("You have already applied 2 short leaves in this month (limit 2).", Call("SL_SubmitRequest", SubmitReq(Ravi, day, "16:00", "17:00")).GetProperty("Message").GetString());
            // Only the two accepted leaves exist; the refused ones wrote no rows.
            Assert.Equal(2, Query("SELECT SLeaveID FROM ShortLeave_Details WHERE UserID = 4").Count);
        }

        // ---- helpers ----

        static void Clean() => Execute("DELETE FROM ShortLeave_Details WHERE UserID = 4");

        /// <summary>The first day 21 to 30 days ahead that is (or is not) Ravi's week off, never a holiday, as dd/MM/yyyy.</summary>
        static string WindowDay(bool weekOff)
        {
            // Days 21 to 30 are tried in order, and the first match is returned.
            for (int i = 21; i <= 30; i++)
            {
                var d = DateTime.Today.AddDays(i);
                // The database's own week-off and holiday functions are asked for UID 4 on each
                // day.
                var r = Query("SELECT Attendance_IsWeekOff(4, @d) AS wo, Attendance_HolidayName(4, @d) AS h", ("@d", d)).Single();
                // A NULL holiday name means the day is not a holiday.
                if (Convert.ToInt32(r["wo"]) == (weekOff ? 1 : 0) && r["h"] is DBNull) return d.ToString("dd/MM/yyyy");
            }
            // Fails loudly if the window holds no suitable day.
            throw new Exception("no suitable day in the window");
        }

        static object SubmitReq(string user, string day, string from, string to) =>
            new { TokenNo = Token, UserID = user, LeaveDate = day, FromTime = from, ToTime = to, ContactNo = "9000000004", Purpose = "Bank visit" };

        static (string reqNo, string reqId) Submit(string day, string from, string to)
        {
            // Submit asserts success, so tests that expect refusals call SL_SubmitRequest
            // directly.
            var answer = Call("SL_SubmitRequest", SubmitReq(Ravi, day, from, to));
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.GetProperty("Message").GetString());
            string reqNo = answer.GetProperty("RequestNo").GetString();
            // Single also fails if the number is duplicated for the user; SLeaveID is the ID that
            // the approval and view operations take.
            var row = Query("SELECT SLeaveID FROM ShortLeave_Details WHERE ReqNo = @r AND UserID = 4", ("@r", reqNo)).Single();
            return (reqNo, row["SLeaveID"].ToString());
        }

        /// <summary>
        /// Type selects the stage (Level1, Level2 or UserView); ReqNo is left empty because ReqID
        /// identifies the request.
        /// </summary>
        static JsonElement Act(string op, string reqId, string user, string type, string remarks) =>
            Call(op, new { TokenNo = Token, ReqID = reqId, UserID = user, Remarks = remarks, Type = type, ReqNo = "" });

        /// <summary>
        /// Empty filters ask for the unfiltered list.
        /// </summary>
        static JsonElement List(string op, string user) =>
            Call(op, new { TokenNo = Token, UserID = user, DateType = "", FromDate = "", ToDate = "", ReqNo = "" });

        /// <summary>
        /// When the list field is not an array, as when nothing is found, an empty sequence is
        /// returned so that Has gives false instead of throwing.
        /// </summary>
        static IEnumerable<JsonElement> Rows(JsonElement list) =>
            list.GetProperty("objSLGetDataRes").ValueKind == JsonValueKind.Array ? list.GetProperty("objSLGetDataRes").EnumerateArray() : Enumerable.Empty<JsonElement>();

        static bool Has(JsonElement list, string reqNo) => Rows(list).Any(e => e.GetProperty("ReqNo").GetString() == reqNo);

        /// <summary>The list row of a request number.</summary>
        static JsonElement Row(JsonElement list, string reqNo) => Rows(list).Single(e => e.GetProperty("ReqNo").GetString() == reqNo);

        /// <summary>
        /// Same high-water mark as in the requisition tests: 0 on an empty table.
        /// </summary>
        static long LastMailId() => Convert.ToInt64(Query("SELECT IFNULL(MAX(ID), 0) AS m FROM Mails_Details").Single()["m"]);

        static List<(string, string)> MailsSince(long id) =>
            Query("SELECT AlertType, Mail_to FROM Mails_Details WHERE ID > @id", ("@id", id))
                .Select(r => (r["AlertType"].ToString(), r["Mail_to"].ToString())).ToList();

        /// <summary>
        /// A push counts only when both the target device and the notification body match exactly.
        /// </summary>
        static int PushCount(string device, string body) =>
            Pushes().Count(p => p.GetProperty("to").GetString() == device
                             && p.GetProperty("notification").GetProperty("body").GetString() == body);
    }
}
