/*
 * Runs the attendance operations end to end for the employee with UID 4 on the current day:
 * punching in and out, the button status, the month's attendance list with its legend, and the
 * calendar view. Each test starts with ClearToday, so neither the register nor the punch log holds
 * a row for today. It then drives the service through the Punch and Status helpers. It checks both
 * the JSON answers and the rows written to TBLTIMEREGISTER and MobApp_PunchInOut_Log, so the tests
 * depend on those deletes running before any punch.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;
using static AppServices.Tests.Service;

namespace AppServices.Tests
{
    /// <summary>Punch in/out, punch status, my attendance and the attendance calendar, for Ravi
    /// (UID 4, E1001, mode A, Pune office geo-fence) on today's date.</summary>
    public class AttendanceTests
    {
        /// <summary>
        /// The service takes the user id as the string "4", while the SQL in this class uses the
        /// number 4; changing the test user means changing both.
        /// </summary>
        const string Uid = "4", EmpCode = "E1001";
        const string InsideLat = "18.5205", InsideLong = "73.8568";   // ~10 m from the Pune main gate
        /// <summary>
        /// Invariant culture keeps the "tt" designator as "AM"/"PM" and the date separators as "/",
        /// whatever culture the test host runs in.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Removes Ravi's punches of today so every test starts from an unpunched day.</summary>
        static void ClearToday()
        {
            // Both today's register row and today's punch-log rows are removed. Without this, a
            // punch from an earlier test would make "In" answer "already punched in", and the log
            // assertions would see extra rows.
            Execute("DELETE FROM TBLTIMEREGISTER WHERE UserID = @u AND DATEOFFICE = CURDATE()", ("@u", 4));
            Execute("DELETE FROM MobApp_PunchInOut_Log WHERE UserID = @u AND WorkDate = CURDATE()", ("@u", 4));
        }

        /// <summary>
        /// Every default describes an accepted punch: coordinates inside the fence, a non-empty
        /// address and UID 4. Each test overrides one argument to provoke one refusal. An image is
        /// sent only when fileExt is given, as a few fixed bytes in Base64. The punch time is the
        /// test machine's local time in dd/MM/yyyy HH:mm.
        /// </summary>
        static JsonElement Punch(string type, string lat = InsideLat, string address = "Pune Head Office", string userId = Uid, string fileExt = null) =>
            Call("SavePunchInOutDetails", new
            {
                TokenNo = Token, UserID = userId, Latitude = lat, Longitude = InsideLong, Address = address, Type = type,
                DateTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm"), AttendanceType = "A",
                FileExt = fileExt, FileInBase64 = fileExt == null ? null : Convert.ToBase64String(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 })
            });

        static JsonElement Status() => Call("GetInOutStatus", new { TokenNo = Token, EmpCode, UserID = Uid });

        /// <summary>
        /// Single throws when today has no register row, or more than one. Callers may use it only
        /// after a punch has been accepted.
        /// </summary>
        static (object In1, object Out2) TodayRegister()
        {
            var r = Query("SELECT IN1, OUT2 FROM TBLTIMEREGISTER WHERE UserID = 4 AND DATEOFFICE = CURDATE()").Single();
            return (r["IN1"], r["OUT2"]);
        }

        static string Msg(JsonElement a) => a.GetProperty("Message").GetString();

        [Fact]
        public void PunchInThenStatusThenPunchOut()
        {
            ClearToday();
            var before = Status();
            // On an unpunched day, only the In button is expected.
            Assert.True(before.GetProperty("IsInButtonVisable").GetBoolean());
            Assert.False(before.GetProperty("IsOutButtonVisable").GetBoolean());
            var fence = before.GetProperty("LatlongdisattList").EnumerateArray().ToList();
            // The status answer also carries the geo-fence list, expected as order ids 2 and 3
            // with a 100 m radius on the first.
            Assert.Equal(new[] { "2", "3" }, fence.Select(p => p.GetProperty("Orderid").GetString()));
            Assert.Equal("100", fence[0].GetProperty("Distance").GetString());

            var punchIn = Punch("In", fileExt: ".jpg");
            Assert.True(punchIn.GetProperty("Status").GetBoolean());
            var (in1, out2) = TodayRegister();
            // The success message repeats IN1 in 12-hour form. For example, IN1 at 13:05 gives
            // "Punch In Successfully at 01:05 PM.".
            Assert.Equal("Punch In Successfully at " + ((DateTime)in1).ToString("hh:mm tt", Inv) + ".", Msg(punchIn));
            Assert.Equal(DBNull.Value, out2);
            var log = Query("SELECT FilePath, Accepted, DistanceM FROM MobApp_PunchInOut_Log WHERE UserID = 4 AND WorkDate = CURDATE()").Single();
            // The stored image name is the UID, "_IN", fourteen digits and the sent extension, for
            // example 4_IN followed by 14 digits and .jpg. The next line checks that the file
            // exists under the image folder.
            Assert.Matches(@"^4_IN\d{14}\.jpg$", (string)log["FilePath"]);
            Assert.True(File.Exists(Path.Combine("/tmp/appservices/files/AttendanceImage", (string)log["FilePath"])));
            // The log records the computed distance from the fence, which must fall inside the 100
            // m radius.
            Assert.True(Convert.ToInt32(log["DistanceM"]) < 100);

            var during = Status();
            Assert.False(during.GetProperty("IsInButtonVisable").GetBoolean());
            Assert.True(during.GetProperty("IsOutButtonVisable").GetBoolean());
            // OutTime here acts as a count of punches so far: "1" after the in-punch and "2" after
            // the out-punch.
            Assert.Equal("1", during.GetProperty("OutTime").GetString());

            var punchOut = Punch("Out");
            Assert.StartsWith("Punch Out Successfully at ", Msg(punchOut));
            Assert.NotEqual(DBNull.Value, TodayRegister().Out2);
            var after = Status();
            Assert.Equal("2", after.GetProperty("OutTime").GetString());
            // After punching out, the Out button is still expected to be visible.
            Assert.True(after.GetProperty("IsOutButtonVisable").GetBoolean());
        }

        [Fact]
        public void MonthShowsTheDayPunchedTodayApprovedLeaveHolidaysWeekOffsAndLegend()
        {
            ClearToday();
            Punch("In");
            var in1 = (DateTime)TodayRegister().In1;
            var today = DateTime.Today;
            // The attendance list has one row per day of the current month, so this count is also
            // the expected row count.
            int days = DateTime.DaysInMonth(today.Year, today.Month);
            // An approved casual leave (leave module's table) on another working day of this month.
            var leaveDay = Enumerable.Range(1, days).Select(d => new DateTime(today.Year, today.Month, d))
                .First(d => d != today && Query("SELECT Attendance_IsWeekOff(4, @d) + (Attendance_HolidayName(4, @d) IS NOT NULL) AS off", ("@d", d)).Single()["off"].ToString() == "0");
            Execute("DELETE FROM Leave_User_Details WHERE Req_No = 'ATT-TEST-LV'");
            // Leave type 1 is inserted with status 1 and both approver statuses 1, which makes it
            // an approved leave. The test expects it to show as "LV" with the tooltip "Casual
            // Leave". The fixed Req_No lets the deletes before and after remove exactly this row.
            Execute("INSERT INTO Leave_User_Details (Req_No, UID, LEAVE_TYPE, FROM_DATE, TO_DATE, NO_OF_DAYS, LEAVE_STATUS, LEAVE_YEAR, REQ_DATE, " +
                    "ApprovalLevel, APPROVER1, APPROVER1_STATUS, APPROVER2, APPROVER2_STATUS) VALUES ('ATT-TEST-LV', 4, 1, @d, @d, 1, 1, @y, NOW(), 2, 3, 1, 2, 1)",
                    ("@d", leaveDay), ("@y", today.Year));
            JsonElement mine;
            // The finally block removes the leave even when the call throws, so the approved leave
            // never stays in the leave module's data.
            try { mine = Call("GetMyAttendance", new { TokenNo = Token, UserId = Uid, Date = today.ToString("dd/MM/yyyy", Inv) }); }
            finally { Execute("DELETE FROM Leave_User_Details WHERE Req_No = 'ATT-TEST-LV'"); }
            Assert.True(mine.GetProperty("Status").GetBoolean());
            var rows = mine.GetProperty("objMyAttendanceRes").EnumerateArray().ToList();
            Assert.Equal(days, rows.Count);
            // Rows are in day order, so day d sits at index d - 1.
            var row = rows[today.Day - 1];
            Assert.Equal(today.ToString("dd/MM/yyyy", Inv), row.GetProperty("DateOffice").GetString());
            Assert.Equal(today.ToString("dd/MM/yy", Inv), row.GetProperty("DateOffice2").GetString());
            Assert.Equal(in1.ToString("hh:mm tt", Inv), row.GetProperty("InTime").GetString());
            // Without an out-punch, OutTime reads "N/A".
            Assert.Equal("N/A", row.GetProperty("OutTime").GetString());
            Assert.Equal("P", row.GetProperty("Status").GetString());
            Assert.Equal(EmpCode, row.GetProperty("PayCode").GetString());
            var leave = rows[leaveDay.Day - 1];
            Assert.Equal(("LV", "Casual Leave"), (leave.GetProperty("Status").GetString(), leave.GetProperty("ToolTip").GetString()));

            // Unpunched days: a plant-1 holiday shows HLD with its name, another Sunday shows WO.
            var holidays = Query("SELECT DAY(Holiday_Date) AS d, Holiday_name FROM Holiday_Plant_Wise WHERE Plant_id = 1 AND YEAR(Holiday_Date) = @y AND MONTH(Holiday_Date) = @m",
                ("@y", today.Year), ("@m", today.Month)).ToDictionary(h => Convert.ToInt32(h["d"]), h => (string)h["Holiday_name"]);
            for (int d = 1; d <= days; d++)
            {
                var r = rows[d - 1];
                // Only unpunched, non-leave days are checked. A holiday takes precedence over a
                // Sunday, and ordinary unpunched weekdays are not checked at all.
                if (r.GetProperty("InTime").GetString() != "N/A" || r.GetProperty("Status").GetString() == "LV") continue;
                if (holidays.TryGetValue(d, out var name))
                    Assert.Equal(("HLD", name), (r.GetProperty("Status").GetString(), r.GetProperty("ToolTip").GetString()));
                else if (new DateTime(today.Year, today.Month, d).DayOfWeek == DayOfWeek.Sunday)
                    Assert.Equal("WO", r.GetProperty("Status").GetString());
            }

            // The legend counts the month's days of each status.
            foreach (var a in mine.GetProperty("MyAttendanceAbbreviationRes").EnumerateArray())
                Assert.Equal(rows.Count(r => r.GetProperty("Status").GetString() == a.GetProperty("ShortDesc").GetString()).ToString(),
                             a.GetProperty("AbbreviationDayCount").GetString());

            var cal = Call("GetAttendanceCalendar", new { TokenNo = Token, UserId = Uid, Date = today.ToString("dd/MM/yyyy", Inv) });
            var day = cal.GetProperty("objCalendarRes").EnumerateArray().ElementAt(today.Day - 1);
            // The calendar uses month-first dates and a 24-hour in-time, unlike the attendance
            // list. For example, IN1 at 13:05 appears here as "13:05" but as "01:05 PM" in the
            // list. sOutTime is empty while there is no out-punch.
            Assert.Equal(today.ToString("MM/dd/yyyy", Inv), day.GetProperty("Date").GetString());
            Assert.Equal((in1.ToString("HH:mm", Inv), "In Time", "", "P"),
                (day.GetProperty("sInTime").GetString(), day.GetProperty("InTime").GetString(), day.GetProperty("sOutTime").GetString(), day.GetProperty("DayStatus").GetString()));
        }

        [Fact]
        public void RefusedPunchesAndRequestsWithoutUser()
        {
            ClearToday();
            var noUser = Punch("In", userId: "");
            Assert.Equal(("Enter User Id", false), (Msg(noUser), noUser.GetProperty("Status").GetBoolean()));
            Assert.Equal("Address not captured", Msg(Punch("In", address: "")));
            Assert.Equal("Please punch in before you punch out.", Msg(Punch("Out")));
            // 18.6000 lies about 0.08 degrees of latitude north of 18.5205, roughly 8.8 km, so it
            // is far outside the 100 m radius.
            Assert.Contains("Please locate yourself within radius of 100 meter", Msg(Punch("In", lat: "18.6000")));
            // None of the four refused punches above may create a register row for today.
            Assert.Empty(Query("SELECT 1 FROM TBLTIMEREGISTER WHERE UserID = 4 AND DATEOFFICE = CURDATE()"));

            Punch("In");
            var in1 = TodayRegister().In1;
            var again = Punch("In");
            Assert.True(again.GetProperty("Status").GetBoolean());
            // A repeated punch-in still answers Status true, but the next line shows that it keeps
            // the first IN1.
            Assert.Equal("You have already punched in today at " + ((DateTime)in1).ToString("hh:mm tt", Inv) + ".", Msg(again));
            Assert.Equal(in1, TodayRegister().In1);
            // Exactly four log rows are expected in LogID order. Two of the earlier refusals leave
            // a row, the third row is the accepted punch-in, and the last is the repeated
            // punch-in, logged as not accepted.
            Assert.Equal(new long[] { 0, 0, 1, 0 },
                Query("SELECT Accepted FROM MobApp_PunchInOut_Log WHERE UserID = 4 AND WorkDate = CURDATE() ORDER BY LogID").Select(r => Convert.ToInt64(r["Accepted"])));

            Assert.Equal("Enter User Id", Msg(Call("GetInOutStatus", new { TokenNo = Token, EmpCode = "", UserID = Uid })));
            Assert.Equal("Enter User Id", Msg(Call("GetMyAttendance", new { TokenNo = Token, UserId = "", Date = "01/01/2026" })));
            // The calendar words an empty user differently from the other operations, and it
            // answers "Data Not Found" for an unknown user id.
            Assert.Equal("Invalid User Id", Msg(Call("GetAttendanceCalendar", new { TokenNo = Token, UserId = "", Date = "01/01/2026" })));
            Assert.Equal("Data Not Found", Msg(Call("GetAttendanceCalendar", new { TokenNo = Token, UserId = "999", Date = "01/01/2026" })));
        }
    }
}
