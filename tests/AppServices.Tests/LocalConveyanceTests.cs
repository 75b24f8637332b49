/*
 * Drives the local conveyance service operations through Call and checks both the JSON answers and
 * the rows, mails and pushes they leave behind. All tests share one database and the claimant UID
 * 4. Tests that need a free travel date first run ClearClaims for that day offset. Submit posts a
 * fixed claim and returns the request number taken from the answer, together with the header row
 * id looked up by that number. Mail and push checks work by difference: LastMailId or PushCount is
 * read before an action and MailsSince or a new count after it, so rows left by other tests do not
 * count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;
using static AppServices.Tests.Service;

namespace AppServices.Tests
{
    /// <summary>
    /// Local conveyance claims (LC_* operations). Ravi (UID 4, grade E1, plant 1) claims lines 3 to
    /// 10 days back; Meena (UID 3) is his RM (level 1), ADMIN (UID 1) the finance approver of plant 1
    /// (level 2). Policy (db/990_localconveyance_seed.sql): E1 anywhere Two Wheeler up to 50 km,
    /// Auto Rickshaw on actuals, no Taxi; E1 in metro cities (TRAVEL_CITY.TypeID 1) Two Wheeler up to
    /// 30 km; grade M1 (Arjun) has no policy. Tests that need a free date remove Ravi's claims on it.
    /// </summary>
    public class LocalConveyanceTests
    {
        /// <summary>
        /// UIDs are kept as strings because every operation takes UserID as text; the last constant
        /// is used only for the user without a policy.
        /// </summary>
        const string Ravi = "4", Meena = "3", Admin = "1", Arjun = "2";

        [Fact]
        public void CityMasterAndPolicyOfTheUser()
        {
            // The whole list is compared in the order returned, which is alphabetical by CityName
            // rather than by CityID, so adding a seeded city or changing the sort breaks this
            // line.
            var cities = Call("LC_GetCityMaster", new { TokenNo = Token }).GetProperty("LCCityRes").EnumerateArray()
                .Select(c => c.GetProperty("CityID").GetString() + ":" + c.GetProperty("CityName").GetString()).ToList();
            Assert.Equal(new[] { "4:Bengaluru", "3:Chennai", "6:Coimbatore", "2:Delhi", "1:Mumbai", "7:Nashik", "5:Pune", "8:Satara" }, cities);

            var policy = Call("LC_CheckPolicy", new { TokenNo = Token, UserID = Ravi });
            Assert.True(policy.GetProperty("Status").GetBoolean(), policy.GetProperty("Message").GetString());
            // The seven policy fields are packed into one tuple so that a failure shows all of
            // them together; the expected values are the seeded ones for UID 4.
            Assert.Equal(("3", "1", "3", "2", "L01", "2", "1"), (Str(policy, "GradeID"), Str(policy, "CompanyID"), Str(policy, "DesignationID"),
                Str(policy, "Department"), Str(policy, "LocationID"), Str(policy, "Location"), Str(policy, "PolicyType")));

            // A user without a policy and an empty UserID each get Status false and a distinct
            // message.
            Assert.Equal((false, "Local Conveyance Policy has not set."), Pair(Call("LC_CheckPolicy", new { TokenNo = Token, UserID = Arjun })));
            Assert.Equal((false, "Invalid User ID."), Pair(Call("LC_CheckPolicy", new { TokenNo = Token, UserID = "" })));
        }

        [Fact]
        public void CheckOnSaveAppliesTheModeLimitsOfThePolicy()
        {
            // Day -10 is cleared first so that the one-claim-per-date rule cannot turn these
            // checks into "already applied"; every check below uses that date.
            ClearClaims(-10);
            // Check takes city id, mode id, km and day offset, always for UID 4 and company 1.
            Assert.Equal((true, "Success"), Pair(Check("5", "1", "45", -10)));       // Pune by id: any-city policy, 50 km
            // 55 km is over the 50 km any-city Two Wheeler limit.
            Assert.Equal((false, "KM Values is greater then Limit."), Pair(Check("5", "1", "55", -10)));
            Assert.Equal((false, "KM Values is greater then Limit."), Pair(Check("1", "1", "45", -10)));  // Mumbai by id: metro, 30 km
            Assert.Equal((true, "Success"), Pair(Check("5", "3", "400", -10)));       // on actuals
            // A mode outside the policy comes back with the same limit message, so the message
            // alone cannot tell these two cases apart.
            Assert.Equal((false, "KM Values is greater then Limit."), Pair(Check("5", "4", "1", -10)));  // mode not in policy
            Assert.Equal((false, "Invalid KM."), Pair(Check("5", "1", "", -10)));
            Assert.Equal((false, "Invalid User ID."), Pair(Call("LC_CheckOnSaveLocalConv", new { TokenNo = Token, UserID = "", KM = "5" })));
        }

        [Fact]
        public void SubmitThenRmAndFinanceApproveWithMailsAndPushes()
        {
            // Baselines are read before submitting, so only mails and pushes caused by this claim
            // are counted.
            long mails = LastMailId();
            int rmPushes = PushCount("device-meena", "Ravi Kumar requested for local conveyance.");
            var (reqNo, reqId) = Submit(-3, -4, "Kothrud", withDocs: true);

            // The header is expected to hold UID 4, plant 1, first approver UID 3, both approval
            // statuses 0, LimitExceed 1 and a total of 310 (250 conveyance plus 60 miscellaneous).
            var head = Query("SELECT UserID, plant_id, APPROVER1_ID, APPROVER1_STATUS, APPROVER2_STATUS, LimitExceed, Total_amount FROM LOCAL_CONVEYANCE WHERE id = @id", ("@id", reqId)).Single();
            Assert.Equal((4, 1, 3, 0, 0, 1, 310m), (Int(head["UserID"]), Int(head["plant_id"]), Int(head["APPROVER1_ID"]), Int(head["APPROVER1_STATUS"]),
                Int(head["APPROVER2_STATUS"]), Int(head["LimitExceed"]), Convert.ToDecimal(head["Total_amount"])));
            // Only the Two Wheeler line carries a document, so filtering on file_path IS NOT NULL
            // yields exactly one row, and its date must be day1 (-3).
            var line = Query("SELECT date, km, rate_km, file_path FROM LOCAL_CONVEYANCE_DETAILS WHERE LC_ID = @id AND file_path IS NOT NULL", ("@id", reqId)).Single();
            Assert.Equal(DateTime.Today.AddDays(-3), Convert.ToDateTime(line["date"]));
            Assert.True(File.Exists(Path.Combine(FilesRoot(), "LocalConveyance/LocalConyDetailsDocument", (string)line["file_path"])));
            // The stored miscellaneous file name starts with the header id and an underscore,
            // which keeps attachments of different claims apart.
            string miscFile = (string)Query("SELECT fileupload FROM LOCAL_CONVEYANCE_MISC WHERE LC_ID = @id", ("@id", reqId)).Single()["fileupload"];
            Assert.StartsWith(reqId + "_", miscFile);
            Assert.True(File.Exists(Path.Combine(FilesRoot(), "LocalConveyance/LocalConyMiscellaneous_Doc", miscFile)));

            // MailsSince keeps mails newer than the baseline whose body contains the request
            // number, as (AlertType, from, to) tuples.
            var sent = MailsSince(mails, reqNo);
            Assert.Contains(("Local Conveyance Submission Mail From Admin Portal to User", "ess.noreply@ess.example", "ravi.kumar@ess.example"), sent);
            Assert.Contains(("Local Conveyance Submission Mail From User To RM", "ravi.kumar@ess.example", "meena.iyer@ess.example"), sent);
            Assert.True(PushCount("device-meena", "Ravi Kumar requested for local conveyance.") > rmPushes);
            // The push is also logged in MobApp_PushNotification; the five-minute window restricts
            // the match to recent rows.
            Assert.NotEmpty(Query("SELECT 1 FROM MobApp_PushNotification WHERE UserID = 3 AND ModuleID = 4 AND Message = 'Ravi Kumar requested for local conveyance.' AND CreateDate >= NOW() - INTERVAL 5 MINUTE"));

            // Row throws when the request is missing from the list, so each use of it also asserts
            // that the claim is listed.
            var mine = Row("LC_MyDetails", Ravi, reqNo);
            Assert.Equal(("Pending", "Pending", "310.00"), (Str(mine, "RMStatus"), Str(mine, "FinanceStatus"), Str(mine, "TotalAmt")));
            // Before the RM acts, the claim is pending only for the RM (UID 3), not yet for
            // finance (UID 1).
            Assert.Equal(("Pending", "Ravi Kumar"), (Str(Row("LC_PendingDetails", Meena, reqNo), "Type"), Str(Row("LC_PendingDetails", Meena, reqNo), "EmpName")));
            Assert.Null(Find("LC_PendingDetails", Admin, reqNo));

            var previous = Call("LC_GetPreviousData", new { TokenNo = Token, UserID = Ravi });
            // RatePerKM comes back with two decimals ("3.50"), and dates come back in the same
            // dd/MM/yyyy form that Text produces.
            Assert.Contains(previous.GetProperty("LCLocalConvRes").EnumerateArray(), l => Str(l, "From") == "Kothrud" && Str(l, "Date") == Text(-3) && Str(l, "RatePerKM") == "3.50");
            Assert.Contains(previous.GetProperty("LCLocalConvMiscRes").EnumerateArray(), m => Str(m, "FilePath") == miscFile && Str(m, "Particular") == "Parking");

            // Viewed by the RM with Type "Pending", the request shows both the approval buttons
            // and the amount entry.
            var view = Call("LC_ViewDetails", new { TokenNo = Token, ReqID = reqId, UserID = Meena, Type = "Pending" });
            Assert.True(view.GetProperty("IsApprovalButtonVisable").GetBoolean() && view.GetProperty("IsEnterAmountVisable").GetBoolean());
            // GrandTotal 310 is split into LocalConvAmount 250 (140 + 110 for the two lines) and
            // MiscAmount 60, each formatted with two decimals.
            Assert.Equal(("E1001", reqNo, "310.00", "250.00", "60.00"), (Str(view, "EmpCode"), Str(view, "ReqNo"), Str(view, "GrandTotal"), Str(view, "LocalConvAmount"), Str(view, "MiscAmount")));
            var lines = view.GetProperty("LCViewListRes").EnumerateArray().ToList();
            // Lines are listed by date ascending, so the day -4 line, which was submitted second,
            // comes first.
            Assert.Equal(new[] { Text(-4), Text(-3) }, lines.Select(l => Str(l, "DateOfTravel")));
            // lines[1] is the day -3 line that has the document; its FilePath is a URL ending in
            // the upload folder and the stored name.
            Assert.EndsWith("/LocalConveyance/LocalConyDetailsDocument/" + line["file_path"], Str(lines[1], "FilePath"));
            Assert.Equal("Parking", Str(view.GetProperty("LCMiscViewListRes")[0], "Particular"));

            // The approval amount must be entered and may not exceed the total.
            Assert.Equal((false, "Please enter approval amount."), Pair(Act("LC_Approve", Meena, reqId, "0", "310")));
            // 400 is over the 310 total, so it is refused.
            Assert.Equal((false, "Approval amount should be less than approved total Or Total amount."), Pair(Act("LC_Approve", Meena, reqId, "400", "310")));

            mails = LastMailId();
            int userPushes = PushCount("device-ravi", "Your local conveyance request approve.");
            // The RM approves 300 out of 310; that 300 becomes the cap that finance checks against
            // later.
            Assert.Equal((true, "Approved Successfully"), Pair(Act("LC_Approve", Meena, reqId, "300", "310")));
            sent = MailsSince(mails, reqNo);
            Assert.Contains(("Local Conveyance Submission Mail From RM to User", "meena.iyer@ess.example", "ravi.kumar@ess.example"), sent);
            Assert.Contains(("Local Conveyance Submission Mail From RM to Finance", "meena.iyer@ess.example", "admin@ess.example"), sent);
            Assert.True(PushCount("device-ravi", "Your local conveyance request approve.") > userPushes);
            // The RM's archive shows the approved 300, not the claimed 310.
            Assert.Equal(("Approved", "300.00"), (Str(Row("LC_ArchiveDetails", Meena, reqNo), "RMStatus"), Str(Row("LC_ArchiveDetails", Meena, reqNo), "ApproveAmt")));
            Assert.Null(Find("LC_PendingDetails", Meena, reqNo));
            // After RM approval the claim moves into the finance approver's pending list.
            Assert.Equal("Pending", Str(Row("LC_PendingDetails", Admin, reqNo), "FinanceStatus"));

            mails = LastMailId();
            // Finance passes the RM-approved 300 as GrandTotal and approves 280, which is under
            // that cap.
            Assert.Equal((true, "Approved Successfully"), Pair(Act("LC_Approve", Admin, reqId, "280", "300")));
            Assert.Contains(("Local Conveyance Submission Mail From Finance to User", "ravi.kumar@ess.example", "ravi.kumar@ess.example"), MailsSince(mails, reqNo));
            var done = Row("LC_ArchiveDetails", Admin, reqNo);
            Assert.Equal(("Approved", "Approved", "280.00"), (Str(done, "RMStatus"), Str(done, "FinanceStatus"), Str(done, "ApproveAmt")));
            Assert.Null(Find("LC_PendingDetails", Admin, reqNo));
            // The claimant's own view uses an empty Type rather than "Pending".
            view = Call("LC_ViewDetails", new { TokenNo = Token, ReqID = reqId, UserID = Ravi, Type = "" });
            // FinanceApprovalDate is expected to be today, because the approval above was made in
            // this test run.
            Assert.Equal(("Approved", "300.00", "Approved", "280.00", Text(0)), (Str(view, "RMStatus"), Str(view, "RMApprovalAmount"),
                Str(view, "FinanceStatus"), Str(view, "FinanceApprovalAmount"), Str(view, "FinanceApprovalDate")));
            // Once fully approved, the claimant can no longer cancel.
            Assert.False(view.GetProperty("IsCancelButtonVisable").GetBoolean());
        }

        [Fact]
        public void RmDisapprovalEndsTheClaim()
        {
            var (reqNo, reqId) = Submit(-6, -6, "Aundh", withDocs: false);
            int pushes = PushCount("device-ravi", "Your local conveyance request disapprove.");
            long mails = LastMailId();
            // A disapproval sends empty amount and total; only the remarks matter.
            Assert.Equal((true, "Disapproved Successfully"), Pair(Act("LC_Disapproved", Meena, reqId, "", "", "Not on duty")));

            Assert.True(PushCount("device-ravi", "Your local conveyance request disapprove.") > pushes);
            var sent = MailsSince(mails, reqNo);
            Assert.Contains(("Local Conveyance Submission Mail From RM to User", "meena.iyer@ess.example", "ravi.kumar@ess.example"), sent);
            // After an RM disapproval no mail goes to the finance approver, since the claim never
            // reaches that step.
            Assert.DoesNotContain(sent, m => m.Item3 == "admin@ess.example");
            var row = Row("LC_ArchiveDetails", Meena, reqNo);
            // A disapproved claim shows finance status "NA" and an approved amount of 0.00.
            Assert.Equal(("Disapproved", "NA", "0.00"), (Str(row, "RMStatus"), Str(row, "FinanceStatus"), Str(row, "ApproveAmt")));
            Assert.Null(Find("LC_PendingDetails", Admin, reqNo));
            Assert.Equal("Not on duty", Str(Call("LC_ViewDetails", new { TokenNo = Token, ReqID = reqId, UserID = Ravi, Type = "" }), "RMRemarks"));
        }

        [Fact]
        public void ADateIsClaimedOnceUntilTheClaimIsCancelled()
        {
            // Both dates are cleared because Submit puts one line on each of them.
            ClearClaims(-8, -9);
            var (reqNo, reqId) = Submit(-8, -9, "Baner", withDocs: false);
            // A second check on a date that already has a line is refused.
            Assert.Equal((false, "You have already applied for this date."), Pair(Check("5", "1", "10", -8)));

            var view = Call("LC_ViewDetails", new { TokenNo = Token, ReqID = reqId, UserID = Ravi, Type = "" });
            // While the claim is still pending, the claimant sees the cancel button.
            Assert.True(view.GetProperty("IsCancelButtonVisable").GetBoolean());
            long mails = LastMailId();
            // The claimant cancels the claim, acting as both UserID and EmpID.
            var cancel = Call("LC_Cancel", new { TokenNo = Token, ReqID = reqId, UserID = Ravi, EmpID = Ravi, Type = "", Remarks = "Wrong dates" });
            Assert.Equal((true, "Cancelled Successfully"), Pair(cancel));
            // Cancelling sends no mail at all.
            Assert.Empty(MailsSince(mails, reqNo));
            // Cancelling sets cancel_status to 1 and ApprovalMode to "Cancel" on the header row.
            Assert.Equal((1, "Cancel"), (Int(Query("SELECT cancel_status FROM LOCAL_CONVEYANCE WHERE id = @id", ("@id", reqId)).Single()["cancel_status"]),
                (string)Query("SELECT ApprovalMode FROM LOCAL_CONVEYANCE WHERE id = @id", ("@id", reqId)).Single()["ApprovalMode"]));
            view = Call("LC_ViewDetails", new { TokenNo = Token, ReqID = reqId, UserID = Ravi, Type = "" });
            Assert.Equal((true, "Cancelled", Text(0)), (view.GetProperty("IsCancelDetailsVisable").GetBoolean(), Str(view, "CancelStatus"), Str(view, "CancelDate")));
            Assert.Equal("Cancelled", Str(Row("LC_MyDetails", Ravi, reqNo), "RMStatus"));
            Assert.Null(Find("LC_PendingDetails", Meena, reqNo));
            // After cancellation the same date passes the check again, so cancelled claims do not
            // block their dates.
            Assert.Equal((true, "Success"), Pair(Check("5", "1", "10", -8)));

            // Without a user id nothing is submitted or listed.
            Assert.Equal((false, "Invalid User ID."), Pair(Call("LC_SubmitLocalConveyance", new { TokenNo = Token, UserID = "", GrandTotalAmount = "5" })));
            // MyDetails with an empty UserID is refused in the same way as submission.
            Assert.Equal((false, "Invalid User ID."), Pair(Call("LC_MyDetails", new { TokenNo = Token, UserID = "", FromDate = "", ToDate = "" })));
        }

        [Fact]
        public void SubmitKeepsEachAttachmentRefusesOtherFileTypesAndUnknownUsers()
        {
            // Day -12 is cleared so that the first submission below is not refused as a duplicate
            // date.
            ClearClaims(-12);
            string pdf = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 bill"));
            // Line builds an Auto Rickshaw line on day -12 with empty KM and KMRate; only the file
            // extension varies between calls.
            object Line(string ext) => new { Date = Text(-12), Mode = "Auto Rickshaw", FromPlace = "Wakad", ToPlace = "Hinjewadi", Amount = "80", KM = "", KMRate = "",
                Purpose = "Audit", Vehicle = "", FileExt = ext, FileInBase64 = pdf, SupportDoc = "Yes", ArrangeBy = "Self", CityName = "Pune" };
            // Claim always sends a .pdf first line plus a second line with the given extension,
            // and sends no LCSubmitMiscReq.
            object Claim(string user, string ext) => new { TokenNo = Token, UserID = user, LocalConvAmount = "160", MisAmount = "0", GrandTotalAmount = "160",
                PlantID = "1", LCSubmitLocalConvDetailsReq = new[] { Line(".pdf"), Line(ext) } };

            // No miscellaneous list: two travel lines, each with its own document.
            var answer = Call("LC_SubmitLocalConveyance", Claim(Ravi, ".pdf"));
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.GetProperty("Message").GetString());
            // The request number is the text after the last colon of the success message.
            string reqNo = answer.GetProperty("Message").GetString().Split(':').Last().Trim();
            var files = Query("SELECT d.file_path FROM LOCAL_CONVEYANCE_DETAILS d JOIN LOCAL_CONVEYANCE h ON h.id = d.LC_ID WHERE h.reqno = @r", ("@r", reqNo))
                .Select(r => (string)r["file_path"]).ToList();
            // The two documents of one claim get distinct stored names, so neither overwrites the
            // other.
            Assert.Equal(2, files.Distinct().Count());
            Assert.All(files, f => Assert.True(File.Exists(Path.Combine(FilesRoot(), "LocalConveyance/LocalConyDetailsDocument", f))));

            // A single line with a refused extension rejects the whole claim.
            Assert.Equal((false, "Invalid File Extension."), Pair(Call("LC_SubmitLocalConveyance", Claim(Ravi, ".aspx"))));
            // An unknown UID (999) gets the generic "Not Submitted" message.
            Assert.Equal((false, "Local Conveyance Not Submitted."), Pair(Call("LC_SubmitLocalConveyance", Claim("999", ".pdf"))));
        }

        // ---------------------------------------------------------------- helpers

        static (string reqNo, string reqId) Submit(int day1, int day2, string from, bool withDocs)
        {
            // The same bytes are also sent as the .jpg miscellaneous attachment; the tests only
            // check that the stored file exists.
            string pdf = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 ticket"));
            // The amounts agree with each other: the Two Wheeler line is 40 km × 3.50 = 140, plus
            // 110 for the rickshaw gives LocalConvAmount 250, and adding the 60 of miscellaneous
            // gives GrandTotal 310.
            var answer = Call("LC_SubmitLocalConveyance", new
            {
                TokenNo = Token, UserID = Ravi, LocalConvAmount = "250", MisAmount = "60", GrandTotalAmount = "310", PlantID = "1",
                LCSubmitLocalConvDetailsReq = new object[]
                {
                    new { Date = Text(day1), Mode = "Two Wheeler", FromPlace = from, ToPlace = "Pune Works", Amount = "140", KM = "40", KMRate = "3.50",
                          Purpose = "Vendor visit", Vehicle = "MH12AB1234", FileExt = withDocs ? ".pdf" : "", FileInBase64 = withDocs ? pdf : "",
                          SupportDoc = withDocs ? "Yes" : "No", ArrangeBy = "Self", CityName = "Pune" },
                    new { Date = Text(day2), Mode = "Auto Rickshaw", FromPlace = "Pune Works", ToPlace = "Station", Amount = "110", KM = "", KMRate = "",
                          Purpose = "Dispatch", Vehicle = "", FileExt = "", FileInBase64 = "", SupportDoc = "No", ArrangeBy = "Company", CityName = "Pune" },
                },
                LCSubmitMiscReq = new object[]
                {
                    new { Particular = "Parking", Amount = "60", SupportDoc = withDocs ? "Yes" : "No", FileExt = withDocs ? ".jpg" : "", FileInBase64 = withDocs ? pdf : "" },
                },
            });
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.GetProperty("Message").GetString());
            // The success message ends in ": <request number>", and that number must start with
            // "LC/".
            string reqNo = answer.GetProperty("Message").GetString().Split(':').Last().Trim();
            Assert.StartsWith("LC/", reqNo);
            // Single requires the request number to match exactly one header row.
            string reqId = Query("SELECT id FROM LOCAL_CONVEYANCE WHERE reqno = @r", ("@r", reqNo)).Single()["id"].ToString();
            return (reqNo, reqId);
        }

        /// <summary>
        /// Dates are sent through Text, so the service receives dd/MM/yyyy strings.
        /// </summary>
        static JsonElement Check(string city, string mode, string km, int day) => Call("LC_CheckOnSaveLocalConv",
            new { TokenNo = Token, UserID = Ravi, CompanyID = "1", CityID = city, KM = km, ModeID = mode, DateOfTravel = Text(day) });

        // An approver acts from the pending list (Type "Pending") on Ravi's claim (EmpID).
        static JsonElement Act(string op, string approver, string reqId, string amount, string total, string remarks = "ok") =>
            Call(op, new { TokenNo = Token, ReqID = reqId, UserID = approver, EmpID = Ravi, Type = "Pending", Amount = amount, GrandTotal = total, Remarks = remarks });

        /// <summary>
        /// Every list operation is called with empty date filters and DateTypeID "1", and every one
        /// answers under objLCMyDetailsRes.
        /// </summary>
        static JsonElement? Find(string op, string user, string reqNo)
        {
            var list = Call(op, new { TokenNo = Token, UserID = user, FromDate = "", ToDate = "", ReqNo = "", DateTypeID = "1" }).GetProperty("objLCMyDetailsRes");
            // A property that is not an array (for example an empty result) is treated as "not
            // listed", not as an error.
            if (list.ValueKind != JsonValueKind.Array) return null;
            foreach (var r in list.EnumerateArray()) if (Str(r, "ReqNo") == reqNo) return r;
            return null;
        }

        /// <summary>
        /// The exception message names the request, the operation and the user, so a missing row is
        /// easy to trace.
        /// </summary>
        static JsonElement Row(string op, string user, string reqNo) => Find(op, user, reqNo) ?? throw new Exception(reqNo + " not in " + op + " of " + user);

        // Removes Ravi's claims that have a line on one of these days.
        static void ClearClaims(params int[] days)
        {
            // Each offset is turned into a date from today; every claim of UID 4 with a line on
            // that date is removed entirely, including its lines on other dates.
            foreach (int d in days)
            {
                var ids = Query("SELECT DISTINCT LC_ID FROM LOCAL_CONVEYANCE_DETAILS l JOIN LOCAL_CONVEYANCE h ON h.id = l.LC_ID WHERE h.UserID = 4 AND l.date = @d",
                    ("@d", DateTime.Today.AddDays(d))).Select(r => r["LC_ID"]).ToList();
                // Child rows (details and miscellaneous) are deleted before the header row of each
                // claim.
                foreach (var id in ids)
                    foreach (var table in new[] { "LOCAL_CONVEYANCE_DETAILS WHERE LC_ID", "LOCAL_CONVEYANCE_MISC WHERE LC_ID", "LOCAL_CONVEYANCE WHERE id" })
                        Execute("DELETE FROM " + table + " = @id", ("@id", id));
            }
        }

        /// <summary>
        /// Matching on the request number in the body keeps out mails about other claims sent in
        /// the same window.
        /// </summary>
        static List<(string, string, string)> MailsSince(long id, string reqNo) =>
            Query("SELECT AlertType, Mail_from, Mail_to FROM Mails_Details WHERE ID > @id AND Mail_body LIKE @r", ("@id", id), ("@r", "%" + reqNo + "%"))
                .Select(m => ((string)m["AlertType"], (string)m["Mail_from"], (string)m["Mail_to"])).ToList();

        /// <summary>
        /// IFNULL makes the baseline 0 on an empty table, so the first mail (ID ≥ 1) still counts
        /// as new.
        /// </summary>
        static long LastMailId() => Convert.ToInt64(Query("SELECT IFNULL(MAX(ID), 0) AS m FROM Mails_Details").Single()["m"]);

        /// <summary>
        /// Pushes returns the captured notification payloads; only those whose "to" device and body
        /// both match are counted.
        /// </summary>
        static int PushCount(string device, string message) =>
            Pushes().Count(p => p.GetProperty("to").GetString() == device && p.GetProperty("notification").GetProperty("body").GetString() == message);

        // The disk root of uploaded documents: ProjectPhysicalPath in web/Web.config.
        static string FilesRoot([System.Runtime.CompilerServices.CallerFilePath] string here = "")
        {
            // The walk starts from this source file's folder (CallerFilePath) and climbs up until
            // it finds the folder that holds run.sh.
            var dir = Path.GetDirectoryName(here);
            while (!File.Exists(Path.Combine(dir, "run.sh"))) dir = Path.GetDirectoryName(dir);
            // Single requires exactly one ProjectPhysicalPath entry among the add elements.
            return XDocument.Load(Path.Combine(dir, "web", "Web.config")).Descendants("add")
                .Single(a => (string)a.Attribute("key") == "ProjectPhysicalPath").Attribute("value").Value;
        }

        /// <summary>
        /// Text(0) is today, Text(-3) three days ago, both in dd/MM/yyyy form.
        /// </summary>
        static string Text(int days) => DateTime.Today.AddDays(days).ToString("dd/MM/yyyy");
        /// <summary>
        /// JSON null maps to C# null; any other non-string value makes GetString throw, so every
        /// field read with Str must be a string.
        /// </summary>
        static string Str(JsonElement e, string name) => e.GetProperty(name).ValueKind == JsonValueKind.Null ? null : e.GetProperty(name).GetString();
        static int Int(object v) => Convert.ToInt32(v);
        /// <summary>
        /// Pair turns an answer into (Status, Message) so that one Assert.Equal checks both.
        /// </summary>
        static (bool, string) Pair(JsonElement e) => (e.GetProperty("Status").GetBoolean(), e.GetProperty("Message").GetString());
    }
}
