/*
 * A data-contract request carrying only a token, and a response whose single DataMember is a bool
 * ButtonStatus that defaults to false.
 */
using PELNONO.Solbedex.BaseLibrary;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;


namespace PELNONO.Solbedex.App.Services
{
    [DataContract]
    public class RegistrationBtnStatusRes
    {
        [DataMember]
        public bool ButtonStatus { get; set; }
    }

    [DataContract]
    public class RegistrationBtnStatusReq
    {
        [DataMember]
        public string TokenNo { get; set; }
    }
}
