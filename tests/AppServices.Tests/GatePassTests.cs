/*
 * Exercises the gate pass operations end to end for requester UID 4, whose level 1 approver is UID
 * 3 and level 2 approver is UID 1. The static helpers build each request, call the named GP_*
 * operation through the shared Service helpers, and read GatePass_Details directly to check stored
 * statuses. Submit yields a ReqNo, and IdOf maps it to the GatePassID that the approve,
 * disapprove, cancel, view and return-time operations take. Each test owns a distinct future day
 * and clears it first, so tests do not collide in the time-overlap check and can be rerun.
 */
using System;
using System.Linq;
using System.Text.Json;
using Xunit;
using static AppServices.Tests.Service;

namespace AppServices.Tests
{
    /// <summary>
    /// Gate pass (GP_*): Ravi (UID 4) asks, Meena (3, his RM) decides level 1, ADMIN (1, HR in the
    /// seeded policy) level 2 and records the return time. Each test uses its own day 31-40 days
    /// ahead and clears Ravi's gate passes of that day first. The module sends no mail or push.
    /// </summary>
    public class GatePassTests
    {
        /// <summary>
        /// Formats the date that lies ahead days after today, in the day/month/year order the GP_*
        /// operations exchange; for example, ahead = 31 gives the date 31 days from today.
        /// </summary>
        static string Day(int ahead) => DateTime.Today.AddDays(ahead).ToString("dd/MM/yyyy");

        /// <summary>
        /// Removes UID 4's passes on the same day that Day(ahead) names, using the database's
        /// CURDATE(). A rerun would otherwise be refused as overlapping its own earlier pass.
        /// </summary>
        static void Clear(int ahead) =>
            Execute("DELETE FROM GatePass_Details WHERE UserID = 4 AND GatePassDate = CURDATE() + INTERVAL @d DAY", ("@d", ahead));

        /// <summary>
        /// Splits "HH:mm" strings into separate hour and minute fields; "10:00" becomes "10" and
        /// "00". A time without a colon makes the [1] index throw.
        /// </summary>
        static JsonElement SubmitAnswer(int ahead, string from, string to, string user = "4") =>
            Call("GP_SubmitRequest", new
            {
                TokenNo = Token, UserID = user, GatePassDate = Day(ahead), DesignationText = "Engineer", Reason = "Bank visit",
                FromTimeHour = from.Split(':')[0], FromTimeMin = from.Split(':')[1],
                ToTimeHour = to.Split(':')[0], ToTimeMin = to.Split(':')[1]
            });

        /// <summary>
        /// Asserts acceptance before returning the RequestNo. Refusal cases must call SubmitAnswer
        /// instead, or this assertion fails first.
        /// </summary>
        static string Submit(int ahead, string from, string to, string user = "4")
        {
            var answer = SubmitAnswer(ahead, from, to, user);
            Assert.True(answer.GetProperty("Status").GetBoolean());
            return answer.GetProperty("RequestNo").GetString();
        }

        /// <summary>
        /// Packs Status and Message into one tuple so a refused call can be checked with a single
        /// Assert.Equal.
        /// </summary>
        static (bool, string) Pair(JsonElement e) => (e.GetProperty("Status").GetBoolean(), e.GetProperty("Message").GetString());

        /// <summary>
        /// Leaves the date filters empty and narrows the list by ReqNo. GP_MyRequest takes no list
        /// type, so type is passed as null.
        /// </summary>
        static JsonElement List(string operation, string user, string type, string reqNo) =>
            Call(operation, new { TokenNo = Token, UserId = user, DateType = "", FromDate = "", ToDate = "", ReqNo = reqNo, Type = type });

        // The row of request reqNo in a list, or null when the list does not hold it.
        static JsonElement? Row(JsonElement list, string reqNo) =>
            list.GetProperty("Status").GetBoolean()
                ? list.GetProperty("objGPGetDataRes").EnumerateArray().Where(r => r.GetProperty("ReqNo").GetString() == reqNo)
                      .Select(r => (JsonElement?)r).FirstOrDefault()
                : null;

        /// <summary>
        /// Single throws unless exactly one row carries reqNo, so a duplicate or missing request
        /// fails the test here.
        /// </summary>
        static string IdOf(string reqNo) => Query("SELECT GatePassID FROM GatePass_Details WHERE ReqNo = @r", ("@r", reqNo)).Single()["GatePassID"].ToString();

