/*
 * Data contract reply with a status, a message and a list of LocationList entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class LocationRes
{
    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

    [DataMember()]
    public List<LocationList> LocationList { get; set; }
}
