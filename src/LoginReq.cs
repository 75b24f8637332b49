/*
 * Data contract for a login request: token, login ID and password plus three device descriptors
 * (IMEI number, device name, device ID), all strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class LoginReq
{
    [DataMember()]
    public string TokenNo { get; set; }

    [DataMember()]
    public string LoginID { get; set; }

    [DataMember()]
    public string Password { get; set; }

    [DataMember()]
    public string IMEINo { get; set; }

    [DataMember()]
    public string DeviceName { get; set; }

    [DataMember()]
    public string DeviceID { get; set; }



}
