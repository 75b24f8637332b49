/*
 * Declares the WCF data contracts for a team lookup. The request carries a token and a user ID,
 * and the reply carries a status, a message and a list of team-member entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using PELNONO.Solbedex.BaseLibrary;
using PELNONO.BaseLibrary;
using System.Data.SqlClient;

namespace PELNONO.Solbedex.App.Services
{
    [DataContract]
    public class MyTeamReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
    }

    [DataContract]
    public class MyTeamRes
    {
        [DataMember]
        public bool Status { get; set; }
        [DataMember]
        public string Message { get; set; }
        /// <summary>
        /// Each entry carries identity, designation, joining date, image and contact fields as
        /// strings. Only [DataMember] properties are serialized, so any new field needs that
        /// attribute.
        /// </summary>
        [DataMember]
        public List<MyTeamList> MyTeamList { get; set; }
    }

    [DataContract]
    public class MyTeamList
    {
        [DataMember]
        public string EmpID { get; set; }
        [DataMember]
        public string EmpCode { get; set; }
        [DataMember]
        public string EmpName { get; set; }
        [DataMember]
        public string EmpDesignation { get; set; }
        [DataMember]
        public string EmpDateOfJoining { get; set; }
        [DataMember]
        public string EmpImage { get; set; }
        [DataMember]
        public string EmpMobileNo { get; set; }
        [DataMember]
        public string EmpEmailID { get; set; }
    }
}
