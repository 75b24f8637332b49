/*
 * Payload types for stationery requests. The request types are marked DataContract and each has a
 * TokenNo member, while the response and row types have no attributes and serialize all public
 * properties. Their ID fields chain together: StationeryBasicRes offers a StationeryID and
 * categories, StationeryItemReq takes a CategoryID and returns items, and StationeryUnitReq takes
 * an ItemID and returns units with an available quantity. StationeryAddReq then carries all of
 * these IDs with a quantity. IDs, quantities and dates all travel as strings.
 */
using PELNONO.Solbedex.BaseLibrary;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace PELNONO.Solbedex.App.Services
{
    /// <summary>
    /// Type is a free string beside ReqID; nothing in this type limits its values.
    /// </summary>
    [DataContract]
    public class StationeryViewReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string ReqID { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string UserID { get; set; }
    }

    /// <summary>
    /// FromDate, ToDate and ReqNo are strings, so date format and empty values are left to whoever
    /// reads them.
    /// </summary>
    [DataContract]
    public class StationeryListReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string FromDate { get; set; }

        [DataMember]
        public string ToDate { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string ReqNo { get; set; }
    }

    /// <summary>
    /// Uses the StationeryID spelling, while StationeryAddReq's member is StationaryID; since
    /// neither DataMember sets a Name, each key is sent exactly as spelled.
    /// </summary>
    [DataContract]
    public class StationerySubmitReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string StationeryID { get; set; }

        [DataMember]
        public string Remarks { get; set; }
        [DataMember]
        public string UserID { get; set; }
    }

    /// <summary>
    /// Carries only the token and a StationeryID, with no UserID, unlike the submit and add
    /// requests.
    /// </summary>
    [DataContract]
    public class StationeryDeleteReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string StationeryID { get; set; }
    }

    [DataContract]
    public class StationeryDetailsReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserID { get; set; }
    }

    /// <summary>
    /// The five ID and quantity members mirror values supplied by StationeryBasicRes,
    /// StationeryItemRes and StationeryUnitRes.
    /// </summary>
    [DataContract]
    public class StationeryAddReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserID { get; set; }

        /// <summary>
        /// Serialized under the key StationaryID, because DataMember has no Name override; clients
        /// must send that exact spelling.
        /// </summary>
        [DataMember]
        public string StationaryID { get; set; }

        [DataMember]
        public string CategoryID { get; set; }

        [DataMember]
        public string ItemID { get; set; }

        [DataMember]
        public string UnitID { get; set; }

        /// <summary>
        /// A string, so the quantity is not range-checked or parsed at this layer;
        /// StationeryUnitRes.AvailableQuantity is a string too.
        /// </summary>
        [DataMember]
        public string Quantity { get; set; }
    }

    [DataContract]
    public class StationeryBasicReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserID { get; set; }
    }

    /// <summary>
    /// Takes the CategoryID that comes from a StationeryCategoryList entry and returns
    /// StationeryItemList entries.
    /// </summary>
    [DataContract]
    public class StationeryItemReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string CategoryID { get; set; }
    }
    /// <summary>
    /// Takes the ItemID that comes from a StationeryItemList entry; the reply adds
    /// AvailableQuantity and its visibility flag to the unit list.
    /// </summary>
    [DataContract]
    public class StationeryUnitReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string ItemID { get; set; }
    }

    /// <summary>
    /// View of one request with employee details, a single approval stage and cancellation fields,
    /// plus a StationeryViewList of line items; the four bool flags default to false.
    /// </summary>
    public class StationeryViewRes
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
        public string Remarks { get; set; }
        public string AdminStatus { get; set; }
        public string ApproverDate { get; set; }
        public string ApproverRemarks { get; set; }
        public string CancelStatus { get; set; }
        public string CancelDate { get; set; }
        public bool IsCancelDetailsVisable { get; set; }
        public bool IsCancelButtonVisable { get; set; }
        public bool IsApprovalbuttonVisable { get; set; }
        public bool IsFirstApprovalDetailsVisable { get; set; }
        public List<StationeryViewList> StationeryViewList { get; set; }
    }

    /// <summary>
    /// One line item; Quantity, BalanceQuantity and IssuedQuantity are separate strings, and
    /// nothing here computes one from the others.
    /// </summary>
    public class StationeryViewList
    {
        public string ID { get; set; }
        public string RefID { get; set; }
        public string Category { get; set; }
        public string Item { get; set; }
        public string Quantity { get; set; }
        public string BalanceQuantity { get; set; }
        public string IssuedQuantity { get; set; }
    }

    /// <summary>
    /// TotalNoOfRecord is a string that nothing ties to StationeryList.Count.
    /// </summary>
    public class StationeryRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string TotalNoOfRecord { get; set; }
        public List<StationeryList> StationeryList { get; set; }
    }

    public class StationeryList
    {
        public string ReqID { get; set; }
        public string ReqNo { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
        public string ReqDate { get; set; }
        public string AdminStatus { get; set; }
        public string Type { get; set; }
    }

    public class StationerySubmitRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Lists items as StationeryDetailsList rows with a StationeryID and names for category, item
    /// and unit.
    /// </summary>
    public class StationeryDetailsRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<StationeryDetailsList> StationeryDetailsList { get; set; }
    }

    public class StationeryDetailsList
    {
        public string StationeryID { get; set; }
        public string Category { get; set; }
        public string Item { get; set; }
        public string Unit { get; set; }
        public string Quantity { get; set; }
    }

    public class StationeryAddRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Returns the StationeryID that StationeryAddReq sends back as StationaryID, along with the
    /// categories that start the ID chain.
    /// </summary>
    public class StationeryBasicRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string StationeryID { get; set; }
        public List<StationeryCategoryList> StationeryCategoryList { get; set; }
    }

    public class StationeryCategoryList
    {
        public string CategoryID { get; set; }
        public string CategoryName { get; set; }
    }

    public class StationeryItemRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<StationeryItemList> StationeryItemList { get; set; }
    }
    public class StationeryItemList
    {
        public string ItemID { get; set; }
        public string ItemName { get; set; }
    }

    /// <summary>
    /// IsAvailableQuantityVisable defaults to false, so AvailableQuantity is sent whatever the flag
    /// says.
    /// </summary>
    public class StationeryUnitRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string AvailableQuantity { get; set; }
        public bool IsAvailableQuantityVisable { get; set; }
        public List<StationeryUnitList> StationeryUnitList { get; set; }
    }

    public class StationeryUnitList
    {
        public string UnitID { get; set; }
        public string UnitName { get; set; }
    }

}
