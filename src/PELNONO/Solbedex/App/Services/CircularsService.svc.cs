/*
 * Data-contract types serialized as service payloads: a request with a token and user ID, and a
 * response that wraps a list of single-string entries with a Status flag and a Message. A separate
 * four-field type holds an order ID, latitude, longitude and distance, all as text. No numeric or
 * coordinate parsing happens here.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using PELNONO.Solbedex.App.Services;
using PELNONO.Solbedex.BaseLibrary;

namespace PELNONO.Solbedex.App.Services

{
    [DataContract]
    public class CircularsReq
    {
        [DataMember]
        public string TokenNo { get; set; }

        [DataMember]
        public string UserId { get; set; }
    }
    [DataContract]
    public class CircularsRes
    {
        [DataMember]
        public List<CircularsList> CircularsList { get; set; }
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public bool Status { get; set; }
    }


    [DataContract]
    public class CircularsList
    {
        [DataMember]
        public string Listdata { get; set; }
    }

    [DataContract]
    public class LatlongdisattList
    {
        [DataMember]
        public string Orderid { get; set; }
        [DataMember]
        public string Latitude { get; set; }
        [DataMember]
        public string Longitude { get; set; }
        [DataMember]
        public string Distance { get; set; }
    }
    }
