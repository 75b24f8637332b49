/*
 * Data contract carrying a token and a user ID, both strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class LogoutReq
{
    [DataMember()]
    public string TokenNo { get; set; }
    [DataMember()]
    public string UserID { get; set; }
}
