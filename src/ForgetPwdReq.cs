/*
 * Data contract carrying a token and a user name, both strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class ForgetPwdReq
{
    [DataMember()]
    public string TokenNo { get; set; }

    [DataMember()]
    public string UserName { get; set; }
}
