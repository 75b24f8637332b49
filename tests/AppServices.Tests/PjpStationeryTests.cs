/*
 * Drives the journey-plan (PJP_*) and stationery-requisition (StationeryReq_*) operations end to
 * end. Each request goes through the shared Call helper, and each test then checks both the JSON
 * answer and the table rows left behind, using Query and Execute. Tests that write rows for user 4
 * first delete them with ClearPjp or ClearStationery, so their outcome does not depend on run
 * order. The refusal tests skip that reset. The helpers at the end turn a day offset into the
 * dd/MM/yyyy text the operations take, and they build the add-line and add-item requests. They
 * also search a list operation for one request number and return null when it is absent, so a test
 * can assert that a request has left a list.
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
    /// Journey plans (PJP_*) and stationery requisition (StationeryReq_*), db/330_pjp_stationery.sql
    /// and db/985_pjp_stationery_seed.sql. Ravi (UID 4) plans and asks; Meena (3), his RM, decides on
    /// his plans; Arjun (2), his HOD, is the approver of his stationery. Lakshmi (5) is not PJP
    /// eligible and her location (L02) offers no stationery; ADMIN (1) has no HOD. Plan dates are
    /// 121 to 150 days ahead. Each test first removes Ravi's plans / requisitions. Stationery
    /// decisions are taken in the admin portal (no operation here), so the test writes one.
    /// </summary>
    public class PjpStationeryTests
    {
        /// <summary>
        /// User IDs are strings because every operation receives them as text. The SQL in ClearPjp
        /// and ClearStationery writes the planning user's ID as the literal 4, so it must match
        /// Ravi.
        /// </summary>
        const string Ravi = "4", Meena = "3", Arjun = "2", Admin = "1", Lakshmi = "5";

        /// <summary>
        /// Covers the draft-line cycle of one open plan: add, refuse a repeat, delete one line,
        /// then clear the rest.
        /// </summary>
        [Fact]
        public void PjpDraftLinesAreAddedRefusedWhenRepeatedDeletedAndCleared()
        {
            // Resetting first means the eligibility call starts from no plan for user 4, so line
            // counts below begin at zero.
            ClearPjp();
            var eligible = Call("PJP_CheckEligibility", new { TokenNo = Token, UserID = Ravi });
            string pjpId = eligible.GetProperty("PjpID").GetString();
            // The L01 entry must be in the location list because AddLine always sends Location
            // L01, and the added line is expected to come back with that location's name.
            Assert.Contains("L01:Pune Head Office", eligible.GetProperty("PjpLocationList").EnumerateArray()
                .Select(l => l.GetProperty("LocationID").GetString() + ":" + l.GetProperty("LocationName").GetString()));
            // A second eligibility call before submitting returns the same PjpID, so an open draft
            // is reused rather than a new one being made.
            Assert.Equal(pjpId, Call("PJP_CheckEligibility", new { TokenNo = Token, UserID = Ravi }).GetProperty("PjpID").GetString());

            AddLine(pjpId, 121, "Pune", "Nashik", "450");
            var added = AddLine(pjpId, 122, "Nashik", "Pune", "450.50");
            // ListCount comes back as a string. After two distinct lines it is "2", and the amount
            // "450.50" is echoed as sent.
            Assert.Equal(("2", "Added Successfully."), (added.GetProperty("ListCount").GetString(), added.GetProperty("Message").GetString()));
            // The day-122 line is taken as the last entry of the returned list. Its ExpID is used
            // later to delete it.
            var line = added.GetProperty("PjpExpenseList").EnumerateArray().Last();
            Assert.Equal((Text(122), "Nashik", "Pune", "Pune Head Office", "Bus", "450.50", "Sai Agencies"),
                (line.GetProperty("PJPDate").GetString(), line.GetProperty("From").GetString(), line.GetProperty("To").GetString(),
                 line.GetProperty("Location").GetString(), line.GetProperty("TravelMode").GetString(),
                 line.GetProperty("Amount").GetString(), line.GetProperty("Distributer").GetString()));

            // The same date and route again is not added.
            var repeated = AddLine(pjpId, 121, "Pune", "Nashik", "300");
            // The repeat carries amount 300 instead of 450 and is still refused, so the duplicate
            // check rests on date and route, not on amount.
            Assert.Equal(("2", (false, "Not Added.")), (repeated.GetProperty("ListCount").GetString(), Pair(repeated)));

            // Deletion is by the line's ExpID. Lines then counts the table directly and should
            // find only the day-121 line.
            Assert.True(Call("PJP_DeletePjpDetails", new { TokenNo = Token, ExpID = line.GetProperty("ExpID").GetString() }).GetProperty("Status").GetBoolean());
            Assert.Equal(1, Lines(pjpId));
            // Clearing works on the whole plan by PJPID. It differs from delete, which removes a
            // single ExpID.
            Assert.Equal("Cleare Successfully.", Call("PJP_ClearPjpDetails", new { TokenNo = Token, PJPID = pjpId }).GetProperty("Message").GetString());
            Assert.Equal(0, Lines(pjpId));
        }

        /// <summary>
        /// Follows one submitted plan through its request number, notification mails, list
        /// membership and detail view, then checks that a second submit is refused.
        /// </summary>
        [Fact]
        public void PjpSubmittedPlanIsMailedAndWaitsForTheRm()
        {
            ClearPjp();
            string pjpId = Call("PJP_CheckEligibility", new { TokenNo = Token, UserID = Ravi }).GetProperty("PjpID").GetString();
            AddLine(pjpId, 125, "Pune", "Satara", "600");
            AddLine(pjpId, 126, "Satara", "Pune", "600");
            // The highest mail ID is read before submitting, so that only mails created by this
            // submission (ID greater than it) are examined.
            long mails = LastMailId();

            var submitted = Call("PJP_SubmitPjpDetails", new { TokenNo = Token, UserID = Ravi, PJPID = pjpId, Remarks = "Satara market visit" });
            // The request number is the last space-separated word of the success message, which is
            // the token beginning with PJP/.
            string reqNo = submitted.GetProperty("Message").GetString().Split(' ').Last();
            Assert.StartsWith("Request Submitted Successfully. Your Request No. PJP/", submitted.GetProperty("Message").GetString());
            var row = Query("SELECT is_Submit, Approver1_ID, Approver1_Status, ReqNo FROM PJP_REQUISITION WHERE Pjp_ID = @id", ("@id", pjpId)).Single();
            // is_Submit 1 marks the plan as submitted. Approver1_ID 3 is the RM, and
            // Approver1_Status 0 means no decision yet.
            Assert.Equal((1, 3, 0, reqNo), (Convert.ToInt32(row["is_Submit"]), Convert.ToInt32(row["Approver1_ID"]), Convert.ToInt32(row["Approver1_Status"]), (string)row["ReqNo"]));

            // Filtering on a body that contains reqNo keeps out mails of other requests. Ordering
            // by ID puts the mail to the user before the mail to the RM.
            var sent = Query("SELECT AlertType, Mail_from, Mail_to, Mail_body FROM Mails_Details WHERE ID > @id AND Mail_body LIKE @r ORDER BY ID",
                ("@id", mails), ("@r", "%" + reqNo + "%"));
            Assert.Equal(new[] { ("PJP Submission Form Admin Portal to User", "ess.noreply@ess.example", "ravi.kumar@ess.example"),
                                 ("PJP Submission Form User to RM", "ravi.kumar@ess.example", "meena.iyer@ess.example") },
                sent.Select(m => ((string)m["AlertType"], (string)m["Mail_from"], (string)m["Mail_to"])).ToArray());
            // sent[1] is the RM's mail. Its body must carry the route and the proceed-link text.
            Assert.Contains("Satara", (string)sent[1]["Mail_body"]);
            Assert.Contains("Click here to proceed", (string)sent[1]["Mail_body"]);

            // DateType 1 with empty From and To dates asks for the user's own pending list without
            // a date bound.
            var mine = PjpRow("PJP_MyRequest", Ravi, reqNo, "1", "", "");
            Assert.Equal(("Pending", "E1001", "Ravi Kumar", DateTime.Today.ToString("dd/MM/yyyy")), (mine.GetProperty("Status").GetString(),
                mine.GetProperty("EmpCode").GetString(), mine.GetProperty("EmpName").GetString(), mine.GetProperty("AppliedDate").GetString()));
            // The RM's pending list, bounded by the plan dates (DateType 2).
            Assert.Equal("Level1", PjpRow("PJP_PendingRequest", Meena, reqNo, "2", Text(126), Text(130)).GetProperty("Type").GetString());
            // The plan's dates are days 125 and 126. A window from 126 still finds it, but a
            // window starting at 127 does not, because no plan date falls inside it.
            Assert.Null(FindPjpRow("PJP_PendingRequest", Meena, reqNo, "2", Text(127), Text(130)));

            // ReqID here is the Pjp_ID, not the PJP/ request number. With Type Level1 the RM's
            // view shows the approve button and hides cancel.
            var view = Call("PJP_ViewRequestDetails", new { TokenNo = Token, ReqID = pjpId, Type = "Level1" });
            Assert.Equal((reqNo, "Satara market visit", "E1001", true, false), (view.GetProperty("ReqNo").GetString(), view.GetProperty("Remarks").GetString(),
                view.GetProperty("EmpCode").GetString(), view.GetProperty("IsApprovalbuttonVisable").GetBoolean(), view.GetProperty("IsCancelButtonVisable").GetBoolean()));
            // Each line in PJPViewList is rendered as date plus from-to route, in date order.
            Assert.Equal(new[] { Text(125) + " Pune-Satara", Text(126) + " Satara-Pune" }, view.GetProperty("PJPViewList").EnumerateArray()
                .Select(l => l.GetProperty("AppliedDate").GetString() + " " + l.GetProperty("From").GetString() + "-" + l.GetProperty("To").GetString()).ToArray());

            // A submitted plan is not submitted again (and not mailed), and takes no more lines.
            mails = LastMailId();
            Assert.Equal((false, "Request Not Submitted."), Pair(Call("PJP_SubmitPjpDetails", new { TokenNo = Token, UserID = Ravi, PJPID = pjpId, Remarks = "again" })));
            Assert.Empty(Query("SELECT ID FROM Mails_Details WHERE ID > @id AND AlertType LIKE 'PJP Submission%'", ("@id", mails)));
            // The helper's answer is ignored on purpose. Lines staying at 2 is what proves a
            // submitted plan accepts no more lines.
            AddLine(pjpId, 127, "Pune", "Karad", "100");
            Assert.Equal(2, Lines(pjpId));
            // The stored request number is still the one from the first submit.
            Assert.Equal(reqNo, (string)Query("SELECT ReqNo FROM PJP_REQUISITION WHERE Pjp_ID = @id", ("@id", pjpId)).Single()["ReqNo"]);
        }

        /// <summary>
        /// Makes three plans and takes each to a different end: approved, disapproved and
        /// cancelled. It then checks stored status codes, which lists each plan leaves and joins,
        /// and the detail views.
        /// </summary>
        [Fact]
        public void PjpApprovalDisapprovalAndCancelMoveThePlanToTheArchive()
        {
            ClearPjp();
            // Each SubmitPlan call gets a fresh PjpID, because the previous plan is already
            // submitted and a submitted plan cannot be submitted again. The distinct days keep the
            // three plans' lines apart.
            string approved = SubmitPlan(131), disapproved = SubmitPlan(133), cancelled = SubmitPlan(135);

            // Only the plan's RM decides: Arjun's approval is refused and changes nothing.
            Assert.Equal((false, "Not Approved."), Pair(Act("PJP_ApproveRequest", approved, Arjun, "Level1")));
            // Approver1_Status is still 0 after the wrong approver's attempt.
            Assert.Equal(0, Convert.ToInt32(Query("SELECT Approver1_Status FROM PJP_REQUISITION WHERE Pjp_ID = @id", ("@id", approved)).Single()["Approver1_Status"]));

            // Decisions pass the RM's ID with Type Level1, while cancelling passes the planning
            // user with Type UserView. Act supplies the remarks "ok" in every case.
            Assert.Equal("Approved Successfully.", Act("PJP_ApproveRequest", approved, Meena, "Level1").GetProperty("Message").GetString());
            Assert.Equal("Disapproved Successfully.", Act("PJP_DisapproveRequest", disapproved, Meena, "Level1").GetProperty("Message").GetString());
            Assert.Equal("Cancelled Successfully.", Act("PJP_CancelRequest", cancelled, Ravi, "UserView").GetProperty("Message").GetString());
            // A decided plan can no longer be cancelled, nor decided again.
            Assert.Equal((false, "Not Cancelled."), Pair(Act("PJP_CancelRequest", approved, Ravi, "UserView")));
            // The already-approved plan is used here, so both refusals concern a plan that has
            // left the pending state.
            Assert.Equal((false, "Not Disapproved."), Pair(Act("PJP_DisapproveRequest", approved, Meena, "Level1")));

            // Only submitted plans of user 4 are read, keyed by Pjp_ID as text so the IDs returned
            // by SubmitPlan can index them.
            var states = Query("SELECT Pjp_ID, ReqNo, Approver1_Status, Cancel_Status FROM PJP_REQUISITION WHERE UserID = 4 AND is_Submit = 1")
                .ToDictionary(r => r["Pjp_ID"].ToString(), r => (Convert.ToInt32(r["Approver1_Status"]), Convert.ToInt32(r["Cancel_Status"])));
            // Approver1_Status is 1 for approved and 2 for disapproved. The cancelled plan keeps
            // approver status 0 and carries Cancel_Status 1 instead.
            Assert.Equal(((1, 0), (2, 0), (0, 1)), (states[approved], states[disapproved], states[cancelled]));

            // SubmitPlan returns only the Pjp_ID, so this local function reads the matching
            // request number for the list operations, which filter on ReqNo.
            string No(string id) => (string)Query("SELECT ReqNo FROM PJP_REQUISITION WHERE Pjp_ID = @id", ("@id", id)).Single()["ReqNo"];
            // A decided plan leaves both the user's pending list and the RM's pending list.
            Assert.Null(FindPjpRow("PJP_MyRequest", Ravi, No(approved), "1", "", ""));
            Assert.Null(FindPjpRow("PJP_PendingRequest", Meena, No(disapproved), "1", "", ""));
            // Approved and cancelled plans appear in the user's archive with status text matching
            // their end state.
            Assert.Equal("Approved", PjpRow("PJP_ArchiveRequest", Ravi, No(approved), "1", "", "").GetProperty("Status").GetString());
            Assert.Equal("Cancelled", PjpRow("PJP_ArchiveRequest", Ravi, No(cancelled), "1", "", "").GetProperty("Status").GetString());
            var decided = PjpRow("PJP_ArchiveRequest", Meena, No(disapproved), "1", "", "");
            // The disapproved plan is in the RM's archive, and its ApprovalDate is today's date in
            // dd/MM/yyyy.
            Assert.Equal(("Disapproved", DateTime.Today.ToString("dd/MM/yyyy")), (decided.GetProperty("Status").GetString(), decided.GetProperty("ApprovalDate").GetString()));
            // A plan cancelled before any decision does not appear in the RM's archive.
            Assert.Null(FindPjpRow("PJP_ArchiveRequest", Meena, No(cancelled), "1", "", ""));

            var view = Call("PJP_ViewRequestDetails", new { TokenNo = Token, ReqID = approved, Type = "UserView" });
            // The approved plan's UserView shows the first-approval block with the RM's status and
            // the "ok" remarks from Act, and offers no cancel button.
            Assert.Equal((true, "Approved", "ok", false), (view.GetProperty("IsFirstApprovalDetailsVisable").GetBoolean(), view.GetProperty("RMStatus").GetString(),
                view.GetProperty("Approver1_Remarks").GetString(), view.GetProperty("IsCancelButtonVisable").GetBoolean()));
            var cancelView = Call("PJP_ViewRequestDetails", new { TokenNo = Token, ReqID = cancelled, Type = "UserView" });
            // For the cancelled plan, CancelStatus holds the employee's name and CancelRemarks
            // holds the "ok" sent by Act.
            Assert.Equal((true, "Ravi Kumar", "ok"), (cancelView.GetProperty("IsCancelDetailsVisable").GetBoolean(),
                cancelView.GetProperty("CancelStatus").GetString(), cancelView.GetProperty("CancelRemarks").GetString()));
        }

        /// <summary>
        /// Needs no reset, because none of these calls writes a row. ReqID "0" matches no request.
        /// </summary>
        [Fact]
        public void PjpRefusesEmptyIdsAndUsersWithoutEligibility()
        {
            Assert.Equal((false, "Invalid User ID"), Pair(Call("PJP_CheckEligibility", new { TokenNo = Token, UserID = "" })));
            // The UID 5 user exists but has no PJP eligibility, which gives a different message
            // from an empty ID.
            Assert.Equal((false, "Your PJP Eligibility Not Set."), Pair(Call("PJP_CheckEligibility", new { TokenNo = Token, UserID = Lakshmi })));
            Assert.Equal((false, "Invalid PJP ID"), Pair(Call("PJP_AddPjp", new { TokenNo = Token, UserID = Ravi, PJPID = "" })));
            Assert.Equal((false, "Invalid PJP ID"), Pair(Call("PJP_SubmitPjpDetails", new { TokenNo = Token, UserID = Ravi, PJPID = "" })));
            Assert.Equal((false, "Invalid User Id"), Pair(Call("PJP_MyRequest", new { TokenNo = Token, UserID = "", DateType = "1", FromDate = "", ToDate = "", ReqNo = "" })));
            Assert.Equal((false, "Invalid Request ID."), Pair(Call("PJP_ApproveRequest", new { TokenNo = Token, ReqID = "", UserID = Meena, Type = "Level1" })));
            Assert.Equal((false, "No Request to Display."), Pair(Call("PJP_ViewRequestDetails", new { TokenNo = Token, ReqID = "0", Type = "UserView" })));
        }

        /// <summary>
        /// Builds a stationery draft, checking the category, item and unit lookups, the duplicate
        /// and stock limits, and ownership of the draft.
        /// </summary>
        [Fact]
        public void StationeryDraftIsBuiltWithTheItemsUnitsAndStockCheck()
        {
            ClearStationery();
            var eligible = Call("StationeryReq_CheckEligibility", new { TokenNo = Token, UserID = Ravi });
            string draft = eligible.GetProperty("StationeryID").GetString();
            // Categories come back in the order 3, 2, 1, which is alphabetical by name.
            Assert.Equal(new[] { "3:Desk Accessories", "2:Paper Products", "1:Writing Instruments" }, eligible.GetProperty("StationeryCategoryList").EnumerateArray()
                .Select(c => c.GetProperty("CategoryID").GetString() + ":" + c.GetProperty("CategoryName").GetString()).ToArray());
            Assert.Equal(new[] { "Stapler", "Staple Pins" }, Call("StationeryReq_GetItemList", new { TokenNo = Token, CategoryID = "3" })
                .GetProperty("StationeryItemList").EnumerateArray().Select(i => i.GetProperty("ItemName").GetString()).ToArray());

            // Item 6 has a tracked stock of 5 and a single unit whose ID is also 6. AddItem
            // depends on that match because it sends the item ID as the unit ID.
            var stapler = Call("StationeryReq_GetUnitList", new { TokenNo = Token, ItemID = "6" });
            Assert.Equal((true, "5", "6:Piece"), (stapler.GetProperty("IsAvailableQuantityVisable").GetBoolean(), stapler.GetProperty("AvailableQuantity").GetString(),
                stapler.GetProperty("StationeryUnitList").EnumerateArray().Select(u => u.GetProperty("UnitID").GetString() + ":" + u.GetProperty("UnitName").GetString()).Single()));
            // Item 7 has no available-quantity display, which matches the 500 pins accepted below
            // without a stock limit.
            Assert.False(Call("StationeryReq_GetUnitList", new { TokenNo = Token, ItemID = "7" }).GetProperty("IsAvailableQuantityVisable").GetBoolean());

            Assert.Equal((true, "Item Successfully Added."), Pair(AddItem(draft, Ravi, "1", "1", "10")));
            // The same category and item again is refused even with a different quantity.
            Assert.Equal((false, "Item Already Exists."), Pair(AddItem(draft, Ravi, "1", "1", "5")));
            Assert.False(AddItem(draft, Ravi, "3", "6", "6").GetProperty("Status").GetBoolean());   // 5 staplers in stock
            Assert.True(AddItem(draft, Ravi, "3", "6", "5").GetProperty("Status").GetBoolean());
            Assert.True(AddItem(draft, Ravi, "3", "7", "500").GetProperty("Status").GetBoolean()); // pins are not counted
            Assert.False(AddItem(draft, Meena, "2", "4", "1").GetProperty("Status").GetBoolean()); // Ravi's draft

            // The draft's lines are listed by user, not by draft ID, in the order they were added.
            var lines = Call("StationeryReq_StationeryList", new { TokenNo = Token, UserID = Ravi }).GetProperty("StationeryDetailsList").EnumerateArray().ToList();
            Assert.Equal(new[] { "Writing Instruments/Ball Pen Blue/Piece/10", "Desk Accessories/Stapler/Piece/5", "Desk Accessories/Staple Pins/Box/500" },
                lines.Select(l => string.Join("/", l.GetProperty("Category").GetString(), l.GetProperty("Item").GetString(),
                    l.GetProperty("Unit").GetString(), l.GetProperty("Quantity").GetString())).ToArray());
            // On a listed line, StationeryID identifies that line for deletion. Deleting the pins
            // leaves two lines.
            Assert.Equal("Delete Sucessfully", Call("StationeryReq_DeleteList", new { TokenNo = Token, StationeryID = lines[2].GetProperty("StationeryID").GetString() }).GetProperty("Message").GetString());
            Assert.Equal(2, Call("StationeryReq_StationeryList", new { TokenNo = Token, UserID = Ravi }).GetProperty("StationeryDetailsList").GetArrayLength());

            // A new draft taken later gathers the lines of the earlier one on its first line.
            string next = Call("StationeryReq_CheckEligibility", new { TokenNo = Token, UserID = Ravi }).GetProperty("StationeryID").GetString();
            Assert.True(AddItem(next, Ravi, "2", "5", "2").GetProperty("Status").GetBoolean());
            // Three rows sit under the new draft ID: the two earlier lines moved over plus the one
            // just added.
            Assert.Equal(3, Convert.ToInt32(Query("SELECT COUNT(*) AS n FROM Stationary_RequisitionDetails WHERE StationaryID = @id", ("@id", next)).Single()["n"]));
            Assert.Equal(3, Call("StationeryReq_StationeryList", new { TokenNo = Token, UserID = Ravi }).GetProperty("StationeryDetailsList").GetArrayLength());
        }

        /// <summary>
        /// Submits a two-item requisition, checks the request number, approver, stock and lists,
        /// then writes the HOD's approval directly and checks that the request moves to the
        /// archive.
        /// </summary>
        [Fact]
        public void StationerySubmittedRequisitionWaitsForTheHodThenIsArchived()
        {
            ClearStationery();
            string draft = Call("StationeryReq_CheckEligibility", new { TokenNo = Token, UserID = Ravi }).GetProperty("StationeryID").GetString();
            AddItem(draft, Ravi, "3", "6", "2");
            AddItem(draft, Ravi, "2", "4", "3");

            var submitted = Call("StationeryReq_Submit", new { TokenNo = Token, StationeryID = draft, UserID = Ravi, Remarks = "New joiner kit" });
            string reqNo = submitted.GetProperty("Message").GetString().Split(':').Last();
            Assert.Equal((true, "Submitted Successfully. Your Request No. :" + reqNo), Pair(submitted));
            Assert.StartsWith("STN/", reqNo);
            // The approver stored on submission is user 2, the HOD.
            Assert.Equal(2, Convert.ToInt32(Query("SELECT Approval1_ID FROM Stationary_Requisition WHERE reqno = @r", ("@r", reqNo)).Single()["Approval1_ID"]));
            // The stapler's available count read here reflects the 2 staplers of this request
            // being taken from stock.
            Assert.Equal("3", Call("StationeryReq_GetUnitList", new { TokenNo = Token, ItemID = "6" }).GetProperty("AvailableQuantity").GetString());
            Assert.Equal((false, "Not Submitted."), Pair(Call("StationeryReq_Submit", new { TokenNo = Token, StationeryID = draft, UserID = Ravi, Remarks = "again" })));
            // After submission the user has no open draft lines left.
            Assert.Equal("No Request to Display.", Call("StationeryReq_StationeryList", new { TokenNo = Token, UserID = Ravi }).GetProperty("Message").GetString());

            Assert.Equal("Pending", StationeryRow("StationeryReq_MyRequest", Ravi, reqNo).GetProperty("AdminStatus").GetString());
            var pending = StationeryRow("StationeryReq_PendingRequest", Arjun, reqNo);
            Assert.Equal(("Level1", "E1001", "Ravi Kumar"), (pending.GetProperty("Type").GetString(), pending.GetProperty("EmployeeCode").GetString(), pending.GetProperty("EmployeeName").GetString()));

            // The view is keyed by the draft's StationaryID, not by the STN/ request number.
            var view = Call("StationeryReq_ViewRequest", new { TokenNo = Token, ReqID = draft, Type = "UserView", UserID = Ravi });
            Assert.Equal((true, "Success"), Pair(view));
            Assert.Equal((reqNo, "New joiner kit", "Pending", true, false), (view.GetProperty("ReqNo").GetString(), view.GetProperty("Remarks").GetString(),
                view.GetProperty("AdminStatus").GetString(), view.GetProperty("IsCancelButtonVisable").GetBoolean(), view.GetProperty("IsFirstApprovalDetailsVisable").GetBoolean()));
            // Each row reads item/quantity/balance/issued. BalanceQuantity is the stock left (3
            // staplers, 37 A4 sheets), and IssuedQuantity is still empty.
            Assert.Equal(new[] { "Stapler/2/3/", "A4 Paper/3/37/" }, view.GetProperty("StationeryViewList").EnumerateArray()
                .Select(l => string.Join("/", l.GetProperty("Item").GetString(), l.GetProperty("Quantity").GetString(),
                    l.GetProperty("BalanceQuantity").GetString(), l.GetProperty("IssuedQuantity").GetString())).ToArray());

            // The HOD approves in the admin portal.
            Execute("UPDATE Stationary_Requisition SET Approval1_Status = 1, Approval1_Dates = NOW(), Approval1_Remarks = 'Issue from store' WHERE reqno = @r", ("@r", reqNo));
            // After the written approval, the request leaves both pending lists.
            Assert.Null(FindStationeryRow("StationeryReq_PendingRequest", Arjun, reqNo));
            Assert.Null(FindStationeryRow("StationeryReq_MyRequest", Ravi, reqNo));
            Assert.Equal("Approved", StationeryRow("StationeryReq_ArchiveRequest", Ravi, reqNo).GetProperty("AdminStatus").GetString());
            // The decided request appears in the archive of both the requester and the HOD, with
            // status Approved.
            Assert.Equal("Approved", StationeryRow("StationeryReq_ArchiveRequest", Arjun, reqNo).GetProperty("AdminStatus").GetString());
            var decided = Call("StationeryReq_ViewRequest", new { TokenNo = Token, ReqID = draft, Type = "Level1", UserID = Arjun });
            // The Level1 view shows the approval block with the remarks written by the UPDATE
            // above, and no cancel button.
            Assert.Equal((true, true, "Issue from store", false), (decided.GetProperty("IsFirstApprovalDetailsVisable").GetBoolean(), decided.GetProperty("IsApprovalbuttonVisable").GetBoolean(),
                decided.GetProperty("ApproverRemarks").GetString(), decided.GetProperty("IsCancelButtonVisable").GetBoolean()));
        }

        /// <summary>
        /// Checks refusals: empty IDs, a user without a HOD, a user whose location has no
        /// categories, invalid items or quantities, and submitting an empty draft.
        /// </summary>
        [Fact]
        public void StationeryRefusesEmptyIdsUsersWithoutHodOrCategoriesAndEmptyDrafts()
        {
            Assert.Equal((false, "Invalid User ID"), Pair(Call("StationeryReq_CheckEligibility", new { TokenNo = Token, UserID = "" })));
            // UID 1 has no HOD, so a stationery draft is refused before its category is checked.
            Assert.Equal((false, "Your HOD is not set."), Pair(Call("StationeryReq_CheckEligibility", new { TokenNo = Token, UserID = Admin })));
            Assert.Equal((false, "Your Category is not set."), Pair(Call("StationeryReq_CheckEligibility", new { TokenNo = Token, UserID = Lakshmi })));
            Assert.Equal((false, "Invalid Stationary ID"), Pair(AddItem("", Ravi, "1", "1", "1")));
            // A draft ID of "1" with an empty user fails on the user check, which shows both IDs
            // are validated.
            Assert.Equal((false, "Invalid User ID"), Pair(AddItem("1", "", "1", "1", "1")));
            Assert.Equal((false, "Invalid User Id"), Pair(Call("StationeryReq_MyRequest", new { TokenNo = Token, UserID = "", FromDate = "", ToDate = "", ReqNo = "" })));
            Assert.Equal((false, "No Request to Display."), Pair(Call("StationeryReq_ViewRequest", new { TokenNo = Token, ReqID = "0", Type = "UserView", UserID = Ravi })));

            // The UID 3 user gets a draft of their own. It stays empty because both adds below are
            // refused.
            string empty = Call("StationeryReq_CheckEligibility", new { TokenNo = Token, UserID = Meena }).GetProperty("StationeryID").GetString();
            Assert.False(AddItem(empty, Meena, "1", "4", "1").GetProperty("Status").GetBoolean());  // A4 paper is not a writing instrument
            // Quantity "0" is refused even for a valid category and item pair.
            Assert.False(AddItem(empty, Meena, "1", "1", "0").GetProperty("Status").GetBoolean());
            Assert.Equal((false, "Not Submitted."), Pair(Call("StationeryReq_Submit", new { TokenNo = Token, StationeryID = empty, UserID = Meena, Remarks = "" })));
        }

        // ------------------------------------------------------------------ helpers

        static string Text(int days) => DateTime.Today.AddDays(days).ToString("dd/MM/yyyy");

        /// <summary>
        /// IFNULL turns an empty mail table into 0, so a later check for ID greater than it still
        /// sees every new mail.
        /// </summary>
        static long LastMailId() => Convert.ToInt64(Query("SELECT IFNULL(MAX(ID), 0) AS m FROM Mails_Details").Single()["m"]);

        /// <summary>
        /// Packs Status and Message into a tuple so one Assert.Equal can check both.
        /// </summary>
        static (bool, string) Pair(JsonElement e) => (e.GetProperty("Status").GetBoolean(), e.GetProperty("Message").GetString());

        /// <summary>
        /// Detail rows are removed first, through a join on Pjp_ID, because they belong to a user
        /// only through their plan header. The headers are deleted after.
        /// </summary>
        static void ClearPjp()
        {
            Execute("DELETE d FROM PJP_REQUISITION_DETAILS d JOIN PJP_REQUISITION p ON p.Pjp_ID = d.Pjp_ID WHERE p.UserID = 4");
            Execute("DELETE FROM PJP_REQUISITION WHERE UserID = 4");
        }

        /// <summary>
        /// Same order as ClearPjp: lines are joined to their requisition by StationaryID before the
        /// headers of user 4 are deleted.
        /// </summary>
        static void ClearStationery()
        {
            Execute("DELETE d FROM Stationary_RequisitionDetails d JOIN Stationary_Requisition r ON r.StationaryID = d.StationaryID WHERE r.UserID = 4");
            Execute("DELETE FROM Stationary_Requisition WHERE UserID = 4");
        }

        /// <summary>
        /// Counts a plan's lines straight from the table, independent of what any operation
        /// reports.
        /// </summary>
        static int Lines(string pjpId) =>
            Convert.ToInt32(Query("SELECT COUNT(*) AS n FROM PJP_REQUISITION_DETAILS WHERE Pjp_ID = @id", ("@id", pjpId)).Single()["n"]);

        /// <summary>
        /// Always adds for the planning user at location L01 by bus. The market name is derived
        /// from the destination, for example to "Satara" gives "Satara Market".
        /// </summary>
        static JsonElement AddLine(string pjpId, int day, string from, string to, string amount) =>
            Call("PJP_AddPjp", new { TokenNo = Token, UserID = Ravi, PJPID = pjpId, PJPDate = Text(day), From = from, To = to,
                                     MarketName = to + " Market", Location = "L01", Distributor = "Sai Agencies", ModeOfTravel = "Bus", Amount = amount });

        // A submitted plan of Ravi's with one line on the given day; its Pjp_ID.
        static string SubmitPlan(int day)
        {
            // A fresh eligibility call gives a new plan each time, because the previous one has
            // already been submitted.
            string pjpId = Call("PJP_CheckEligibility", new { TokenNo = Token, UserID = Ravi }).GetProperty("PjpID").GetString();
            AddLine(pjpId, day, "Pune", "Lonavala", "200");
            // Submission must succeed here, so any test using this helper fails early if the
            // submit is refused.
            Assert.True(Call("PJP_SubmitPjpDetails", new { TokenNo = Token, UserID = Ravi, PJPID = pjpId, Remarks = "plan" }).GetProperty("Status").GetBoolean());
            return pjpId;
        }

        /// <summary>
        /// The fixed remarks "ok" are what the views later return as approver and cancel remarks.
        /// </summary>
        static JsonElement Act(string operation, string reqId, string user, string type) =>
            Call(operation, new { TokenNo = Token, ReqID = reqId, UserID = user, Type = type, Remarks = "ok" });

        /// <summary>
        /// Returns null when the operation reports failure or its list lacks the request number, so
        /// tests can assert absence. Single throws if the number appears twice.
        /// </summary>
        static JsonElement? FindPjpRow(string operation, string user, string reqNo, string dateType, string from, string to)
        {
            var answer = Call(operation, new { TokenNo = Token, UserID = user, DateType = dateType, FromDate = from, ToDate = to, ReqNo = reqNo });
            if (!answer.GetProperty("Status").GetBoolean()) return null;
            var rows = answer.GetProperty("objPJPGetDataRes").EnumerateArray().Where(r => r.GetProperty("ReqNo").GetString() == reqNo).ToList();
            return rows.Count == 0 ? (JsonElement?)null : rows.Single();
        }

        /// <summary>
        /// Wraps FindPjpRow and throws an exception naming the request, operation and user when the
        /// row is missing, turning absence into a test failure.
        /// </summary>
        static JsonElement PjpRow(string operation, string user, string reqNo, string dateType, string from, string to) =>
            FindPjpRow(operation, user, reqNo, dateType, from, to) ?? throw new Exception(reqNo + " not in " + operation + " of " + user);

        /// <summary>
        /// The ItemID is reused as the UnitID, which relies on each seeded item's unit sharing its
        /// ID (item 6 with unit 6).
        /// </summary>
        static JsonElement AddItem(string draft, string user, string category, string item, string quantity) =>
            Call("StationeryReq_Add", new { TokenNo = Token, UserID = user, StationaryID = draft, CategoryID = category, ItemID = item, UnitID = item, Quantity = quantity });

        /// <summary>
        /// Same search as FindPjpRow, but the stationery lists take no DateType and return rows
        /// under StationeryList.
        /// </summary>
        static JsonElement? FindStationeryRow(string operation, string user, string reqNo)
        {
            var answer = Call(operation, new { TokenNo = Token, UserID = user, FromDate = "", ToDate = "", ReqNo = reqNo });
            if (!answer.GetProperty("Status").GetBoolean()) return null;
            var rows = answer.GetProperty("StationeryList").EnumerateArray().Where(r => r.GetProperty("ReqNo").GetString() == reqNo).ToList();
            return rows.Count == 0 ? (JsonElement?)null : rows.Single();
        }

        /// <summary>
        /// Throws with the request number, operation and user when the row is missing.
        /// </summary>
        static JsonElement StationeryRow(string operation, string user, string reqNo) =>
            FindStationeryRow(operation, user, reqNo) ?? throw new Exception(reqNo + " not in " + operation + " of " + user);
    }
}
