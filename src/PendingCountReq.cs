/*
 * Data contract carrying a token, a user ID and a version name, all strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class PendingCountReq
{
    [DataMember()]
    public string TokenNo { get; set; }

    [DataMember()]
    public string UserID { get; set; }


    [DataMember()]
    public string VersionName { get; set; }
}
