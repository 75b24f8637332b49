/*
 * Declares the request and response types for the PJP service operations. The request types are
 * WCF data contracts, and every one of them carries TokenNo alongside IDs and text specific to its
 * operation. Each response type carries a Status flag and a Message, and most add data for their
 * operation. All values, including dates, amounts and IDs, are strings.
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
    /// <summary>
    /// Type and Remarks travel as free strings, so the code handling the request decides which Type
    /// values are accepted.
    /// </summary>
    [DataContract()]
    public class PjpApprovalReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string ReqID { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string Remarks { get; set; }
    }

    /// <summary>
    /// The view request selects a PJP by ReqID, and Type is again a free string.
    /// </summary>
    [DataContract()]
    public class PjpViewReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string ReqID { get; set; }
        [DataMember]
        public string Type { get; set; }
    }

    /// <summary>
    /// DateType, FromDate, ToDate and ReqNo are all strings, so handling of empty values and date
    /// parsing is left to whoever consumes them.
    /// </summary>
    [DataContract()]
    public class PjpListReq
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

    [DataContract()]
    public class PjpSubmitReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        /// <summary>
        /// Submit refers to the whole PJP by PJPID with remarks, whereas add and delete work one
        /// expense line at a time.
        /// </summary>
        [DataMember]
        public string PJPID { get; set; }
        [DataMember]
        public string Remarks { get; set; }
    }

    [DataContract()]
    public class PjpClearReq
    {
        /// <summary>
        /// Clear takes only the PJPID and no UserID.
        /// </summary>
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string PJPID { get; set; }
    }

    /// <summary>
    /// Delete is keyed by ExpID, a single expense line, and not by PJPID.
    /// </summary>
    [DataContract()]
    public class PjpDeleteReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string ExpID { get; set; }
    }

    [DataContract()]
    public class PjpBasicReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
    }

    /// <summary>
    /// Adds one expense line under PJPID with its date, From/To, market, location, distributor,
    /// travel mode and Amount. All of these are strings, so Amount is not checked as a number here.
    /// </summary>
    [DataContract()]
    public class PjpAddReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string PJPID { get; set; }
        [DataMember]
        public string PJPDate { get; set; }
        [DataMember]
        public string From { get; set; }
        [DataMember]
        public string To { get; set; }
        [DataMember]
        public string MarketName { get; set; }
        [DataMember]
        public string Location { get; set; }
        [DataMember]
        public string Distributor { get; set; }
        [DataMember]
        public string ModeOfTravel { get; set; }
        [DataMember]
        public string Amount { get; set; }
    }


    /// <summary>
    /// The response types from here on carry no [DataContract] attributes. For such types the data
    /// contract serializer includes every public read/write property by default, not an opted-in
    /// subset.
    /// </summary>
    public class PjpApprovalRes
    {
        public Boolean Status { get; set; }
        public string Message { get; set; }
    }

    //********** MY PJP APPROVAL [VIEW RES]  
    public class PjpViewRes
    {
        public Boolean Status { get; set; }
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
        public string RMStatus { get; set; }
        public string Approver1_Date { get; set; }
        public string Approver1_Remarks { get; set; }
        public string CancelStatus { get; set; }
        public string CancelDate { get; set; }
        public string CancelRemarks { get; set; }
        /// <summary>
        /// These property names are spelled "Visable", and renaming them would change the
        /// serialized member names that clients read.
        /// </summary>
        public bool IsCancelDetailsVisable { get; set; }
        public bool IsCancelButtonVisable { get; set; }
        public bool IsApprovalbuttonVisable { get; set; }
        public bool IsFirstApprovalDetailsVisable { get; set; }
        public List<PJPViewList> PJPViewList { get; set; }
    }

    public class PJPViewList
    {
        /// <summary>
        /// ExpID identifies one expense line and is the same key that PjpDeleteReq takes.
        /// </summary>
        public string ExpID { get; set; }

        public string EmployeeName { get; set; }

        public string AppliedDate { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        public string MarketName { get; set; }

        public string Distributor { get; set; }

        public string Location { get; set; }

        public string TravelBy { get; set; }
        public string Amount { get; set; }
    }

    //********** MY PJP APPROVAL [GET DATA LIST RES]  
    public class PJPGetDataListRes
    {
        public Boolean Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// TotalNoOfRecord is a string, not an int, and it is set independently of
        /// objPJPGetDataRes.
        /// </summary>
        public string TotalNoOfRecord { get; set; }
        public List<PJPGetDataRes> objPJPGetDataRes { get; set; }
    }

    public class PJPGetDataRes
    {
        public string ReqID { get; set; }
        public string ReqNo { get; set; }
        public string EmpCode { get; set; }
        public string EmpName { get; set; }
        public string AppliedDate { get; set; }
        public string ApprovalDate { get; set; }
        /// <summary>
        /// This Status is a string on a list entry and is separate from the Boolean Status of the
        /// enclosing response.
        /// </summary>
        public string Status { get; set; }
        public string Type { get; set; }
    }

    //********** PJP SUBMIT RES 
    public class PjpSubmitRes
    {
        public Boolean Status { get; set; }
        public string Message { get; set; }
        public string ReqNo { get; set; }
    }

    //********** PJP LOCATION RES 
    public class PjpLocationRes
    {
        public Boolean Status { get; set; }
        public string Message { get; set; }
        public string PjpID { get; set; }
        public List<PjpLocationList> PjpLocationList { get; set; }
    }

    public class PjpLocationList
    {
        public string LocationID { get; set; }
        public string LocationName { get; set; }
    }

    //********** PJP ADD RES
    public class PjpAddRes
    {
        public Boolean Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// ListCount is a string that is set separately from PjpExpenseList.
        /// </summary>
        public string ListCount { get; set; }
        public List<PjpExpenseList> PjpExpenseList { get; set; }
    }

    public class PjpExpenseList
    {
        public string ExpID { get; set; }
        public string PJPDate { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string MarketName { get; set; }
        /// <summary>
        /// This property is spelled Distributer, whereas PjpAddReq and PJPViewList use Distributor,
        /// so code that maps between them must use each spelling as it stands.
        /// </summary>
        public string Distributer { get; set; }
        public string Location { get; set; }
        public string TravelMode { get; set; }
        public string Amount { get; set; }
    }

    //********** PJP DELETE RES 
    public class PjpDeleteRes
    {
        public Boolean Status { get; set; }
        public string Message { get; set; }
    }
}
