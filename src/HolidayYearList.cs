/*
 * Data contract for one year entry, an element of HolidayYearRes.HolidayYearList.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class HolidayYearList
{

    [DataMember()]
    public string HolidayYear { get; set; }
}
