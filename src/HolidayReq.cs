/*
 * Data contract for a holiday request: user ID, token, location ID and holiday year, all passed as
 * strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class HolidayReq
{
    [DataMember()]
    public string UserId { get; set; }

    [DataMember()]
    public string TokenNo { get; set; }

    [DataMember()]
    public string LocationID { get; set; }

    [DataMember()]
    public string HolidayYear { get; set; }
}
