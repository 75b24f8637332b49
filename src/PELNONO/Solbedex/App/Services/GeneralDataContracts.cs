/*
 * Declares WCF data contracts for service replies. One is a plain status-and-message result, and
 * the other is a birthday reply that carries a list of employee entries. Only members marked
 * [DataMember] are serialized, so a new property needs that attribute before callers can see it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]
    public class SuggestionRes
    {
        [DataMember]
        public bool Status { get; set; }
        [DataMember]
        public string Message { get; set; }
    }

    [DataContract]
    public class EmpBirthdayRes
    {
        [DataMember]
        public bool Status { get; set; }
        [DataMember]
        public string Message { get; set; }
        /// <summary>
        /// Each entry holds every field as a string, dates included, so whoever fills the entry
        /// fixes the format and callers receive text rather than typed dates.
        /// </summary>
        [DataMember]
        public List<EmpBirthdayList> EmpBirthdayList { get; set; }
    }

    [DataContract]
    public class EmpBirthdayList
    {
        [DataMember]
        public string EmpID { get; set; }
        [DataMember]
        public string EmpName { get; set; }
        [DataMember]
        public string EmpFirstName { get; set; }
        [DataMember]
        public string EmpDesignation { get; set; }
        [DataMember]
        public string EmpDOB { get; set; }
        [DataMember]
        public string EmpAniversary { get; set; }
        [DataMember]
        public string EmpDOJ { get; set; }
        [DataMember]
        public string EmpLocation { get; set; }
        [DataMember]
        public string EmpDepartment { get; set; }
        [DataMember]
        public string EmpImage { get; set; }
    }
}
