/*
 * Declares a large reply contract and two element contracts that it lists. Each
 * PushNotificationList row is one notification with an ID, message, timestamp, module ID and read
 * flag, and each SliderImageList row holds one image URL. Besides its lists, the reply bundles
 * status, message, counts, attendance in and out times, button visibility flags and an
 * isOlderVersion flag.
 */
using PELNONO.Solbedex.App.Services;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class PushNotificationRes
{
    [DataMember()]
    public bool ActiveUserStatus { get; set; }

    [DataMember()]
    public string ChangePwdDate { get; set; }

    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

    /// <summary>
    /// TotalCount, like PendingCount below, is a string rather than a number.
    /// </summary>
    [DataMember()]
    public string TotalCount { get; set; }

    [DataMember()]
    public string Title { get; set; }

    [DataMember()]
    public string InTimeLive { get; set; }

    [DataMember()]
    public string OutTimeLive { get; set; }

    /// <summary>
    /// Plain bools, so a sender that never sets these visibility flags sends false.
    /// </summary>
    [DataMember()]
    public bool IsInButtonVisable { get; set; }

    [DataMember()]
    public bool IsOutButtonVisable { get; set; }

    [DataMember()]
    public List<PushNotificationList> PushNotificationList { get; set; }

    [DataMember()]
    public List<SliderImageList> SliderImageList { get; set; }

    [DataMember()]
    public List<LatlongdisattList> LatlongdisattList { get; set; }

    [DataMember()]
    public string AttendanceInput { get; set; }

    /// <summary>
    /// DataMember sets no Name, so this member is serialized under its property name, with the
    /// lowercase leading letter.
    /// </summary>
    [DataMember()]
    public bool isOlderVersion { get; set; }

    [DataMember()]
    public string PendingCount { get; set; }

    [DataMember()]
    public string Intime { get; set; }

    [DataMember()]
    public string Outtime { get; set; }

}
[DataContract()]
public class PushNotificationList
{
    [DataMember()]
    public string NotificationID { get; set; }

    [DataMember()]
    public string Message { get; set; }

    [DataMember()]
    public string DateTime { get; set; }

    [DataMember()]
    public string ModuleID { get; set; }

    /// <summary>
    /// A string rather than a bool, so its values are whatever the sender writes.
    /// </summary>
    [DataMember()]
    public string IsRead { get; set; }
}
[DataContract()]
public class SliderImageList
{
    [DataMember()]
    public string ImageURL { get; set; }
}
