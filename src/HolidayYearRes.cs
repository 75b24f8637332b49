/*
 * Data contract reply with a status, a message and a list of HolidayYearList entries, each holding
 * one year string.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class HolidayYearRes
{
    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

    [DataMember()]
    public List<HolidayYearList> HolidayYearList { get; set; }
}
