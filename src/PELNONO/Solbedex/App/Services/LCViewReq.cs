/*
 * Data contract naming the request to view by ReqID, with the token, user ID and a Type string.
 */
using System;
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class LCViewReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string ReqID { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string Type { get; set; }
    }
}
