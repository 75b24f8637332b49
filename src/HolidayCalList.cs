/*
 * Data contract for one holiday entry, an element of HolidayCalRes.HolidayCalList; all six
 * members, including the date and the current-month flag, are strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class HolidayCalList
{

    [DataMember()]
    public string Occation { get; set; }

    [DataMember()]
    public string Date { get; set; }

    [DataMember()]
    public string Day { get; set; }

    [DataMember()]
    public string DayStatus { get; set; }

    [DataMember()]
    public string HolidayType { get; set; }

    [DataMember()]
    public string IsCurrentMonthHoliday { get; set; }
}
