/*
 * Covers the holiday and plant lookups, sign-in with its profile answer and device capture, the
 * profile, push-token, logout, settings, menu and contact operations, and password change and
 * recovery. Answers are checked against values read back from the same database with Query and
 * Cell. Password tests act only on UID 5 (E2001) and call RestoreSeedPassword before and, where
 * they change it, after, so the seed password and an empty history hold for every other test.
 * Push-token tests act on UID 1 and set MobileDeviceID back to NULL.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using Xunit;
using static AppServices.Tests.Service;

namespace AppServices.Tests
{
    /// <summary>Holidays and plants (issue 3); sign-in, profile, devices and passwords (issue 4).</summary>
    public class CoreTests
    {
        // E2001 (UID 5) is the user whose password these tests change; ADMIN (UID 1, no push token
        // in the seed) is the one whose push token they set and clear.
        const int PasswordUid = 5;
        /// <summary>
        /// Every seed user shares this password; logins for other users below use it too.
        /// </summary>
        const string PasswordUser = "E2001", SeedPassword = "pass@123";

        static string Str(JsonElement e, string name) => e.GetProperty(name).GetString();
        static bool Flag(JsonElement e, string name) => e.GetProperty(name).GetBoolean();
        static string Today => DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        static long LastMailId() => Convert.ToInt64(Query("SELECT IFNULL(MAX(ID), 0) AS m FROM Mails_Details")[0]["m"]);
        /// <summary>
        /// Returns the first column of the first row and throws when the query returns no row.
        /// </summary>
        static object Cell(string sql, params (string, object)[] args) => Query(sql, args)[0].Values.First();

        /// <summary>
        /// The IMEI and device name are fixed, and only the device id varies, so a test can check
        /// that its own value was stored.
        /// </summary>
        static JsonElement Login(string login, string password, string deviceId = null) =>
            Call("ClientAuthenticate", new { TokenNo = Token, LoginID = login, Password = password, IMEINo = "356938035643809", DeviceName = "Pixel 7", DeviceID = deviceId });

        /// <summary>
        /// Restores the password through the database's FnEncSHAPwd, clears ChangePwdDate and
        /// deletes the password history. An empty history makes the "last three passwords" check
        /// depend only on the current password.
        /// </summary>
        static void RestoreSeedPassword() =>
            Execute("UPDATE Users SET Password = FnEncSHAPwd(@p), ChangePwdDate = NULL WHERE UID = @u; DELETE FROM Users_Password_History WHERE UserID = @u",
                ("@p", SeedPassword), ("@u", PasswordUid));

        // ---- issue 3: holidays and plants ----

        [Fact]
        public void GetHolidayYearListsTheDistinctYears()
        {
            var answer = Call("GetHolidayYear", new { TokenNo = Token });
            Assert.True(Flag(answer, "Status"));
            // Both sides are sorted as strings, so the comparison ignores order but not
            // duplicates, and each year must appear once.
            var years = answer.GetProperty("HolidayYearList").EnumerateArray().Select(y => Str(y, "HolidayYear")).OrderBy(y => y);
            var expected = Query("SELECT DISTINCT holiday_year FROM Holiday_Plant_Wise").Select(r => r["holiday_year"].ToString()).OrderBy(y => y);
            Assert.Equal(expected, years);
            Assert.Contains(DateTime.Now.Year.ToString(), years);
        }

        [Fact]
        public void GetLocationListListsThePlants()
        {
            var answer = Call("GetLocationList", new { TokenNo = Token });
            Assert.True(Flag(answer, "Status"));
            var plants = answer.GetProperty("LocationList").EnumerateArray().Select(p => Str(p, "LocationID") + "=" + Str(p, "LocationName"));
            // Exactly two plants, in this order.
            Assert.Equal(new[] { "1=Pune Works", "2=Chennai Works" }, plants);
        }

        [Fact]
        public void GetHolidayListGivesTheYearsHolidaysOfThePlant()
        {
            string year = DateTime.Now.Year.ToString();
            var answer = Call("GetHolidayList", new { TokenNo = Token, UserId = "5", LocationID = "2", HolidayYear = year });
            Assert.True(Flag(answer, "Status"));
            var list = answer.GetProperty("HolidayCalList").EnumerateArray().ToList();
            // The expected count comes from the table, so adding seed holidays for plant 2 does
            // not break the test.
            long expected = Convert.ToInt64(Cell("SELECT COUNT(*) FROM Holiday_Plant_Wise WHERE Plant_id = 2 AND holiday_year = @y", ("@y", year)));
            Assert.Equal(expected.ToString(), Str(answer, "NoOfHoliday"));
            Assert.Equal(expected, list.Count);
            // Plant 2's list must contain its own holiday and none of plant 1's.
            Assert.Contains(list, h => Str(h, "Occation") == "Pongal");                 // plant 2's own holiday
            Assert.DoesNotContain(list, h => Str(h, "Occation") == "Maharashtra Day");  // plant 1's
            var eve = list.Single(h => Str(h, "Occation") == "Christmas Eve");
            // Christmas Eve is expected on 24 December of the current year, with the weekday name
            // that DayOfWeek gives for it.
            var date = new DateTime(DateTime.Now.Year, 12, 24);
            Assert.Equal(date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), Str(eve, "Date"));
            Assert.Equal(date.DayOfWeek.ToString(), Str(eve, "Day"));
            Assert.Equal("Half Day", Str(eve, "DayStatus"));
            Assert.Equal("Festival", Str(eve, "HolidayType"));
            Assert.Equal("Full Day", Str(list.Single(h => Str(h, "Occation") == "Christmas"), "DayStatus"));
            foreach (var h in list)
            {
                var d = DateTime.ParseExact(Str(h, "Date"), "dd/MM/yyyy", CultureInfo.InvariantCulture);
                bool thisMonth = d.Year == DateTime.Now.Year && d.Month == DateTime.Now.Month;
                // The flag is a string, "True" only for holidays falling in the current year and
                // month.
                Assert.Equal(thisMonth ? "True" : "False", Str(h, "IsCurrentMonthHoliday"));
            }
        }

        [Fact]
        public void GetHolidayListRefusesAnEmptyPlant()
        {
            var answer = Call("GetHolidayList", new { TokenNo = Token, UserId = "5", LocationID = "", HolidayYear = DateTime.Now.Year.ToString() });
            Assert.False(Flag(answer, "Status"));
            Assert.Equal("Invalid Plant ID", Str(answer, "Message"));
        }

        // ---- issue 4: sign-in, profile, devices ----

        [Fact]
        public void ClientAuthenticateAnswersTheProfileAndSavesTheDevice()
        {
            string device = "dev-" + Guid.NewGuid().ToString("N");
            // The login id is given in lower case and still succeeds. The fixed device id is a
            // fresh GUID, so the check on Users_Details cannot pass on a value from an earlier
            // run.
            var answer = Login("e1003", SeedPassword, device);
            Assert.True(Flag(answer, "Status"), Str(answer, "Message"));
            Assert.Equal("Login Successful.", Str(answer, "Message"));
            Assert.Equal(3, answer.GetProperty("UserID").GetInt32());
            Assert.False(Flag(answer, "IsSuperAdmin"));
            Assert.Equal("Meena Iyer", Str(answer, "UserName"));
            Assert.Equal("E1003", Str(answer, "EmpCode"));
            Assert.Equal("1", Str(answer, "PlantID"));
            Assert.Equal("Pune Works", Str(answer, "PlantName"));
            Assert.Equal("Production", Str(answer, "Department"));
            Assert.Equal("Manager", Str(answer, "Designation"));
            Assert.Equal("Arjun Rao", Str(answer, "ReportingManager"));
            Assert.Equal("Arjun Rao", Str(answer, "HeadOfDepartment"));
            Assert.Equal("20/03/1985", Str(answer, "DateOfBirth"));
            Assert.Equal("16/07/2012", Str(answer, "DateOfJoining"));
            Assert.Equal("L01", Str(answer, "LocationCode"));
            Assert.Equal("2", Str(answer, "Gender"));
            Assert.EndsWith("/E1003.jpg", Str(answer, "ImageURL"));
            // A successful login stores the sent IMEI, device name and device id for the user.
            var row = Query("SELECT IMEINo, DeviceName, DeviceID FROM Users_Details WHERE UserID = 3").Single();
            Assert.Equal(device, row["DeviceID"]);
            Assert.Equal("356938035643809", row["IMEINo"]);
            Assert.Equal("Pixel 7", row["DeviceName"]);
        }

        [Fact]
        public void ClientAuthenticateTreatsAdminAsSuperAdminWithoutDevice()
        {
            // The super-admin login succeeds, but its device id is not stored; the field stays
            // empty.
            var answer = Login("admin", SeedPassword, "some-phone");
            Assert.True(Flag(answer, "Status"), Str(answer, "Message"));
            Assert.True(Flag(answer, "IsSuperAdmin"));
            Assert.Equal(1, answer.GetProperty("UserID").GetInt32());
            // With no picture, the image URL falls back to a gender image.
            Assert.EndsWith("/male.PNG", Str(answer, "ImageURL"));   // no picture, Gender 1
            Assert.Equal("", Query("SELECT DeviceID FROM Users_Details WHERE UserID = 1").Single()["DeviceID"]);
        }

        [Fact]
        public void ClientAuthenticateRefusesAWrongPassword()
        {
            // A wrong password, the right password in other letter case and an unknown code all
            // give the same message and UserID 0. So passwords are compared case-sensitively, and
            // the answer does not reveal whether the code exists.
            foreach (var (login, password) in new[] { ("E1001", "wrong"), ("E1001", "PASS@123"), ("E9999", SeedPassword) })
            {
                var answer = Login(login, password);
                Assert.False(Flag(answer, "Status"));
                Assert.Equal("Invalid Login ID or Password.", Str(answer, "Message"));
                Assert.Equal(0, answer.GetProperty("UserID").GetInt32());
            }
        }

        [Fact]
        public void UpdateEmpProfileAnswersTheCurrentProfile()
        {
            var answer = Call("UpdateEmpProfile", new { TokenNo = Token, UID = "4" });
            Assert.True(Flag(answer, "Status"));
            Assert.Equal("Ok", Str(answer, "Message"));
            Assert.Equal(4, answer.GetProperty("UserID").GetInt32());
            Assert.Equal("Ravi Kumar", Str(answer, "UserName"));
            Assert.Equal("E1001", Str(answer, "EmpCode"));
            Assert.Equal("Meena Iyer", Str(answer, "ReportingManager"));
            Assert.Equal("Arjun Rao", Str(answer, "HeadOfDepartment"));
            Assert.Equal("06/01/2020", Str(answer, "DateOfJoining"));
            Assert.Equal("Pune Head Office", Str(answer, "Location"));
            Assert.Equal("E1", Str(answer, "Grade"));
            Assert.Equal("A", Str(answer, "AttendanceInput"));
            // The e-mail is compared with the stored value rather than a fixed address.
            Assert.Equal(Query("SELECT Email_ID FROM Users WHERE UID = 4").Single()["Email_ID"], Str(answer, "EmailID"));
        }

        [Fact]
        public void SaveFCMDeviceIDStoresThePushToken()
        {
            string token = "fcm-" + Guid.NewGuid().ToString("N");
            // The finally block clears the token even when an assertion fails, so UID 1 ends with
            // no push token, as in the seed.
            try
            {
                var answer = Call("SaveFCMDeviceID", new { TokenNo = Token, UserID = "1", DeviceID = token });
                Assert.True(Flag(answer, "Status"));
                Assert.Equal(token, Query("SELECT MobileDeviceID FROM Users_Details WHERE UserID = 1").Single()["MobileDeviceID"]);
            }
            finally { Execute("UPDATE Users_Details SET MobileDeviceID = NULL WHERE UserID = 1"); }
        }

        [Fact]
        public void LogoutAuthClearsThePushToken()
        {
            // A token is set first, so the logout has something to clear and the NULL check proves
            // it.
            Execute("UPDATE Users_Details SET MobileDeviceID = 'fcm-before-logout' WHERE UserID = 1");
            var answer = Call("LogoutAuth", new { TokenNo = Token, UserID = "1" });
            Assert.True(Flag(answer, "Status"));
            Assert.Equal("Successfully Logout", Str(answer, "Message"));
            Assert.Equal(DBNull.Value, Query("SELECT MobileDeviceID FROM Users_Details WHERE UserID = 1").Single()["MobileDeviceID"]);
        }

        [Fact]
        public void RegistrationBtnStatusFollowsTheSetting()
        {
            var answer = Call("RegistrationBtnStatus", new { TokenNo = Token });
            // The button flag must mirror the ShowRegistrationButton setting, whatever its seeded
            // value.
            Assert.Equal(Convert.ToBoolean(Cell("SELECT ShowRegistrationButton FROM MobApp_Settings")), Flag(answer, "ButtonStatus"));
        }

        [Fact]
        public void GetMenuVisabilityShowsEveryMenu()
        {
            var answer = Call("GetMenuVisability", new { TokenNo = Token });
            Assert.True(Flag(answer, "Status"));
            // All nine menu flags must be true; the menu name is passed as the failure message.
            foreach (var menu in new[] { "IsDashboardShow", "IsMarkAttendanceShow", "IsAttendanceShow", "IsHelpDeskShow", "IsLeavesShow",
                                         "IsSuggestionShow", "IsMyTeamShow", "IsNewJoineeShow", "IsBirthdayShow" })
                Assert.True(Flag(answer, menu), menu);
        }

        [Fact]
        public void GetContactDetailsAnswersTheContacts()
        {
            var answer = Call("GetContactDetails", new { TokenNo = Token });
            Assert.True(Flag(answer, "Status"));
            Assert.False(string.IsNullOrEmpty(Str(answer, "MobileNo")));
            Assert.Contains("@", Str(answer, "EmailID"));
            Assert.StartsWith("https://", Str(answer, "WebURL"));
        }

        // ---- issue 4: passwords ----

        [Fact]
        public void ChangePasswordStoresTheNewPasswordAndMailsANotice()
        {
            // Restores before the change, so a run interrupted earlier does not leave another
            // password or a history behind.
            RestoreSeedPassword();
            // A random six-character suffix makes each run's new password unique.
            string newPassword = "Chg#" + Guid.NewGuid().ToString("N").Substring(0, 6);
            long lastMail = LastMailId();
            try
            {
                // The new password is sent with a trailing space. The later checks expect it
                // stored and usable for login without that space.
                var answer = Call("ChangePassword", new { TokenNo = Token, UID = PasswordUid.ToString(), OLDPassword = SeedPassword, NewPassword = newPassword + " " });
                Assert.True(Flag(answer, "Status"));
                Assert.Equal("Password has been changed successfully.", Str(answer, "Message"));
                Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes(newPassword)), Cell("SELECT Password FROM Users WHERE UID = @u", ("@u", PasswordUid)));
                Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes(SeedPassword)),
                    Cell("SELECT Password FROM Users_Password_History WHERE UserID = @u ORDER BY ID DESC LIMIT 1", ("@u", PasswordUid)));
                var mail = Query("SELECT Mail_to, Mail_body FROM Mails_Details WHERE ID > @id AND AlertType = 'New Changed Password - Mobile App'", ("@id", lastMail)).Single();
                Assert.Equal("lakshmi.nair@ess.example", mail["Mail_to"]);
                Assert.Contains("Lakshmi Nair", mail["Mail_body"].ToString());
                // The notice mail names the user but must not contain the new password.
                Assert.DoesNotContain(newPassword, mail["Mail_body"].ToString());

                var login = Login(PasswordUser, newPassword);
                Assert.True(Flag(login, "Status"), Str(login, "Message"));
                Assert.Equal(Today, Str(login, "ChangePwdDate"));
                // The old password no longer signs in.
                Assert.False(Flag(Login(PasswordUser, SeedPassword), "Status"));
            }
            finally { RestoreSeedPassword(); }
        }

        [Fact]
        public void ChangePasswordRefusesAWrongOldPasswordAndARecentPassword()
        {
            RestoreSeedPassword();
            var wrongOld = Call("ChangePassword", new { TokenNo = Token, UID = PasswordUid.ToString(), OLDPassword = "not-my-password", NewPassword = "Other#123" });
            Assert.False(Flag(wrongOld, "Status"));
            Assert.Equal("Please enter correct old password.", Str(wrongOld, "Message"));

            // The history is empty after the restore, so this refusal shows that the current
            // password itself counts among the last three.
            var same = Call("ChangePassword", new { TokenNo = Token, UID = PasswordUid.ToString(), OLDPassword = SeedPassword, NewPassword = SeedPassword });
            Assert.False(Flag(same, "Status"));
            Assert.Equal("The password cannot be the same as any of the last three passwords.", Str(same, "Message"));

            // Both refusals must leave the stored password and the empty history unchanged.
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes(SeedPassword)), Cell("SELECT Password FROM Users WHERE UID = @u", ("@u", PasswordUid)));
            Assert.Equal(0L, Convert.ToInt64(Cell("SELECT COUNT(*) FROM Users_Password_History WHERE UserID = @u", ("@u", PasswordUid))));
        }

        [Fact]
        public void ForgetPasswordMailsThePasswordToTheUser()
        {
            long lastMail = LastMailId();
            var answer = Call("ForgetPassword", new { TokenNo = Token, UserName = PasswordUser });
            Assert.True(Flag(answer, "Status"));
            Assert.Equal("Password sent to your email id. Please check your email.", Str(answer, "Message"));
            var stored = Cell("SELECT Password FROM Users WHERE UID = @u", ("@u", PasswordUid)).ToString();
            var mail = Query("SELECT Mail_from, Mail_to, mail_subject, Mail_body FROM Mails_Details WHERE ID > @id AND AlertType = 'Forgot Password - Mobile APP'", ("@id", lastMail)).Single();
            Assert.Equal("lakshmi.nair@ess.example", mail["Mail_to"]);
            // The sender address is taken from SMTP_Details.
            Assert.Equal(Cell("SELECT FromMailID FROM SMTP_Details"), mail["Mail_from"]);
            Assert.Equal("Forgot Password - Mobile APP", mail["mail_subject"]);
            Assert.Contains("<b>" + Encoding.UTF8.GetString(Convert.FromBase64String(stored)) + "</b>", mail["Mail_body"].ToString());
            Assert.Contains("Lakshmi Nair", mail["Mail_body"].ToString());
        }

        [Fact]
        public void ForgetPasswordRefusesAnUnknownEmployeeCode()
        {
            long lastMail = LastMailId();
            var unknown = Call("ForgetPassword", new { TokenNo = Token, UserName = "E9999" });
            Assert.False(Flag(unknown, "Status"));
            Assert.Equal("Enter Valid Employee Code", Str(unknown, "Message"));
            var empty = Call("ForgetPassword", new { TokenNo = Token, UserName = "" });
            Assert.Equal("Enter Employee Code", Str(empty, "Message"));
            // Neither refusal may queue a recovery mail.
            Assert.Empty(Query("SELECT ID FROM Mails_Details WHERE ID > @id AND AlertType = 'Forgot Password - Mobile APP'", ("@id", lastMail)));
        }

        [Fact]
        public void AnEmptyUserIdIsRefused()
        {
            // Each operation words an empty user id differently; ChangePassword and
            // UpdateEmpProfile use generic messages.
            var logout = Call("LogoutAuth", new { TokenNo = Token, UserID = "" });
            Assert.False(Flag(logout, "Status"));
            Assert.Equal("Invalid User ID", Str(logout, "Message"));
            var change = Call("ChangePassword", new { TokenNo = Token, UID = "", OLDPassword = SeedPassword, NewPassword = "Other#123" });
            Assert.False(Flag(change, "Status"));
            Assert.Equal("Enter Correct Details. Input Parameter Missing.", Str(change, "Message"));
            var profile = Call("UpdateEmpProfile", new { TokenNo = Token, UID = "" });
            Assert.False(Flag(profile, "Status"));
            Assert.Equal("Not Ok", Str(profile, "Message"));
        }
    }
}
