/*
 * Data contract holding a single token string, the only field sent.
 */
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class GHLocationReq
    {
        [DataMember]
        public string TokenNo { get; set; }
    }
}
