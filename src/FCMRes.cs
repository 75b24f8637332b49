/*
 * Data contract reply with a status flag, a message, a file type string and a PDF path string.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class FCMRes
{
    [DataMember()]
    public string FileType { get; set; }

    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

    [DataMember()]
    public string PDFPath { get; set; }
}
