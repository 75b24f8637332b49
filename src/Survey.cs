/*
 * Defines the survey reply, which splits surveys into pending and submitted lists, each with its
 * own message text. The two item classes share SurveyID, SurveyName, StartDate and EndDate; only
 * the submitted one adds SubmittedDate.
 */
using PELNONO.Solbedex.App.Services;
using System.Collections.Generic;
using System.Runtime.Serialization;

 

[DataContract]
public class SurveyRes
{
    [DataMember] public bool Status { get; set; }
    /// <summary>
    /// Neither list has an initializer, so either may be null when the reply omits it; check each
    /// one before iterating.
    /// </summary>
    [DataMember] public string PendingMessage { get; set; }
    [DataMember] public string SubmittedMessage { get; set; }
    [DataMember] public List<PendingSurveyList> PendingSurveyList { get; set; }
    [DataMember] public List<SubmittedSurveyList> SubmittedSurveyList { get; set; }
}

[DataContract]
public class PendingSurveyList
{
    [DataMember] public string SurveyID { get; set; }
    [DataMember] public string SurveyName { get; set; }
    [DataMember] public string StartDate { get; set; }
    [DataMember] public string EndDate { get; set; }

}
[DataContract]
public class SubmittedSurveyList
{
    [DataMember] public string SurveyID { get; set; }
    [DataMember] public string SurveyName { get; set; }
    [DataMember] public string StartDate { get; set; }
    [DataMember] public string EndDate { get; set; }
    [DataMember] public string SubmittedDate { get; set; }
}
