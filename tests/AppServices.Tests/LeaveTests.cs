/*
 * Drives the leave operations end to end for user 4 and checks each answer against direct database
 * reads, stored mails and push notifications. CalcDays asks for a day count. Apply feeds that
 * count and the half-day statuses into a submission, Decide posts an RM or HOD decision, and List,
 * Row and Ledger read lists and balances back. Tests that write leaves call Clean first so the
 * 41-to-90-day window starts empty, and most pick dates with Week so plant holidays cannot shift
 * the counts.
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
    /// <summary>Leave (BAL.Leave) and its HOD level (BAL.ConLeave) for Ravi (UID 4; RM Meena, UID 3;
    /// HOD Arjun, UID 2). Requests fall 41 to 90 days ahead, on weeks without plant holidays.</summary>
    public class LeaveTests
    {
        /// <summary>
        /// Keeps date text and number parsing independent of the machine's culture; with it the "/"
        /// in D's format stays a slash and "2.5" parses with a dot.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// Formats day first with two-digit day and month and a four-digit year, the form every
        /// request here sends and every expected message repeats.
        /// </summary>
        static string D(DateTime d) => d.ToString("dd/MM/yyyy", Inv);
        /// <summary>
        /// GetProperty throws when the answer lacks the property, so a malformed answer fails the
        /// test at once.
        /// </summary>
        static string Msg(JsonElement a) => a.GetProperty("Message").GetString();
        static bool Ok(JsonElement a) => a.GetProperty("Status").GetBoolean();

        /// <summary>Removes Ravi's leaves in the window (giving back what they took from credits)
        /// and the comp-offs, short leaves and ODs the tests add.</summary>
        static void Clean()
        {
            // All test leaves start inside these bounds, so Clean touches only leaves the tests
            // could have made.
            var (a, b) = (DateTime.Today.AddDays(41), DateTime.Today.AddDays(90));
            // Shared FROM/WHERE fragment, so every statement below picks exactly the same leaves
            // of user 4.
            const string mine = "FROM Leave_User_Details l WHERE l.UID = 4 AND l.FROM_DATE BETWEEN @a AND @b";
            // Order matters: week-off and comp-off credits are given back through the link rows
            // before the links and then the leaves are deleted; deleting leaves first would empty
            // the subqueries. GREATEST keeps a credit from going negative, e.g. AvailedDays 0.5
            // minus a linked 1 day gives 0. The last three statements drop the comp-offs, short
            // leaves and ODs inserted with an LVTEST request number.
            Execute("UPDATE Leave_WeekOff_Data w JOIN Leave_WeekOff_Link k ON k.WeekOffID = w.WeekOffID " +
                    "SET w.AvailedDays = GREATEST(w.AvailedDays - k.Days, 0) WHERE k.Leave_ID IN (SELECT l.Leave_ID " + mine + ");" +
                    "UPDATE LEAVE_COMPOFF_DATA o JOIN Leave_CompOff_Link k ON k.CompOffID = o.CompOffID " +
                    "SET o.AvailedDays = GREATEST(o.AvailedDays - k.Days, 0) WHERE k.Leave_ID IN (SELECT l.Leave_ID " + mine + ");" +
                    "DELETE FROM Leave_WeekOff_Link WHERE Leave_ID IN (SELECT l.Leave_ID " + mine + ");" +
                    "DELETE FROM Leave_CompOff_Link WHERE Leave_ID IN (SELECT l.Leave_ID " + mine + ");" +
                    "DELETE l " + mine + ";" +
                    "DELETE FROM LEAVE_COMPOFF_DATA WHERE ReqNo LIKE 'LVTEST%';" +
                    "DELETE FROM ShortLeave_Details WHERE ReqNo LIKE 'LVTEST%';" +
                    "DELETE FROM AR_Regularisation WHERE ReqNo LIKE 'LVTEST%';", ("@a", a), ("@b", b));
        }

        /// <summary>A Monday at least offset days ahead whose Friday before and the 10 days after
        /// hold no holiday of Ravi's plant, inside the window.</summary>
        static DateTime Week(int offset)
        {
            // Walks day by day from offset, stopping once the ten days after would pass day 90, so
            // the last candidate is day 80. A Monday is taken only if its Friday is at least day
            // 41 and no plant-1 holiday falls from that Friday to ten days after. For example,
            // with offset 42 and day 42 a Monday, its Friday is day 39, so it is skipped and day
            // 49 is tried.
            for (var d = DateTime.Today.AddDays(offset); d.AddDays(10) <= DateTime.Today.AddDays(90); d = d.AddDays(1))
                if (d.DayOfWeek == DayOfWeek.Monday && d.AddDays(-3) >= DateTime.Today.AddDays(41) &&
                    !Query("SELECT 1 FROM Holiday_Plant_Wise WHERE Plant_id = 1 AND Holiday_Date BETWEEN @a AND @b",
                           ("@a", d.AddDays(-3)), ("@b", d.AddDays(10))).Any())
                    return d;
            // Reached when every Monday in range hits a holiday or the window edge; the calling
            // test then fails instead of counting across a holiday.
            throw new Exception("no free week in the window");
        }

        /// <summary>
        /// Sends the short system name both as LeaveTypeText and SystemLeaveName, and takes FYear
        /// from the start date. MaximumFrequency and CertificateReqDayLmt are fixed.
        /// FutureGracePeriod defaults to "0"; the notice test passes "7".
        /// </summary>
        static JsonElement CalcDays(string type, string sys, DateTime from, DateTime to, bool firstHalf = false, bool secondHalf = false, string user = "4", string grace = "0") =>
            Call("Leave_CalculateDays", new
            {
                TokenNo = Token, UserID = user, LeaveTypeID = type, LeaveTypeText = sys, FYear = from.Year.ToString(),
                FirstHalfLeave = firstHalf, SecondHalfLeave = secondHalf, FromDate = D(from), ToDate = D(to),
                MaximumFrequency = "0", SystemLeaveName = sys, CertificateReqDayLmt = "-1", FutureGracePeriod = grace
            });

        /// <summary>Applies as the app does: days from Leave_CalculateDays (unless given), then
        /// leaveSubmitRequest.</summary>
        static JsonElement Apply(string type, string text, string sys, DateTime from, DateTime to, bool secondHalf = false, string[] compOffs = null, string days = null, byte[] file = null, string ext = ".pdf", int? year = null)
        {
            // Only the second-half flag is forwarded, so Apply never asks for a first-half leave.
            var calc = CalcDays(type, sys, from, to, secondHalf: secondHalf);
            // A given days value skips the calculated one. This lets a request that CalcDays
            // refuses still reach leaveSubmitRequest's own check. Calculated values are written
            // invariantly, e.g. 2.5 becomes "2.5".
            days ??= calc.GetProperty("NoOfDays").GetDouble().ToString(Inv);
            // The half-day statuses come from the calculation, with "0" when it answers null. The
            // balance year defaults to the start date's year. A file is sent as Base64 with its
            // extension, or both empty. Comp-off IDs go as one object each, and the week-off list
            // is always empty.
            return Call("leaveSubmitRequest", new
            {
                TokenNo = Token, UserID = "4", LeaveTypeID = type, LeaveTypeText = text, FromDate = D(from), ToDate = D(to),
                NoOfDays = days, Reason = "Family function", Address = "Pune", ContactNo = "9000000004",
                FirstHalfStatus = calc.GetProperty("firstHalfStatus").GetString() ?? "0",
                SecondHalfStatus = calc.GetProperty("SecondHalfStatus").GetString() ?? "0",
                DeliveryDate = "", SystemLeaveType = sys, BalanceYearType = (year ?? from.Year).ToString(), FileInBase64 = file == null ? "" : Convert.ToBase64String(file), FileExt = file == null ? "" : ext,
                LeaveCompOffReq = (compOffs ?? new string[0]).Select(c => new { CompOffID = c }).ToArray(),
                WKOffIDReq = new object[0]
            });
        }

        /// <summary>
        /// Every list read here sends empty date bounds.
        /// </summary>
        static JsonElement List(string op, string user) =>
            Call(op, new { TokenNo = Token, UserID = user, FromDate = "", ToDate = "" });

        /// <summary>
        /// Casting to JsonElement? makes FirstOrDefault return null for a missing request instead
        /// of a default JsonElement. An answer whose list is not an array also counts as "not
        /// listed".
        /// </summary>
        static JsonElement? Row(JsonElement list, string reqNo) =>
            list.GetProperty("objleaveGetDetailsRes").ValueKind == JsonValueKind.Array
                ? list.GetProperty("objleaveGetDetailsRes").EnumerateArray().Cast<JsonElement?>().FirstOrDefault(r => r.Value.GetProperty("ReqNo").GetString() == reqNo)
                : null;

        /// <summary>
        /// Rows here are keyed by the full type name, e.g. "Casual Leave", while Leave_GetBalance
        /// labels the same row "CL"; Single fails unless exactly one row matches.
        /// </summary>
        static JsonElement Ledger(int year, string type) =>
            Call("Leave_LeaveGetBalanceOnYear", new { TokenNo = Token, UserID = "4", Year = year.ToString() })
                .GetProperty("objLeaveBalanceType").EnumerateArray().Single(r => r.GetProperty("LeaveType").GetString() == type);

        /// <summary>
        /// Balance fields arrive as strings such as "8.0", so they are parsed invariantly before
        /// any arithmetic.
        /// </summary>
        static double Num(JsonElement r, string name) => double.Parse(r.GetProperty(name).GetString(), Inv);

        /// <summary>
        /// Collects every sender&gt;recipient pair of a stored mail whose body contains the request
        /// number; the set drops repeats. Used with Assert.Superset, it requires each such mail to
        /// go between the listed pairs.
        /// </summary>
        static HashSet<string> MailsAbout(string reqNo) =>
            Query("SELECT Mail_from, Mail_to FROM Mails_Details WHERE Mail_body LIKE @r", ("@r", "%" + reqNo + "%"))
                .Select(m => m["Mail_from"] + ">" + m["Mail_to"]).ToHashSet();

        /// <summary>
        /// EmpID is always the applicant, user 4. The default remark "ok" is what the HOD view
        /// later reads back as the RM's remarks.
        /// </summary>
        static JsonElement Decide(string op, string approver, string reqNo, string flag, string command, string remarks = "ok") =>
            Call(op, new { TokenNo = Token, EmpID = "4", UserID = approver, ReqNo = reqNo, RM_HOD_Flag = flag, Command = command, Remarks = remarks });

        [Fact]
        public void YearsBalancesAndTypeRules()
        {
            Clean();
            // The current calendar year must come back marked as selected ("1").
            var years = Call("GetFinancialCalendarYear", new { TokenNo = Token, UserId = "4" }).GetProperty("YearList").EnumerateArray().ToList();
            Assert.Equal("1", years.Single(y => y.GetProperty("YearId").GetString() == DateTime.Today.Year.ToString()).GetProperty("YearSelected").GetString());

            // The year the test window starts in, which near year end is the next year.
            int year = DateTime.Today.AddDays(41).Year;
            var balance = Call("Leave_GetBalance", new { TokenNo = Token, UserID = "4", Year = year.ToString() });
            Assert.True(Ok(balance), Msg(balance));
            Assert.Equal("Meena Iyer", balance.GetProperty("RMName").GetString());
            var types = balance.GetProperty("objLeaveType").EnumerateArray().Select(t => t.GetProperty("LeaveTypeText").GetString()).ToList();
            Assert.Contains("Paternity Leave", types);                // married man
            Assert.DoesNotContain("Maternity Leave", types);
            var cl = balance.GetProperty("objLeaveBalanceType").EnumerateArray().Single(r => r.GetProperty("LeaveType").GetString() == "CL");
            // Compared as text, so the credit must be formatted with one decimal.
            Assert.Equal("8.0", cl.GetProperty("CreditedIn").GetString());
            // The balance must equal carried plus credited, minus availed, minus pending; e.g. 2 +
            // 8 - 3 - 1 = 6.
            Assert.Equal(Num(cl, "CarryForwarded") + Num(cl, "CreditedIn") - Num(cl, "AvailedIn") - Num(cl, "PendingForApproval"), Num(cl, "Balance"));
            // Both balance operations must agree on the same Casual Leave figure.
            Assert.Equal(Num(cl, "Balance"), Num(Ledger(year, "Casual Leave"), "Balance"));

            var casual = Call("Leave_GetDataOnLeaveTypeChange", new { TokenNo = Token, UserID = "4", LeaveTypeID = "1", LeaveTypeText = "Casual Leave", FYear = year.ToString() });
            Assert.True(Ok(casual), Msg(casual));
            Assert.Equal("CL", casual.GetProperty("SystemLeaveName").GetString());
            // This 3-day limit is the one the policy test later breaks.
            Assert.Equal("3", casual.GetProperty("AtAtimedays").GetString());
            Assert.True(casual.GetProperty("IsFirstHalfVisable").GetBoolean());
            var weekOff = Call("Leave_GetDataOnLeaveTypeChange", new { TokenNo = Token, UserID = "4", LeaveTypeID = "11", LeaveTypeText = "Week Off", FYear = year.ToString() });
            Assert.True(weekOff.GetProperty("IsWeekOffVisable").GetBoolean());
            Assert.Equal("Week off worked", weekOff.GetProperty("UsersWeekOff")[0].GetProperty("WeekOfType").GetString());
            var maternity = Call("Leave_GetDataOnLeaveTypeChange", new { TokenNo = Token, UserID = "4", LeaveTypeID = "4", LeaveTypeText = "Maternity Leave", FYear = year.ToString() });
            // This user is not offered maternity leave, so its type details are refused.
            Assert.Equal("Data Not Found", Msg(maternity));

            Assert.Equal("Invalid User Id", Msg(Call("Leave_GetBalance", new { TokenNo = Token, UserID = "", Year = year.ToString() })));
        }

        [Fact]
        public void DaysCountHalfDaysAndWeekOffsByType()
        {
            // Does not call Clean; it only asks for day counts.
            var mon = Week(44);
            // Monday to Wednesday with the second half of the first day: three days less a half
            // gives 2.5, reported as SecondHalfStatus "2" and firstHalfStatus "0".
            var halfStart = CalcDays("1", "CL", mon, mon.AddDays(2), secondHalf: true);
            Assert.True(Ok(halfStart), Msg(halfStart));
            Assert.Equal(2.5, halfStart.GetProperty("NoOfDays").GetDouble());
            Assert.Equal("2", halfStart.GetProperty("SecondHalfStatus").GetString());
            Assert.Equal("0", halfStart.GetProperty("firstHalfStatus").GetString());

            // Friday to Monday: the Sunday week off counts for earned leave (sandwich), not for casual
            double casual = CalcDays("1", "CL", mon.AddDays(-3), mon).GetProperty("NoOfDays").GetDouble();
            // Week keeps this Friday-to-Monday span free of plant holidays, so the one-day
            // difference comes only from the week off.
            double earned = CalcDays("3", "PL", mon.AddDays(-3), mon).GetProperty("NoOfDays").GetDouble();
            Assert.Equal(earned - 1, casual);

            // A single day cannot be both halves.
            Assert.Equal("from date and to date are same then user is not allowed to select both first half and second half",
                         Msg(CalcDays("1", "CL", mon, mon, firstHalf: true, secondHalf: true)));
            // A date well before the user joined is refused.
            Assert.Equal("You can not apply for a leave before joining date.", Msg(CalcDays("1", "CL", new DateTime(2019, 12, 2), new DateTime(2019, 12, 2))));
            // An empty user is refused with this exact capitalisation, which differs from
            // Leave_GetBalance's.
            Assert.Equal("Invalid User ID", Msg(CalcDays("1", "CL", mon, mon, user: "")));
        }

        [Fact]
        public void EarnedLeaveOfAWeekIsRefusedOnlyInsideItsNoticePeriod()
        {
            // Earned leave (PL) asks 7 days' notice; a week of it may not start or end on a day off.
            Func<int, DateTime> week = offset => Enumerable.Range(offset, 60).Select(n => DateTime.Today.AddDays(n)).First(d =>
                d.Year == d.AddDays(6).Year && !Query("SELECT 1 FROM Users WHERE UID = 4 AND (Leave_IsOffDay(4, @a) = 1 OR Leave_IsOffDay(4, @b) = 1)",
                    ("@a", d), ("@b", d.AddDays(6))).Any());
            // Finds the first day from the offset, within 60 days, whose start and sixth day after
            // fall in one year (FYear follows the start) and are both working days for user 4.
            // Leave_IsOffDay is evaluated once per matching Users row.
            var far = week(9);
            // Starting at least 9 days ahead lies outside the 7-day notice given as
            // FutureGracePeriod.
            var ahead = CalcDays("3", "PL", far, far.AddDays(6), grace: "7");
            Assert.True(Ok(ahead), Msg(ahead));
            // Seven calendar days count in full, because earned leave counts the days off inside
            // the span.
            Assert.Equal(7, ahead.GetProperty("NoOfDays").GetDouble());

            // Starts from tomorrow, inside the 7-day notice period.
            var near = week(1);
            Assert.Equal("You can apply leave in 7 days advance only.", Msg(CalcDays("3", "PL", near, near.AddDays(6), grace: "7")));
        }

        [Fact]
        public void LeaveIsApprovedByRmThenHodAndTakenFromTheBalance()
        {
            Clean();
            var mon = Week(42);
            var before = Ledger(mon.Year, "Casual Leave");
            // The push count and the highest stored MsgID are baselines, so later checks see only
            // notifications sent after this point. IFNULL gives 0 on an empty table.
            int pushes = Pushes().Count;
            int lastMsg = Convert.ToInt32(Query("SELECT IFNULL(MAX(MsgID), 0) AS m FROM MobApp_PushNotification").Single()["m"]);

            // Monday and Tuesday of a holiday-free week: 2 days of casual leave.
            var submit = Apply("1", "Casual Leave", "CL", mon, mon.AddDays(1));
            Assert.True(Ok(submit), Msg(submit));
            string reqNo = submit.GetProperty("RequestNo").GetString();
            var row = Query("SELECT LEAVE_STATUS, NO_OF_DAYS, APPROVER1, APPROVER2 FROM Leave_User_Details WHERE Req_No = @r", ("@r", reqNo)).Single();
            // A new leave is pending (status 0) for 2 days, with approver 1 the RM (UID 3) and
            // approver 2 the HOD (UID 2). The direct casts fail if the columns come back as other
            // types.
            Assert.Equal((0, 2.0m, 3, 2), (Convert.ToInt32(row["LEAVE_STATUS"]), (decimal)row["NO_OF_DAYS"], (int)row["APPROVER1"], (int)row["APPROVER2"]));
            Assert.Superset(new HashSet<string> { "ess.noreply@ess.example>ravi.kumar@ess.example", "ravi.kumar@ess.example>meena.iyer@ess.example" }, MailsAbout(reqNo));
            Assert.Contains(Pushes().Skip(pushes), p => p.GetProperty("to").GetString() == "device-meena"
                            && p.GetProperty("notification").GetProperty("body").GetString() == "Ravi Kumar requested for leave.");
            // Exactly one stored notification for the RM in module 1 must be newer than the
            // baseline.
            Assert.Single(Query("SELECT 1 FROM MobApp_PushNotification WHERE MsgID > @m AND UserID = 3 AND ModuleID = 1 AND Message = 'Ravi Kumar requested for leave.'", ("@m", lastMsg)));

            Assert.Equal("Pending", Row(List("Leave_HistoryList", "4"), reqNo)?.GetProperty("LeaveFinalStatus").GetString());
            Assert.NotNull(Row(List("Leave_PendingList", "3"), reqNo));
            // The HOD sees nothing until the RM has decided.
            Assert.Null(Row(List("ConLeave_PendingList", "2"), reqNo));
            var view = Call("ViewRequestDetails", new { TokenNo = Token, ReqNo = reqNo, Mode = "RMHOD" });
            // To_Date text carries the day part in parentheses; splitting on both brackets makes
            // it element 1, e.g. "x (Full Day)" gives "x ", "Full Day", "".
            Assert.Equal(("RM", "Full Day", "Ravi Kumar"), (view.GetProperty("RM_HOD_Flag").GetString(), view.GetProperty("To_Date").GetString().Split('(', ')')[1], view.GetProperty("EmpName").GetString()));

            // After the RM approves, the request moves to the RM's archive as pending with the HOD
            // and appears in the HOD's pending list.
            Assert.True(Ok(Decide("LeaveApproveDisApprove", "3", reqNo, "RM", "APPROVE")));
            Assert.Equal("Pending with HOD", Row(List("Leave_ArchiveList", "3"), reqNo)?.GetProperty("LeaveFinalStatus").GetString());
            Assert.Null(Row(List("Leave_PendingList", "3"), reqNo));
            Assert.NotNull(Row(List("ConLeave_PendingList", "2"), reqNo));
            var conView = Call("ConViewRequestDetails", new { TokenNo = Token, ReqNo = reqNo, Mode = "RMHOD" });
            Assert.Equal(("HOD", "Approved", "ok"), (conView.GetProperty("RM_HOD_Flag").GetString(), conView.GetProperty("RMStatus").GetString(), conView.GetProperty("RMRemarks").GetString()));

            Assert.True(Ok(Decide("ConLeaveApproveDisApprove", "2", reqNo, "HOD", "APPROVE", "enjoy")));
            Assert.Equal("Approved", Row(List("ConLeave_ArchiveList", "2"), reqNo)?.GetProperty("LeaveFinalStatus").GetString());
            Assert.Null(Row(List("ConLeave_PendingList", "2"), reqNo));
            // After both approvals the leave and both approver statuses are 1.
            Assert.Equal((1, 1, 1), Query("SELECT LEAVE_STATUS, APPROVER1_STATUS, APPROVER2_STATUS FROM Leave_User_Details WHERE Req_No = @r", ("@r", reqNo))
                .Select(r => (Convert.ToInt32(r["LEAVE_STATUS"]), Convert.ToInt32(r["APPROVER1_STATUS"]), Convert.ToInt32(r["APPROVER2_STATUS"]))).Single());
            Assert.Superset(new HashSet<string> { "meena.iyer@ess.example>ravi.kumar@ess.example", "meena.iyer@ess.example>arjun.rao@ess.example",
                                                  "arjun.rao@ess.example>ravi.kumar@ess.example" }, MailsAbout(reqNo));
            // Exactly two approval pushes reach the applicant, one per approval level.
            Assert.Equal(2, Pushes().Skip(pushes).Count(p => p.GetProperty("to").GetString() == "device-ravi"
                            && p.GetProperty("notification").GetProperty("body").GetString() == "Your leave request approve."));

            var after = Ledger(mon.Year, "Casual Leave");
            // Taken before submitting, the baseline shows the 2 days moved to availed and off the
            // balance once fully approved.
            Assert.Equal(Num(before, "AvailedIn") + 2, Num(after, "AvailedIn"));
            Assert.Equal(Num(before, "Balance") - 2, Num(after, "Balance"));
            // An unknown request number is answered with this message.
            Assert.Equal("No Request to Display.", Msg(Call("ViewRequestDetails", new { TokenNo = Token, ReqNo = "LV-0000-00000", Mode = "USER" })));
        }

        [Fact]
        public void RmDisapprovalClosesTheLeaveAndFreesTheBalance()
        {
            Clean();
            var mon = Week(50);
            var before = Ledger(mon.Year, "Sick Leave");
            int pushes = Pushes().Count;
            // A single Wednesday of sick leave.
            var submit = Apply("2", "Sick Leave", "SL", mon.AddDays(2), mon.AddDays(2));
            Assert.True(Ok(submit), Msg(submit));
            string reqNo = submit.GetProperty("RequestNo").GetString();
            // Submitting holds one day as pending before any decision.
            Assert.Equal(Num(before, "PendingForApproval") + 1, Num(Ledger(mon.Year, "Sick Leave"), "PendingForApproval"));

            // After an RM refusal the HOD is never asked: HODStatus reads "NA", the HOD list stays
            // empty, and the pending day returns to the balance.
            Assert.True(Ok(Decide("LeaveApproveDisApprove", "3", reqNo, "RM", "DISAPPROVE", "short staffed")));
            var mine = Row(List("Leave_HistoryList", "4"), reqNo).Value;
            Assert.Equal(("Disapproved", "Disapproved", "NA"), (mine.GetProperty("LeaveFinalStatus").GetString(),
                         mine.GetProperty("Rm_Status").GetString(), mine.GetProperty("HODStatus").GetString()));
            Assert.Null(Row(List("ConLeave_PendingList", "2"), reqNo));
            Assert.Equal(Num(before, "Balance"), Num(Ledger(mon.Year, "Sick Leave"), "Balance"));
            Assert.Contains("meena.iyer@ess.example>ravi.kumar@ess.example", MailsAbout(reqNo));
            Assert.Contains(Pushes().Skip(pushes), p => p.GetProperty("to").GetString() == "device-ravi"
                            && p.GetProperty("notification").GetProperty("body").GetString() == "Your leave request disapprove.");
        }

        [Fact]
        public void UserCancelsAFutureLeaveOnceAndItsDocumentOpens()
        {
            Clean();
            var mon = Week(55);
            // A fresh Guid makes the bytes unique to this run, so matching them proves the served
            // file is this upload.
            var document = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n% leave test " + Guid.NewGuid() + "\n");
            var submit = Apply("1", "Casual Leave", "CL", mon.AddDays(3), mon.AddDays(3), file: document);
            string reqNo = submit.GetProperty("RequestNo").GetString();
            // The medical document opens at the address the view answers.
            var attached = Call("ViewRequestDetails", new { TokenNo = Token, ReqNo = reqNo, Mode = "USER" }).GetProperty("FilePath").GetString();
            // The returned FilePath is fetched over HTTP and must serve the uploaded bytes
            // unchanged.
            Assert.Equal(document, Http.GetByteArrayAsync(attached).Result);
            // only documents and images are taken
            Assert.Equal("Invalid File Extension", Msg(Apply("1", "Casual Leave", "CL", mon.AddDays(1), mon.AddDays(1), file: document, ext: ".aspx")));
            var cancellable = Row(List("Leave_LeaveUserCancelDetails", "4"), reqNo);
            Assert.NotNull(cancellable);
            // Leave_Cancel takes the LeaveId from the cancellable list, not the request number.
            string leaveId = cancellable.Value.GetProperty("LeaveId").GetString();

            var cancel = Call("Leave_Cancel", new { TokenNo = Token, UserID = "4", LeaveId = leaveId, Remarks = "plans changed" });
            Assert.Equal((true, "Leave cancelled successfully."), (Ok(cancel), Msg(cancel)));
            // Status 3 marks a cancelled leave, beside 0 pending and 1 approved.
            Assert.Equal(3, Convert.ToInt32(Query("SELECT LEAVE_STATUS FROM Leave_User_Details WHERE Leave_ID = @i", ("@i", leaveId)).Single()["LEAVE_STATUS"]));
            Assert.Null(Row(List("Leave_LeaveUserCancelDetails", "4"), reqNo));
            Assert.Null(Row(List("Leave_PendingList", "3"), reqNo));
            var view = Call("ViewRequestDetails", new { TokenNo = Token, ReqNo = reqNo, Mode = "USER" });
            Assert.Equal((true, "plans changed", "Ravi Kumar"), (view.GetProperty("IsCancelDetailsVisable").GetBoolean(),
                         view.GetProperty("CancelRemarks").GetString(), view.GetProperty("CancelBy").GetString()));

            // A second cancel of the same leave is refused.
            var again = Call("Leave_Cancel", new { TokenNo = Token, UserID = "4", LeaveId = leaveId, Remarks = "again" });
            Assert.Equal((false, "This leave is already cancelled."), (Ok(again), Msg(again)));
            // An empty UserID on cancel gets this message.
            Assert.Equal("Invalid Employee ID", Msg(Call("Leave_Cancel", new { TokenNo = Token, UserID = "", LeaveId = leaveId, Remarks = "x" })));
        }

        [Fact]
        public void CompOffLeaveTakesTheNamedCompOffBeforeItExpires()
        {
            Clean();
            var mon = Week(60);
            var leaveDay = mon.AddDays(1);
            // Two approved one-day comp-offs: CO1, earned 8 days ago, expires 20 days after the
            // leave day; CO2, earned yesterday, expires the day before the leave day.
            Execute("INSERT INTO LEAVE_COMPOFF_DATA (UserID, ReqNo, ReqDate, CompOffDate, DayType, NoOfDays, ApprovalLevel, Approver1_Status, Approver2_Status, IsApproved, ExpiryDate) VALUES " +
                    "(4, 'LVTEST-CO1', NOW(), CURDATE() - INTERVAL 8 DAY, 'Week Off', 1, 2, 1, 1, 1, @late), " +
                    "(4, 'LVTEST-CO2', NOW(), CURDATE() - INTERVAL 1 DAY, 'Week Off', 1, 2, 1, 1, 1, @early)",
                    ("@late", leaveDay.AddDays(20)), ("@early", leaveDay.AddDays(-1)));
            // The IDs are cast to CHAR so they come back as strings for the dictionary and the
            // request.
            var ids = Query("SELECT ReqNo, CAST(CompOffID AS CHAR) AS id FROM LEAVE_COMPOFF_DATA WHERE ReqNo LIKE 'LVTEST-CO%'").ToDictionary(r => (string)r["ReqNo"], r => (string)r["id"]);

            var type = Call("Leave_GetDataOnLeaveTypeChange", new { TokenNo = Token, UserID = "4", LeaveTypeID = "5", LeaveTypeText = "Comp Off", FYear = leaveDay.Year.ToString() });
            Assert.True(type.GetProperty("IsCompOffVisable").GetBoolean(), Msg(type));
            // The comp-offs offered for this type must be only among the two inserted here.
            Assert.Superset(ids.Values.ToHashSet(), type.GetProperty("UsersCompOff").EnumerateArray().Select(c => c.GetProperty("CompOffID").GetString()).ToHashSet());

            var expired = Apply("5", "Comp Off", "COMP OFF", leaveDay, leaveDay, compOffs: new[] { ids["LVTEST-CO2"] });
            Assert.False(Ok(expired));
            // The refusal names the comp-off, its earning date and its expiry date.
            Assert.Equal($"Error : Comp off LVTEST-CO2 of {D(DateTime.Today.AddDays(-1))} expires on {D(leaveDay.AddDays(-1))}, before the leave.", Msg(expired));

            var taken = Apply("5", "Comp Off", "COMP OFF", leaveDay, leaveDay, compOffs: new[] { ids["LVTEST-CO1"] });
            Assert.True(Ok(taken), Msg(taken));
            // Taking CO1 marks one day availed and records the leave day as its apply date.
            var used = Query("SELECT AvailedDays, LeaveApplyDate FROM LEAVE_COMPOFF_DATA WHERE ReqNo = 'LVTEST-CO1'").Single();
            Assert.Equal((1.0m, leaveDay), ((decimal)used["AvailedDays"], (DateTime)used["LeaveApplyDate"]));

            string leaveId = Query("SELECT CAST(Leave_ID AS CHAR) AS id FROM Leave_User_Details WHERE Req_No = @r", ("@r", taken.GetProperty("RequestNo").GetString())).Single()["id"].ToString();
            // Cancelling the comp-off leave gives the day back, so AvailedDays returns to 0.
            Call("Leave_Cancel", new { TokenNo = Token, UserID = "4", LeaveId = leaveId, Remarks = "not needed" });
            Assert.Equal(0.0m, (decimal)Query("SELECT AvailedDays FROM LEAVE_COMPOFF_DATA WHERE ReqNo = 'LVTEST-CO1'").Single()["AvailedDays"]);
            Clean();   // the added comp-offs would show in the comp-off module's lists
        }

        [Fact]
        public void RequestsAgainstThePolicyAreRefused()
        {
            Clean();
            var mon = Week(65);
            // This Monday-to-Tuesday casual leave is what the later requests collide with.
            var first = Apply("1", "Casual Leave", "CL", mon, mon.AddDays(1));
            Assert.True(Ok(first), Msg(first));
            string reqNo = first.GetProperty("RequestNo").GetString();

            // the same days again
            string overlap = $"You have already applied Casual Leave ({reqNo}) from {D(mon)} to {D(mon.AddDays(1))}.";
            // Tuesday to Wednesday overlaps on Tuesday; the message names the first request and
            // its dates.
            Assert.Equal(overlap, Msg(CalcDays("1", "CL", mon.AddDays(1), mon.AddDays(2))));
            // days is given because the calculation refuses this span, so the submit check is
            // reached and answers with "Error : " in front.
            Assert.Equal("Error : " + overlap, Msg(Apply("1", "Casual Leave", "CL", mon, mon.AddDays(1), days: "2")));
            // more days at a time than the type allows, more than the balance
            Assert.Equal("Casual Leave can avail only for 3 days at a time", Msg(Apply("1", "Casual Leave", "CL", mon.AddDays(2), mon.AddDays(7))));
            Assert.Equal("You Can not take leave more than Balance leave.", Msg(Apply("2", "Sick Leave", "SL", mon.AddDays(2), mon.AddDays(10))));
            // earned leave right after casual leave
            Assert.Equal("PL can not be clubbed with Casual Leave", Msg(Apply("3", "Earned Leave", "PL", mon.AddDays(2), mon.AddDays(3))));
            // dates outside the chosen balance year
            Assert.Equal("Leave date year mismatched from calendar year.", Msg(Apply("2", "Sick Leave", "SL", mon.AddDays(2), mon.AddDays(2), year: mon.Year + 1)));

            // a short leave or an OD on one of the days
            Execute("INSERT INTO ShortLeave_Details (UserID, ReqNo, ReqDate, LeaveDate) VALUES (4, 'LVTEST-SL', NOW(), @d)", ("@d", mon.AddDays(3)));
            // The short leave sits on Thursday, so a Thursday-to-Friday span is refused.
            Assert.Equal($"You have already applied short leave (LVTEST-SL) on {D(mon.AddDays(3))}.", Msg(CalcDays("2", "SL", mon.AddDays(3), mon.AddDays(4))));
            // Regularisation type 5 on Friday is what the refusal below calls an OD.
            Execute("INSERT INTO AR_Regularisation (ReqNo, UserID, RegularisationType, FromDate, ToDate, FromTime, ToTime, ReqDate) VALUES ('LVTEST-OD', 4, 5, @d, @d, '9:0', '18:0', NOW())", ("@d", mon.AddDays(4)));
            Assert.Equal($"You have already applied OD (LVTEST-OD) on {D(mon.AddDays(4))}.", Msg(CalcDays("2", "SL", mon.AddDays(4), mon.AddDays(4))));

            // After all the refusals, only the first request is still live (status 0 or 1) in the
            // window.
            Assert.Single(Query("SELECT 1 FROM Leave_User_Details WHERE UID = 4 AND FROM_DATE BETWEEN @a AND @b AND LEAVE_STATUS IN (0, 1)",
                                ("@a", DateTime.Today.AddDays(41)), ("@b", DateTime.Today.AddDays(90))));
            Clean();   // the added short leave and OD would show in those modules' lists
        }

        [Fact]
        public void ListsAndYearBalanceRefuseAWrongToken()
        {
            foreach (var op in new[] { "Leave_LeaveGetBalanceOnYear", "Leave_PendingList", "Leave_HistoryList", "Leave_ArchiveList",
                                       "Leave_LeaveUserCancelDetails", "ConLeave_PendingList", "ConLeave_ArchiveList" })
            {
                var answer = Call(op, new { TokenNo = "wrong-token", UserID = "3", FromDate = "", ToDate = "", Year = DateTime.Today.Year.ToString() });
                Assert.Equal((false, "Invalid Token Number."), (Ok(answer), Msg(answer)));
            }
        }
    }
}
