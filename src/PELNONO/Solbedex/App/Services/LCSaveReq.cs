/*
 * Data contract carrying a token, user and company IDs, a city ID, a KM value, a mode ID and the
 * travel date. KM and the date are strings, so this type checks neither.
 */
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class LCSaveReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string CompanyID { get; set; }
        [DataMember]
        public string CityID { get; set; }
        [DataMember]
        public string KM { get; set; }
        [DataMember]
        public string ModeID { get; set; }
        [DataMember]
        public string DateOfTravel { get; set; }
    }
}
