/*
 * Policy check result: a status flag and message, then the user's grade, company, designation,
 * department, location and policy type, all as strings.
 */
namespace PELNONO.Solbedex.App.Services
{
    public class LCCheckPolicyRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string GradeID { get; set; }
        public string CompanyID { get; set; }
        public string DesignationID { get; set; }
        public string Department { get; set; }
        public string LocationID { get; set; }
        public string Location { get; set; }
        public string PolicyType { get; set; }
    }
}
