/*
 * Data contract carrying just a token and a user ID for the policy check.
 */
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class LCCheckPolicyReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
    }
}
