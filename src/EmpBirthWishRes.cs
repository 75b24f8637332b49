/*
 * Data contract reply holding only a success flag and a message string.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class EmpBirthWishRes
{
    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

}
