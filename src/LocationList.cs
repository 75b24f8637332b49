/*
 * Data contract for one location, an ID and a name, both strings, listed in LocationRes.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class LocationList
{
    [DataMember()]
    public string LocationID { get; set; }

    [DataMember()]
    public string LocationName { get; set; }
}
