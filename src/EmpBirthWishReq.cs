/*
 * Data contract for sending a wish to an employee: token, user ID, target employee code, message
 * text, a Base64 string with its extension, and a wish type, all strings.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class EmpBirthWishReq
{
    [DataMember()]
    public string TokenNo { get; set; }

    [DataMember()]
    public string UserId { get; set; }

    [DataMember()]
    public string EmpCode { get; set; }

    [DataMember()]
    public string WishMessage { get; set; }

    [DataMember()]
    public string EncodedBase64Url { get; set; }

    [DataMember()]
    public string Extension { get; set; }

    [DataMember()]
    public string WishType { get; set; }
}
