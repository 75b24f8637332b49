/*
 * Data contract holding only the token sent to fetch cities.
 */
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class LCCityReq
    {
        [DataMember]
        public string TokenNo { get; set; }
    }
}
