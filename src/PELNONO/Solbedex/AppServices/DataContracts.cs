/*
 * Defines the request and response shapes for marking attendance in and out, viewing attendance
 * and the calendar, and attendance regularisation. Every request class carries TokenNo and is
 * marked with DataContract and DataMember, so only marked members are serialized and their
 * property names are the wire names. The response classes have no attributes, so the data contract
 * serializer writes all of their public properties. Almost every value is a string, so dates,
 * times and IDs arrive unparsed; RegularizationReq.Role is the only bool among the request
 * members.
 */
using PELNONO.Solbedex.App.Services;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.AppServices
{
    #region In Out

    /// <summary>
    /// Carries one in or out entry with coordinates, address and times; nothing in this class
    /// checks or decodes FileInBase64 or FileExt.
    /// </summary>
    [DataContract]
    public class InOutInput
    {
        /// <summary>
        /// DataMember leaves IsRequired false, so a caller may omit any member, TokenNo included;
        /// it then deserializes as null, and any check on it belongs to the consumer.
        /// </summary>
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string Latitude { get; set; }
        [DataMember]
        public string Longitude { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string Intime { get; set; }
        [DataMember]
        public string OutTime { get; set; }
        /// <summary>
        /// This string property is named DateTime, so in expressions inside this class that name
        /// refers to the property, and any new code here that needs the type must write
        /// System.DateTime.
        /// </summary>
        [DataMember]
        public string DateTime { get; set; }
        [DataMember]
        public string FileInBase64 { get; set; }
        [DataMember]
        public string FileExt { get; set; }
        [DataMember]
        public string AttendanceType { get; set; }
    }

    [DataContract]
    public class AttendanceReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string Date { get; set; }
        [DataMember]
        public string UserId { get; set; }
    }

    [DataContract]
    public class InOutReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string EmpCode { get; set; }
        [DataMember]
        public string UserID { get; set; }
    }

    /// <summary>
    /// When written by the data contract serializer, a plain response class like this one
    /// contributes every public property, so renaming a property changes the output that clients
    /// see.
    /// </summary>
    public class InOutOutput
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }
    public class MyAttendanceResList
    {
        public bool Status { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Both lists stay null until assigned, because the properties have no initializer, and
        /// nothing in these types links an entry in one list to an entry in the other.
        /// </summary>
        public List<MyAttendanceRes> objMyAttendanceRes { get; set; }
        public List<MyAttendanceAbbreviationRes> MyAttendanceAbbreviationRes { get; set; }
    }

    public class MyAttendanceRes
    {
        public string PayCode { get; set; }
        public string DateOffice { get; set; }
        public string InTime { get; set; }
        public string OutTime { get; set; }
        public string DateOffice2 { get; set; }
        /// <summary>
        /// This Status is a string, unlike the bool Status on the wrapper classes.
        /// </summary>
        public string Status { get; set; }
        public string Color { get; set; }
        public string DayName { get; set; }
        public string ToolTip { get; set; }
    }

    public class MyAttendanceAbbreviationRes
    {
        public string Color { get; set; }
        public string CalenderStatus { get; set; }
        public string ShortDesc { get; set; }
        /// <summary>
        /// The count is carried as a string, so any arithmetic on it must parse it first.
        /// </summary>
        public string AbbreviationDayCount { get; set; }
    }

    public class InOutStatusRes
    {
        public string InTime { get; set; }
        public string OutTime { get; set; }

        public bool Status { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Keep these names exactly as written, because they are also the serialized names and
        /// renaming them changes the contract.
        /// </summary>
        public bool IsInButtonVisable { get; set; }
        public bool IsOutButtonVisable { get; set; }

        public string distanceMessage { get; set; }

        /// <summary>
        /// The property and its element type share the name LatlongdisattList, so in expressions
        /// inside this class the bare name means the property; the list is null until assigned.
        /// </summary>
        public List<LatlongdisattList> LatlongdisattList { get; set; }

    }

    #endregion

    #region Calendar

    /// <summary>
    /// CalendarReq has the same members as AttendanceReq. With no Order set, the data contract
    /// serializers write members in alphabetical order, so declaration order does not change the
    /// output.
    /// </summary>
    [DataContract]
    public class CalendarReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserId { get; set; }
        [DataMember]
        public string Date { get; set; }
    }

    public class CalendarResList
    {
        public bool Status { get; set; }
        public string Message { get; set; }

        public List<CalendarRes> objCalendarRes { get; set; }
    }

    public class CalendarRes
    {
        public string Date { get; set; }
        public string Color { get; set; }
        public string DayStatus { get; set; }
        /// <summary>
        /// Each time is carried twice, as sInTime and InTime and as sOutTime and OutTime; this
        /// class does not keep the two forms in step.
        /// </summary>
        public string sInTime { get; set; }
        public string InTime { get; set; }
        public string sOutTime { get; set; }
        public string OutTime { get; set; }
    }

    #endregion

    #region Regularisation
    /// <summary>
    /// Each bound is split into a date string plus separate hour and minute strings, and nothing
    /// here combines them into a single point in time.
    /// </summary>
    [DataContract]
    public class ARRegCalHourReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string TypeID { get; set; }
        [DataMember]
        public string FromDate { get; set; }
        [DataMember]
        public string ToDate { get; set; }
        [DataMember]
        public string FromTimeHour { get; set; }
        [DataMember]
        public string FromTimeMin { get; set; }
        [DataMember]
        public string ToTimeHour { get; set; }
        [DataMember]
        public string ToTimeMin { get; set; }
    }

    /// <summary>
    /// ARRegCancelledReq and ARRegCancelReq differ by more than their names: the first names one
    /// request by ReqID and carries Remarks, while the second filters by DateType, a date range and
    /// ReqNo.
    /// </summary>
    [DataContract]
    public class ARRegCancelledReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string ReqID { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string Remarks { get; set; }
    }

    [DataContract]
    public class ARRegCancelReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string DateType { get; set; }
        [DataMember]
        public string FromDate { get; set; }
        [DataMember]
        public string ToDate { get; set; }
        [DataMember]
        public string ReqNo { get; set; }
        [DataMember]
        public string UserID { get; set; }

    }

    [DataContract]
    public class ARBasicReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
    }

    [DataContract]
    public class RegularizationReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string FromDate { get; set; }
        [DataMember]
        public string FromTimeHour { get; set; }
        [DataMember]
        public string FromTimeMin { get; set; }
        [DataMember]
        public string ToDate { get; set; }
        [DataMember]
        public string ToTimeHour { get; set; }
        [DataMember]
        public string ToTimeMin { get; set; }
        [DataMember]
        public string Reason { get; set; }
        [DataMember]
        public string RegularizationTypeID { get; set; }
        [DataMember]
        public string ContactNo { get; set; }
        [DataMember]
        public string Place { get; set; }
        /// <summary>
        /// Role is the only bool among the request members, so when it is absent it deserializes as
        /// false rather than null.
        /// </summary>
        [DataMember]
        public bool Role { get; set; }
    }

    /// <summary>
    /// Holds every ARRegCancelReq member plus Type, but the two classes are unrelated types, so a
    /// change to one is not carried over to the other.
    /// </summary>
    [DataContract]
    public class ARGetListReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string DateType { get; set; }
        [DataMember]
        public string FromDate { get; set; }
        [DataMember]
        public string ToDate { get; set; }
        [DataMember]
        public string ReqNo { get; set; }
        [DataMember]
        public string Type { get; set; }
    }

    [DataContract]
    public class ViewRegularizationReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string ReqID { get; set; }
        [DataMember]
        public string Type { get; set; }
    }

    [DataContract]
    public class RegularizationActionReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string ReqID { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string Remarks { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string ReqNo { get; set; }
    }

    /// <summary>
    /// Hour is a string, so callers receive whatever text the producer formats.
    /// </summary>
    public class ARRegCalHourRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string Hour { get; set; }
    }

    public class ARRegCancelRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// TotalNoOfRecord is set independently of the list, and nothing here keeps it equal to the
        /// list's Count.
        /// </summary>
        public string TotalNoOfRecord { get; set; }

        public List<ARRegCancelList> objARRegCancelList { get; set; }
    }

    public class ARRegCancelList
    {
        public string ReqID { get; set; }
        public string ReqNo { get; set; }
        public string ReqType { get; set; }
        public string ReqDate { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string ApprovalStatus { get; set; }
        public string UserRemarks { get; set; }
        public string UserReqDate { get; set; }
        public string EmpName { get; set; }
        public string EmpCode { get; set; }
    }

    public class ARBasicResList
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string MobileNo { get; set; }
        public string RMName { get; set; }
        /// <summary>
        /// IsRMSet is set independently of RMName, and nothing in this class keeps the two
        /// consistent.
        /// </summary>
        public bool IsRMSet { get; set; }
        public List<ARRegularizationType> objARRegularizationType { get; set; }
    }

    public class ARRegularizationType
    {
        public string ID { get; set; }
        public string Text { get; set; }
    }

    public class AttendanceRegularizationRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }

        public string RequestNo { get; set; }
    }

    public class ARGetDataListRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string TotalNoOfRecord { get; set; }

        public bool IsHODStatusVisable { get; set; }
        public bool IsEmpNameVisable { get; set; }

        public List<ARGetDataRes> objARGetDataRes { get; set; }
    }

    public class ARGetDataRes
    {
        public string ReqID { get; set; }
        public string ReqNo { get; set; }
        public string RegularisationType { get; set; }
        public string ReqDate { get; set; }
        public string Period { get; set; }
        public string Type { get; set; }
        public string EmpName { get; set; }
        public string RMStatus { get; set; }
        public string HODStatus { get; set; }
        public string CommonStatus { get; set; }
    }

    /// <summary>
    /// Flattens one request into employee details, the request fields, then approver and cancel
    /// groups of status, date and remarks, followed by visibility flags and approver names. Each
    /// value is set on its own, so none is derived from another here.
    /// </summary>
    public class ViewAttendanceRegularizationRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }

        public string EmpID { get; set; }
        public string EmpName { get; set; }
        public string EmpCode { get; set; }
        public string EmpDepartment { get; set; }
        public string EmpDesignation { get; set; }
        public string EmpLocation { get; set; }
        public string EmpDOJ { get; set; }

        public string ReqNo { get; set; }
        public string ReqDate { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        public string ContactNo { get; set; }
        public string Place { get; set; }
        public string Reason { get; set; }
        public string RegularisationType { get; set; }
        public bool IsPlaceVisable { get; set; }
        public string ReqID { get; set; }
        public string SubmitBy { get; set; }

        public string RMStatus { get; set; }
        public string Approver1_Date { get; set; }
        public string Approver1_Remarks { get; set; }

        public string HODStatus { get; set; }
        public string Approver2_Date { get; set; }
        public string Approver2_Remarks { get; set; }

        public string CancelStatus { get; set; }
        public string CancelDate { get; set; }
        public string CancelRemarks { get; set; }

        /// <summary>
        /// The class computes nothing, so these flags do not follow automatically from the status
        /// fields; whatever builds the response must set them.
        /// </summary>
        public bool IsCancelButtonVisable { get; set; }
        public bool IsCancelDetailsVisable { get; set; }
        public bool IsApprovalbuttonVisable { get; set; }
        public bool IsFirstApprovalDetailsVisable { get; set; }
        public bool IsSecondApprovalDetailsVisable { get; set; }

        public string HODName { get; set; }
        public string RMName { get; set; }
    }

    public class RegularizationActionRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }
    #endregion
}
