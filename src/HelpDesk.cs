/*
 * Declares the help desk data contracts: request classes a client sends and response classes it
 * gets back, all exchanged through DataContract serialization. Every request carries a TokenNo
 * string, and most add a UserID and the keys that narrow a lookup, such as department, category
 * and sub-category IDs. Responses pair a Status flag and Message with either one ticket's fields
 * or a list of item classes. Every value is a string, including IDs, dates and answers like
 * IsSatisfied, so any parsing falls to the code on either side.
 */
using PELNONO.Solbedex.App.Services;
using System.Collections.Generic;
using System.Runtime.Serialization;

#region Request
/// <summary>
/// Carries a user's follow-up on ticket ReqID: remarks, the IsSatisfied answer as a string, and a
/// file sent as Base64 text with its name and extension.
/// </summary>
[DataContract]
public class HelpDeskSubmitStatusReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string UserID { get; set; }
    [DataMember] public string ReqID { get; set; }
    [DataMember] public string Remarks { get; set; }
    [DataMember] public string IsSatisfied { get; set; }
    [DataMember] public string FileInBase64 { get; set; }
    [DataMember] public string FileExt { get; set; }
    [DataMember] public string FileName { get; set; }
}

/// <summary>
/// Names ticket ReqID together with new DepartmentID, CategoryID and SubCategoryID values and an
/// Issues text.
/// </summary>
[DataContract]
public class HelpDeskReassignSubmitReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string UserID { get; set; }
    [DataMember] public string Issues { get; set; }
    [DataMember] public string DepartmentID { get; set; }
    [DataMember] public string CategoryID { get; set; }
    [DataMember] public string SubCategoryID { get; set; }
    [DataMember] public string ReqID { get; set; }
}

/// <summary>
/// Records a Solution text for ticket ReqID from UserID, with an attachment sent as Base64 and
/// described by FileName and FileExt.
/// </summary>
[DataContract]
public class HelpDeskActionReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string ReqID { get; set; }
    [DataMember] public string UserID { get; set; }
    [DataMember] public string Solution { get; set; }
    [DataMember] public string FileInBase64 { get; set; }
    [DataMember] public string FileExt { get; set; }
    [DataMember] public string FileName { get; set; }
}

/// <summary>
/// Filter set for the admin ticket list. Every criterion is a string, dates and StatusID included,
/// so the format FromDate and ToDate expect is set by the receiving side, not here.
/// </summary>
[DataContract]
public class HelpDeskAdminListReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string UserID { get; set; }
    [DataMember] public string CategoryID { get; set; }
    [DataMember] public string SubCategoryID { get; set; }
    [DataMember] public string SubmittedByID { get; set; }
    [DataMember] public string FromDate { get; set; }
    [DataMember] public string ToDate { get; set; }
    [DataMember] public string TicketNo { get; set; }
    [DataMember] public string StatusID { get; set; }
}

/// <summary>
/// Asks about a single UserID; HelpDeskCheckAdminRes has only a Status flag and Message to answer
/// with.
/// </summary>
[DataContract]
public class HelpDeskCheckAdminReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string UserID { get; set; }
}

/// <summary>
/// Looks a ticket up by RefTicketNo rather than by ReqID.
/// </summary>
[DataContract]
public class HelpDeskViewRefTicketReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string RefTicketNo { get; set; }
}

[DataContract]
public class HelpDeskViewReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string ReqID { get; set; }
}

/// <summary>
/// Narrows one user's list by StatusID and Priority, both sent as strings.
/// </summary>
[DataContract]
public class HelpDeskDetailsReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string UserID { get; set; }
    [DataMember] public string StatusID { get; set; }
    [DataMember] public string Priority { get; set; }
}

/// <summary>
/// Largest request, describing a new ticket: the issue, priority, plant, department, category and
/// sub-category, a contact MobileNo and a TicketRefNo. It also carries a file sent as Base64 text
/// with its name and extension.
/// </summary>
[DataContract]
public class HelpDeskSubmitReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string UserID { get; set; }
    [DataMember] public string FileName { get; set; }
    [DataMember] public string MobileNo { get; set; }
    [DataMember] public string DepartmentID { get; set; }
    [DataMember] public string TicketRefNo { get; set; }
    [DataMember] public string FileInBase64 { get; set; }
    [DataMember] public string FileExt { get; set; }
    [DataMember] public string CategoryID { get; set; }
    [DataMember] public string SubCategoryID { get; set; }
    [DataMember] public string PlantID { get; set; }
    [DataMember] public string Issue { get; set; }
    [DataMember] public string Priority { get; set; }
}

/// <summary>
/// Checks a TicketRefNo for one UserID; HelpDeskValidateTicketRes carries back only Status and
/// Message.
/// </summary>
[DataContract]
public class HelpDeskValidateTicketReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string UserID { get; set; }
    [DataMember] public string TicketRefNo { get; set; }
}

