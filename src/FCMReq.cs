/*
 * Data contract carrying a token, a user ID and a device ID, all as strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class FCMReq
{
    [DataMember()]
    public string TokenNo { get; set; }

    [DataMember()]
    public string UserID { get; set; }


    [DataMember()]
    public string DeviceID { get; set; }
}