        /// <summary>
        /// The default inTime ":" splits into two empty strings, so approve, disapprove and cancel
        /// calls send empty return-time fields.
        /// </summary>
        static JsonElement Act(string operation, string id, string user, string type, string remarks = "", string inTime = ":") =>
            Call(operation, new { TokenNo = Token, ReqId = id, UserID = user, Remarks = remarks, Type = type,
                                  InTimeHour = inTime.Split(':')[0], InTimeMIn = inTime.Split(':')[1] });

        static JsonElement View(string id, string type) => Call("GP_ViewRequestDetails", new { TokenNo = Token, ReqId = id, Type = type });

        /// <summary>
        /// The lookup date must equal today's date, and an unknown UID answers "Data Not Found".
        /// </summary>
        [Fact]
        public void BasicDetailsGiveTheRequestersNameAndDesignation()
        {
            var answer = Call("GP_GetBasicDetails", new { TokenNo = Token, UserID = "4" });
            Assert.True(answer.GetProperty("Status").GetBoolean());
            Assert.Equal("Ravi Kumar", answer.GetProperty("Name").GetString());
            Assert.Equal("Engineer", answer.GetProperty("Designation").GetString());
            Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), answer.GetProperty("Date").GetString());

            Assert.Equal("Data Not Found", Call("GP_GetBasicDetails", new { TokenNo = Token, UserID = "999" }).GetProperty("Message").GetString());
        }

        [Fact]
        public void SubmittedPassShowsInMyListAndWithTheRm()
        {
            // Submission should copy the approvers into the row: the RM as Approver1, UID 1 as
            // Approver2, and a level 1 status of 0 for undecided.
            Clear(31);
            var reqNo = Submit(31, "10:00", "12:30");
            Assert.StartsWith("GP/", reqNo);
            var row = Query("SELECT * FROM GatePass_Details WHERE ReqNo = @r", ("@r", reqNo)).Single();
            Assert.Equal(3, Convert.ToInt32(row["Approver1_ID"]));
            Assert.Equal(1, Convert.ToInt32(row["Approver2_ID"]));
            Assert.Equal(0, Convert.ToInt32(row["Approver1_Status"]));

            var mine = Row(List("GP_MyRequest", "4", null, reqNo), reqNo).Value;
            Assert.Equal(Day(31), mine.GetProperty("GatePassDate").GetString());
            Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), mine.GetProperty("RequestDate").GetString());
            // The period joins the from-time and to-time with " - ", so 10:00 and 12:30 show as
            // "10:00 - 12:30".
            Assert.Equal("10:00 - 12:30", mine.GetProperty("Period").GetString());
            Assert.Equal("Pending", mine.GetProperty("RMStatus").GetString());
            Assert.Equal("Pending", mine.GetProperty("HRStatus").GetString());

            // In the RM's pending list the row is typed Level1, which tells the approver which
            // level it acts on.
            var pending = Row(List("GP_PendingArchiveRequest", "3", "Pending", reqNo), reqNo).Value;
            Assert.Equal("Level1", pending.GetProperty("Type").GetString());
            Assert.Equal("Ravi Kumar", pending.GetProperty("EmpName").GetString());
            Assert.Null(Row(List("GP_PendingArchiveRequest", "1", "Pending", reqNo), reqNo)); // HR waits for the RM
        }

        [Fact]
        public void ApprovalByRmThenHrMovesThePassToTheArchives()
        {
            // After the RM approves, the pass leaves the RM's pending list and appears in the
            // archive as "Pending with HR". It then reaches UID 1's pending list as Level2.
            Clear(32);
            var reqNo = Submit(32, "09:00", "11:00");
            var id = IdOf(reqNo);
            Assert.Equal("Approved successfully.", Act("GP_ApproveRequest", id, "3", "Level1", "ok").GetProperty("Message").GetString());
            Assert.Null(Row(List("GP_PendingArchiveRequest", "3", "Pending", reqNo), reqNo));
            Assert.Equal("Pending with HR", Row(List("GP_PendingArchiveRequest", "3", "Archived", reqNo), reqNo).Value.GetProperty("RMStatus").GetString());
            Assert.Equal("Level2", Row(List("GP_PendingArchiveRequest", "1", "Pending", reqNo), reqNo).Value.GetProperty("Type").GetString());

            // At level 2 the view shows the approval section with the first decision filled in.
            // The second decision is not shown yet.
            var view = View(id, "Level2");
            Assert.True(view.GetProperty("IsApprovalSectionVisable").GetBoolean());
            Assert.True(view.GetProperty("IsFirstApprovalVisable").GetBoolean());
            Assert.False(view.GetProperty("IsSecondApprovalVisable").GetBoolean());

            Act("GP_ApproveRequest", id, "1", "Level2", "fine");
            Assert.Equal("Approved", Row(List("GP_PendingArchiveRequest", "1", "Archived", reqNo), reqNo).Value.GetProperty("RMStatus").GetString());
            view = View(id, "UserView");
            Assert.Equal("Ravi Kumar", view.GetProperty("UserName").GetString());
            Assert.Equal("Approved", view.GetProperty("Approver1_Status").GetString());
            Assert.Equal("ok", view.GetProperty("Approver1_Remarks").GetString());
            Assert.Equal("Approved", view.GetProperty("Approver2_Status").GetString());
            Assert.Equal("fine", view.GetProperty("Approver2_Remarks").GetString());
            // Once both levels have decided, the requester can no longer cancel.
            Assert.False(view.GetProperty("IsCancelButtonVisable").GetBoolean());
            var row = Query("SELECT Approver1_Status, Approver2_Status FROM GatePass_Details WHERE ReqNo = @r", ("@r", reqNo)).Single();
            // A stored status of 1 means approved at that level.
            Assert.Equal(1, Convert.ToInt32(row["Approver1_Status"]));
            Assert.Equal(1, Convert.ToInt32(row["Approver2_Status"]));
        }

        [Fact]
        public void DisapprovalByTheRmEndsThePass()
        {
            // A level 1 disapproval closes the pass: HR never receives it, and the requester sees
            // HRStatus "NA".
            Clear(33);
            var reqNo = Submit(33, "14:00", "15:00");
            var id = IdOf(reqNo);
            Assert.Equal("Disapproved successfully.", Act("GP_DisapproveRequest", id, "3", "Level1", "not today").GetProperty("Message").GetString());
            Assert.Equal("Disapproved by RM", Row(List("GP_PendingArchiveRequest", "3", "Archived", reqNo), reqNo).Value.GetProperty("RMStatus").GetString());
            Assert.Null(Row(List("GP_PendingArchiveRequest", "1", "Pending", reqNo), reqNo));
            var mine = Row(List("GP_MyRequest", "4", null, reqNo), reqNo).Value;
            Assert.Equal("Disapproved", mine.GetProperty("RMStatus").GetString());
            Assert.Equal("NA", mine.GetProperty("HRStatus").GetString());
            // A later approval by the RM is refused and changes nothing.
            Assert.Equal((false, "Not Approved."), Pair(Act("GP_ApproveRequest", id, "3", "Level1")));
            // The status stays 2, the disapproved value, after the refused re-approval.
            Assert.Equal(2, Convert.ToInt32(Query("SELECT Approver1_Status FROM GatePass_Details WHERE GatePassID = @i", ("@i", id)).Single()["Approver1_Status"]));
        }

        [Fact]
        public void RequesterCancelsAnUndecidedPass()
        {
            // A pass with no decision yet can be cancelled by its requester, with remarks. The
            // cancel date is today.
            Clear(34);
            var reqNo = Submit(34, "10:00", "11:00");
            var id = IdOf(reqNo);
            Assert.True(View(id, "UserView").GetProperty("IsCancelButtonVisable").GetBoolean());
            Assert.Equal("Cancelled successfully.", Act("GP_CancelledRequest", id, "4", "UserView", "plans changed").GetProperty("Message").GetString());

            var view = View(id, "UserView");
            Assert.True(view.GetProperty("IsCancelViewVisable").GetBoolean());
            Assert.False(view.GetProperty("IsCancelButtonVisable").GetBoolean());
            Assert.Equal("Cancelled", view.GetProperty("CancelStatus").GetString());
            Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), view.GetProperty("CancelDate").GetString());
            Assert.Null(Row(List("GP_PendingArchiveRequest", "3", "Pending", reqNo), reqNo));
            // A cancelled pass is not cancelled again nor decided.
            Assert.Equal((false, "Not Cancelled."), Pair(Act("GP_CancelledRequest", id, "4", "UserView")));
            // Deciding a cancelled pass is refused as well.
            Assert.Equal((false, "Not Disapproved."), Pair(Act("GP_DisapproveRequest", id, "3", "Level1")));
            // The time is free again.
            Assert.StartsWith("GP/", Submit(34, "10:00", "11:00"));
        }

        [Fact]
        public void GateKeeperSavesTheReturnTimeOfAnApprovedPass()
        {
            // The return time is taken at Level3, only after both approvals. Before that the save
            // is refused.
            Clear(35);
            var reqNo = Submit(35, "11:00", "13:00");
            var id = IdOf(reqNo);
            Assert.Equal((false, "Return Time not saved."), Pair(Act("GP_SaveReturnTime", id, "1", "Level3", inTime: "12:40"))); // not approved yet
            Act("GP_ApproveRequest", id, "3", "Level1");
            Act("GP_ApproveRequest", id, "1", "Level2");
            // After the level 2 approval, the pass shows again in UID 1's pending list, this time
            // typed Level3.
            Assert.Equal("Level3", Row(List("GP_PendingArchiveRequest", "1", "Pending", reqNo), reqNo).Value.GetProperty("Type").GetString());
            // The input flag is false before a return time exists, and both the view and input
            // flags are true after the save.
            Assert.False(View(id, "Level3").GetProperty("IsReturnInputVisable").GetBoolean());

            Assert.Equal("Return Time saved successfully.", Act("GP_SaveReturnTime", id, "1", "Level3", inTime: "12:40").GetProperty("Message").GetString());
            var view = View(id, "Level3");
            Assert.True(view.GetProperty("IsReturnViewVisable").GetBoolean());
            Assert.True(view.GetProperty("IsReturnInputVisable").GetBoolean());
            Assert.Equal("12:40", view.GetProperty("ReturnInTime").GetString());
            // Saving the return time takes the pass off the pending list and archives it as
            // "Returned".
            Assert.Null(Row(List("GP_PendingArchiveRequest", "1", "Pending", reqNo), reqNo));
            Assert.Equal("Returned", Row(List("GP_PendingArchiveRequest", "1", "Archived", reqNo), reqNo).Value.GetProperty("RMStatus").GetString());
        }

        [Fact]
        public void EmptyUserIdIsRefused()
        {
            // Each operation checks its ID fields before doing anything else, and the wording of
            // the refusal differs between operations.
            Assert.Equal("Invalid User Id", Call("GP_GetBasicDetails", new { TokenNo = Token, UserID = "" }).GetProperty("Message").GetString());
            Assert.Equal("User Id is not valid", Call("GP_SubmitRequest", new { TokenNo = Token, UserID = "", GatePassDate = Day(36) }).GetProperty("Message").GetString());
            Assert.Equal("Invalid User Id", List("GP_MyRequest", "", null, "").GetProperty("Message").GetString());
            Assert.Equal("Invalid User Id", List("GP_PendingArchiveRequest", "", "Pending", "").GetProperty("Message").GetString());
            // A request ID of "1" is still refused when the user ID is empty, so the user check
            // does not depend on the request.
            Assert.Equal("Invalid User Id", Act("GP_ApproveRequest", "1", "", "Level1").GetProperty("Message").GetString());
            Assert.Equal("Invalid Request Id", View("", "UserView").GetProperty("Message").GetString());
        }

        [Fact]
        public void OverlappingOrTooLongPassIsNotRecorded()
        {
            // Half-open intervals: a pass starting at 12:00 may follow one ending at 12:00. An
            // exact repeat, a partial overlap, a span longer than four hours (14:00 to 18:30 is
            // 4.5) and a reversed span are all refused.
            Clear(37);
            Assert.StartsWith("GP/", Submit(37, "10:00", "12:00"));
            Assert.Equal((false, "Not Submitted."), Pair(SubmitAnswer(37, "10:00", "12:00")));  // repeated
            Assert.Equal((false, "Not Submitted."), Pair(SubmitAnswer(37, "11:30", "13:00")));  // overlapping
            Assert.StartsWith("GP/", Submit(37, "12:00", "13:00")); // right after it
            Assert.Equal((false, "Not Submitted."), Pair(SubmitAnswer(37, "14:00", "18:30")));  // policy: at most 4 hours
            Assert.Equal((false, "Not Submitted."), Pair(SubmitAnswer(37, "15:00", "14:00")));  // to-time before from-time
            // Only the two accepted passes, 10:00-12:00 and 12:00-13:00, are stored for that day.
            // COUNT comes back as a 64-bit value, hence the 2L.
            Assert.Equal(2L, Convert.ToInt64(Query("SELECT COUNT(*) AS n FROM GatePass_Details WHERE UserID = 4 AND GatePassDate = CURDATE() + INTERVAL 37 DAY").Single()["n"]));
        }
    }
}