/// <summary>
/// Sub-categories are keyed by both CategoryID and PlantID.
/// </summary>
[DataContract]
public class HelpDeskSubCategoryReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string CategoryID { get; set; }
    [DataMember] public string PlantID { get; set; }
}

[DataContract]
public class HelpDeskCategoryReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string DepartmentID { get; set; }
}

/// <summary>
/// Carries only the token, for calls that need no other input.
/// </summary>
[DataContract]
public class HelpDeskReq
{
    [DataMember] public string TokenNo { get; set; }
}

#endregion

#region Response
/// <summary>
/// One ticket as the admin view shows it: ticket, requester, admin action and user action fields.
/// The Is...Visable flags tell the client which sections, buttons and attachment links to show.
/// They are serialized under these exact names, so renaming a property breaks any client that reads
/// the old name.
/// </summary>
[DataContract]
public class HelpDeskAdminViewRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public string ReqID { get; set; }
    [DataMember] public string TicketNo { get; set; }
    [DataMember] public string ReqDate { get; set; }
    [DataMember] public string Issues { get; set; }
    [DataMember] public string SubmittedBy { get; set; }
    [DataMember] public string Category { get; set; }
    [DataMember] public string SubCategory { get; set; }
    [DataMember] public string MobileNo { get; set; }
    [DataMember] public string AdminStatus { get; set; }
    [DataMember] public string AdminRemarks { get; set; }
    [DataMember] public string AdminActionDate { get; set; }
    [DataMember] public string AdminActionBy { get; set; }
    [DataMember] public string RefTicketNo { get; set; }
    [DataMember] public bool IsRefTicketVisable { get; set; }
    [DataMember] public string UserStatus { get; set; }
    [DataMember] public string UserRemarks { get; set; }
    [DataMember] public string UserActionDate { get; set; }
    [DataMember] public bool IsUserDetailsVisable { get; set; }
    [DataMember] public bool IsSolutionTextBoxVisable { get; set; }
    [DataMember] public bool IsSolvedButtonVisable { get; set; }
    [DataMember] public bool IsReassignButtonVisable { get; set; }
    [DataMember] public bool IsHoldButtonVisable { get; set; }
    [DataMember] public bool IsAttachmentControlVisable { get; set; }
    [DataMember] public string AttachedDocumentPath { get; set; }
    [DataMember] public bool IsAttachedDocumentVisable { get; set; }
    [DataMember] public string AdminAttachedDocumentPath { get; set; }
    [DataMember] public bool IsAdminAttachedDocumentVisable { get; set; }
    [DataMember] public bool IsAdminDetailsVisable { get; set; }
}

/// <summary>
/// The list property shares its name with its item type HelpDeskAdminList. C# allows this, but the
/// two must be renamed separately. With no initializer the list stays null until set, so a reply
/// without this member deserializes to null, not to an empty list.
/// </summary>
[DataContract]
public class HelpDeskAdminListRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public List<HelpDeskAdminList> HelpDeskAdminList { get; set; }
}

[DataContract]
public class HelpDeskAdminList
{
    [DataMember] public string ReqID { get; set; }
    [DataMember] public string TicketNo { get; set; }
    /// <summary>
    /// Holds the ticket text under the name Query, where other item classes use Issue or Issues.
    /// </summary>
    [DataMember] public string Query { get; set; }
    [DataMember] public string Category { get; set; }
    [DataMember] public string SubCategory { get; set; }
    [DataMember] public string SubmittedBy { get; set; }
    [DataMember] public string MobileNo { get; set; }
    [DataMember] public string SubmitDate { get; set; }
    [DataMember] public string ActionDate { get; set; }
    [DataMember] public string Status { get; set; }
    [DataMember] public string TicketHolder { get; set; }
}

/// <summary>
/// ID and name pairs whose SubmittedByID values match the filter field of the same name in
/// HelpDeskAdminListReq.
/// </summary>
[DataContract]
public class SubmittedByRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public List<SubmittedByList> SubmittedByList { get; set; }
}

[DataContract]
public class SubmittedByList
{
    [DataMember] public string SubmittedByID { get; set; }
    [DataMember] public string SubmittedByName { get; set; }
}

[DataContract]
public class HelpDeskCheckAdminRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
}

/// <summary>
/// Details of the ticket found by RefTicketNo. AttachmentPath is paired with IsAttachmentVisable,
/// which tells the client whether to show it.
/// </summary>
[DataContract]
public class HelpDeskViewRefTicketRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public string RefTicketNo { get; set; }
    [DataMember] public string ReqDate { get; set; }
    [DataMember] public string Issues { get; set; }
    [DataMember] public string SubmittedBy { get; set; }
    [DataMember] public string Category { get; set; }
    [DataMember] public string SubCategory { get; set; }
    [DataMember] public string MobileNo { get; set; }
    [DataMember] public string AttachmentPath { get; set; }
    [DataMember] public bool IsAttachmentVisable { get; set; }
}

