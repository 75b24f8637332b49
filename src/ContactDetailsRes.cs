/*
 * Data contract reply holding a status flag and message, together with a mobile number, email, web
 * URL and one further string member, all serialized.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class ContactDetailsRes
{
    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

    [DataMember()]
    public string MobileNo { get; set; }

    [DataMember()]
    public string EmailID { get; set; }

    [DataMember()]
    public string WebURL { get; set; }

    [DataMember()]
    public string abxcc { get; set; }
}
