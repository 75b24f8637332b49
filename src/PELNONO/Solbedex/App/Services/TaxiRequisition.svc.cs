/*
 * Payloads for a taxi requisition: a basic request whose response supplies RMName and a list of
 * ID-and-name options, and a submit request carrying trip details whose response holds only a
 * status and a message. Only the two request types are data contracts; the responses serialize all
 * public properties.
 */
using PELNONO.Solbedex.BaseLibrary;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]
    public class TaxiRequisitionSubmitReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public string LocationTypeText { get; set; }

        [DataMember]
        public string TravelDate { get; set; }

        [DataMember]
        public string NoOfPerson { get; set; }

        [DataMember]
        public string FromPlace { get; set; }

        [DataMember]
        public string ToPlace { get; set; }

        /// <summary>
        /// CarTypeID and OtherCarType are independent strings; nothing here ties one to the other
        /// or to an entry in TaxiRequisitionBasicList.
        /// </summary>
        [DataMember]
        public string CarTypeID { get; set; }

        [DataMember]
        public string OtherCarType { get; set; }

        [DataMember]
        public string Purpose { get; set; }
    }

    [DataContract]
    public class TaxiRequisitionBasicReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserID { get; set; }
    }

    public class TaxiRequisitionSubmitRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class TaxiRequisitionBasicRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string RMName { get; set; }
        public List<TaxiRequisitionBasicList> TaxiRequisitionBasicList { get; set; }
    }
    /// <summary>
    /// ID-and-name pair for TaxiRequisitionBasicRes; the property names are serialized exactly as
    /// spelled.
    /// </summary>
    public class TaxiRequisitionBasicList
    {
        public string TaxtID { get; set; }
        public string TaxtName { get; set; }
    }

}
