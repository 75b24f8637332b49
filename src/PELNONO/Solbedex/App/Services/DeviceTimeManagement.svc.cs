/*
 * Payload shapes for time selection, basic details, submission, paged listing, a single-request
 * view (ViewShortLeaveRes) and an action result. Only SLFromTimeSelectionReq carries DataContract
 * attributes, so a data-contract serializer handles only its DataMember properties. Every other
 * type here has no attributes and falls back to serializing all public read/write properties.
 * Properties left unset serialize as their defaults: false for bools and null for strings and
 * lists.
 */
using PELNONO.Solbedex.BaseLibrary;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Security;

namespace PELNONO.Solbedex.App.Services
{
    /// <summary>
    /// Holds ToTime, DefaultTime and ID both as single values and as per-entry values in
    /// SLShiftTimeList; these are independent properties, and nothing here keeps the top-level
    /// values in step with any list entry.
    /// </summary>
    public class SLOnTimeSelectionRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string ToTime { get; set; }
        public string DefaultTime { get; set; }
        public string ID { get; set; }
        public List<SLShiftTimeList> SLShiftTimeList { get; set; }
    }

    /// <summary>
    /// Pairs an ID with display text for a from-time option; SLAttendanceToTimeList below has the
    /// same ID-and-text shape for to-time options.
    /// </summary>
    public class SLAttendanceTimeList
    {
        public string ShiftFromTimeID { get; set; }
        public string ShiftFromTimeText { get; set; }
    }

    public class SLShiftTimeList
    {
        public string ShifttoTime { get; set; }
        public string ShiftDefaultTime { get; set; }
        public string ID { get; set; }
    }

    public class SLBasicResList
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string MobileNo { get; set; }
        public string RMName { get; set; }
        public string DurationFor { get; set; }
        public string Flag { get; set; }
    }

    public class SLRequestSubmitRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string RequestNo { get; set; }
    }

    /// <summary>
    /// TotalNoOfRecord is a string that nothing ties to objSLGetDataRes.Count, so the two can
    /// differ; the two bool flags stay false unless the producer sets them.
    /// </summary>
    public class SLGetDataListRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string TotalNoOfRecord { get; set; }
        public bool IsHODStatusVisable { get; set; }
        public bool IsEmpNameVisable { get; set; }
        public List<SLGetDataRes> objSLGetDataRes { get; set; }
    }

    /// <summary>
    /// Its three members are each marked DataMember, so a data-contract serializer reads and writes
    /// exactly these; any property added without the attribute is skipped on the wire.
    /// </summary>
    [DataContract]
    public class SLFromTimeSelectionReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string FromTimeID { get; set; }
    }

    /// <summary>
    /// If built without assignments, it serializes with Status false, a null Message and a null
    /// list.
    /// </summary>
    public class SLAttendanceToTimeRes
    {
        public string Message { get; set; }
        public bool Status { get; set; }
        public List<SLAttendanceToTimeList> SLAttendanceToTimeList { get; set; }
    }

    public class SLAttendanceToTimeList
    {
        public string ShiftToTimeID { get; set; }
        public string ShiftToTimeText { get; set; }
    }
    /// <summary>
    /// One row of SLGetDataListRes; dates, period and statuses are plain strings, so their format
    /// is whatever the producer writes.
    /// </summary>
    public class SLGetDataRes
    {
        public string ReqID { get; set; }
        public string ReqNo { get; set; }
        public string ReqDate { get; set; }
        public string Period { get; set; }
        public string Type { get; set; }
        public string EmpName { get; set; }
        public string RMStatus { get; set; }
        public string HODStatus { get; set; }
        public string LeaveDate { get; set; }
        public string HODName { get; set; }
        public string RMName { get; set; }
    }

    /// <summary>
    /// Flat view of one request: employee details, the request fields, a first approval stage
    /// grouped after RMStatus, a second grouped after HODStatus, and cancellation fields. ReqID
    /// comes last, and the five bool flags default to false.
    /// </summary>
    public class ViewShortLeaveRes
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
        public string AttendanceTime { get; set; }
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        public string ContactNo { get; set; }
        public string Purpose { get; set; }
        public string LeaveDate { get; set; }
        public string SubmitBy { get; set; }
        public string RMStatus { get; set; }
        public string Approver1_Date { get; set; }
        public string Approver1_Remarks { get; set; }
        public string HODStatus { get; set; }
        public string Approver2_Date { get; set; }
        public string Approver2_Remarks { get; set; }
        public bool IsCancelButtonVisable { get; set; }
        public string CancelStatus { get; set; }
        public string CancelDate { get; set; }
        public string CancelRemarks { get; set; }
        public bool IsApprovalbuttonVisable { get; set; }
        public bool IsFirstApprovalDetailsVisable { get; set; }
        public bool IsSecondApprovalDetailsVisable { get; set; }
        public bool IsCancelDetailsVisable { get; set; }
        public string ReqID { get; set; }
    }

    /// <summary>
    /// Minimal outcome type with only a status flag and a message.
    /// </summary>
    public class ShortLeaveActionRes

    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }

}
