/*
 * Data contract whose only member is the token string.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class LocationReq
{
    [DataMember()]
    public string TokenNo { get; set; }

}
