/*
 * Defines the wire shapes for comp-off work: request classes marked for data-contract
 * serialization carry a token, user or request identifiers, dates and remarks, while plain
 * response classes carry a Status flag, a Message and result fields. Every value except the Status
 * and visibility flags is a string, including dates, counts and IDs, so the contracts enforce no
 * format or range. CompoffGetDataListRes wraps a list of CompOffGetDataRes rows with a record
 * total and column-visibility flags. The types hold data only and have no behaviour.
 */
namespace PELNONO.Solbedex.App.Services.BAL
{
    using System.Runtime.Serialization;
    using System.Data.SqlClient;
    using PELNONO.BaseLibrary;
    using System.Collections.Generic;

    #region Data Contract

    /// <summary>
    /// Names one user and one day only; CompOffSubmitReq repeats these three members and adds
    /// Purpose and DayStatus.
    /// </summary>
    [DataContract]
    public class CompOffBasicReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        /// <summary>
        /// Date is a plain string, so the contract itself accepts any text here.
        /// </summary>
        [DataMember]
        public string Date { get; set; }
    }

    [DataContract]
    public class CompOffSubmitReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string Date { get; set; }
        [DataMember]
        public string Purpose { get; set; }
        [DataMember]
        public string DayStatus { get; set; }
    }

    /// <summary>
    /// DataMember leaves IsRequired false, so any filter absent from the incoming message
    /// deserializes as null instead of failing.
    /// </summary>
    [DataContract]
    public class CompOffGetDataListReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        /// <summary>
        /// DateType, FromDate and ToDate are three independent strings, and nothing here ties them
        /// together or orders the two dates.
        /// </summary>
        [DataMember]
        public string DateType { get; set; }
        [DataMember]
        public string FromDate { get; set; }
        [DataMember]
        public string EmpCode { get; set; }
        [DataMember]
        public string ToDate { get; set; }
        [DataMember]
        public string ReqNo { get; set; }

    }

    /// <summary>
    /// Type is a free string with no fixed set of values declared here.
    /// </summary>
    [DataContract]
    public class ViewCompOffReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string ReqID { get; set; }
        [DataMember]
        public string Type { get; set; }
    }

    /// <summary>
    /// Carries both ReqID and ReqNo together with the acting UserID and free-text Remarks.
    /// </summary>
    [DataContract]
    public class CompOffActionReq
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

    #endregion

    #region Response

    /// <summary>
    /// Response classes have no DataContract attribute, and DataContractSerializer serializes such
    /// a type through its public read-write properties.
    /// </summary>
    public class CompOffBasicRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// InTime and OutTime are strings alongside the half-day flag, so no time format is
        /// enforced.
        /// </summary>
        public bool IsHalfDaySelected { get; set; }
        public string InTime { get; set; }
        public string OutTime { get; set; }
        public string DayStatus { get; set; }
    }
    public class CompoffSubmitRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string ReqNo { get; set; }
    }
    public class CompoffGetDataListRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// TotalNoOfRecord is a string set separately from objGPGetDataRes, so nothing here makes
        /// it equal the list's Count.
        /// </summary>
        public string TotalNoOfRecord { get; set; }
        public bool IsHODStatusVisable { get; set; }
        public bool IsEmpNameVisable { get; set; }
        /// <summary>
        /// Null until assigned, so a reader should check it before iterating.
        /// </summary>
        public List<CompOffGetDataRes> objGPGetDataRes { get; set; }
    }
    public class CompOffGetDataRes
    {
        public string ReqID { get; set; }
        public string ReqNo { get; set; }
        public string RequestDate { get; set; }
        public string CompOffDate { get; set; }
        public string NoOfDays { get; set; }
        public string RMStatus { get; set; }
        public string HODStatus { get; set; }
        public string Type { get; set; }
        public string CommonStatus { get; set; }
        public string EmpName { get; set; }
    }
    public class ViewCompOffRes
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
        public string CompOffDate { get; set; }
        public string NoOfDays { get; set; }
        public string Purpose { get; set; }
        public string LeaveApplyDate { get; set; }
        public string RMStatus { get; set; }
        public string RMApprovalDate { get; set; }
        public string RMRemarks { get; set; }
        public string HODStatus { get; set; }
        public string HODApprovalDate { get; set; }
        public string HODRemarks { get; set; }
        public string CancelStatus { get; set; }
        public string CancelDate { get; set; }
        /// <summary>
        /// These booleans only carry show or hide decisions for sections and buttons; they hold no
        /// data themselves.
        /// </summary>
        public bool IsFirstApprovalDetailsVisable { get; set; }
        public bool IsSecondApprovalDetailsVisable { get; set; }
        public bool IsCancelDetailsVisable { get; set; }
        public bool IsCancelButtonVisable { get; set; }
        public bool IsApprovalButtonVisable { get; set; }
        public string RMName { get; set; }
        public string HODName { get; set; }
    }
    public class CompOffActionRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string RequestNo { get; set; }
    }

    #endregion
}
