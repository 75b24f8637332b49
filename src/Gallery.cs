/*
 * Declares the data contracts for gallery requests and replies, along with birthday and suggestion
 * requests kept in the same file. Request classes carry a TokenNo string plus the keys that narrow
 * the lookup. GalleryCategoryRes wraps a list of GalleryCategoryList items with a Status flag and
 * Message. Only DataMember properties are serialized, under their own property names.
 */
using PELNONO.Solbedex.App.Services;
using System.Collections.Generic;
using System.Runtime.Serialization;

#region Request
[DataContract]
public class GalleryReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string CategoryID { get; set; }
}

[DataContract]
public class GalleryCategoryReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string PlantID { get; set; }
}
#endregion  

#region MyRegion
[DataContract]
public class EmpBirthdayReq
{
    [DataMember] public string TokenNo { get; set; }
}
#endregion

#region MyRegion
[DataContract]
public class SuggestionReq
{
    [DataMember] public string TokenNo { get; set; }
    [DataMember] public string UserID { get; set; }
    [DataMember] public string Suggestion { get; set; }
    [DataMember] public string FileName { get; set; }
    /// <summary>
    /// The file travels as Base64 text in a string, with its name and extension sent in separate
    /// fields.
    /// </summary>
    [DataMember] public string FileInBase64 { get; set; }
    [DataMember] public string FileExt { get; set; }
}
#endregion


#region Response
[DataContract]
public class GalleryCategoryRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public List<GalleryCategoryList> GalleryCategoryList { get; set; }
}

[DataContract]
public class GalleryCategoryList
{
    [DataMember] public string GalleryCategoryID { get; set; }
    [DataMember] public string GalleryCategoryTitleName { get; set; }
    [DataMember] public string ImagePath { get; set; }
}
#endregion
