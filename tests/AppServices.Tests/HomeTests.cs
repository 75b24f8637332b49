/*
 * Tests the home-screen service methods against a live database and files on disk. Each test sends
 * a request through Call, reads the JSON answer, and checks it against SQL queries, settings from
 * Web.config, or files it has just written. Tests change shared data directly: they add
 * notifications, request rows, employees and PDF files, and delete them afterwards, mostly in
 * finally blocks. The helpers do the setup and expected values. FreshNotifications resets a user's
 * notifications, PendingRequestRows pairs an insert with a delete for each request module, Setting
 * reads appSettings, and SlipFile writes PDFs under the SlipPath folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;
using static AppServices.Tests.Service;

namespace AppServices.Tests
{
    /// <summary>Home screen: pending counts, notifications, banners, salary documents, circulars, directory.</summary>
    public class HomeTests
    {
        // ---- pending counts and dashboard ----

        [Fact]
        public void PendingCountAndDashboardCountTheApproversPendingRequests()
        {
            // The active modules, ordered by SortOrder and then ModID, are the expected dashboard
            // rows. The two Assert.Equal calls below therefore check both the set of modules and
            // their order.
            var modules = Query("SELECT ModID, ModName FROM Dashboard_Module WHERE IsActive = 1 ORDER BY SortOrder, ModID");
            // UID 3 is the approver whose pending requests are counted.
            var board = Call("Dashboard_GetPendingData", new { TokenNo = Token, UserID = "3" });
            // Passing the whole answer as the message makes a failed status print the service's
            // JSON.
            Assert.True(board.GetProperty("Status").GetBoolean(), board.ToString());
            var rows = board.GetProperty("DashboardList").EnumerateArray().ToList();
            Assert.Equal(modules.Select(m => m["ModID"].ToString()), rows.Select(r => r.GetProperty("ModuleID").GetString()));
            Assert.Equal(modules.Select(m => m["ModName"].ToString()), rows.Select(r => r.GetProperty("ModuleName").GetString()));
            // Cnt returns one module's count by ModuleID. Single throws if the ID appears twice or
            // not at all, and that also fails the test.
            string Cnt(string id) => rows.Single(r => r.GetProperty("ModuleID").GetString() == id).GetProperty("PendingCount").GetString();

            // GetPendingCount must agree with the dashboard for modules 1, 2 and 3, which it
            // returns as its Leave, ShortLeave and AttendanceRegularization fields.
            var counts = Call("GetPendingCount", new { TokenNo = Token, UserID = "3" });
            Assert.True(counts.GetProperty("Status").GetBoolean());
            Assert.Equal(Cnt("1"), counts.GetProperty("Leave").GetString());
            Assert.Equal(Cnt("2"), counts.GetProperty("ShortLeave").GetString());
            Assert.Equal(Cnt("3"), counts.GetProperty("AttendanceRegularization").GetString());

            // A request waiting for Meena (RM of Ravi) adds one to its module.
            foreach (var (mod, table, insert, delete) in PendingRequestRows())
            {
                // Modules whose request table does not exist in this database are skipped, not
                // failed.
                if (!TableExists(table)) continue;
                // Deleting first removes any HOME-TEST row left by an aborted run, so the before
                // count does not already include it.
                Execute(delete);
                // Counts arrive as strings and are parsed to compare them as numbers. For example,
                // before 2 and after 3 passes, while after 2 fails with the message "module 1: 2
                // -> 2".
                int before = int.Parse(DashboardCount("3", mod));
                Execute(insert);
                // The finally deletes the inserted row even when the assertion fails, so later
                // modules and tests see the same data.
                try { int after = int.Parse(DashboardCount("3", mod)); Assert.True(after == before + 1, $"module {mod}: {before} -> {after}"); }
                finally { Execute(delete); }
            }
        }

        [Fact]
        public void PendingCountAndDashboardRefuseAnEmptyOrUnknownUser()
        {
            // An empty UserID is refused by both methods with the same message.
            Assert.Equal("Invalid User ID.", Call("GetPendingCount", new { TokenNo = Token, UserID = "" }).GetProperty("Message").GetString());
            Assert.Equal("Invalid User ID.", Call("Dashboard_GetPendingData", new { TokenNo = Token, UserID = "" }).GetProperty("Message").GetString());
            // For a UID with no user, the two methods give different messages, and the dashboard
            // also sets Status to false.
            Assert.Equal("Details Not Available.", Call("GetPendingCount", new { TokenNo = Token, UserID = "9999" }).GetProperty("Message").GetString());
            var board = Call("Dashboard_GetPendingData", new { TokenNo = Token, UserID = "9999" });
            Assert.Equal("No Request to Display.", board.GetProperty("Message").GetString());
            Assert.False(board.GetProperty("Status").GetBoolean());
        }

        // ---- notifications (ADMIN, UID 1, whom no request module notifies) ----

        [Fact]
        public void NotificationListShowsTheUsersNotificationsBannersAndStatus()
        {
            // The helper clears UID 1's notifications and adds these two, so the list holds
            // exactly them. The returned ids are in ascending MsgID order: first, then second.
            var ids = FreshNotifications(1, "Home test: first", "Home test: second");
            var list = Call("UserLogin_GetPushNotificationList", new { TokenNo = Token, UserID = "1" });
            Assert.True(list.GetProperty("Status").GetBoolean(), list.ToString());
            // TotalCount "2" holds only because FreshNotifications cleared the user first.
            Assert.Equal("2", list.GetProperty("TotalCount").GetString());
            var items = list.GetProperty("PushNotificationList").EnumerateArray().ToList();
            // The list is newest first, so ids[1] comes before ids[0]. For example, MsgIDs saved
            // as 40 and then 41 are listed as 41, 40.
            Assert.Equal(new[] { ids[1].ToString(), ids[0].ToString() }, items.Select(i => i.GetProperty("NotificationID").GetString()));
            Assert.Equal("Home test: second", items[0].GetProperty("Message").GetString());
            // ModuleID "1" is the module argument the helper passes to the save procedure.
            Assert.Equal("1", items[0].GetProperty("ModuleID").GetString());
            // Only the dd/MM/yyyy date prefix is compared, because the time part of the stamp
            // varies.
            Assert.StartsWith(DateTime.Now.ToString("dd/MM/yyyy"), items[0].GetProperty("DateTime").GetString());
            Assert.True(list.GetProperty("ActiveUserStatus").GetBoolean());
            Assert.Equal("A", list.GetProperty("AttendanceInput").GetString()); // ADMIN's mode R is sent as A
            // The list's PendingCount must equal the sum of every dashboard module count for the
            // same user, as computed by SumPending.
            Assert.Equal(SumPending("1").ToString(), list.GetProperty("PendingCount").GetString());
            // Each expected banner URL joins the Url setting, images/Banner/ and the image name,
            // with no separator added after the setting. Active banners are taken in SortOrder,
            // then BannerID order.
            var banners = Query("SELECT BannerImage FROM Banner_Images WHERE IsActive = 1 ORDER BY SortOrder, BannerID")
                .Select(b => Setting("Url") + "images/Banner/" + b["BannerImage"]);
            Assert.Equal(banners, list.GetProperty("SliderImageList").EnumerateArray().Select(s => s.GetProperty("ImageURL").GetString()));
            // Removes the notifications this test added.
            Execute("DELETE FROM MobApp_PushNotification WHERE UserID = 1");
        }

        /// <summary>
        /// The read flag is checked twice, once straight in the table and once through the
        /// notification list, which reports it as the string "1".
        /// </summary>
        [Fact]
        public void MarkNotificationSetsItRead()
        {
            // Only one notification is created, so ids[0] is its MsgID and it is the only list
            // item.
            var ids = FreshNotifications(1, "Home test: to read");
            var answer = Call("UserLogin_MarkNotification", new { TokenNo = Token, NotificatioID = ids[0].ToString() });
            Assert.True(answer.GetProperty("Status").GetBoolean());
            // IsRead goes through Convert.ToInt32, so a numeric or a boolean column type both
            // compare equal to 1.
            Assert.Equal(1, Convert.ToInt32(Query("SELECT IsRead FROM MobApp_PushNotification WHERE MsgID = @id", ("@id", ids[0]))[0]["IsRead"]));
            var list = Call("UserLogin_GetPushNotificationList", new { TokenNo = Token, UserID = "1" });
            // Index 0 is the only item, the notification just marked.
            Assert.Equal("1", list.GetProperty("PushNotificationList")[0].GetProperty("IsRead").GetString());

            // An empty notification ID is refused with a message instead of a status.
            var empty = Call("UserLogin_MarkNotification", new { TokenNo = Token, NotificatioID = "" });
            Assert.Equal("Invalid Notification ID", empty.GetProperty("Message").GetString());
            Execute("DELETE FROM MobApp_PushNotification WHERE UserID = 1");
        }

        /// <summary>
        /// Clearing removes every notification of UID 1; a second clear then finds nothing to
        /// remove.
        /// </summary>
        [Fact]
        public void ClearNotificationsDeletesAllOfTheUsers()
        {
            // Two notifications ensure the clear has rows to delete.
            FreshNotifications(1, "Home test: a", "Home test: b");
            var answer = Call("UserLogin_ClearPushNotification", new { TokenNo = Token, UserID = "1" });
            Assert.True(answer.GetProperty("Status").GetBoolean());
            Assert.Equal("Success", answer.GetProperty("Message").GetString());
            // The direct query proves every row of UID 1 is gone from the table, not just hidden
            // from the list.
            Assert.Empty(Query("SELECT MsgID FROM MobApp_PushNotification WHERE UserID = 1"));
            var list = Call("UserLogin_GetPushNotificationList", new { TokenNo = Token, UserID = "1" });
            Assert.Equal("0", list.GetProperty("TotalCount").GetString());

            // Clearing when no rows remain reports Status false with "Data Not Found", so a
            // repeated clear does not repeat the success answer.
            var again = Call("UserLogin_ClearPushNotification", new { TokenNo = Token, UserID = "1" });
            Assert.False(again.GetProperty("Status").GetBoolean());
            Assert.Equal("Data Not Found", again.GetProperty("Message").GetString());
        }

        // ---- salary documents ----

        [Fact]
        public void SalarySlipIsTheFileWhenPresentElseThePaySlipPage()
        {
            // SlipFile writes a small PDF under the SlipPath folder. The name joins month, year
            // and employee code: JAN, 2024 and E1001 give JAN2024_E1001.pdf.
            string file = SlipFile("/mypage/zxyabcslip/JAN2024_E1001.pdf");
            try
            {
                // Month and Year choose the slip file for UID 4, whose code is E1001.
                var slip = Call("GetSalarySlip", new { TokenNo = Token, UserID = "4", EmpCode = "E1001", Month = "JAN", Year = "2024" });
                Assert.True(slip.GetProperty("Status").GetBoolean());
                // The key is "URL" here but "Url" elsewhere. Setting ignores case and takes the
                // first match, so both resolve to the same entry.
                Assert.Equal(Setting("URL") + "/mypage/zxyabcslip/JAN2024_E1001.pdf", slip.GetProperty("PDFPath").GetString());
                // The URL must download the exact bytes just written, so the web server has to
                // serve the SlipPath folder at that address.
                Assert.Equal(File.ReadAllBytes(file), Http.GetByteArrayAsync(slip.GetProperty("PDFPath").GetString()).Result);
            }
            finally { File.Delete(file); }

            // No file exists for February, so the answer falls back to an HTML page. The month
            // given as "Feb" still appears as SalMonth 202402 in the expected URL.
            var page = Call("GetSalarySlip", new { TokenNo = Token, UserID = "4", EmpCode = "E1001", Month = "Feb", Year = "2024" });
            Assert.True(page.GetProperty("Status").GetBoolean());
            Assert.Equal("HTML", page.GetProperty("FileType").GetString());
            // Both query values are Base64 of UTF-8 text, made by B64: the employee code and the
            // year-month written as yyyyMM.
            Assert.Equal(Setting("Url") + "MobilePages/PaySlipDetails.aspx?EmpCode=" + B64("E1001") + "&SalMonth=" + B64("202402"),
                page.GetProperty("PDFPath").GetString());

            // Form 16 part A is named by the PAN of the payroll master and the year in short.
            string pan = Query("SELECT PANNO FROM PAYROLL_EMPMASTER WHERE USERID = 4")[0]["PANNO"].ToString();
            // Part A lives in a folder named by the full FinYear and is named by PAN plus the
            // short year, so FinYear 2023-2024 gives PAN_2023-24.pdf.
            string form = SlipFile("/mypage/zxyabcsformA/2023-2024/" + pan + "_2023-24.pdf");
            try
            {
                // documentType picks form 16 part A; no Month or Year is sent in this request.
                var a = Call("GetSalarySlip", new { TokenNo = Token, UserID = "4", EmpCode = "E1001", FinYear = "2023-2024", documentType = "form16partA" });
                Assert.Equal(Setting("URL") + "/mypage/zxyabcsformA/2023-2024/" + pan + "_2023-24.pdf", a.GetProperty("PDFPath").GetString());
            }
            finally { File.Delete(form); }
            // No part B file has been written, so this request fails with the form B message.
            var missing = Call("GetSalarySlip", new { TokenNo = Token, UserID = "4", EmpCode = "E1001", FinYear = "2023-2024", documentType = "form16partB" });
            Assert.False(missing.GetProperty("Status").GetBoolean());
            Assert.Equal("There is no form B for the selected financial year.!", missing.GetProperty("Message").GetString());
        }

        /// <summary>
        /// Form B through its own method gives the same missing-file message as the form16partB
        /// route of GetSalarySlip.
        /// </summary>
        [Fact]
        public void FormBIsTheFileWhenPresent()
        {
            // The form B file is named by employee code alone, inside the FinYear folder.
            string file = SlipFile("/mypage/zxyabcsformB/2023-2024/E1003.pdf");
            try
            {
                // UID 3 with code E1003.
                var b = Call("GetFormB", new { TokenNo = Token, UserID = "3", EmpCode = "E1003", FinYear = "2023-2024" });
                Assert.True(b.GetProperty("Status").GetBoolean());
                Assert.Equal(Setting("URL") + "/mypage/zxyabcsformB/2023-2024/E1003.pdf", b.GetProperty("PDFPath").GetString());
            }
            finally { File.Delete(file); }
            // The finally has already deleted the file, so the same request must now fail. This
            // shows the answer depends on the file being present.
            var missing = Call("GetFormB", new { TokenNo = Token, UserID = "3", EmpCode = "E1003", FinYear = "2023-2024" });
            Assert.False(missing.GetProperty("Status").GetBoolean());
            Assert.Equal("There is no form B for the selected financial year.!", missing.GetProperty("Message").GetString());
        }

        // ---- circulars ----

        [Fact]
        public void CircularsAreThePagesOfTheAnnouncementFile()
        {
            // This request spells the field UserId, not UserID.
            var answer = Call("CircularsList", new { TokenNo = Token, UserId = "4" });
            Assert.True(answer.GetProperty("Status").GetBoolean());
            var items = answer.GetProperty("CircularsList").EnumerateArray().Select(c => c.GetProperty("Listdata").GetString()).ToList();
            Assert.Equal(3, items.Count); // the shipped sample has three [page] parts
            // Each page of the announcement file is returned as one ul element that fills the
            // whole string.
            Assert.All(items, i => Assert.Matches("^<ul>.*</ul>$", i));
            // Links are made absolute with the Url setting; the first page must link the
            // holiday-list PDF.
            Assert.Contains("href=\"" + Setting("Url") + "pages/circulars/holiday-list.pdf\"", items[0]);
        }

        // ---- employee directory ----

        [Fact]
        public void DirectoryMastersListLocationsDepartmentsDesignationsBloodGroups()
        {
            var answer = Call("Dir_DirectoryMaster", new { TokenNo = Token, UserID = "4" });
            Assert.True(answer.GetProperty("Status").GetBoolean());
            // Locations and departments are compared with active rows only (Status = 1), while
            // designations are compared with every row of their table.
            Assert.Equal(Query("SELECT Locn_code FROM Users_Locations WHERE Status = 1").Count, answer.GetProperty("LocationList").GetArrayLength());
            // Location L01 must be listed together with its name.
            Assert.Contains(answer.GetProperty("LocationList").EnumerateArray(), l => l.GetProperty("LocID").GetString() == "L01" && l.GetProperty("LocName").GetString() == "Pune Head Office");
            Assert.Equal(Query("SELECT Dept_id FROM Users_Dept WHERE Status = 1").Count, answer.GetProperty("DepartmentList").GetArrayLength());
            Assert.Equal(Query("SELECT Desg_code FROM Designation_Master").Count, answer.GetProperty("DesignationList").GetArrayLength());
            // Blood groups are only checked for containing O+.
            Assert.Contains(answer.GetProperty("BloodgrpList").EnumerateArray(), b => b.GetProperty("BloodgrpName").GetString() == "O+");
        }

        [Fact]
        public void EmployeeListIsFilteredByTheRequestFields()
        {
            // Both filters apply together: department 2 and Active status.
            var prod = Call("Dir_EmployeeList", new { TokenNo = Token, DepartmentID = "2", Status = "Active" });
            // The expected codes leave out ADMIN, so the list must omit it too. Both sides are
            // sorted because the list's order is not checked.
            var expected = Query("SELECT EMP_CODE FROM Users WHERE Dept_id = 2 AND EmpStatus = 'Active' AND EMP_CODE <> 'ADMIN'").Select(r => r["EMP_CODE"].ToString()).OrderBy(c => c);
            Assert.Equal(expected, prod.GetProperty("EmpDirList").EnumerateArray().Select(e => e.GetProperty("EmpCode").GetString()).OrderBy(c => c));

            // The name filter is sent in lower case, so it must match regardless of case. Together
            // with location L01, Single requires exactly one employee to remain.
            var meena = Call("Dir_EmployeeList", new { TokenNo = Token, Name = "meena", LocationID = "L01" }).GetProperty("EmpDirList").EnumerateArray().Single();
            Assert.Equal("E1003", meena.GetProperty("EmpCode").GetString());
            // EmpRM carries the manager's name, not the manager's code.
            Assert.Equal("Arjun Rao", meena.GetProperty("EmpRM").GetString());
            // The image path is the UsersImage setting, then the code and .jpg.
            Assert.Equal(Setting("UsersImage") + "E1003.jpg", meena.GetProperty("EmpImagePath").GetString());
            // The blood group is filtered by its ID, 7, while the answer gives its name; every
            // returned row must show O+. An empty result would also pass Assert.All.
            var oPos = Call("Dir_EmployeeList", new { TokenNo = Token, EmpBloodGroup = "7" }).GetProperty("EmpDirList").EnumerateArray();
            Assert.All(oPos, e => Assert.Equal("O+", e.GetProperty("EmpBloodGroup").GetString()));

            // An unmatched code makes Status false with "Data Not Found".
            var none = Call("Dir_EmployeeList", new { TokenNo = Token, EmpCode = "NO-SUCH" });
            Assert.False(none.GetProperty("Status").GetBoolean());
            Assert.Equal("Data Not Found", none.GetProperty("Message").GetString());
        }

        [Fact]
        public void SapEmployeeListGivesTheSapLayout()
        {
            // The SAP layout uses its own field names and dd/MM/yyyy dates.
            var ravi = Call("SAPDir_EmployeeList", new { TokenNo = Token, EmpCode = "E1001" }).GetProperty("SAPEmpDirList").EnumerateArray().Single();
            Assert.Equal("Ravi Kumar", ravi.GetProperty("L_FULL_NAME").GetString());
            Assert.Equal("14/12/1992", ravi.GetProperty("BIRTHDAY").GetString());
            Assert.Equal("06/01/2020", ravi.GetProperty("DATE_HIRED").GetString());
            // REPORTING_TO carries the manager's code, whereas EmpRM in the plain directory
            // carries a name.
            Assert.Equal("E1003", ravi.GetProperty("REPORTING_TO").GetString());
            Assert.Equal("Active", ravi.GetProperty("STATUS").GetString());
            var none = Call("SAPDir_EmployeeList", new { TokenNo = Token, EmpCode = "NO-SUCH" });
            Assert.Equal("Data Not Found", none.GetProperty("Message").GetString());
        }

        /// <summary>
        /// Adds H5T01 through the add path, changes only its phone number through the update path,
        /// and removes it in finally.
        /// </summary>
        [Fact]
        public void EmpMasterAddsThenUpdatesAnEmployee()
        {
            // Removing first clears any H5T01 left by an aborted run, so this call takes the add
            // path.
            RemoveEmployee("H5T01");
            try
            {
                // No employee has this EmployeeCode, so the call adds one; UserID 1 is the caller.
                var add = Call("EmpMasterAddUpdate", new { TokenNo = Token, UserID = "1", EmployeeCode = "H5T01", FirstName = "Tara", LastName = "Menon",
                    Gender = "Female", DateOfBirth = "05/03/1996", DateofJoining = "01/06/2024", Location = "L02", Department = "Production",
                    Designation = "3", ReportingManager = "E1002", ReportingManagerHOD = "E1002", ContactNo = "9000000099",
                    EmailID = "tara.menon@ess.example", Bloodgroup = "B+", Panno = "abcde1111t", BankName = "State Bank" });
                Assert.True(add.GetProperty("Status").GetBoolean(), add.ToString());
                Assert.Equal("H5T01", add.GetProperty("EmpCode").GetString());
                var u = Query("SELECT UID, Emp_First_name, Gender, DOB, Plant_id, Locn_code, Dept_id, Desg_code, RM_ID, Mobile_no FROM Users WHERE EMP_CODE = 'H5T01'").Single();
                // The expected tuple, element by element: Female stored as 2, Plant_id 2, DOB read
                // as dd/MM/yyyy so 05/03/1996 is 5 March, L02 kept, Production stored as 2,
                // designation 3, and manager E1002 stored as UID 2. Mobile_no is selected but not
                // compared.
                Assert.Equal((2, 2, new DateTime(1996, 3, 5), "L02", 2, 3, 2),
                    (Convert.ToInt32(u["Gender"]), Convert.ToInt32(u["Plant_id"]), (DateTime)u["DOB"], u["Locn_code"].ToString(),
                     Convert.ToInt32(u["Dept_id"]), Convert.ToInt32(u["Desg_code"]), Convert.ToInt32(u["RM_ID"])));
                // The add also creates exactly one Users_Details row for the new UID.
                Assert.Single(Query("SELECT UserID FROM Users_Details WHERE UserID = @u", ("@u", u["UID"])));
                // The PAN is stored upper-cased: abcde1111t becomes ABCDE1111T.
                Assert.Equal("ABCDE1111T", Query("SELECT PANNO FROM PAYROLL_EMPMASTER WHERE USERID = @u", ("@u", u["UID"]))[0]["PANNO"]);
                // BankName is stored in Emp_Master_Details, keyed by employee code rather than
                // UID.
                Assert.Equal("State Bank", Query("SELECT BankName FROM Emp_Master_Details WHERE EMP_CODE = 'H5T01'")[0]["BankName"]);

                // The same code with only ContactNo is an update. The fields it omits keep their
                // values, as the directory read below shows.
                var upd = Call("EmpMasterAddUpdate", new { TokenNo = Token, UserID = "1", EmployeeCode = "H5T01", ContactNo = "9000000098" });
                Assert.True(upd.GetProperty("Status").GetBoolean());
                Assert.Equal("Employee details updated successfully.", upd.GetProperty("Message").GetString());
                var found = Call("Dir_EmployeeList", new { TokenNo = Token, EmpCode = "H5T01" }).GetProperty("EmpDirList")[0];
                // Name, new phone number and the location name for L02 are read back through the
                // directory.
                Assert.Equal(("Tara Menon", "9000000098", "Chennai Plant Office"),
                    (found.GetProperty("EmpName").GetString(), found.GetProperty("EmpMobileNo").GetString(), found.GetProperty("EmpLocation").GetString()));
            }
            finally { RemoveEmployee("H5T01"); }
        }

        [Fact]
        public void EmpMasterRefusesMissingOrUnknownValues()
        {
            // Clearing H5T02 lets the last assertion prove that no refused request created it.
            RemoveEmployee("H5T02");
            // Msg returns just the Message of an EmpMasterAddUpdate answer.
            string Msg(object req) => Call("EmpMasterAddUpdate", req).GetProperty("Message").GetString();
            // Each request below supplies the fields the earlier checks need, so it reaches the
            // next check in turn: code, first name for a new employee, manager lookup, then date
            // format.
            Assert.Equal("Employee Code is required.", Msg(new { TokenNo = Token, UserID = "1", FirstName = "X" }));
            Assert.Equal("First Name is required for a new employee.", Msg(new { TokenNo = Token, UserID = "1", EmployeeCode = "H5T02" }));
            Assert.Equal("Unknown reporting manager E9999.", Msg(new { TokenNo = Token, UserID = "1", EmployeeCode = "H5T02", FirstName = "X", ReportingManager = "E9999" }));
            // 1996-31-12 is not in dd/MM/yyyy form, so it is refused.
            Assert.Equal("Invalid Date of Birth (dd/MM/yyyy).", Msg(new { TokenNo = Token, UserID = "1", EmployeeCode = "H5T02", FirstName = "X", DateOfBirth = "1996-31-12" }));
            Assert.Empty(Query("SELECT UID FROM Users WHERE EMP_CODE = 'H5T02'"));
        }

        // ---- helpers ----

        /// <summary>Replaces the user's notifications by the given ones (oldest first); their MsgIDs.</summary>
        static int[] FreshNotifications(int uid, params string[] messages)
        {
            // Deleting first makes the returned IDs exactly the new notifications.
            Execute("DELETE FROM MobApp_PushNotification WHERE UserID = @u", ("@u", uid));
            // One procedure call per message, in the order given, each with module '1'.
            foreach (var m in messages) Execute("CALL MobAPP_SavePushNotificatio(@u, @m, '1')", ("@u", uid), ("@m", m));
            // Sorting by MsgID lists the first message's ID first when IDs rise with each insert.
            return Query("SELECT MsgID FROM MobApp_PushNotification WHERE UserID = @u ORDER BY MsgID", ("@u", uid)).Select(r => Convert.ToInt32(r["MsgID"])).ToArray();
        }

        /// <summary>
        /// Returns one module's count string for a user; Single fails if the module is missing or
        /// listed twice.
        /// </summary>
        static string DashboardCount(string uid, string mod) =>
            Call("Dashboard_GetPendingData", new { TokenNo = Token, UserID = uid }).GetProperty("DashboardList").EnumerateArray()
                .Single(r => r.GetProperty("ModuleID").GetString() == mod).GetProperty("PendingCount").GetString();

        /// <summary>
        /// Adds every module's count; for example, counts 2, 0 and 1 give 3.
        /// </summary>
        static int SumPending(string uid) =>
            Call("Dashboard_GetPendingData", new { TokenNo = Token, UserID = uid }).GetProperty("DashboardList").EnumerateArray()
                .Sum(r => int.Parse(r.GetProperty("PendingCount").GetString()));

        /// <summary>
        /// The name is lowered before it is compared in information_schema for the current
        /// DATABASE(). Mixed-case names like Leave_User_Details therefore match only where the
        /// server stores table names in lower case.
        /// </summary>
        static bool TableExists(string name) =>
            Query("SELECT 1 FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = LOWER(@t)", ("@t", name)).Count > 0;

        /// <summary>Per module: its ModID, its request table, SQL adding one request of Ravi (UID 4)
        /// waiting for his RM Meena (UID 3), and SQL removing it (rows marked HOME-TEST, dated 2001).</summary>
        static (string Mod, string Table, string Insert, string Delete)[] PendingRequestRows() => new[]
        {
            ("1", "Leave_User_Details", "INSERT INTO Leave_User_Details (Req_No, UID, LEAVE_TYPE, FROM_DATE, TO_DATE, NO_OF_DAYS, LEAVE_YEAR, REQ_DATE, ApprovalLevel, APPROVER1, APPROVER2) VALUES ('HOME-TEST', 4, 1, '2001-01-01', '2001-01-01', 1, 2001, NOW(), 2, 3, 2)",
                  "DELETE FROM Leave_User_Details WHERE Req_No = 'HOME-TEST'"),
            ("2", "ShortLeave_Details", "INSERT INTO ShortLeave_Details (UserID, ReqNo, ReqDate, LeaveDate, ApprovalLevel, Approver1_ID, Approver2_ID) VALUES (4, 'HOME-TEST', NOW(), '2001-01-01', 2, 3, 2)",
                  "DELETE FROM ShortLeave_Details WHERE ReqNo = 'HOME-TEST'"),
            ("3", "AR_Regularisation", "INSERT INTO AR_Regularisation (ReqNo, UserID, RegularisationType, FromDate, ToDate, FromTime, ToTime, ReqDate, ApprovalLevel, Approver1_ID, Approver2_ID) VALUES ('HOME-TEST', 4, 1, '2001-01-01', '2001-01-01', '09:00', '18:00', NOW(), 2, 3, 2)",
                  "DELETE FROM AR_Regularisation WHERE ReqNo = 'HOME-TEST'"),
            ("4", "LEAVE_COMPOFF_DATA", "INSERT INTO LEAVE_COMPOFF_DATA (UserID, ReqNo, ReqDate, CompOffDate, DayType, NoOfDays, ApprovalLevel, Approver1_ID, Approver2_ID) VALUES (4, 'HOME-TEST', NOW(), '2001-01-07', 'Week Off', 1, 2, 3, 2)",
                  "DELETE FROM LEAVE_COMPOFF_DATA WHERE ReqNo = 'HOME-TEST'"),
            ("5", "HelpDesk_UserDetails", "INSERT INTO HelpDesk_UserDetails (TicketNo, UserID, IssueID, DeptId, CreateDt, EscalationStatus, Escalation_UserId) VALUES ('HOME-TEST', 4, 1, 1, NOW(), 0, 3)",
                  "DELETE FROM HelpDesk_UserDetails WHERE TicketNo = 'HOME-TEST'"),
            ("6", "LOCAL_CONVEYANCE", "INSERT INTO LOCAL_CONVEYANCE (reqno, UserID, plant_id, SubmitDate, APPROVER1_ID) VALUES ('HOME-TEST', 4, 1, NOW(), 3)",
                  "DELETE FROM LOCAL_CONVEYANCE WHERE reqno = 'HOME-TEST'"),
            ("7", "PJP_REQUISITION", "INSERT INTO PJP_REQUISITION (UserID, ReqNo, CreationDate, is_Submit, Approver1_ID) VALUES (4, 'HOME-TEST', NOW(), 1, 3)",
                  "DELETE FROM PJP_REQUISITION WHERE ReqNo = 'HOME-TEST'"),
            ("9", "Stationary_Requisition", "INSERT INTO Stationary_Requisition (UserID, reqno, ReqDate, Approval1_ID, CreatedOn) VALUES (4, 'HOME-TEST', NOW(), 3, NOW())",
                  "DELETE FROM Stationary_Requisition WHERE reqno = 'HOME-TEST'"),
            ("8", "GatePass_Details", "INSERT INTO GatePass_Details (ReqNo, UserID, ReqDate, GatePassDate, FromTime, ToTime, Approver1_ID) VALUES ('HOME-TEST', 4, NOW(), '2001-01-01', '10:00', '11:00', 3)",
                  "DELETE FROM GatePass_Details WHERE ReqNo = 'HOME-TEST'"),
            ("10", "TRAVEL_TR", "INSERT INTO TRAVEL_TR (REQNO, USERID, SAVE_STATUS, CREATED_ON, REQ_DATE, RM_ID) VALUES ('HOME-TEST', 4, 1, NOW(), NOW(), 3)",
                  "DELETE FROM TRAVEL_TR WHERE REQNO = 'HOME-TEST'"),
            ("11", "GHB_RoomDetails", "INSERT INTO ADMIN_LOCATION_EMPDETAILS (User_ID, Locn_ID, IS_GuestHouseLocation) VALUES (3, 'HOME-T', 1); " +
                  "INSERT INTO GHB_RoomDetails (reqno, UID, fromdate, todate, Stay_From, Stay_To, HotelCity, CreatedOn) VALUES ('HOME-TEST', 4, '2001-01-01', '2001-01-02', '2001-01-01 12:00', '2001-01-02 10:00', 'HOME-T', NOW())",
                  "DELETE FROM GHB_RoomDetails WHERE reqno = 'HOME-TEST'; DELETE FROM ADMIN_LOCATION_EMPDETAILS WHERE Locn_ID = 'HOME-T'"),
            ("12", "Taxi_Details", "INSERT INTO Taxi_Details (reqno, uid, Sup_id, travel_date, CreatedOn) VALUES ('HOME-TEST', 4, 3, '2001-01-01', NOW())",
                  "DELETE FROM Taxi_Details WHERE reqno = 'HOME-TEST'"),
        };

        /// <summary>
        /// Payroll and details rows are found by joining to Users on UID, so they are deleted
        /// before the Users row, or the joins would match nothing.
        /// </summary>
        static void RemoveEmployee(string code)
        {
            Execute("DELETE p FROM PAYROLL_EMPMASTER p JOIN Users u ON u.UID = p.USERID WHERE u.EMP_CODE = @c", ("@c", code));
            Execute("DELETE d FROM Users_Details d JOIN Users u ON u.UID = d.UserID WHERE u.EMP_CODE = @c", ("@c", code));
            Execute("DELETE FROM Emp_Master_Details WHERE EMP_CODE = @c", ("@c", code));
            Execute("DELETE FROM Users WHERE EMP_CODE = @c", ("@c", code));
        }

        /// <summary>
        /// Encodes the UTF-8 bytes as Base64; for example, "202402" becomes the value sent as
        /// SalMonth.
        /// </summary>
        static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

        /// <summary>An appSettings value of web/Web.config (keys match ignoring case, as in .NET).</summary>
        static string Setting(string key) =>
            XDocument.Load(Path.Combine(Root, "web", "Web.config")).Descendants("add")
                .First(a => string.Equals((string)a.Attribute("key"), key, StringComparison.OrdinalIgnoreCase)).Attribute("value").Value;

        /// <summary>Creates a small PDF at SlipPath + relative path.</summary>
        static string SlipFile(string relative)
        {
            // SlipPath and relative are joined as strings because relative starts with a slash,
            // which Path.Combine would treat as rooted. The result is resolved against Root and
            // normalized.
            string file = Path.GetFullPath(Path.Combine(Root, Setting("SlipPath") + relative));
            // Creates any missing folders, such as the FinYear folder.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A minimal PDF header is enough content for the byte comparison after download.
            File.WriteAllText(file, "%PDF-1.4\n% home test\n");
            // Callers delete this path in a finally.
            return file;
        }
    }
}
