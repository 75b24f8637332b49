/*
 * Data contract reply with a status and message plus three counts, for leave, short leave and
 * attendance regularization, each held as a string.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class PendingCountRes
{
    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

    [DataMember()]
    public string Leave { get; set; }

    [DataMember()]
    public string ShortLeave { get; set; }

    [DataMember()]
    public string AttendanceRegularization { get; set; }
}
