/*
 * Payloads for travel requisitions, built around a shared TRID. TRAddMainDetailsRes hands back a
 * TRID and a ReqNo, and TRAddReq, TRAddAccommodationReq, TRDetailsReq and TRViewReq carry that
 * TRID. Lookup types feed later requests: TRModeList supplies a ModeID, which
 * TravelRequisitionClassReq takes to return class options, and TRClassEligibityReq combines mode,
 * class and tour-type IDs for a status-and-message check. Every request type is a data contract
 * with a TokenNo member, while the response types have no attributes and serialize every public
 * property. Dates, times and amounts are strings throughout.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using PELNONO.Solbedex.BaseLibrary;

namespace PELNONO.Solbedex.App.Services
{
    /// <summary>
    /// Identifies one requisition by TRID together with the user; the reply is the flat TRViewRes
    /// summary.
    /// </summary>
    [DataContract]
    public class TRViewReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public string TRID { get; set; }
    }

    /// <summary>
    /// FromDate and ToDate are strings, so their format and any empty value are left to the reader.
    /// </summary>
    [DataContract]
    public class TRListReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public string FromDate { get; set; }

        [DataMember]
        public string ToDate { get; set; }
    }
    /// <summary>
    /// Unlike the other per-requisition requests, this one is keyed by AccommodationID rather than
    /// TRID.
    /// </summary>
    [DataContract]
    public class TRAccommodationReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string AccommodationID { get; set; }
    }


    /// <summary>
    /// Carries only a bare ID with the token; nothing in the type records which kind of row the ID
    /// names.
    /// </summary>
    [DataContract]
    public class TRDeleteReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string ID { get; set; }
    }
    [DataContract]
    public class TRDetailsReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string TRID { get; set; }
    }
    /// <summary>
    /// Check-in and check-out dates and times are four separate strings, and no combined date-time
    /// is formed here.
    /// </summary>
    [DataContract]
    public class TRAddAccommodationReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string TRID { get; set; }

        [DataMember]
        public string DestinationCityID { get; set; }

        [DataMember]
        public string CheckInDate { get; set; }
        [DataMember]
        public string CheckInTime { get; set; }
        [DataMember]
        public string CheckOutDate { get; set; }

        [DataMember]
        public string CheckOutTime { get; set; }

        [DataMember]
        public string HotelName { get; set; }

    }

    [DataContract]
    public class TRAddMainDetailsReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string TRID { get; set; }

        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public string TourType { get; set; }

        [DataMember]
        public string TicketBookedBy { get; set; }

        [DataMember]
        public string BookFor { get; set; }

        [DataMember]
        public string TourFromDate { get; set; }

        [DataMember]
        public string TourToDate { get; set; }

        /// <summary>
        /// These two flags are plain bools, so a request that omits them leaves them false;
        /// AdvanceAmount and AdvanceCurrency are separate strings that nothing here ties to
        /// IsAdvanceTaken.
        /// </summary>
        [DataMember]
        public bool IsAccommodationTaken { get; set; }

        [DataMember]
        public bool IsAdvanceTaken { get; set; }

        [DataMember]
        public string AdvanceAmount { get; set; }

        [DataMember]
        public string AdvanceCurrency { get; set; }
        [DataMember]
        public string Purpose { get; set; }
        [DataMember]
        public string Remarks { get; set; }


    }

    /// <summary>
    /// One journey leg under a TRID; ClassID is an ID member but Mode is not, unlike the ModeID in
    /// TRClassEligibityReq.
    /// </summary>
    [DataContract]
    public class TRAddReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string TRID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DepartureDate { get; set; }

        [DataMember]
        public string DepartureTime { get; set; }

        [DataMember]
        public string ArrivalDate { get; set; }

        [DataMember]
        public string ArrivalTime { get; set; }

        [DataMember]
        public string DepartureCity { get; set; }

        [DataMember]
        public string DestinationCity { get; set; }

        [DataMember]
        public string Mode { get; set; }

        [DataMember]
        public string ClassID { get; set; }

        [DataMember]
        public string Remarks { get; set; }
    }

    /// <summary>
    /// Bundles the user with mode, class and tour-type IDs; the matching TRClassEligibityRes
    /// carries only Status and Message.
    /// </summary>
    [DataContract]
    public class TRClassEligibityReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public string ModeID { get; set; }

        [DataMember]
        public string ClassID { get; set; }

        [DataMember]
        public string TourTypeID { get; set; }
    }

    /// <summary>
    /// Its ModeID matches TRModeList.ModeID; the options come back as OptionId and OptionText pairs
    /// in TravelRequisitionClassResList.
    /// </summary>
    [DataContract]
    public class TravelRequisitionClassReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string ModeID { get; set; }
    }

    /// <summary>
    /// Carries a TravelType string with the token; cities come back as CityID and CityName pairs in
    /// TravelRequisitionCityResList.
    /// </summary>
    [DataContract]
    public class TravelRequisitionCityReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string TravelType { get; set; }
    }

    /// <summary>
    /// Accommodation and Advance are strings here, while TRAddMainDetailsReq sends them as bools
    /// plus an amount and a currency, so how they are rendered is up to the producer.
    /// </summary>
    public class TRViewRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string TRID { get; set; }
        public string UserID { get; set; }
        public string ReqNo { get; set; }
        public string TourType { get; set; }
        public string TourFromDate { get; set; }
        public string TourToDate { get; set; }
        public string BookFor { get; set; }
        public string BookBy { get; set; }
        public string RequestedDate { get; set; }
        public string Accommodation { get; set; }
        public string Advance { get; set; }
    }

    /// <summary>
    /// Has no total-count field, unlike the stationery and leave list responses, so the row count
    /// is the size of the list itself.
    /// </summary>
    public class TRRequestRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<TRRequestList> TRRequestList { get; set; }
    }

    /// <summary>
    /// Each row holds its own RMStatus and FinanceStatus strings along with EmpName and Type.
    /// </summary>
    public class TRRequestList
    {
        public string ReqID { get; set; }
        public string ReqNo { get; set; }
        public string TourType { get; set; }
        public string TourFromDate { get; set; }
        public string TourToDate { get; set; }
        public string RequestedDate { get; set; }
        public string RMStatus { get; set; }
        public string FinanceStatus { get; set; }
        public string EmpName { get; set; }
        public string Type { get; set; }
    }

    public class TRAccommodationRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<TRAccommodationList> TRAccommodationList { get; set; }
    }

    public class TRAccommodationList
    {
        public string AccommodationID { get; set; }
        public string DestinationCity { get; set; }
        public string HotelName { get; set; }
        public string CheckInDate { get; set; }
        public string CheckInTime { get; set; }
        public string CheckOutDate { get; set; }
        public string CheckOutTime { get; set; }
    }

    public class TRDetailsRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<TRDetailsList> TRDetailsList { get; set; }
    }

    /// <summary>
    /// Mirrors TRAddReq's leg fields but exposes Class rather than ClassID and adds a per-row ID.
    /// </summary>
    public class TRDetailsList
    {
        public string ID { get; set; }
        public string DepartureDate { get; set; }
        public string DepartureTime { get; set; }
        public string ArrivalDate { get; set; }
        public string ArrivalTime { get; set; }
        public string DepartureCity { get; set; }
        public string DestinationCity { get; set; }
        public string Mode { get; set; }
        public string Class { get; set; }
        public string Name { get; set; }
        public string Remarks { get; set; }
    }

    /// <summary>
    /// Returns both TRID and ReqNo; TRID is the value that the later requests in this file carry.
    /// </summary>
    public class TRAddMainDetailsRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string TRID { get; set; }
        public string ReqNo { get; set; }
    }

    public class TRClassEligibityRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class TRModeList
    {
        public string ModeID { get; set; }
        public string ModeName { get; set; }
    }

    /// <summary>
    /// The list property keeps its obj prefix as the serialized key, and
    /// TravelRequisitionCityResList does the same.
    /// </summary>
    public class TravelRequisitionClassResList
    {
        public bool Status { get; set; }

        public string Message { get; set; }

        public List<TravelRequisitionClassRes> objTravelRequisitionClassRes { get; set; }
    }

    public class TravelRequisitionClassRes
    {
        public string OptionId { get; set; }

        public string OptionText { get; set; }
    }

    public class TravelRequisitionCityResList
    {
        public bool Status { get; set; }

        public string Message { get; set; }

        public List<TravelRequisitionCityRes> objTravelRequisitionCityRes { get; set; }
    }

    public class TravelRequisitionCityRes
    {
        public string CityID { get; set; }

        public string CityName { get; set; }
    }

}
