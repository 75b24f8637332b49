/*
 * Drives the guest house, travel and taxi operations end to end. Each test sends JSON requests
 * through Service.Call, then checks both the JSON answer and the rows the service wrote, read back
 * with Query. Every test first deletes earlier rows in its own day window (ClearBookings,
 * ClearTravel or a direct DELETE), so reruns start from the same state on the shared database.
 * Dates are day offsets from today, turned into dd/MM/yyyy strings by Text, so requests and list
 * answers compare as plain strings. Approval steps that the service does not offer are simulated
 * with Execute updates, and the list operations are then queried to see where the request has
 * moved.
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
    /// Guest house booking (GHB_*), travel requisition (TR_*) and taxi requisition (TaxtReq_*).
    /// Ravi (UID 4, grade E1) asks; Meena (UID 3) is his RM, Arjun (UID 2) his HOD, ADMIN (UID 1)
    /// the finance approver of travel and, with Arjun, guest-house admin of L01 (2 rooms); L02 has
    /// 1 room (db/980_requisitions_seed.sql). Dates are 91 to 120 days ahead; each test removes its
    /// own earlier rows for its dates first. The service has no approval operations for these
    /// modules (decisions are taken in the admin portal), so the travel decisions are written to
    /// the table directly.
    /// </summary>
    public class RequisitionTests
    {
        /// <summary>
        /// UIDs are strings because every request sends UserID as a JSON string, while the direct
        /// SQL in these tests uses the bare numbers (for example uid = 4); UID 5 only acts as a
        /// second guest for the one-room location.
        /// </summary>
        const string Ravi = "4", Meena = "3", Arjun = "2", Admin = "1", Lakshmi = "5";

        [Fact]
        public void GuestHouseBookingMailsTheRequesterAndTheLocationAdmins()
        {
            // The location master needs only the token; each entry is turned into "ID:Name" so the
            // order check below can work on plain strings.
            var locations = Call("GHB_GetLocation", new { TokenNo = Token });
            var names = locations.GetProperty("GHLocationList").EnumerateArray()
                .Select(l => l.GetProperty("LocationID").GetString() + ":" + l.GetProperty("LocationName").GetString()).ToList();
            // L02 must be present and come before L01, so the list is not in ID order; a missing
            // L01 gives IndexOf -1, which makes the less-than fail as well.
            Assert.True(names.IndexOf("L02:Chennai Plant Office") >= 0 && names.IndexOf("L02:Chennai Plant Office") < names.IndexOf("L01:Pune Head Office"), string.Join(", ", names));

            // Any L01 booking that overlaps days 92 to 94 would make this booking fail as already
            // taken, so it is removed first.
            ClearBookings("L01", 92, 94);
            // Mails are later filtered by ID above this mark, so mails from earlier runs or other
            // tests are ignored.
            long mails = LastMailId();
            // The extra fields turn the default self booking into a family trip of 2 with visit
            // type 2, which the row stores as "Official".
            var answer = Book(Ravi, "L01", 92, 94, new { IsTravelWithFamily = "1", NoOfFamily = "2", VisitTypeID = "2" });
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.GetProperty("Message").GetString());
            // The success message ends in the request number, which is taken as the text after the
            // last colon.
            string reqNo = answer.GetProperty("Message").GetString().Split(':').Last();
            Assert.StartsWith("GHB/", reqNo);

            // Single asserts that exactly one row exists for the request number.
            var row = Query("SELECT UID, HotelCity, IS_Family, No_Of_Family, Visit_Type, Approval1_Status, cancel_status, GuestEmpName FROM GHB_RoomDetails WHERE reqno = @r", ("@r", reqNo)).Single();
            // Approval1_Status 0 is the state right after submission; the next test sets it to 2
            // to disapprove.
            Assert.Equal((4, "L01", 1, 2, "Official", 0), (Convert.ToInt32(row["UID"]), (string)row["HotelCity"], Convert.ToInt32(row["IS_Family"]),
                Convert.ToInt32(row["No_Of_Family"]), (string)row["Visit_Type"], Convert.ToInt32(row["Approval1_Status"])));
            // A self booking leaves the guest name column NULL, which arrives as DBNull.Value
            // rather than null.
            Assert.Equal(DBNull.Value, row["GuestEmpName"]);

            // Matching the request number in the body keeps only this booking's mails, even if
            // other mails were written after the mark.
            var sent = Query("SELECT AlertType, Mail_from, Mail_to, Mail_body FROM Mails_Details WHERE ID > @id AND Mail_body LIKE @r",
                ("@id", mails), ("@r", "%" + reqNo + "%"));
            // Exactly three mails are expected: one to the requester and one to each of the two
            // L01 guest-house admins, sorted so the service's send order does not matter.
            Assert.Equal(new[] { "admin@ess.example", "arjun.rao@ess.example", "ravi.kumar@ess.example" }, sent.Select(m => (string)m["Mail_to"]).OrderBy(x => x).ToArray());
            var user = sent.Single(m => (string)m["Mail_to"] == "ravi.kumar@ess.example");
            Assert.Equal(("Guest House Booking Submission Mail From Admin Portal to User", "ess.noreply@ess.example"), ((string)user["AlertType"], (string)user["Mail_from"]));
            Assert.Contains("Pune Head Office", (string)user["Mail_body"]);
            Assert.Contains(Text(92), (string)user["Mail_body"]);
            var toAdmin = sent.Single(m => (string)m["Mail_to"] == "admin@ess.example");
            // The AlertType must match character for character, including its spacing; the admin
            // mail is sent from the requester's own address, unlike the user mail.
            Assert.Equal(("Guest House Booking  Submitted Mail From User To Location Admin", "ravi.kumar@ess.example"), ((string)toAdmin["AlertType"], (string)toAdmin["Mail_from"]));
            Assert.Contains("Click here to proceed", (string)toAdmin["Mail_body"]);
        }

        [Fact]
        public void GuestHouseRefusesTakenRoomsAndARepeatedBooking()
        {
            // Both windows are cleared so that the one-room and two-room cases start empty.
            ClearBookings("L02", 110, 112);
            ClearBookings("L01", 115, 116);
            // The fifth user books with all defaults, which takes the only L02 room for days 110
            // to 112.
            var first = Book(Lakshmi, "L02", 110, 112, new { });
            Assert.True(first.GetProperty("Status").GetBoolean(), first.GetProperty("Message").GetString());

            // L02 has one room: a guest of Ravi's overlapping Lakshmi's stay finds it taken.
            var guest = new { RequestForID = "2", RequestForText = "Guest", GuestName = "Anil Shah", GuestCompanyName = "Shah Traders" };
            // Days 111 to 112 overlap the stay booked above, so this guest booking is refused.
            var taken = Book(Ravi, "L02", 111, 112, guest);
            Assert.False(taken.GetProperty("Status").GetBoolean());
            Assert.Equal("Guest House aleardy booked for selected date time.", taken.GetProperty("Message").GetString());

            // Once the admin disapproves Lakshmi's booking, the room is free again.
            Execute("UPDATE GHB_RoomDetails SET Approval1_Status = 2 WHERE reqno = @r", ("@r", first.GetProperty("Message").GetString().Split(':').Last()));
            // The same guest request now succeeds, which shows that disapproved bookings no longer
            // hold the room.
            Assert.True(Book(Ravi, "L02", 111, 112, guest).GetProperty("Status").GetBoolean());

            // L01 has two rooms, but Ravi cannot hold two overlapping rooms for himself.
            Assert.True(Book(Ravi, "L01", 115, 116, new { }).GetProperty("Status").GetBoolean());
            // The identical second request fails even though L01 still has a free room, so the
            // refusal comes from the requester's own overlapping booking and not from the room
            // count.
            Assert.False(Book(Ravi, "L01", 115, 116, new { }).GetProperty("Status").GetBoolean());
        }

        [Fact]
        public void TravelMastersAndClassEligibilityByGrade()
        {
            // TravelType 1 asks for domestic cities and 2 for foreign ones, as the checks on
            // "Pune" and "Singapore" show.
            var domestic = Call("TR_GetCityMaster", new { TokenNo = Token, TravelType = "1" }).GetProperty("objTravelRequisitionCityRes")
                .EnumerateArray().Select(c => c.GetProperty("CityName").GetString()).ToList();
            // The list must already be in ordinal name order; comparing it with its own sorted
            // copy checks this.
            Assert.Equal(domestic.OrderBy(c => c, StringComparer.Ordinal), domestic);
            Assert.Contains("Pune", domestic);
            Assert.DoesNotContain("Kolkata", domestic);  // inactive
            Assert.DoesNotContain("Dubai", domestic);
            var abroad = Call("TR_GetCityMaster", new { TokenNo = Token, TravelType = "2" }).GetProperty("objTravelRequisitionCityRes")
                .EnumerateArray().Select(c => c.GetProperty("CityName").GetString()).ToList();
            Assert.Contains("Singapore", abroad);
            Assert.DoesNotContain("Pune", abroad);

            // ModeID 1 returns the air classes in the order Business (ID 2) then Economy (ID 1),
            // so the order is not by ID.
            var air = Call("TR_GetClassMaster", new { TokenNo = Token, ModeID = "1" }).GetProperty("objTravelRequisitionClassRes");
            Assert.Equal(new[] { "2:Business", "1:Economy" }, air.EnumerateArray()
                .Select(c => c.GetProperty("OptionId").GetString() + ":" + c.GetProperty("OptionText").GetString()).ToArray());

            // Grade E1 (Ravi) may take AC 2 tier but not AC first class; grade M2 (Meena) may.
            Assert.True(Eligible(Ravi, "2", "4", "1").GetProperty("Status").GetBoolean());
            // Eligible takes user, mode, class and tour type; mode 2 with class 3 is the class
            // this grade may not take.
            var refused = Eligible(Ravi, "2", "3", "1");
            Assert.Equal((false, "You are not eligible for selected class."), (refused.GetProperty("Status").GetBoolean(), refused.GetProperty("Message").GetString()));
            Assert.True(Eligible(Meena, "2", "3", "1").GetProperty("Status").GetBoolean());
            // Mode 1, class 2 (Business) on tour type 2 is refused even for the higher grade.
            Assert.False(Eligible(Meena, "1", "2", "2").GetProperty("Status").GetBoolean());
            // An empty UserID is answered with "Invalid Request" instead of an eligibility result.
            Assert.Equal("Invalid Request", Eligible("", "2", "4", "1").GetProperty("Message").GetString());
        }

        [Fact]
        public void TravelRequisitionIsBuiltUpSubmittedAndReachesTheRm()
        {
            ClearTravel(Ravi, 100, 103);
            // A header with an empty UserID is refused before anything is saved.
            Assert.Equal("Invalid User ID.", Call("TR_SaveMainDetails", Header("", "0", 100, 103)).GetProperty("Message").GetString());
            // TRID "0" creates a new draft; its ReqNo stays empty until the requisition is
            // submitted.
            var draft = Call("TR_SaveMainDetails", Header(Ravi, "0", 100, 103));
            string trId = draft.GetProperty("TRID").GetString();
            Assert.Equal("", draft.GetProperty("ReqNo").GetString());

            // Accommodation can be added only after at least one travel leg exists.
            var noLegs = Hotel(trId, 100, 102);
            Assert.Equal("Please Add Travel Details.", noLegs.GetProperty("Message").GetString());
            Assert.True(Leg(trId, 100, "07:00", 100, "09:30", "Pune", "Mumbai").GetProperty("Status").GetBoolean());
            // 09:00 to 12:00 on day 100 overlaps the 07:00 to 09:30 leg, so it is refused.
            var overlap = Leg(trId, 100, "09:00", 100, "12:00", "Mumbai", "Nashik");
            Assert.Equal((false, "Request has already added with in selected datetime."), (overlap.GetProperty("Status").GetBoolean(), overlap.GetProperty("Message").GetString()));
            Assert.True(Leg(trId, 103, "18:00", 103, "20:30", "Mumbai", "Pune").GetProperty("Status").GetBoolean());
            // Legs may be added out of date order; this day 102 leg comes after the day 103 leg.
            Assert.True(Leg(trId, 102, "08:00", 102, "10:00", "Mumbai", "Nashik").GetProperty("Status").GetBoolean());
            Assert.True(Hotel(trId, 100, 103).GetProperty("Status").GetBoolean());
            // Days 101 to 102 fall inside the 100 to 103 stay, so a second stay is refused.
            Assert.Equal("Accommodation Details has already added with in selected datetime.", Hotel(trId, 101, 102).GetProperty("Message").GetString());

            var legs = Call("TR_GetTravelRequisitionList", new { TokenNo = Token, TRID = trId }).GetProperty("TRDetailsList").EnumerateArray().ToList();
            Assert.Equal(3, legs.Count);
            var firstLeg = legs.Single(l => l.GetProperty("DepartureCity").GetString() == "Pune");
            Assert.Equal((Text(100), "07:00", "Mumbai", "Train", "AC 2 Tier"), (firstLeg.GetProperty("DepartureDate").GetString(),
                firstLeg.GetProperty("DepartureTime").GetString(), firstLeg.GetProperty("DestinationCity").GetString(),
                firstLeg.GetProperty("Mode").GetString(), firstLeg.GetProperty("Class").GetString()));
            // The accommodation list is looked up by the requisition ID, passed as
            // AccommodationID.
            var stay = Call("TR_GetAccommodationList", new { TokenNo = Token, AccommodationID = trId }).GetProperty("TRAccommodationList").EnumerateArray().Single();
            Assert.Equal(("Mumbai", "Sea View Inn", Text(100), Text(103)), (stay.GetProperty("DestinationCity").GetString(),
                stay.GetProperty("HotelName").GetString(), stay.GetProperty("CheckInDate").GetString(), stay.GetProperty("CheckOutDate").GetString()));

            // The ID of a leg in the list is what the delete operation expects.
            string nashik = legs.Single(l => l.GetProperty("DestinationCity").GetString() == "Nashik").GetProperty("ID").GetString();
            Assert.True(Call("TR_DeleteTravelRequisitionRequest", new { TokenNo = Token, ID = nashik }).GetProperty("Status").GetBoolean());
            Assert.True(Call("TR_DeleteAccommodationRequest", new { TokenNo = Token, ID = stay.GetProperty("AccommodationID").GetString() }).GetProperty("Status").GetBoolean());
            Assert.Equal(2, Call("TR_GetTravelRequisitionList", new { TokenNo = Token, TRID = trId }).GetProperty("TRDetailsList").GetArrayLength());
            // Once the only stay is deleted, the list answers "Data Not Found" instead of an empty
            // array.
            Assert.Equal("Data Not Found", Call("TR_GetAccommodationList", new { TokenNo = Token, AccommodationID = trId }).GetProperty("Message").GetString());

            // Submitting sends the same header again, now with the draft's TRID.
            var submitted = Call("TR_SubmitRequest", Header(Ravi, trId, 100, 103));
            string reqNo = submitted.GetProperty("ReqNo").GetString();
            Assert.Equal((trId, "Successfully Submitted. ReqNo :" + reqNo), (submitted.GetProperty("TRID").GetString(), submitted.GetProperty("Message").GetString()));
            Assert.StartsWith("TR/", reqNo);
            var row = Query("SELECT SAVE_STATUS, RM_ID, FINANCE_ID, ADVANCE_AMOUNT, CURRENCY FROM TRAVEL_TR WHERE TR_ID = @id", ("@id", trId)).Single();
            // SAVE_STATUS 1 marks the submitted state; the RM (UID 3) and finance approver (UID 1)
            // are filled in by the service, and the 7500 INR advance comes from Header.
            Assert.Equal((1, 3, 1, 7500m, "INR"), (Convert.ToInt32(row["SAVE_STATUS"]), Convert.ToInt32(row["RM_ID"]),
                Convert.ToInt32(row["FINANCE_ID"]), Convert.ToDecimal(row["ADVANCE_AMOUNT"]), (string)row["CURRENCY"]));

            var mine = ListRow("TR_MyRequest", Ravi, reqNo);
            Assert.Equal(("Domestic", Text(100), Text(103), "Pending", "Pending", "Ravi Kumar"), (mine.GetProperty("TourType").GetString(),
                mine.GetProperty("TourFromDate").GetString(), mine.GetProperty("TourToDate").GetString(), mine.GetProperty("RMStatus").GetString(),
                mine.GetProperty("FinanceStatus").GetString(), mine.GetProperty("EmpName").GetString()));
            // Right after submission the request is pending with the RM only; the finance approver
            // does not see it until the RM approves.
            Assert.Equal("Pending", ListRow("TR_PendingRequest", Meena, reqNo).GetProperty("Type").GetString());
            Assert.Null(FindRow("TR_PendingRequest", Admin, reqNo));
            // TR_MyRequest also refuses an empty UserID.
            Assert.Equal("Invalid User ID.", Call("TR_MyRequest", new { TokenNo = Token, UserID = "", FromDate = "", ToDate = "" }).GetProperty("Message").GetString());
        }

        [Fact]
        public void TravelRmThenFinanceApprovalMovesTheRequisitionToTheArchive()
        {
            ClearTravel(Ravi, 106, 108);
            // A draft with a single leg is enough to submit.
            string trId = Call("TR_SaveMainDetails", Header(Ravi, "0", 106, 108)).GetProperty("TRID").GetString();
            Assert.True(Leg(trId, 106, "06:00", 106, "08:00", "Pune", "Mumbai").GetProperty("Status").GetBoolean());
            string reqNo = Call("TR_SubmitRequest", Header(Ravi, trId, 106, 108)).GetProperty("ReqNo").GetString();

            // A submitted requisition is not changed by a later save, and keeps its number.
            var again = Call("TR_SaveMainDetails", Header(Ravi, trId, 107, 108));
            Assert.Equal(reqNo, again.GetProperty("ReqNo").GetString());
            Assert.Equal(Text(106), ListRow("TR_MyRequest", Ravi, reqNo).GetProperty("TourFromDate").GetString());

            // RM approval is written straight to the table with status 1.
            Execute("UPDATE TRAVEL_TR SET RM_STATUS = 1, RM_DATE = NOW() WHERE TR_ID = @id", ("@id", trId));
            // After RM approval the request leaves the RM's pending list, enters the RM's archive
            // and becomes pending with finance, while it stays in the requester's own list.
            Assert.Null(FindRow("TR_PendingRequest", Meena, reqNo));
            Assert.Equal("Approved", ListRow("TR_ArchiveRequest", Meena, reqNo).GetProperty("RMStatus").GetString());
            Assert.Equal("Pending", ListRow("TR_PendingRequest", Admin, reqNo).GetProperty("FinanceStatus").GetString());
            Assert.NotNull(FindRow("TR_MyRequest", Ravi, reqNo));

            // Finance approval moves it out of the requester's list and finance's pending list;
            // both the requester and finance then find it in the archive, marked ARCHIVED.
            Execute("UPDATE TRAVEL_TR SET FINANCE_STATUS = 1, FINANCE_DATE = NOW() WHERE TR_ID = @id", ("@id", trId));
            Assert.Null(FindRow("TR_MyRequest", Ravi, reqNo));
            Assert.Null(FindRow("TR_PendingRequest", Admin, reqNo));
            var archived = ListRow("TR_ArchiveRequest", Ravi, reqNo);
            Assert.Equal(("Approved", "Approved", "ARCHIVED"), (archived.GetProperty("RMStatus").GetString(),
                archived.GetProperty("FinanceStatus").GetString(), archived.GetProperty("Type").GetString()));
            Assert.NotNull(FindRow("TR_ArchiveRequest", Admin, reqNo));
        }

        [Fact]
        public void TaxiEligibilityListsTheGradesCarsAndNeedsAHod()
        {
            // For the requester the answer carries the RM's name and the cars of his grade.
            var ravi = Call("TaxtReq_CheckEmployeeEligibility", new { TokenNo = Token, UserID = Ravi });
            Assert.True(ravi.GetProperty("Status").GetBoolean(), ravi.GetProperty("Message").GetString());
            Assert.Equal("Meena Iyer", ravi.GetProperty("RMName").GetString());
            // Sorting makes the check independent of the order the service returns the cars in.
            Assert.Equal(new[] { "1:Indica", "2:Dzire" }, ravi.GetProperty("TaxiRequisitionBasicList").EnumerateArray()
                .Select(t => t.GetProperty("TaxtID").GetString() + ":" + t.GetProperty("TaxtName").GetString()).OrderBy(x => x).ToArray());

            var arjun = Call("TaxtReq_CheckEmployeeEligibility", new { TokenNo = Token, UserID = Arjun });
            // The HOD user gets a refusal message instead of a car list.
            Assert.Equal((false, "Your HOD and Eligibility is not set."), (arjun.GetProperty("Status").GetBoolean(), arjun.GetProperty("Message").GetString()));
            Assert.Equal("Invalid User Id", Call("TaxtReq_CheckEmployeeEligibility", new { TokenNo = Token, UserID = "" }).GetProperty("Message").GetString());
        }

        [Fact]
        public void TaxiRequestGoesToTheHodAndRefusesRepeatsAndCarsOutsideTheGrade()
        {
            // Taxi always books day 118, so only the requester's rows for that date are removed.
            Execute("DELETE FROM Taxi_Details WHERE uid = 4 AND travel_date = @d", ("@d", DateTime.Today.AddDays(118)));
            // Car type 2, no other car, to the airport.
            var answer = Taxi(Ravi, "2", "", "Airport");
            Assert.True(answer.GetProperty("Status").GetBoolean(), answer.GetProperty("Message").GetString());
            // Unlike the other modules, the taxi success message is split on colon plus space.
            string reqNo = answer.GetProperty("Message").GetString().Split(": ").Last();
            Assert.StartsWith("TAXI/", reqNo);
            var row = Query("SELECT uid, Sup_id, app_car, taxiperson, status FROM Taxi_Details WHERE reqno = @r", ("@r", reqNo)).Single();
            // Sup_id 2 is the HOD, app_car the chosen car, taxiperson the 3 persons sent by Taxi,
            // and status 0 the pending state.
            Assert.Equal((4, 2, 2, 3, 0), (Convert.ToInt32(row["uid"]), Convert.ToInt32(row["Sup_id"]), Convert.ToInt32(row["app_car"]),
                Convert.ToInt32(row["taxiperson"]), Convert.ToInt32(row["status"])));

            Assert.Equal((false, "Not Submitted."), Pair(Taxi(Ravi, "1", "", "Airport")));        // same trip again
            Assert.Equal((false, "Not Submitted."), Pair(Taxi(Ravi, "3", "", "Railway Station"))); // Innova: not for grade E1
            // Car type 0 with a free-text car is accepted for another destination, and the text is
            // stored in Othercar.
            Assert.True(Taxi(Ravi, "0", "Tempo Traveller", "Railway Station").GetProperty("Status").GetBoolean());
            Assert.Equal("Tempo Traveller", Query("SELECT Othercar FROM Taxi_Details WHERE uid = 4 AND taxito = 'Railway Station' AND travel_date = @d",
                ("@d", DateTime.Today.AddDays(118))).Single()["Othercar"]);
            // An empty UserID gets its own message, which differs from the eligibility check.
            Assert.Equal((false, "Invalid User ID"), Pair(Taxi("", "2", "", "Airport")));
        }

        // ---- helpers

        static string Text(int days) => DateTime.Today.AddDays(days).ToString("dd/MM/yyyy");

        /// <summary>
        /// IFNULL makes an empty mail table give 0, so every mail then counts as new.
        /// </summary>
        static long LastMailId() => Convert.ToInt64(Query("SELECT IFNULL(MAX(ID), 0) AS m FROM Mails_Details").Single()["m"]);

        /// <summary>
        /// Turning an answer into a (Status, Message) tuple lets one Assert.Equal check both
        /// fields.
        /// </summary>
        static (bool, string) Pair(JsonElement e) => (e.GetProperty("Status").GetBoolean(), e.GetProperty("Message").GetString());

        /// <summary>
        /// A row overlaps the window when it starts on or before the window's end and ends on or
        /// after its start; for example, days 91 to 92 overlap a 92 to 94 window and are deleted.
        /// </summary>
        static void ClearBookings(string location, int from, int to) =>
            Execute("DELETE FROM GHB_RoomDetails WHERE HotelCity = @l AND fromdate <= @t AND todate >= @f",
                ("@l", location), ("@f", DateTime.Today.AddDays(from)), ("@t", DateTime.Today.AddDays(to)));

        /// <summary>A booking of the user at the location from/to days ahead; extra overrides fields.</summary>
        static JsonElement Book(string user, string location, int from, int to, object extra)
        {
            // Defaults describe a self booking with no family; callers change only the fields they
            // care about.
            var req = new Dictionary<string, object>
            {
                ["TokenNo"] = Token, ["UserID"] = user, ["FromDate"] = Text(from), ["ToDate"] = Text(to), ["Remarks"] = "Plant audit",
                ["PurposeID"] = "1", ["PurposeText"] = "Official visit", ["OtherPurpose"] = "", ["LocationID"] = location,
                ["MobileNo"] = "9000000004", ["Address"] = "Plant road", ["EmailID"] = "ravi.kumar@ess.example", ["OtherRequirement"] = "",
                ["PaymentType"] = "Company", ["RequestForID"] = "1", ["RequestForText"] = "Self", ["CheckInTime"] = "12:00 PM",
                ["CheckOutTime"] = "10:00 AM", ["VisitTypeID"] = "2", ["IsTravelWithFamily"] = "0", ["NoOfFamily"] = ""
            };
            // Reflection copies each property of the anonymous object into the dictionary,
            // replacing a default or adding a new key; new { } leaves all defaults in place.
            foreach (var p in extra.GetType().GetProperties()) req[p.Name] = p.GetValue(extra);
            return Call("GHB_Submit", req);
        }

        /// <summary>
        /// The service operation name is used exactly as spelled.
        /// </summary>
        static JsonElement Eligible(string user, string mode, string cls, string tour) =>
            Call("TR_GetClassEligibity", new { TokenNo = Token, UserID = user, ModeID = mode, ClassID = cls, TourTypeID = tour });

        static void ClearTravel(string user, int from, int to)
        {
            // The first value is cast to object so that all three tuples share the element type
            // that Execute's params array needs.
            var args = new[] { ("@u", (object)user), ("@f", DateTime.Today.AddDays(from)), ("@t", DateTime.Today.AddDays(to)) };
            const string mine = "SELECT TR_ID FROM TRAVEL_TR WHERE USERID = @u AND TOUR_FDATE BETWEEN @f AND @t";
            // Detail and accommodation rows go first, because the subquery finds their TR_IDs only
            // while the parent rows still exist.
            Execute("DELETE FROM TRAVEL_TR_DETAILS WHERE TR_ID IN (" + mine + ")", args);
            Execute("DELETE FROM TRAVEL_TR_ACCOMODATION WHERE TR_ID IN (" + mine + ")", args);
            Execute("DELETE FROM TRAVEL_TR WHERE USERID = @u AND TOUR_FDATE BETWEEN @f AND @t", args);
        }

        /// <summary>
        /// TRID "0" asks for a new draft; a real TRID addresses an existing one.
        /// </summary>
        static object Header(string user, string trId, int from, int to) => new
        {
            TokenNo = Token, TRID = trId, UserID = user, TourType = "1", TicketBookedBy = "Self", BookFor = "Self",
            TourFromDate = Text(from), TourToDate = Text(to), IsAccommodationTaken = true, IsAdvanceTaken = true,
            AdvanceAmount = "7500", AdvanceCurrency = "INR", Purpose = "Supplier audit", Remarks = "Two plants"
        };

        /// <summary>
        /// Every leg is a train trip in class 4, which the list shows as "AC 2 Tier".
        /// </summary>
        static JsonElement Leg(string trId, int dep, string depTime, int arr, string arrTime, string from, string to) =>
            Call("TR_AddTravelRequisition", new
            {
                TokenNo = Token, TRID = trId, Name = "Ravi Kumar", DepartureDate = Text(dep), DepartureTime = depTime,
                ArrivalDate = Text(arr), ArrivalTime = arrTime, DepartureCity = from, DestinationCity = to, Mode = "Train", ClassID = "4", Remarks = ""
            });

        /// <summary>
        /// City ID 1 is the city the list reports as Mumbai.
        /// </summary>
        static JsonElement Hotel(string trId, int checkIn, int checkOut) =>
            Call("TR_AddAccommodationDetails", new
            {
                TokenNo = Token, TRID = trId, DestinationCityID = "1", CheckInDate = Text(checkIn), CheckInTime = "14:00",
                CheckOutDate = Text(checkOut), CheckOutTime = "11:00", HotelName = "Sea View Inn"
            });

        /// <summary>
        /// Days 91 to 120 cover every date these tests use; a false Status, as given for an empty
        /// list, yields null just as an unmatched number does.
        /// </summary>
        static JsonElement? FindRow(string operation, string user, string reqNo)
        {
            var answer = Call(operation, new { TokenNo = Token, UserID = user, FromDate = Text(91), ToDate = Text(120) });
            if (!answer.GetProperty("Status").GetBoolean()) return null;
            foreach (var r in answer.GetProperty("TRRequestList").EnumerateArray())
                if (r.GetProperty("ReqNo").GetString() == reqNo) return r;
            return null;
        }

        /// <summary>
        /// The thrown message names the operation, user and number, which shows where the request
        /// was expected.
        /// </summary>
        static JsonElement ListRow(string operation, string user, string reqNo) =>
            FindRow(operation, user, reqNo) ?? throw new Exception(reqNo + " not in " + operation + " of user " + user);

        /// <summary>
        /// Trip details other than user, car and destination are fixed, which makes repeated calls
        /// the "same trip".
        /// </summary>
        static JsonElement Taxi(string user, string car, string otherCar, string to) =>
            Call("TaxtReq_Submit", new
            {
                TokenNo = Token, UserID = user, LocationTypeText = "Local", TravelDate = Text(118), NoOfPerson = "3",
                FromPlace = "Pune Head Office", ToPlace = to, CarTypeID = car, OtherCarType = otherCar, Purpose = "Customer visit"
            });
    }
}
