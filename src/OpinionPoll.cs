/*
 * Defines the opinion poll reply: one topic with its ID and name, a Status flag and Message, and a
 * list of option ID and name pairs. IsSingleSelection says whether only one option may be chosen.
 */
using PELNONO.Solbedex.App.Services;
using System.Collections.Generic;
using System.Runtime.Serialization;

[DataContract]
public class OpinionPollRes
{
    [DataMember] public bool Status { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public string TopicID { get; set; }
    [DataMember] public string TopicName { get; set; }
    [DataMember] public bool IsSingleSelection { get; set; }
    [DataMember] public List<OpinionPollList> OpinionPollList { get; set; }
}

[DataContract]
public class OpinionPollList
{
     
    [DataMember] public string OptionID { get; set; }
    [DataMember] public string OptionName { get; set; }
}
