/*
 * Data contract for a submit request: a token and user ID, then stay dates and check-in/out times,
 * purpose, location, contact details, payment type, request type and guest fields. Every field is
 * a string, including flags and counts such as IsTravelWithFamily and NoOfFamily, so any parsing
 * or validation happens wherever the request is read, not in this type. Only members marked
 * DataMember take part in data contract serialization.
 */
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class GHSubmitReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserID { get; set; }
        /// <summary>
        /// Dates travel as plain strings; the type imposes no format, so sender and receiver must
        /// agree on one.
        /// </summary>
        [DataMember]
        public string FromDate { get; set; }
        [DataMember]
        public string ToDate { get; set; }

        [DataMember]
        public string Remarks { get; set; }
        [DataMember]
        public string PurposeID { get; set; }
        [DataMember]
        public string PurposeText { get; set; }
        [DataMember]
        public string OtherPurpose { get; set; }
        [DataMember]
        public string LocationID { get; set; }
        [DataMember]
        public string MobileNo { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string EmailID { get; set; }

        [DataMember]
        public string OtherRequirement { get; set; }

        [DataMember]
        public string PaymentType { get; set; }
        [DataMember]
        public string RequestForText { get; set; }

        [DataMember]
        public string CheckInTime { get; set; }
        [DataMember]
        public string CheckOutTime { get; set; }

        [DataMember]
        public string RequestForID { get; set; }
       
            [DataMember]
        public string GuestName { get; set; }
        [DataMember]
        public string GuestCompanyName { get; set; }
        [DataMember]
        public string VisitTypeID { get; set; }
        /// <summary>
        /// Held as a string rather than a bool, so any text value is accepted here.
        /// </summary>
        [DataMember]
        public string IsTravelWithFamily { get; set; }
        [DataMember]
        public string NoOfFamily { get; set; }

    }
}
