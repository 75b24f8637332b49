/*
 * Checks the My Team, HR corner, wishes, suggestions, gallery, opinion poll, survey, daily notes,
 * profile picture and office operations against the shared database and the files they write. Most
 * tests build the expected set by querying the same tables with the rule under test, compare
 * sorted id lists, and then spot-check the fields of one seeded user. Config values such as
 * UsersImage, Url and ProjectPhysicalPath are read from web/Web.config under Root, the folder
 * holding run.sh. Tests that change rows, polls or files put them back or delete them in finally
 * blocks or at their end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;
using static AppServices.Tests.Service;

namespace AppServices.Tests
{
    /// <summary>My team, HR corner (birthdays, joinees, anniversaries, wishes), suggestions, gallery, My page.</summary>
    public class MyPageTests
    {
        /// <summary>
        /// Note dates are compared in this dd/MM/yyyy form.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("dd/MM/yyyy");

        // ---- my team ----

        [Fact]
        public void MyTeamListsTheDirectReportsWithTheirPictures()
        {
            // The expected team is every active, valid user whose RM_ID is 2.
            var reports = Query("SELECT UID, Emp_pic FROM Users WHERE RM_ID = 2 AND EmpStatus = 'Active' AND IsValidUsr = 1");
            var answer = Call("MyTeam_GetMemberDetails", new { TokenNo = Token, UserID = "2" });
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.ToString());
            var team = answer.GetProperty("MyTeamList").EnumerateArray().ToList();
            // Both sides are sorted because the order of the team list is not part of the
            // contract.
            Assert.Equal(reports.Select(r => r["UID"].ToString()).OrderBy(x => x), team.Select(t => S(t, "EmpID")).OrderBy(x => x));
            // A null or empty Emp_pic falls back to pro_pic.jpg, and either way the file name is
            // appended to the UsersImage setting.
            foreach (var r in reports)
                Assert.Equal(Setting("UsersImage") + (r["Emp_pic"] is string p && p != "" ? p : "pro_pic.jpg"),
                             S(team.Single(t => S(t, "EmpID") == r["UID"].ToString()), "EmpImage"));
            // UID 3 is spot-checked field by field against the seed.
            var meena = team.Single(t => S(t, "EmpID") == "3");
            Assert.Equal(("E1003", "Meena Iyer", "Manager", "16/07/2012", "9000000003", "meena.iyer@ess.example"),
                (S(meena, "EmpCode"), S(meena, "EmpName"), S(meena, "EmpDesignation"), S(meena, "EmpDateOfJoining"), S(meena, "EmpMobileNo"), S(meena, "EmpEmailID")));

            // Ravi manages nobody; an empty user id finds nobody.
            Assert.Equal("Data Not Found", S(Call("MyTeam_GetMemberDetails", new { TokenNo = Token, UserID = "4" }), "Message"));
            // UID 4 has no reports, and an empty UserID gets the same "Data Not Found".
            Assert.Equal("Data Not Found", S(Call("MyTeam_GetMemberDetails", new { TokenNo = Token, UserID = "" }), "Message"));
        }

        // ---- HR corner: the seed moved Lakshmi's birthday, ADMIN's joining and Arjun's work anniversary to today ----

        [Fact]
        public void BirthdayListShowsThisMonthsBirthdays()
        {
            // The expected list is active, valid users whose DOB month equals the current month,
            // whatever the day.
            var list = HrList("HRCorner_BirthdayList", "SELECT UID FROM Users WHERE EmpStatus = 'Active' AND IsValidUsr = 1 AND MONTH(DOB) = MONTH(CURDATE())");
            var lakshmi = list.Single(e => S(e, "EmpID") == "5");
            // The DOB is read back from the database, so the test does not depend on which day the
            // seed chose.
            var dob = (DateTime)Query("SELECT DOB FROM Users WHERE UID = 5").Single()["DOB"];
            Assert.Equal((dob.ToString("dd/MM/yyyy"), "Lakshmi Nair", "Engineer", "Chennai Plant Office", "Information Technology"),
                (S(lakshmi, "EmpDOB"), S(lakshmi, "EmpName"), S(lakshmi, "EmpDesignation"), S(lakshmi, "EmpLocation"), S(lakshmi, "EmpDepartment")));
            Assert.Equal(Picture(5), S(lakshmi, "EmpImage"));
        }

        [Fact]
        public void NewJoineeListShowsThoseWhoJoinedInTheLastThirtyDays()
        {
            // BETWEEN is inclusive, so joining exactly 30 days ago or today both count.
            var list = HrList("HRCorner_NewJoineeList", "SELECT UID FROM Users WHERE EmpStatus = 'Active' AND IsValidUsr = 1 AND DOJ BETWEEN CURDATE() - INTERVAL 30 DAY AND CURDATE()");
            var admin = list.Single(e => S(e, "EmpID") == "1");
            var doj = (DateTime)Query("SELECT DOJ FROM Users WHERE UID = 1").Single()["DOJ"];
            Assert.Equal((doj.ToString("dd/MM/yyyy"), "System Admin", "System", "Administrator", "Pune Head Office", "Human Resources", Picture(1)),
                (S(admin, "EmpDOJ"), S(admin, "EmpName"), S(admin, "EmpFirstName"), S(admin, "EmpDesignation"), S(admin, "EmpLocation"), S(admin, "EmpDepartment"), S(admin, "EmpImage")));
        }

        [Fact]
        public void AnniversaryListShowsThisMonthsWorkAnniversaries()
        {
            // Only users who joined in an earlier year count, so anyone who joined this month of
            // this year is not an anniversary.
            var list = HrList("AniversaryList", "SELECT UID FROM Users WHERE EmpStatus = 'Active' AND IsValidUsr = 1 AND YEAR(DOJ) < YEAR(CURDATE()) AND MONTH(DOJ) = MONTH(CURDATE())");
            var arjun = list.Single(e => S(e, "EmpID") == "2");
            var doj = (DateTime)Query("SELECT DOJ FROM Users WHERE UID = 2").Single()["DOJ"];
            // EmpAniversary is the joining date moved to the current year: a DOJ from N years ago
            // gets AddYears(N).
            Assert.Equal((doj.ToString("dd/MM/yyyy"), doj.AddYears(DateTime.Today.Year - doj.Year).ToString("dd/MM/yyyy"), "Arjun", "General Manager", "Production"),
                (S(arjun, "EmpDOJ"), S(arjun, "EmpAniversary"), S(arjun, "EmpFirstName"), S(arjun, "EmpDesignation"), S(arjun, "EmpDepartment")));
        }

        [Fact]
        public void BirthdayWishIsMailedToTheColleague()
        {
            long last = LastMailId();
            // The GUID makes the message unique, so the final cleanup deletes only this test's
            // mail.
            string message = "Happy birthday, Lakshmi! " + Guid.NewGuid().ToString("N");
            var answer = Call("EmpWishesDetails", new { TokenNo = Token, UserId = "4", EmpCode = "E2001", WishMessage = message, WishType = "to wishbday" });
            Assert.Equal("Birthday Wishes sent successfully", S(answer, "Message"));
            Assert.True(answer.GetProperty("Status").GetBoolean());
            // Single requires exactly one birthday mail since the baseline.
            var mail = Query("SELECT * FROM Mails_Details WHERE ID > @id AND AlertType = 'Happy Birthday Alert'", ("@id", last)).Single();
            Assert.Equal(("ravi.kumar@ess.example", "lakshmi.nair@ess.example", "Wish You Very Very Happy Birthday"),
                (mail["Mail_from"].ToString(), mail["Mail_to"].ToString(), mail["mail_subject"].ToString()));
            // The body is the message wrapped in a div, followed by an img whose src is the Url
            // setting plus a fixed photo path.
            Assert.Equal("<div>" + message + "</div><br/><img src='" + Setting("Url") + "EmpDirectory/photo/3.jpg' align='center'/>", mail["Mail_body"].ToString());
            // CC is stored as a database null, not as an empty string.
            Assert.Equal(DBNull.Value, mail["CC"]);

            // An unknown colleague gets no mail.
            last = LastMailId();
            var unknown = Call("EmpWishesDetails", new { TokenNo = Token, UserId = "4", EmpCode = "NO-SUCH", WishMessage = "hi", WishType = "to wishbday" });
            Assert.Equal("Recipient/Sender mail id does not exist", S(unknown, "Message"));
            Assert.False(unknown.GetProperty("Status").GetBoolean());
            // The failed wish writes no mail row.
            Assert.Empty(Query("SELECT ID FROM Mails_Details WHERE ID > @id AND AlertType = 'Happy Birthday Alert'", ("@id", last)));
            Execute("DELETE FROM Mails_Details WHERE Mail_body LIKE @m", ("@m", "%" + message + "%"));
        }

        // ---- suggestions ----

        [Fact]
        public void SuggestionWithIdentityKeepsTheSenderAndSavesTheFile()
        {
            // The GUID-based name goes into both the file name and the suggestion text, so the
            // cleanup's LIKE and file glob match only this run.
            string name = "mp-test-" + Guid.NewGuid().ToString("N"), text = "Suggestion " + name;
            byte[] bytes = Encoding.UTF8.GetBytes("attached " + name);
            // Attachments are stored under suggestion/attach in ProjectPhysicalPath.
            string folder = Path.Combine(Setting("ProjectPhysicalPath"), "suggestion", "attach");
            try
            {
                var answer = Call("Suggestion_SendWithIdentity", new { TokenNo = Token, UserID = "4", Suggestion = text, FileName = name, FileExt = ".txt", FileInBase64 = Convert.ToBase64String(bytes) });
                Assert.True(answer.GetProperty("Status").GetBoolean(), answer.ToString());
                Assert.StartsWith("Thank you for your valuable comments.", S(answer, "Message"));
                var row = Query("SELECT ID, UID, Title, IsAnonymous, File_Name FROM SuggestionBox_Details WHERE Suggestion = @s", ("@s", text)).Single();
                // The stored name is row ID + "_" + FileName + FileExt; with ID 17 it would be
                // "17_mp-test-….txt". The id prefix is what separates attachments that share a
                // name.
                Assert.Equal(("4", "Send with Identity", false, row["ID"] + "_" + name + ".txt"), (row["UID"].ToString(), row["Title"].ToString(), Convert.ToBoolean(row["IsAnonymous"]), row["File_Name"].ToString()));
                Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(folder, row["File_Name"].ToString())));

                // A second attachment of the same name is kept apart from the first.
                byte[] other = Encoding.UTF8.GetBytes("other " + name);
                // Sent as UID 5; its row is found by its text, and only the stored file name is
                // checked.
                Call("Suggestion_SendWithIdentity", new { TokenNo = Token, UserID = "5", Suggestion = text + " again", FileName = name, FileExt = ".txt", FileInBase64 = Convert.ToBase64String(other) });
                var second = Query("SELECT File_Name FROM SuggestionBox_Details WHERE Suggestion = @s", ("@s", text + " again")).Single()["File_Name"].ToString();
                Assert.NotEqual(row["File_Name"].ToString(), second);
                // The first file still holds its own bytes after the second upload.
                Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(folder, row["File_Name"].ToString())));
                Assert.Equal(other, File.ReadAllBytes(Path.Combine(folder, second)));

                // A script type is refused.
                Assert.Equal("Invalid file name.", S(Call("Suggestion_SendWithIdentity", new { TokenNo = Token, UserID = "4", Suggestion = text + " script", FileName = name, FileExt = ".aspx", FileInBase64 = Convert.ToBase64String(bytes) }), "Message"));

                // A file name that leaves the folder is refused before anything is stored.
                var bad = Call("Suggestion_SendWithIdentity", new { TokenNo = Token, UserID = "4", Suggestion = text + " bad", FileName = "../" + name, FileExt = ".txt", FileInBase64 = Convert.ToBase64String(bytes) });
                Assert.Equal("Invalid file name.", S(bad, "Message"));
                // A refused name stores no suggestion row.
                Assert.Empty(Query("SELECT ID FROM SuggestionBox_Details WHERE Suggestion = @s", ("@s", text + " bad")));
            }
            finally
            {
                // The LIKE with text% removes every variant sent here, including the "again" row.
                Execute("DELETE FROM SuggestionBox_Details WHERE Suggestion LIKE @s", ("@s", text + "%"));
                // Files are matched by the unique name, whatever id prefix they got.
                foreach (var f in Directory.GetFiles(folder, "*" + name + "*")) File.Delete(f);
            }
        }

        [Fact]
        public void AnonymousSuggestionKeepsNoSender()
        {
            string text = "Anonymous suggestion " + Guid.NewGuid().ToString("N");
            // An anonymous suggestion is sent without an attachment, so all file fields are empty.
            var answer = Call("Suggestion_SendByAnonymous", new { TokenNo = Token, UserID = "4", Suggestion = text, FileName = "", FileExt = "", FileInBase64 = "" });
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.ToString());
            var row = Query("SELECT UID, Title, IsAnonymous, File_Name FROM SuggestionBox_Details WHERE Suggestion = @s", ("@s", text)).Single();
            // An anonymous row stores UID as a database null and File_Name as an empty string.
            Assert.Equal((DBNull.Value, "Send by anonymous", true, ""), (row["UID"], row["Title"].ToString(), Convert.ToBoolean(row["IsAnonymous"]), row["File_Name"].ToString()));
            Execute("DELETE FROM SuggestionBox_Details WHERE Suggestion = @s", ("@s", text));
        }

        // ---- gallery ----

        [Fact]
        public void GalleryListsThePlantsCategoriesAndACategorysPhotos()
        {
            // The expected categories are active ones that are either unassigned to any plant
            // (null) or assigned to plant 1.
            var expected = Query("SELECT ID FROM PhotoGallery_Category WHERE IsActive = 1 AND (Plant_id IS NULL OR Plant_id = 1)").Select(r => r["ID"].ToString());
            var cats = Call("Gallery_PhotoCategoryList", new { TokenNo = Token, PlantID = "1" });
            Assert.True(cats.GetProperty("Status").GetBoolean(), cats.ToString());
            var list = cats.GetProperty("GalleryCategoryList").EnumerateArray().ToList();
            Assert.Equal(expected.OrderBy(x => x), list.Select(c => S(c, "GalleryCategoryID")).OrderBy(x => x));
            var annual = list.Single(c => S(c, "GalleryCategoryTitleName") == "Annual Day");
            Assert.Equal(Setting("Url") + "/Event_Gallary/Admin/PhotoGallary/annual-day-1.jpg", S(annual, "ImagePath")); // the first photo is the cover
            // A category without photos falls back to the default photo_gallery.jpg image.
            Assert.Equal(Setting("Url") + "/Event_Gallary/img/photo_gallery.jpg", S(list.Single(c => S(c, "GalleryCategoryTitleName") == "Founders Day"), "ImagePath"));
            // Plant 2 must not see a plant-1 category.
            Assert.DoesNotContain(Call("Gallery_PhotoCategoryList", new { TokenNo = Token, PlantID = "2" }).GetProperty("GalleryCategoryList").EnumerateArray(),
                c => S(c, "GalleryCategoryTitleName") == "Annual Day");

            var photos = Call("Gallery_GalleryList", new { TokenNo = Token, CategoryID = S(annual, "GalleryCategoryID") });
            Assert.True(photos.GetProperty("Status").GetBoolean(), photos.ToString());
            Assert.Equal(new[] { ("Lamp lighting", "annual-day-1.jpg"), ("Cultural programme", "annual-day-2.jpg") }, // the removed photo is not shown
                photos.GetProperty("GalleryCategoryList").EnumerateArray().Select(p => (S(p, "GalleryCategoryTitleName"), S(p, "ImagePath").Replace(Setting("Url") + "/Event_Gallary/Admin/PhotoGallary/", ""))));
            // An unknown category id gets "Data Not Found".
            Assert.Equal("Data Not Found", S(Call("Gallery_GalleryList", new { TokenNo = Token, CategoryID = "99999" }), "Message"));
        }

        // ---- opinion poll ----

        [Fact]
        public void OpinionPollShowsTheActivePollAndItsOptions()
        {
            // The expected poll is the active topic with the highest q_id.
            var topic = Query("SELECT q_id, Topic, SelectionType FROM OpinionPoll_Topic WHERE Status = 1 ORDER BY q_id DESC LIMIT 1").Single();
            // Options are expected ordered by SortOrder and then o_id, and the order is compared
            // exactly.
            var options = Query("SELECT o_id, p_option FROM OpinionPoll_Options WHERE q_id = @q ORDER BY SortOrder, o_id", ("@q", topic["q_id"]));
            var answer = Call("MyPage_GetOpinionPoll", new { TokenNo = Token });
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.ToString());
            // SelectionType 0 in the seed comes back as IsSingleSelection false.
            Assert.Equal((topic["q_id"].ToString(), "Which benefits matter most to you?", false),
                (S(answer, "TopicID"), S(answer, "TopicName"), answer.GetProperty("IsSingleSelection").GetBoolean()));
            Assert.Equal(options.Select(o => (o["o_id"].ToString(), o["p_option"].ToString())),
                answer.GetProperty("OpinionPollList").EnumerateArray().Select(o => (S(o, "OptionID"), S(o, "OptionName"))));
            Assert.Equal(4, options.Count);
        }

        [Fact]
        public void OpinionPollPastItsEndIsClosedAndNoActivePollIsReported()
        {
            // Any row with this topic is removed first, so the insert below leaves exactly one.
            Execute("DELETE FROM OpinionPoll_Topic WHERE Topic = 'MyPage test: expired poll'");
            // The inserted poll is active but ended yesterday; being the newest, it is the one the
            // service picks up first.
            Execute("INSERT INTO OpinionPoll_Topic (Topic, SelectionType, Status, StartDate, EndDate, CreatedOn) " +
                    "VALUES ('MyPage test: expired poll', 0, 1, CURDATE() - INTERVAL 20 DAY, CURDATE() - INTERVAL 1 DAY, NOW())");
            var expired = Query("SELECT q_id FROM OpinionPoll_Topic WHERE Topic = 'MyPage test: expired poll'").Single()["q_id"];
            // The other active polls are remembered so that the finally block can reactivate them.
            var active = Query("SELECT q_id FROM OpinionPoll_Topic WHERE Status = 1 AND q_id <> @q", ("@q", expired)).Select(r => r["q_id"]).ToList();
            try
            {
                var closed = Call("MyPage_GetOpinionPoll", new { TokenNo = Token });
                Assert.Equal("There is no poll activated.", S(closed, "Message"));
                Assert.False(closed.GetProperty("Status").GetBoolean());
                // Finding the poll past its end, the service answers "no poll" and also sets that
                // topic's Status to 0.
                Assert.Equal(0, Convert.ToInt32(Query("SELECT Status FROM OpinionPoll_Topic WHERE q_id = @q", ("@q", expired)).Single()["Status"]));
                // With the expired topic closed, the next call finds the previously active poll
                // again.
                Assert.True(Call("MyPage_GetOpinionPoll", new { TokenNo = Token }).GetProperty("Status").GetBoolean()); // the earlier poll again

                // Deactivating every topic checks the answer when no poll is active at all.
                Execute("UPDATE OpinionPoll_Topic SET Status = 0");
                var none = Call("MyPage_GetOpinionPoll", new { TokenNo = Token });
                Assert.Equal("There is no poll activated.", S(none, "Message"));
                Assert.False(none.GetProperty("Status").GetBoolean());
            }
            finally
            {
                // Only the remembered polls are reactivated, and the inserted topic is deleted.
                foreach (var q in active) Execute("UPDATE OpinionPoll_Topic SET Status = 1 WHERE q_id = @q", ("@q", q));
                Execute("DELETE FROM OpinionPoll_Topic WHERE q_id = @q", ("@q", expired));
            }
        }

        // ---- surveys ----

        [Fact]
        public void SurveyListShowsOpenUnansweredAndSubmittedSurveys()
        {
            // D reads one date column of a survey and formats it as dd/MM/yyyy; col is both the
            // selected column and the row key.
            string D(string col, int id) => ((DateTime)Query("SELECT " + col + " FROM Survey_Master WHERE Survey_ID = @id", ("@id", id)).Single()[col]).ToString("dd/MM/yyyy");
            var ravi = Call("MyPage_GetSurveyList", new { TokenNo = Token, UserID = "4" });
            Assert.True(ravi.GetProperty("Status").GetBoolean(), ravi.ToString());
            // Open: 1 and 2, but Ravi answered 2; 3 is closed, 4 not open yet.
            var pending = ravi.GetProperty("PendingSurveyList").EnumerateArray().Single();
            Assert.Equal(("1", "Employee Engagement Survey", D("Survey_Start", 1), D("Survey_End", 1)),
                (S(pending, "SurveyID"), S(pending, "SurveyName"), S(pending, "StartDate"), S(pending, "EndDate")));
            var submitted = ravi.GetProperty("SubmittedSurveyList").EnumerateArray().ToList();
            // Submitted surveys include both the answered survey 2 and the closed survey 3, in
            // that order.
            Assert.Equal(new[] { "2", "3" }, submitted.Select(s => S(s, "SurveyID")));
            var answered = (DateTime)Query("SELECT submit_date FROM Survey_Submission WHERE Survey_ID = 2 AND UID = 4").Single()["submit_date"];
            // The submitted date comes from Survey_Submission, while the end date comes from
            // Survey_Master.
            Assert.Equal((answered.ToString("dd/MM/yyyy"), D("Survey_End", 2)), (S(submitted[0], "SubmittedDate"), S(submitted[0], "EndDate")));

            var lakshmi = Call("MyPage_GetSurveyList", new { TokenNo = Token, UserID = "5" });
            Assert.Equal(new[] { "2", "1" }, lakshmi.GetProperty("PendingSurveyList").EnumerateArray().Select(s => S(s, "SurveyID"))); // ending soonest first
            // With nothing submitted, the service returns a message instead of a list.
            Assert.Equal("No Submitted Survey!", S(lakshmi, "SubmittedMessage"));
            // An empty UserID gets no pending surveys.
            Assert.Equal("No Pending Survey!", S(Call("MyPage_GetSurveyList", new { TokenNo = Token, UserID = "" }), "PendingMessage"));
        }

        // ---- daily notes ----

        [Fact]
        public void DailyNoteIsListedAfterItIsAddedAndGoneAfterItIsDeleted()
        {
            // The note is longer than 50 characters, so ShortNotes must be cut to its first 50
            // characters followed by "...".
            string note = "MyPage test note " + Guid.NewGuid().ToString("N") + ": call the vendor about the conveyor spares";
            var added = Call("MyPage_DailyNotesSubmit", new { TokenNo = Token, UserID = "4", Notes = note });
            Assert.Equal(("Notes added Successfully.", true), (S(added, "Message"), added.GetProperty("Status").GetBoolean()));

            var list = Call("MyPage_GetNotesList", new { TokenNo = Token, UserID = "4" });
            Assert.True(list.GetProperty("Status").GetBoolean(), list.ToString());
            var item = list.GetProperty("DailyNotesList").EnumerateArray().First();  // newest first
            Assert.Equal((note, note.Substring(0, 50) + "...", Today), (S(item, "FullNotes"), S(item, "ShortNotes"), S(item, "Date")));
            string id = S(item, "NotesID");
            // The note is checked to be stored under UID 4 with the same id that the list
            // returned.
            Assert.Equal(note, Query("SELECT Notes FROM MyPage_DailyNotes WHERE id = @id AND UID = 4", ("@id", id)).Single()["Notes"]);

            Assert.Equal("Success", S(Call("MyPage_DailyNotesDelete", new { TokenNo = Token, NotesID = id }), "Message"));
            // Deleting removes the row itself rather than flagging it.
            Assert.Empty(Query("SELECT id FROM MyPage_DailyNotes WHERE id = @id", ("@id", id)));
            var after = Call("MyPage_GetNotesList", new { TokenNo = Token, UserID = "4" });
            // After the delete, the list is either empty (Status false) or no longer contains the
            // id.
            Assert.True(!after.GetProperty("Status").GetBoolean()
                || after.GetProperty("DailyNotesList").EnumerateArray().All(n => S(n, "NotesID") != id));
        }

        [Fact]
        public void DailyNotesRefuseAnEmptyUserNoteOrNoteId()
        {
            // UID 1's notes are cleared so that its empty-list message does not depend on earlier
            // runs.
            Execute("DELETE FROM MyPage_DailyNotes WHERE UID = 1");
            Assert.Equal("Invalid User ID", S(Call("MyPage_DailyNotesSubmit", new { TokenNo = Token, UserID = "", Notes = "x" }), "Message"));
            Assert.Equal("Enter Notes.", S(Call("MyPage_DailyNotesSubmit", new { TokenNo = Token, UserID = "1", Notes = "" }), "Message"));
            Assert.Equal("Invalid Notes ID.", S(Call("MyPage_DailyNotesDelete", new { TokenNo = Token, NotesID = "" }), "Message"));
            var none = Call("MyPage_GetNotesList", new { TokenNo = Token, UserID = "1" });
            Assert.Equal(("There are no Records Found.", false), (S(none, "Message"), none.GetProperty("Status").GetBoolean()));
            // None of the refused submits created a row.
            Assert.Empty(Query("SELECT id FROM MyPage_DailyNotes WHERE UID = 1"));
        }

        // ---- profile picture ----

        [Fact]
        public void ProfilePictureIsSavedAndTheUsersPictureChanges()
        {
            // The old Emp_pic is kept so that the finally block can restore it.
            var old = Query("SELECT Emp_pic FROM Users WHERE UID = 4").Single()["Emp_pic"];
            // The picture is stored as EmpCode + FileExt under mypage/emppic, so a later upload
            // for the same code replaces the file.
            string file = Path.Combine(Setting("ProjectPhysicalPath"), "mypage", "emppic", "E1001.png");
            // Encoding.ASCII turns the non-ASCII first character into '?', so these bytes are
            // plain ASCII text; only byte equality is checked.
            byte[] bytes = Encoding.ASCII.GetBytes("\u0089PNG test " + Guid.NewGuid());
            try
            {
                var answer = Call("MyPage_UpdateProfilePic", new { TokenNo = Token, UserID = "4", EmpCode = "E1001", FileExt = ".png", FileInBase64 = Convert.ToBase64String(bytes) });
                Assert.Equal(("Profile picture updated Successfully.", true), (S(answer, "Message"), answer.GetProperty("Status").GetBoolean()));
                Assert.Equal(Setting("Url") + "/mypage/emppic/E1001.png", S(answer, "ImagePath"));
                Assert.Equal(bytes, File.ReadAllBytes(file));
                // The returned ImagePath is fetched over HTTP and must serve the same bytes.
                Assert.Equal(bytes, Http.GetByteArrayAsync(S(answer, "ImagePath")).Result);
                // Emp_pic is set to the stored file name only, without a folder.
                Assert.Equal("E1001.png", Query("SELECT Emp_pic FROM Users WHERE UID = 4").Single()["Emp_pic"]);
                var team = Call("MyTeam_GetMemberDetails", new { TokenNo = Token, UserID = "3" }).GetProperty("MyTeamList").EnumerateArray();
                // The RM's (UID 3) team list now shows the new picture for UID 4.
                Assert.Equal(Setting("UsersImage") + "E1001.png", S(team.Single(t => S(t, "EmpID") == "4"), "EmpImage"));

                // A picture that cannot be decoded is refused and the saved one stays.
                var broken = Call("MyPage_UpdateProfilePic", new { TokenNo = Token, UserID = "4", EmpCode = "E1001", FileExt = ".png", FileInBase64 = "not a picture" });
                Assert.Equal(("Invalid Image.", false), (S(broken, "Message"), broken.GetProperty("Status").GetBoolean()));
                // The refused upload leaves the earlier file unchanged.
                Assert.Equal(bytes, File.ReadAllBytes(file));
            }
            finally
            {
                Execute("UPDATE Users SET Emp_pic = @p WHERE UID = 4", ("@p", old));
                // The finally block puts back the previous Emp_pic value and deletes the written
                // file.
                File.Delete(file);
            }
        }

        [Fact]
        public void ProfilePictureRefusesMissingOrUnsafeFields()
        {
            // Msg returns just the Message of one upload attempt.
            string Msg(string uid, string code, string ext, string b64) =>
                S(Call("MyPage_UpdateProfilePic", new { TokenNo = Token, UserID = uid, EmpCode = code, FileExt = ext, FileInBase64 = b64 }), "Message");
            var before = Query("SELECT Emp_pic FROM Users WHERE UID = 4").Single()["Emp_pic"];
            Assert.Equal("Invalid User ID", Msg("", "E1001", ".png", "AAAA"));
            Assert.Equal("Invalid Employee Code.", Msg("4", "", ".png", "AAAA"));
            Assert.Equal("Invalid Image Extension.", Msg("4", "E1001", "", "AAAA"));
            string script = Path.Combine(Setting("ProjectPhysicalPath"), "mypage", "emppic", "E1001.aspx");
            // Any leftover script file is deleted first, so the File.Exists check below can only
            // fail if the refused call wrote it.
            File.Delete(script);
            Assert.Equal("Invalid Image Extension.", Msg("4", "E1001", ".aspx", "AAAA"));
            Assert.False(File.Exists(script));
            // Empty base64 data counts as an invalid image.
            Assert.Equal("Invalid Image.", Msg("4", "E1001", ".png", ""));
            Assert.Equal("Invalid Employee Code.", Msg("4", "../E1001", ".png", "AAAA"));
            // A code that climbs out of the folder is refused, and nothing is written one level
            // up.
            Assert.False(File.Exists(Path.Combine(Setting("ProjectPhysicalPath"), "mypage", "E1001.png")));
            // None of the refused calls changed Emp_pic.
            Assert.Equal(before, Query("SELECT Emp_pic FROM Users WHERE UID = 4").Single()["Emp_pic"]);
        }

        // ---- offices ----

        [Fact]
        public void OfficesListShowsTheActiveBranchOffices()
        {
            // Expected offices are the active ones ordered by SortOrder and then BRANCHID; the
            // order is compared exactly.
            var offices = Query("SELECT * FROM Branch_Office_Details WHERE IsActive = 1 ORDER BY SortOrder, BRANCHID");
            var answer = Call("MyPage_GetMyOfficesList", new { TokenNo = Token });
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.ToString());
            var list = answer.GetProperty("MyOfficesList").EnumerateArray().ToList();
            Assert.Equal(offices.Select(o => o["BRANCHID"].ToString()), list.Select(o => S(o, "BranchID")));
            // The first office in that order is checked field by field against the seed.
            Assert.Equal(("Corporate Office", "Pune", "Maharashtra", "India", "020-40000000", "corporate@ess.example", "Arjun Rao", "Plot 12, Hinjewadi Phase 1, Pune 411057"),
                (S(list[0], "OfficeCategory"), S(list[0], "City"), S(list[0], "State"), S(list[0], "Country"), S(list[0], "ContactNo"), S(list[0], "EmailID"), S(list[0], "ContactPerson"), S(list[0], "ContactAddress")));
            Assert.DoesNotContain(list, o => S(o, "City") == "Kolkata"); // closed office
        }

        // ---- helpers ----

        static string S(JsonElement e, string name) => e.GetProperty(name).ValueKind == JsonValueKind.Null ? null : e.GetProperty(name).GetString();

        /// <summary>Calls an HR corner list and checks that it holds exactly the users the query finds.</summary>
        static List<JsonElement> HrList(string operation, string expectedUids)
        {
            // All three HR corner lists answer under the EmpBirthdayList property, including
            // joinees and anniversaries.
            var answer = Call(operation, new { TokenNo = Token });
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.ToString());
            var list = answer.GetProperty("EmpBirthdayList").EnumerateArray().ToList();
            // The ids are compared sorted, so the list must hold exactly the users the query
            // finds, no more and no fewer, in any order.
            Assert.Equal(Query(expectedUids).Select(r => r["UID"].ToString()).OrderBy(x => x), list.Select(e => S(e, "EmpID")).OrderBy(x => x));
            return list;
        }

        /// <summary>
        /// Picture uses the same fallback to pro_pic.jpg as the team test, for a single user.
        /// </summary>
        static string Picture(int uid) =>
            Setting("UsersImage") + (Query("SELECT Emp_pic FROM Users WHERE UID = @u", ("@u", uid)).Single()["Emp_pic"] is string p && p != "" ? p : "pro_pic.jpg");

        static long LastMailId() => Convert.ToInt64(Query("SELECT IFNULL(MAX(ID), 0) AS m FROM Mails_Details").Single()["m"]);

        /// <summary>
        /// Root is found once when the class loads; every Setting call depends on it.
        /// </summary>
        static readonly string Root = FindRoot();

        static string FindRoot([System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            // Three starting folders are tried in turn: the build output, this source file's
            // folder (fixed at compile time through CallerFilePath) and the current directory.
            // Each is walked up to the file system root.
            foreach (var start in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(source), Directory.GetCurrentDirectory() })
                for (var dir = start; dir != null; dir = Path.GetDirectoryName(dir))
                    if (File.Exists(Path.Combine(dir, "run.sh"))) return dir;
            // Null means that no starting folder has run.sh above it.
            return null;
        }

        /// <summary>
        /// Web.config is reloaded on every call; keys match case-insensitively, and the first
        /// matching add element wins.
        /// </summary>
        static string Setting(string key) =>
            XDocument.Load(Path.Combine(Root, "web", "Web.config")).Descendants("add")
                .First(a => string.Equals((string)a.Attribute("key"), key, StringComparison.OrdinalIgnoreCase)).Attribute("value").Value;
    }
}
