/*
 * Declares the request and response shapes for service calls. Each request carries a TokenNo, and
 * some add a user ID or a payload; responses pair a Status flag and Message with their data. In
 * classes marked [DataContract], only members marked [DataMember] are serialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web;

[DataContract]
public class SliderReq
{
    [DataMember]
    public string TokenNo { get; set; }
}

/// <summary>
/// Has no [DataContract] attribute, so DataContractSerializer treats it as a plain type and
/// serializes all of its public read-write properties.
/// </summary>
public class SliderImageRes
{
    public bool Status { get; set; }
    public string Message { get; set; }
}
[DataContract]
public class MyOfficesReq
{
    [DataMember]
    public string TokenNo { get; set; }
}

[DataContract]
public class UpdateProfilePicReq
{
    [DataMember]
    public string TokenNo { get; set; }

    [DataMember]
    public string UserID { get; set; }

    [DataMember]
    public string EmpCode { get; set; }

    /// <summary>
    /// The file content travels as a single string alongside its extension; these classes neither
    /// decode nor validate it.
    /// </summary>
    [DataMember]
    public string FileInBase64 { get; set; }

    [DataMember]
    public string FileExt { get; set; }
}

[DataContract]
public class DailyNotesDeleteReq
{
    [DataMember]
    public string TokenNo { get; set; }
    [DataMember]
    public string NotesID { get; set; }
}

[DataContract]
public class DailyNotesReq
{
    [DataMember]
    public string TokenNo { get; set; }
    [DataMember]
    public string UserID { get; set; }
}

[DataContract]
public class DailyNotesSaveReq
{
    [DataMember]
    public string TokenNo { get; set; }
    [DataMember]
    public string UserID { get; set; }
    [DataMember]
    public string Notes { get; set; }
}

[DataContract]
public class SurveyListReq
{
    [DataMember]
    public string TokenNo { get; set; }

    [DataMember]
    public string UserID { get; set; }

    
}

[DataContract]
public class OpinionPollReq
{
    [DataMember]
    public string TokenNo { get; set; }

}




[DataContract]
public class MyOfficesRes
{
    [DataMember]
    public bool Status { get; set; }
    [DataMember]
    public string Message { get; set; }
    /// <summary>
    /// Stays null unless the service fills it, so a response built without it carries a null list
    /// rather than an empty one.
    /// </summary>
    [DataMember]
    public List<MyOfficesList> MyOfficesList { get; set; }
}

[DataContract]
public class MyOfficesList
{
    [DataMember]
    public string BranchID { get; set; }
    [DataMember]
    public string OfficeCategory { get; set; }
    [DataMember]
    public string City { get; set; }
    [DataMember]
    public string State { get; set; }
    [DataMember]
    public string Country { get; set; }
    [DataMember]
    public string ContactNo { get; set; }
    [DataMember]
    public string EmailID { get; set; }
    [DataMember]
    public string ContactPerson { get; set; }
    [DataMember]
    public string ContactAddress { get; set; }
}

[DataContract]
public class DailyNotesListRes
{
    [DataMember]
    public bool Status { get; set; }
    [DataMember]
    public string Message { get; set; }
    /// <summary>
    /// Like MyOfficesList above, it is null until the service assigns a list.
    /// </summary>
    [DataMember]
    public List<DailyNotesList> DailyNotesList { get; set; }
}

[DataContract]
public class DailyNotesList
{
    [DataMember]
    public string NotesID { get; set; }
    [DataMember]
    public string ShortNotes { get; set; }
    [DataMember]
    public string FullNotes { get; set; }
    /// <summary>
    /// The date is carried as text, so its format is whatever the service writes.
    /// </summary>
    [DataMember]
    public string Date { get; set; }
}

[DataContract]
public class DailyNotesRes
{
    [DataMember]
    public bool Status { get; set; }
    [DataMember]
    public string Message { get; set; }
    [DataMember]
    public string ImagePath { get; set; }
}
