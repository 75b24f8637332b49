/*
 * Data contract carrying a token and a UID, both as strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class UpdateEmpProfile
{
    [DataMember()]
    public string TokenNo { get; set; }

    [DataMember()]
    public string UID { get; set; }
}
