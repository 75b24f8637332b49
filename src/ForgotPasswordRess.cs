/*
 * Data contract reply with a status flag and a message, the same two members as ForgotPasswordRes.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class ForgotPasswordRess
{
    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

}
