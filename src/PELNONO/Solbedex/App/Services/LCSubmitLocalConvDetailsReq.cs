/*
 * Data contract for one conveyance line inside LCSubmitReq: date, mode, from and to places,
 * amount, KM and rate, purpose, vehicle, arranger and city name.
 */
using System.Runtime.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]

    public class LCSubmitLocalConvDetailsReq
    {
        [DataMember]
        public string Date { get; set; }
        [DataMember]
        public string Mode { get; set; }
        [DataMember]
        public string FromPlace { get; set; }
        [DataMember]
        public string ToPlace { get; set; }
        [DataMember]
        public string Amount { get; set; }
        [DataMember]
        public string KM { get; set; }
        [DataMember]
        public string KMRate { get; set; }
        [DataMember]
        public string Purpose { get; set; }
        [DataMember]
        public string Vehicle { get; set; }
        /// <summary>
        /// A file travels inline as FileExt plus FileInBase64, its content encoded as Base64 text;
        /// SupportDoc is a separate string.
        /// </summary>
        [DataMember]
        public string FileExt { get; set; }
        [DataMember]
        public string FileInBase64 { get; set; }
        [DataMember]
        public string SupportDoc { get; set; }
        [DataMember]
        public string ArrangeBy { get; set; }
        [DataMember]
        public string CityName { get; set; }
    }
}
