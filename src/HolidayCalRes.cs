/*
 * Data contract reply wrapping a status, a message, a holiday count held as a string and a list of
 * HolidayCalList entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class HolidayCalRes
{
    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

    [DataMember()]
    public string NoOfHoliday { get; set; }

    [DataMember()]
    public List<HolidayCalList> HolidayCalList { get; set; }
}