/// <summary>
/// One ticket as its submitter sees it, in blocks that each come with a visibility flag: reference
/// ticket, reassignment, attached document, user action and admin action. The last four flags
/// decide which input controls and whether the submit button are shown.
/// </summary>
[DataContract]
public class HelpDeskViewRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public string ReqID { get; set; }
    [DataMember] public string TicketNo { get; set; }
    [DataMember] public string RefTicketNo { get; set; }
    [DataMember] public bool IsRefTicketVisable { get; set; }
    [DataMember] public string Category { get; set; }
    [DataMember] public string SubCategory { get; set; }
    [DataMember] public string RaisedIssue { get; set; }
    [DataMember] public string ContactNo { get; set; }
    [DataMember] public string SubmittedBy { get; set; }
    [DataMember] public string SubmittedOn { get; set; }
    [DataMember] public string ReAssignBy { get; set; }
    [DataMember] public string ReAssignRemarks { get; set; }
    [DataMember] public bool IsReassignDetailsVisable { get; set; }
    [DataMember] public string AttachedDocumentPath { get; set; }
    [DataMember] public bool IsAttachedDocumentVisable { get; set; }
    [DataMember] public string UserStatus { get; set; }
    [DataMember] public string UserActionDate { get; set; }
    [DataMember] public string UserRemarks { get; set; }
    [DataMember] public bool IsUserDetailsVisable { get; set; }
    [DataMember] public string AdminStatus { get; set; }
    [DataMember] public string AdminActionDate { get; set; }
    [DataMember] public string AdminActionBy { get; set; }
    [DataMember] public string AdminRemarks { get; set; }
    [DataMember] public bool IsAdminDetailsVisable { get; set; }
    [DataMember] public string AdminAttachedDocumentPath { get; set; }
    [DataMember] public bool IsAdminAttachedDocumentVisable { get; set; }
    [DataMember] public bool IsUserStatusControlVisable { get; set; }
    [DataMember] public bool IsFileAttachmentControlVisable { get; set; }
    [DataMember] public bool IsRemarksControlVisable { get; set; }
    [DataMember] public bool IsSubmitButtonVisable { get; set; }
}

/// <summary>
/// Wraps the ticket list. Each HelpDeskDetailsList item carries ReqID, the same key that the view,
/// action and status requests send.
/// </summary>
[DataContract]
public class HelpDeskDetailsRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public List<HelpDeskDetailsList> HelpDeskDetailsList { get; set; }
}

[DataContract]
public class HelpDeskDetailsList
{
    [DataMember] public string ReqID { get; set; }
    [DataMember] public string TicketNo { get; set; }
    [DataMember] public string Issue { get; set; }
    [DataMember] public string Department { get; set; }
    [DataMember] public string Category { get; set; }
    [DataMember] public string SubCategory { get; set; }
    [DataMember] public string SubmissionDate { get; set; }
    [DataMember] public string Status { get; set; }
    [DataMember] public string Priority { get; set; }
}

[DataContract]
public class HelpDeskValidateTicketRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
}

/// <summary>
/// The department, category and sub-category replies share one shape: Status, Message and a list of
/// ID and name pairs. Each ID is what the next request sends; for example, a DepartmentID picked
/// here goes into HelpDeskCategoryReq, and a CategoryID goes into HelpDeskSubCategoryReq.
/// </summary>
[DataContract]
public class HelpDeskDepartmentRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public List<HelpDeskDepartmentList> HelpDeskDepartmentList { get; set; }
}

[DataContract]
public class HelpDeskDepartmentList
{
    [DataMember] public string DepartmentID { get; set; }
    [DataMember] public string DepartmentName { get; set; }
}

[DataContract]
public class HelpDeskCategoryRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public List<HelpDeskCategoryList> HelpDeskCategoryList { get; set; }
}

[DataContract]
public class HelpDeskCategoryList
{
    [DataMember] public string CategoryID { get; set; }
    [DataMember] public string CategoryName { get; set; }
}

[DataContract]
public class HelpDeskSubCategoryRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public List<HelpDeskSubCategoryList> HelpDeskSubCategoryList { get; set; }
}

/// <summary>
/// A SubCategoryID from this list is the value that HelpDeskSubmitReq and HelpDeskReassignSubmitReq
/// send.
/// </summary>
[DataContract]
public class HelpDeskSubCategoryList
{
    [DataMember] public string SubCategoryID { get; set; }
    [DataMember] public string SubCategoryName { get; set; }
}

#endregion
