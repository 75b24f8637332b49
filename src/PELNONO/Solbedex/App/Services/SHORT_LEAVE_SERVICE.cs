/*
 * Declares the request types for the short-leave service operations and the reply to a date
 * selection. The requests are WCF data contracts that carry TokenNo and their operation's fields
 * as strings. The reply has no contract attributes, so all of its public properties are serialized
 * by default.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using PELNONO.BaseLibrary;
using PELNONO.Solbedex.BaseLibrary;

namespace PELNONO.Solbedex.App.Services
{
    //------------------------------***** REQUEST DATA *****-----------------------------------------//

    [DataContract()]
    public class SLOnDateSelectionReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string Date { get; set; }
    }

    /// <summary>
    /// The time-selection request sends the date and the start time already chosen, both as
    /// strings.
    /// </summary>
    [DataContract()]
    public class SLOnTimeSelectionReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string FromDate { get; set; }
        [DataMember]
        public string FromTime { get; set; }
    }

    [DataContract()]
    public class SLBasicReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
    }

    /// <summary>
    /// The submit request carries the leave date, from and to times, contact number and purpose
    /// text, all as strings with no format enforced here.
    /// </summary>
    [DataContract()]
    public class SLRequestSubmitReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string LeaveDate { get; set; }
        [DataMember]
        public string FromTime { get; set; }
        [DataMember]
        public string ToTime { get; set; }
        [DataMember]
        public string ContactNo { get; set; }
        [DataMember]
        public string Purpose { get; set; }
    }

    /// <summary>
    /// This list filter has the same shape as PjpListReq: DateType, a date range and ReqNo, all as
    /// strings.
    /// </summary>
    [DataContract()]
    public class SLGetListReq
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
    }

    /// <summary>
    /// The view request selects a short leave by ReqID, with Type as a free string.
    /// </summary>
    [DataContract()]
    public class ViewShortLeaveReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string ReqID { get; set; }
        [DataMember]
        public string Type { get; set; }
    }

    /// <summary>
    /// The action request identifies the leave by both ReqID and ReqNo, with Type and Remarks as
    /// free strings.
    /// </summary>
    [DataContract()]
    public class ShortLeaveActionReq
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

    //-------------------------------***** SHORT LEAVE ON DATE SELECTION RES *****-------------------------------//
    public class SLOnDateSelectionRes
    {
        /// <summary>
        /// Shift times and attendance times come back as separate from/to string pairs beside the
        /// Status and Message result.
        /// </summary>
        public Boolean Status { get; set; }
        public string Message { get; set; }
        public string ShiftFromTime { get; set; }
        public string ShiftToTime { get; set; }
        public string AttendanceFromTime { get; set; }
        public string AttendanceToTime { get; set; }
        /// <summary>
        /// The element type of this list is named SLAttendanceTimeList, the same as the property
        /// itself.
        /// </summary>
        public List<SLAttendanceTimeList> SLAttendanceTimeList { get; set; }
    }
}
