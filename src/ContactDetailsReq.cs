/*
 * Data contract whose only member is a token string sent with a request.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class ContactDetailsReq
{
    [DataMember()]
    public string TokenNo { get; set; }
}
