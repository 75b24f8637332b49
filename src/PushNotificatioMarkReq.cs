/*
 * Data contract carrying a token and a notification ID, both as strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class PushNotificatioMarkReq
{
    [DataMember()]
    public string TokenNo { get; set; }
    [DataMember()]
    public string NotificatioID { get; set; }
}
