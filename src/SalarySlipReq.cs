/*
 * Data contract for a salary slip request: plant, user and employee identifiers, token, month,
 * year, financial year and a document type, all strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class SalarySlipReq
{
    [DataMember()]
    public string PlantID { get; set; }



    [DataMember()]
    public string UserID { get; set; }

    [DataMember()]
    public string TokenNo { get; set; }

    [DataMember()]
    public string EmpCode { get; set; }

    [DataMember()]
    public string Month { get; set; }

    [DataMember()]
    public string Year { get; set; }

    [DataMember()]
    public string FinYear { get; set; }

    [DataMember()]
    public string documentType { get; set; }
}
