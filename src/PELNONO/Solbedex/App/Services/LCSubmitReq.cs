/*
 * Data contract submitting a full set: token, user, plant, the conveyance and misc subtotals, the
 * grand total, and both line lists. The totals are strings sent beside the lists, so nothing here
 * checks that they add up to the line amounts.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class LCSubmitReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string LocalConvAmount { get; set; }
        [DataMember]
        public string MisAmount { get; set; }
        [DataMember]
        public string GrandTotalAmount { get; set; }
        [DataMember]
        public string PlantID { get; set; }
        [DataMember]
        public List<LCSubmitLocalConvDetailsReq> LCSubmitLocalConvDetailsReq { get; set; }
        [DataMember]
        public List<LCSubmitMiscReq> LCSubmitMiscReq { get; set; }
    }
}
