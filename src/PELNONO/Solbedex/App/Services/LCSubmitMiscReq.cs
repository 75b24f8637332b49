/*
 * Data contract for one miscellaneous line in LCSubmitReq: a particular, an amount, a support
 * document name, and a file sent as an extension plus Base64 text.
 */
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class LCSubmitMiscReq
    {
        [DataMember] 
        public string Particular { get; set; }
        [DataMember]
        public string Amount { get; set; }
        [DataMember]
        public string SupportDoc { get; set; }
        [DataMember]
        public string FileExt { get; set; }
        [DataMember]
        public string FileInBase64 { get; set; }
    }
}
