/*
 * Data contract reply carrying a status and message plus nine boolean flags, one per app section,
 * from dashboard to birthdays. Each flag is a plain bool, so one left unset by the sender is
 * serialized as false.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class MenuVisableRes
{
    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

    [DataMember()]
    public bool IsDashboardShow { get; set; }

    [DataMember()]
    public bool IsMarkAttendanceShow { get; set; }

    [DataMember()]
    public bool IsAttendanceShow { get; set; }

    [DataMember()]
    public bool IsHelpDeskShow { get; set; }

    [DataMember()]
    public bool IsLeavesShow { get; set; }

    [DataMember()]
    public bool IsSuggestionShow { get; set; }

    [DataMember()]
    public bool IsMyTeamShow { get; set; }

    [DataMember()]
    public bool IsNewJoineeShow { get; set; }

    [DataMember()]
    public bool IsBirthdayShow { get; set; }
}
