/*
 * Data contract for acting on the request identified by ReqID. It carries the token, user and
 * employee IDs, an action Type, remarks and two amounts. The amounts are strings, so no numeric
 * check happens in this type.
 */
using System;
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class LCActionReq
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
        [DataMember]
        public string EmpID { get; set; }
        [DataMember]
        public string Amount { get; set; }
        [DataMember]
        public string GrandTotal { get; set; }
    }
}
