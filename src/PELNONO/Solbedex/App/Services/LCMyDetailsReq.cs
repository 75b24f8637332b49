/*
 * Data contract sending a token and user ID with a from/to date pair, a request number and a date
 * type ID, all as plain strings.
 */
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class LCMyDetailsReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string FromDate { get; set; }
        [DataMember]
        public string ToDate { get; set; }
        [DataMember]
        public string ReqNo { get; set; }
        [DataMember]
        public string DateTypeID { get; set; }
    }
}
