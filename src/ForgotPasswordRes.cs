/*
 * Data contract reply with a status flag and a message; ForgotPasswordRess has the identical
 * shape.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class ForgotPasswordRes
{
    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

}
