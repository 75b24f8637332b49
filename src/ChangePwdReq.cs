/*
 * Data contract for a password change request, carrying a token, a user identifier and the old and
 * new passwords, all as strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class ChangePwdReq
{
    [DataMember()]
    public string TokenNo { get; set; }

    [DataMember()]
    public string UID { get; set; }

    [DataMember()]
    public string OLDPassword { get; set; }

    [DataMember()]
    public string NewPassword { get; set; }
}
