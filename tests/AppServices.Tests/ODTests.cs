/*
 * Drives the attendance regularisation operations end to end against a live database through the
 * statically imported Call, Execute, Query, Pushes and Token, then checks stored rows, queued
 * mails, pushed notifications and the list and view answers. Small helpers build each operation's
 * payload and read back the AR_Regularisation row by request number. Before an action, a helper
 * records the newest mail ID or the current push count, so that only what that action produced is
 * compared. Most tests submit a request, move it through the RM and HOD decisions or a
 * cancellation, and check the statuses after each step. Some steps write the table directly to
 * reach a state without running the earlier operations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Xunit;
using static AppServices.Tests.Service;

namespace AppServices.Tests
{
    /// <summary>
    /// Attendance regularisation (OD): Ravi (UID 4) applies, Meena (3, his RM) decides level 1,
    /// Arjun (2, his HOD) level 2 through the Con operations. Each test owns one OD date, 11 to 28
    /// days before today, and clears Ravi's requests of that date first.
    /// </summary>
    public class ODTests
    {
        /// <summary>
        /// Fixture user IDs are kept as strings, the form the operations take; the SQL in this
        /// class writes the applicant's ID 4 as a literal rather than using the constant.
        /// </summary>
        const string Ravi = "4", Meena = "3", Arjun = "2";

        /// <summary>
        /// Formats a day counted back from today as dd/MM/yyyy with the invariant culture, the form
        /// both the operations and STR_TO_DATE(..., '%d/%m/%Y') read. A negative count gives a
        /// future date, so Day(-1) is tomorrow.
        /// </summary>
        static string Day(int daysBack) => DateTime.Today.AddDays(-daysBack).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        static string Fresh(int daysBack)
        {
            var day = Day(daysBack);
            // Removes every request of UID 4 that starts on that day, so a rerun does not hit the
            // duplicate or overlap refusals because of an earlier run's rows. Requests that start
            // on another day but span this one are left in place.
            Execute("DELETE FROM AR_Regularisation WHERE UserID = 4 AND FromDate = STR_TO_DATE(@d, '%d/%m/%Y')", ("@d", day));
            return day;
        }

        /// <summary>
        /// Sends OD_SubmitRequest with a fixed reason and contact number. The to-time and to-date
        /// default to empty for single-punch types, and the user can be overridden to test the
        /// empty-user refusal.
        /// </summary>
        static JsonElement Submit(string date, string type, string fromH, string fromM, string toH = "", string toM = "", string toDate = "", string user = Ravi) =>
            Call("OD_SubmitRequest", new
            {
                TokenNo = Token, UserID = user, FromDate = date, FromTimeHour = fromH, FromTimeMin = fromM, ToDate = toDate,
                ToTimeHour = toH, ToTimeMin = toM, Reason = "Punch card not read", RegularizationTypeID = type,
                ContactNo = "9000000004", Place = ""
            });

        /// <summary>Submits and answers (ReqNo, RegularisationID).</summary>
        static (string No, string Id) Submitted(string date, string type, string fromH, string fromM, string toH = "", string toM = "")
        {
            // Fails the test, with the whole answer as the message, if the submission was refused.
            // It then reads the stored RegularisationID, which the approve, cancel and view
            // operations take as ReqID.
            var answer = Submit(date, type, fromH, fromM, toH, toM);
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.ToString());
            var no = answer.GetProperty("RequestNo").GetString();
            return (no, Row(no)["RegularisationID"].ToString());
        }

        /// <summary>
        /// Single() makes the lookup fail unless exactly one row carries that request number.
        /// </summary>
        static Dictionary<string, object> Row(string reqNo) =>
            Query("SELECT * FROM AR_Regularisation WHERE ReqNo = @n", ("@n", reqNo)).Single();

        /// <summary>
        /// Marks both levels approved straight in the table, skipping the approve operations with
        /// their mails and pushes. The value 1 is the one the approve operations leave in these
        /// columns, as the approval test asserts.
        /// </summary>
        static void MakeApproved(string reqNo) =>
            Execute("UPDATE AR_Regularisation SET Approver1_Status = 1, Approver1_Date = NOW(), Approver2_Status = 1, Approver2_Date = NOW() WHERE ReqNo = @n", ("@n", reqNo));

        /// <summary>
        /// Shared payload for the list operations: DateType "2" with the same from and to date,
        /// plus the request number. Most callers leave the date empty and narrow the list by ReqNo
        /// alone.
        /// </summary>
        static JsonElement List(string operation, string user, string reqNo, string date = "") =>
            Call(operation, new { TokenNo = Token, UserID = user, DateType = "2", FromDate = date, ToDate = date, ReqNo = reqNo, Type = "" });

        /// <summary>
        /// Asserts that the answer succeeded and that the named array holds exactly one element,
        /// which it returns. The cancellation lists name their array objARRegCancelList instead of
        /// the default.
        /// </summary>
        static JsonElement Only(JsonElement list, string member = "objARGetDataRes")
        {
            Assert.True(list.GetProperty("Status").GetBoolean(), list.ToString());
            return list.GetProperty(member).EnumerateArray().Single();
        }

        /// <summary>
        /// Payload for approving or disapproving: the tuple supplies both ReqID and ReqNo, and Type
        /// names the level (Level1 or Level2) at which the caller acts.
        /// </summary>
        static JsonElement Act(string operation, string user, (string No, string Id) req, string type, string remarks) =>
            Call(operation, new { TokenNo = Token, ReqID = req.Id, UserID = user, Remarks = remarks, Type = type, ReqNo = req.No });

        /// <summary>
        /// Payload for the user's cancellations and for the RM's cancellation decisions, which take
        /// only the RegularisationID, the user and the remarks.
        /// </summary>
        static JsonElement Cancel(string operation, string user, string id, string remarks) =>
            Call(operation, new { TokenNo = Token, ReqID = id, UserID = user, Remarks = remarks });

        /// <summary>
        /// Type selects whose view is built: Level1 or Level2 for an approver, UserView for the
        /// applicant. The choice changes the visibility flags that come back.
        /// </summary>
        static JsonElement View(string operation, string id, string type) =>
            Call(operation, new { TokenNo = Token, ReqID = id, Type = type });

        /// <summary>
        /// Returns the highest mail ID so far, or 0 on an empty table. Tests take it just before an
        /// action so that Mails sees only what that action queued.
        /// </summary>
        static long MailMark() => Convert.ToInt64(Query("SELECT IFNULL(MAX(ID), 0) AS M FROM Mails_Details")[0]["M"]);

        /// <summary>"from -> to" of the mails queued after the mark whose body shows the request.</summary>
        static List<string> Mails(long mark, string reqNo) =>
            Query("SELECT Mail_from, Mail_to FROM Mails_Details WHERE ID > @m AND Mail_body LIKE @n ORDER BY ID", ("@m", mark), ("@n", "%>" + reqNo + "<%"))
                .Select(r => r["Mail_from"] + " -> " + r["Mail_to"]).ToList();

        /// <summary>
        /// The list from Pushes() is read in order, so skipping the count taken earlier leaves only
        /// the pushes sent since. Each push becomes "to: body" for comparison with the expected
        /// strings.
        /// </summary>
        static List<string> PushesSince(int mark) =>
            Pushes().Skip(mark).Select(p => p.GetProperty("to").GetString() + ": " + p.GetProperty("notification").GetProperty("body").GetString()).ToList();

        static string Message(JsonElement answer) => answer.GetProperty("Message").GetString();

        [Fact]
        public void BasicDetailsGiveTheMobileTheRmAndTheRegularisationTypes()
        {
            var answer = Call("OD_GetBasicDetails", new { TokenNo = Token, UserID = Ravi });
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.ToString());
            // The applicant's mobile number here matches the ContactNo that Submit sends.
            Assert.Equal("9000000004", answer.GetProperty("MobileNo").GetString());
            Assert.Equal("Meena Iyer", answer.GetProperty("RMName").GetString());
            var types = answer.GetProperty("objARRegularizationType").EnumerateArray().ToList();
            // Eight regularisation types come back, and the first has ID "2". The IDs are strings,
            // matched against RegularizationTypeID and TypeID elsewhere.
            Assert.Equal(8, types.Count);
            Assert.Equal("2", types[0].GetProperty("ID").GetString());
            Assert.Equal("Missed In Punch", types[0].GetProperty("Text").GetString());

            // An empty UserID is refused with a Message rather than a failure of the call, so
            // Message can read it.
            Assert.Equal("Invalid User Id", Message(Call("OD_GetBasicDetails", new { TokenNo = Token, UserID = "" })));
        }

        [Fact]
        public void TourHoursAreCountedFromYesterdayOnAStartWithARoster()
        {
            // Local helper with the minutes fixed at :00 for the from-time and :30 for the
            // to-time, so a "9" to "17" call spans 9:00 to 17:30.
            JsonElement Hours(string type, string from, string fh, string to, string th) => Call("OD_HourCalculation", new
            {
                TokenNo = Token, UserID = Ravi, TypeID = type, FromDate = from, ToDate = to,
                FromTimeHour = fh, FromTimeMin = "00", ToTimeHour = th, ToTimeMin = "30"
            });
            var yesterday = Day(1);
            var ok = Hours("5", yesterday, "9", yesterday, "17");
            Assert.True(ok.GetProperty("Status").GetBoolean(), ok.ToString());
            // 9:00 to 17:30 on the same day is 8 hours 30 minutes, returned as "08:30".
            Assert.Equal("08:30", ok.GetProperty("Hour").GetString());

            // Type 5 may start no earlier than yesterday, so 19 days back is refused.
            Assert.Equal("Out -Duty cannot be apply before yesterday.", Message(Hours("5", Day(19), "9", Day(19), "17")));
            // 17:00 to 9:30 on a single day is not a valid span and is refused with the roster
            // message.
            Assert.Equal("Roster is not set OR Invalid date & time.", Message(Hours("5", yesterday, "17", yesterday, "9")));
            // Type "2" is refused by the hour calculation, while type "5" is accepted.
            Assert.Equal("Invalid Type ID", Message(Hours("2", yesterday, "9", yesterday, "17")));
        }

        [Fact]
        public void ASubmittedOdIsMailedPushedToTheRmAndListedForUserAndRm()
        {
            var day = Fresh(11);
            // The marks are taken right before submitting. Mails are further narrowed by request
            // number, but pushes only by position.
            long mails = MailMark(); int pushes = Pushes().Count;

            var answer = Submit(day, "3", "09", "00", "18", "30");
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.ToString());
            var no = answer.GetProperty("RequestNo").GetString();
            Assert.Equal("Submitted Successfully.Your Request No. : " + no, Message(answer));
            var row = Row(no);
            // A new request records the RM (3) as the level-1 approver and the HOD (2) as the
            // level-2 approver, both undecided (0), with ApprovalLevel 2.
            Assert.Equal((3, 2, 0, 0, 2), (Convert.ToInt32(row["Approver1_ID"]), Convert.ToInt32(row["Approver2_ID"]),
                Convert.ToInt32(row["Approver1_Status"]), Convert.ToInt32(row["Approver2_Status"]), Convert.ToInt32(row["ApprovalLevel"])));
            // Hour and minute are stored joined as HH:mm, so "09","00" and "18","30" read back as
            // 09:00 and 18:30.
            Assert.Equal(("09:00", "18:30"), (row["FromTime"].ToString(), row["ToTime"].ToString()));
            var id = row["RegularisationID"].ToString();

            // Two mails arrive in ID order: a confirmation from the no-reply sender to the
            // applicant, then a mail from the applicant to the RM.
            Assert.Equal(new[] { "ess.noreply@ess.example -> ravi.kumar@ess.example", "ravi.kumar@ess.example -> meena.iyer@ess.example" }, Mails(mails, no));
            Assert.Contains("device-meena: Ravi Kumar requested for OD.", PushesSince(pushes));
            var notes = Call("UserLogin_GetPushNotificationList", new { TokenNo = Token, UserID = "3" }).GetProperty("PushNotificationList").EnumerateArray();
            // The RM's notification list holds the push under ModuleID "3", while no copy is
            // stored for the applicant (UID 4).
            Assert.Contains(notes, n => n.GetProperty("Message").GetString() == "Ravi Kumar requested for OD." && n.GetProperty("ModuleID").GetString() == "3");
            Assert.Empty(Query("SELECT 1 FROM MobApp_PushNotification WHERE UserID = 4 AND Message = 'Ravi Kumar requested for OD.'"));

            // A ReqNo of "%" together with the day as both date bounds narrows the applicant's
            // list to this one request.
            var mine = List("OD_MyRequest", Ravi, "%", day);
            Assert.True(mine.GetProperty("IsHODStatusVisable").GetBoolean());
            var item = Only(mine);
            // Period joins the from and to dates with " - ", so a single-day request repeats the
            // same date.
            Assert.Equal((no, day + " - " + day, "Missed In and Out Punch", "Pending with RM", "Pending", "Pending"),
                (item.GetProperty("ReqNo").GetString(), item.GetProperty("Period").GetString(), item.GetProperty("RegularisationType").GetString(),
                 item.GetProperty("CommonStatus").GetString(), item.GetProperty("RMStatus").GetString(), item.GetProperty("HODStatus").GetString()));

            var pending = Only(List("OD_PendingRequest", Meena, no));
            // In the RM's pending list the request appears as a Level1 item whose ReqID equals the
            // stored RegularisationID.
            Assert.Equal(("Level1", "Ravi Kumar", id), (pending.GetProperty("Type").GetString(), pending.GetProperty("EmpName").GetString(), pending.GetProperty("ReqID").GetString()));

            var view = View("OD_ViewRequestDetails", id, "Level1");
            Assert.True(view.GetProperty("Status").GetBoolean(), view.ToString());
            Assert.Equal(("E1001", no, "09:00", "18:30", "Meena Iyer", "Arjun Rao", "Self"),
                (view.GetProperty("EmpCode").GetString(), view.GetProperty("ReqNo").GetString(), view.GetProperty("FromTime").GetString(),
                 view.GetProperty("ToTime").GetString(), view.GetProperty("RMName").GetString(), view.GetProperty("HODName").GetString(),
                 view.GetProperty("SubmitBy").GetString()));
            Assert.True(view.GetProperty("IsApprovalbuttonVisable").GetBoolean());
            // At Level1 the approver can act, but no first-level decision exists yet to show; the
            // applicant's UserView still offers cancelling.
            Assert.False(view.GetProperty("IsFirstApprovalDetailsVisable").GetBoolean());
            Assert.True(View("OD_ViewRequestDetails", id, "UserView").GetProperty("IsCancelButtonVisable").GetBoolean());
        }

        [Fact]
        public void ApprovalByRmThenHodEndsApprovedInBothArchives()
        {
            var day = Fresh(12);
            var req = Submitted(day, "2", "09", "45");

            // The marks are taken after submitting, so the submission's own mails and push are
            // excluded.
            long mails = MailMark(); int pushes = Pushes().Count;
            Assert.Equal("Approved successfully.", Message(Act("OD_ApproveRequest", Meena, req, "Level1", "ok")));
            Assert.Equal(1, Convert.ToInt32(Row(req.No)["Approver1_Status"]));
            // RM approval mails the applicant and then the HOD, because the request now waits at
            // level 2.
            Assert.Equal(new[] { "meena.iyer@ess.example -> ravi.kumar@ess.example", "meena.iyer@ess.example -> arjun.rao@ess.example" }, Mails(mails, req.No));
            Assert.Contains("device-ravi: Your OD request approve.", PushesSince(pushes));
            // A false Status marks an empty list: the request has left the RM's pending list, but
            // the RM's archive still shows it, waiting at the HOD.
            Assert.False(List("OD_PendingRequest", Meena, req.No).GetProperty("Status").GetBoolean());
            Assert.Equal("Pending with HOD", Only(List("OD_ArchiveRequest", Meena, req.No)).GetProperty("CommonStatus").GetString());

            // Level-2 work goes through the Con operations, where the same request appears as
            // Level2.
            Assert.Equal("Level2", Only(List("ConOD_PendingRequest", Arjun, req.No)).GetProperty("Type").GetString());
            var view = View("ConOD_ViewRequestDetails", req.Id, "Level2");
            Assert.True(view.GetProperty("IsFirstApprovalDetailsVisable").GetBoolean());
            // The HOD's view shows the RM's decision and remarks, hidden at Level1 before that
            // decision existed.
            Assert.Equal(("Approved", "ok"), (view.GetProperty("RMStatus").GetString(), view.GetProperty("Approver1_Remarks").GetString()));
            Assert.True(view.GetProperty("IsApprovalbuttonVisable").GetBoolean());

            mails = MailMark(); pushes = Pushes().Count;
            // The HOD approves with empty remarks, which approval accepts; disapproval refuses
            // empty remarks.
            Assert.Equal("Approved successfully.", Message(Act("ConOD_ApproveRequest", Arjun, req, "Level2", "")));
            Assert.Equal(1, Convert.ToInt32(Row(req.No)["Approver2_Status"]));
            // The final approval mails only the applicant.
            Assert.Equal(new[] { "arjun.rao@ess.example -> ravi.kumar@ess.example" }, Mails(mails, req.No));
            Assert.Contains("device-ravi: Your OD request approve.", PushesSince(pushes));

            Assert.Equal("Approved", Only(List("ConOD_ArchiveRequest", Arjun, req.No)).GetProperty("CommonStatus").GetString());
            Assert.Equal("Approved", Only(List("OD_ArchiveRequest", Meena, req.No)).GetProperty("CommonStatus").GetString());
            Assert.False(List("ConOD_PendingRequest", Arjun, req.No).GetProperty("Status").GetBoolean());
            var mine = View("OD_ViewRequestDetails", req.Id, "UserView");
            Assert.True(mine.GetProperty("IsSecondApprovalDetailsVisable").GetBoolean());
            Assert.Equal("Approved", mine.GetProperty("HODStatus").GetString());
            // Once the request is fully approved, UserView no longer offers cancelling;
            // withdrawing it goes through OD_CancelRequest and the RM's decision instead.
            Assert.False(mine.GetProperty("IsCancelButtonVisable").GetBoolean());
        }

        [Fact]
        public void AnApprovedMissedOutPunchGivesTheDayItsOutTimeInTheAttendanceMonth()
        {
            // Keeps the days 20 to 25 back that Leave_IsOffDay reports as working days for UID 4.
            // The test needs at least two: the first for a missed out punch and the second for
            // official work.
            var working = Enumerable.Range(20, 6).Where(n => Query("SELECT Leave_IsOffDay(4, CURDATE() - INTERVAL @n DAY) AS off", ("@n", n)).Single()["off"].ToString() == "0").ToList();
            int back = working[0];
            var day = Fresh(back);
            var date = DateTime.Today.AddDays(-back);
            // Replaces that day's punch record with an in-punch only: midnight plus 550 minutes is
            // 09:10, with status MIS.
            Execute("DELETE FROM TBLTIMEREGISTER WHERE UserID = 4 AND DATEOFFICE = @d;" +
                    "INSERT INTO TBLTIMEREGISTER (PAYCODE, UserID, DATEOFFICE, IN1, STATUS) VALUES ('E1001', 4, @d, @d + INTERVAL 550 MINUTE, 'MIS')", ("@d", date));
            // Picks the calendar entry at date.Day - 1, so day 15 of the month is read at index
            // 14.
            Func<JsonElement> calendarDay = () => Call("GetAttendanceCalendar", new { TokenNo = Token, UserId = Ravi, Date = day })
                .GetProperty("objCalendarRes").EnumerateArray().ElementAt(date.Day - 1);
            Func<(string, string, string)> times = () => { var c = calendarDay(); return (c.GetProperty("sInTime").GetString(), c.GetProperty("sOutTime").GetString(), c.GetProperty("DayStatus").GetString()); };
            // Before any request, the day shows the 09:10 in-punch, no out time, and MIS.
            Assert.Equal(("09:10", "", "MIS"), times());

            // Type 1 supplies the missing out time, 18:25.
            var req = Submitted(day, "1", "18", "25");
            Assert.Equal("Approved successfully.", Message(Act("OD_ApproveRequest", Meena, req, "Level1", "ok")));
            Assert.Equal(("09:10", "", "MIS"), times());     // not final until the HOD approves
            Assert.Equal("Approved successfully.", Message(Act("ConOD_ApproveRequest", Arjun, req, "Level2", "")));
            // After the level-2 approval, the out time is filled in and the day turns P.
            Assert.Equal(("09:10", "18:25", "P"), times());

            var mine = Call("GetMyAttendance", new { TokenNo = Token, UserId = Ravi, Date = day });
            var row = mine.GetProperty("objMyAttendanceRes").EnumerateArray().ElementAt(date.Day - 1);
            // GetMyAttendance shows the same out time in 12-hour form, 18:25 as "06:25 PM", with
            // the request type as the tooltip.
            Assert.Equal(("P", "Missed Out Punch", "06:25 PM"), (row.GetProperty("Status").GetString(), row.GetProperty("ToolTip").GetString(), row.GetProperty("OutTime").GetString()));

            // Official work carries no missed punch: an absent day it covers shows present.
            var away = DateTime.Today.AddDays(-working[1]);
            // No punch row remains for the second day, so only the official-work request can make
            // it present.
            Execute("DELETE FROM TBLTIMEREGISTER WHERE UserID = 4 AND DATEOFFICE = @d", ("@d", away));
            var work = Submitted(Fresh(working[1]), "4", "10", "00", "17", "00");
            // The approval is written straight to the table, and the attendance answer reflects it
            // without the approve operations having run.
            MakeApproved(work.No);
            var absent = Call("GetMyAttendance", new { TokenNo = Token, UserId = Ravi, Date = Day(working[1]) }).GetProperty("objMyAttendanceRes").EnumerateArray().ElementAt(away.Day - 1);
            Assert.Equal(("P", "Official Work"), (absent.GetProperty("Status").GetString(), absent.GetProperty("ToolTip").GetString()));
        }

        [Fact]
        public void RmDisapprovalNeedsRemarksAndEndsTheRequest()
        {
            var day = Fresh(13);
            var req = Submitted(day, "6", "10", "15");

            Assert.Equal("Enter Remarks", Message(Act("OD_DisapproveRequest", Meena, req, "Level1", "")));
            // A disapproval without remarks is refused and leaves the level-1 status at 0.
            Assert.Equal(0, Convert.ToInt32(Row(req.No)["Approver1_Status"]));

            long mails = MailMark(); int pushes = Pushes().Count;
            Assert.Equal("Disapproved Successfully.", Message(Act("OD_DisapproveRequest", Meena, req, "Level1", "Was on leave")));
            // 2 is the disapproved value of Approver1_Status.
            Assert.Equal(2, Convert.ToInt32(Row(req.No)["Approver1_Status"]));
            // Only the applicant is mailed; no mail goes to the HOD.
            Assert.Equal(new[] { "meena.iyer@ess.example -> ravi.kumar@ess.example" }, Mails(mails, req.No));
            Assert.Contains("device-ravi: Your OD request disapprove.", PushesSince(pushes));
            var mine = Only(List("OD_MyRequest", Ravi, req.No));
            // The HOD status reads "NA", and the HOD's pending list stays empty, since level 1
            // ended the request.
            Assert.Equal(("Disapproved", "Disapproved", "NA"), (mine.GetProperty("CommonStatus").GetString(), mine.GetProperty("RMStatus").GetString(), mine.GetProperty("HODStatus").GetString()));
            Assert.False(List("ConOD_PendingRequest", Arjun, req.No).GetProperty("Status").GetBoolean());
        }

        [Fact]
        public void HodDisapprovalThroughTheConOperationNeedsRemarks()
        {
            var day = Fresh(14);
            var req = Submitted(day, "4", "11", "00", "13", "00");
            // Only level 1 is set approved, directly in the table, so the request waits for the
            // HOD without running the RM operation.
            Execute("UPDATE AR_Regularisation SET Approver1_Status = 1, Approver1_Date = NOW() WHERE ReqNo = @n", ("@n", req.No));

            // Level 2 also refuses a disapproval without remarks.
            Assert.Equal("Enter Remarks", Message(Act("ConOD_DisapproveRequest", Arjun, req, "Level2", "")));
            long mails = MailMark(); int pushes = Pushes().Count;
            Assert.Equal("Disapproved Successfully.", Message(Act("ConOD_DisapproveRequest", Arjun, req, "Level2", "No visit planned")));
            // The level-2 disapproval sets Approver2_Status to 2 and, as at level 1, mails only
            // the applicant.
            Assert.Equal(2, Convert.ToInt32(Row(req.No)["Approver2_Status"]));
            Assert.Equal(new[] { "arjun.rao@ess.example -> ravi.kumar@ess.example" }, Mails(mails, req.No));
            Assert.Contains("device-ravi: Your OD request disapprove.", PushesSince(pushes));
            var archived = Only(List("ConOD_ArchiveRequest", Arjun, req.No));
            Assert.Equal("Disapproved", archived.GetProperty("CommonStatus").GetString());
        }

        [Fact]
        public void TheUserCancelsAnUndecidedRequest()
        {
            var day = Fresh(15);
            var req = Submitted(day, "7", "16", "30");

            // An empty user is refused.
            Assert.Equal("Invalid User Id", Message(Cancel("OD_CancelledRequest", "", req.Id, "x")));
            long mails = MailMark(); int pushes = Pushes().Count;
            Assert.Equal("Cancelled Successfully.", Message(Cancel("OD_CancelledRequest", Ravi, req.Id, "Punch found")));
            // The user's own cancellation sets isCancel to 1.
            Assert.Equal(1, Convert.ToInt32(Row(req.No)["isCancel"]));
            // The applicant is mailed a copy, and the RM is mailed as well.
            Assert.Equal(new[] { "ravi.kumar@ess.example -> ravi.kumar@ess.example", "ravi.kumar@ess.example -> meena.iyer@ess.example" }, Mails(mails, req.No));
            Assert.Contains("device-ravi: Your OD request cancelled.", PushesSince(pushes));
            mails = MailMark();
            // A second cancel is refused with a message and queues no mail.
            Assert.Equal("The request is no longer open: it was withdrawn before.", Message(Cancel("OD_CancelledRequest", Ravi, req.Id, "again")));
            Assert.Empty(Mails(mails, req.No));

            var view = View("OD_ViewRequestDetails", req.Id, "UserView");
            Assert.True(view.GetProperty("IsCancelDetailsVisable").GetBoolean());
            Assert.Equal(("Cancelled", "Punch found"), (view.GetProperty("CancelStatus").GetString(), view.GetProperty("CancelRemarks").GetString()));
            Assert.False(view.GetProperty("IsCancelButtonVisable").GetBoolean());
            // The cancelled request drops out of the RM's pending list.
            Assert.False(List("OD_PendingRequest", Meena, req.No).GetProperty("Status").GetBoolean());
        }

        [Fact]
        public void CancellationOfAnApprovedOdIsRequestedByTheUserAndGrantedByTheRm()
        {
            var day = Fresh(16);
            var req = Submitted(day, "1", "18", "10");
            // The cancellation-request list offers the request once both levels are approved.
            MakeApproved(req.No);

            var cancellable = Only(List("OD_CancellationReqList", Ravi, req.No), "objARRegCancelList");
            Assert.Equal((req.Id, "Missed Out Punch", "Approved"), (cancellable.GetProperty("ReqID").GetString(), cancellable.GetProperty("ReqType").GetString(), cancellable.GetProperty("ApprovalStatus").GetString()));

            long mails = MailMark();
            Assert.Equal("Successfully Cancelled.", Message(Cancel("OD_CancelRequest", Ravi, req.Id, "Went home early by mistake")));
            // CanReqStatus 1 marks an open cancellation request; a repeat gives "UnSuccess" and
            // the request leaves the user's list.
            Assert.Equal(1, Convert.ToInt32(Row(req.No)["CanReqStatus"]));
            Assert.Equal(new[] { "ravi.kumar@ess.example -> ravi.kumar@ess.example", "ravi.kumar@ess.example -> meena.iyer@ess.example" }, Mails(mails, req.No));
            Assert.Equal("UnSuccess", Message(Cancel("OD_CancelRequest", Ravi, req.Id, "again")));
            Assert.False(List("OD_CancellationReqList", Ravi, req.No).GetProperty("Status").GetBoolean());

            var pending = Only(List("OD_CancellationPendingList", Meena, req.No), "objARRegCancelList");
            // In the RM's pending list, the ApprovalStatus field carries the user's cancellation
            // remark, and UserReqDate carries today's date.
            Assert.Equal(("E1001", "Ravi Kumar", "Went home early by mistake", DateTime.Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)),
                (pending.GetProperty("EmpCode").GetString(), pending.GetProperty("EmpName").GetString(), pending.GetProperty("ApprovalStatus").GetString(), pending.GetProperty("UserReqDate").GetString()));

            // The HOD is not the one who decides cancellations here and gets "Not Approve"; the
            // RM's grant succeeds.
            Assert.Equal("Not Approve", Message(Cancel("OD_CancellationApprove", Arjun, req.Id, "not his RM")));
            Assert.Equal("Success", Message(Cancel("OD_CancellationApprove", Meena, req.Id, "Granted")));
            var row = Row(req.No);
            // Granting sets isCancel to 1 and CanReqStatus to 3, and a second grant is refused.
            Assert.Equal((1, 3), (Convert.ToInt32(row["isCancel"]), Convert.ToInt32(row["CanReqStatus"])));
            Assert.Equal("Not Approve", Message(Cancel("OD_CancellationApprove", Meena, req.Id, "Granted again")));
            Assert.Equal("Cancelled", Only(List("OD_MyRequest", Ravi, req.No)).GetProperty("CommonStatus").GetString());
            Assert.False(List("OD_CancellationPendingList", Meena, req.No).GetProperty("Status").GetBoolean());
        }

        [Fact]
        public void TheRmDisapprovesACancellationRequestAndTheOdStaysApproved()
        {
            var day = Fresh(17);
            var req = Submitted(day, "8", "09", "00", "18", "00");
            MakeApproved(req.No);
            // Opens a cancellation request directly in the table (CanReqStatus 1 with a request
            // date and remark), so the RM can decide without running the user operation.
            Execute("UPDATE AR_Regularisation SET CanReqStatus = 1, UsrCancelReqDate = NOW(), UsrCancelReqRmrks = 'Not needed' WHERE ReqNo = @n", ("@n", req.No));

            Assert.Equal("Not Disapprove", Message(Cancel("OD_CancellationDisapprove", Arjun, req.Id, "not his RM")));
            Assert.Equal("Disapprove Successfully", Message(Cancel("OD_CancellationDisapprove", Meena, req.Id, "Attendance already processed")));
            var row = Row(req.No);
            // Disapproval leaves isCancel at 0 and sets CanReqStatus to 2. The OD stays approved
            // and is offered for cancellation again.
            Assert.Equal((0, 2), (Convert.ToInt32(row["isCancel"]), Convert.ToInt32(row["CanReqStatus"])));
            Assert.Equal("Approved", Only(List("OD_MyRequest", Ravi, req.No)).GetProperty("CommonStatus").GetString());
            Assert.Equal(req.Id, Only(List("OD_CancellationReqList", Ravi, req.No), "objARRegCancelList").GetProperty("ReqID").GetString());
        }

        [Fact]
        public void SubmitRefusesAnEmptyUserARepeatedOrOverlappingRequestAndDatesOutsideThePolicy()
        {
            var day = Fresh(18);
            // An empty user is refused.
            Assert.Equal("User Id is not valid", Message(Submit(day, "2", "09", "00", user: "")));
            var first = Submitted(day, "2", "09", "00");

            // The same type on the same day counts as a duplicate even at another time (09:20).
            Assert.Equal("You have already applied for Missed In Punch on " + day + ".", Message(Submit(day, "2", "09", "20")));
            // Type 4 from 08:00 to 17:00 covers the 09:00 missed in punch and is refused, naming
            // that request.
            Assert.Equal("Your request " + first.No + " already covers this time on " + day + ".", Message(Submit(day, "4", "08", "00", "17", "00")));
            // "03/01/2020" is read day first, as 3 January 2020, which is refused as before the
            // applicant's joining date.
            Assert.Equal("You can not apply for OD before your date of joining.", Message(Submit("03/01/2020", "2", "09", "00")));
            // 50 days back is past the 45-day limit.
            Assert.Equal("OD can not be applied for a date more than 45 days back.", Message(Submit(Day(50), "2", "09", "00")));
            // Day(-1) is tomorrow, and a missed in punch cannot be applied for the future.
            Assert.Equal("Missed In Punch can not be applied for a future date.", Message(Submit(Day(-1), "2", "09", "00")));
            // Exactly one row for the day shows that none of the refused submissions was stored.
            Assert.Single(Query("SELECT 1 FROM AR_Regularisation WHERE UserID = 4 AND FromDate = STR_TO_DATE(@d, '%d/%m/%Y')", ("@d", day)));
        }

        [Fact]
        public void AnOdOverSeveralDaysMeetsARequestOnALaterDay()
        {
            var first = Fresh(28);
            var later = Submitted(Fresh(26), "2", "09", "00");
            // An official-work request from 28 to 26 days back spans the day of the existing 09:00
            // request at 26 days back. The refusal names that request but gives the new request's
            // start date.
            Assert.Equal("Your request " + later.No + " already covers this time on " + first + ".", Message(Submit(first, "4", "10", "00", "17", "00", toDate: Day(26))));
        }

        [Fact]
        public void ANightShiftRosterNeedsANightSpan()
        {
            var day = Fresh(19);
            // next is the calendar day after day, that is, 18 days back.
            var next = DateTime.Today.AddDays(-18).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            // Rosters the first night shift in Shift_Master for that day; the finally block
            // removes it even when an assertion fails, so no rerun finds a night roster on that
            // date.
            Execute("INSERT INTO Attendance_Roster (UserID, RosterDate, ShiftID) VALUES (4, STR_TO_DATE(@d, '%d/%m/%Y'), (SELECT ShiftID FROM Shift_Master WHERE IsNight = 1 LIMIT 1))", ("@d", day));
            try
            {
                // Day-shift times on a night-rostered day are refused.
                Assert.Equal("Please Select Night Shift Time, Roster Set Night shift", Message(Submit(day, "3", "09", "00", "18", "00")));
                // 23:00 to 22:00 ending on the same day is refused.
                Assert.Equal("To Time Should be Less Than From Time because night shift.", Message(Submit(day, "3", "23", "00", "22", "00", toDate: day)));
                // 22:00 to 06:00 ending the next day is accepted and stored with that next day as
                // ToDate; the row stays until Fresh(19) clears it on the next run.
                var night = Submit(day, "3", "22", "00", "06", "00", toDate: next);
                Assert.True(night.GetProperty("Status").GetBoolean(), night.ToString());
                var row = Row(night.GetProperty("RequestNo").GetString());
                Assert.Equal(("22:00", "06:00"), (row["FromTime"].ToString(), row["ToTime"].ToString()));
                Assert.Equal(next, ((DateTime)row["ToDate"]).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
            }
            finally
            {
                Execute("DELETE FROM Attendance_Roster WHERE UserID = 4 AND RosterDate = STR_TO_DATE(@d, '%d/%m/%Y')", ("@d", day));
            }
        }
    }
}
