/*
 * Data contract reply to a login, carrying the status and message plus the user's profile fields.
 * UserID is the only int member, and IsSuperAdmin is the only flag besides Status. Every date,
 * including DateOfBirth, DateOfJoining and ChangePwdDate, travels as a string, so its format is
 * whatever the sender writes.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Web;

[DataContract()]
public class LoginRes
{
    [DataMember()]
    public bool IsSuperAdmin { get; set; }

    [DataMember()]
    public string ChangePwdDate { get; set; }

    [DataMember()]
    public bool Status { get; set; }

    [DataMember()]
    public string Message { get; set; }

    /// <summary>
    /// Numeric here, whereas request contracts such as LogoutReq and PendingCountReq carry UserID
    /// as a string.
    /// </summary>
    [DataMember()]
    public int UserID { get; set; }

    [DataMember()]
    public string UserName { get; set; }

    [DataMember()]
    public string ImageURL { get; set; }

    [DataMember()]
    public string EmpCode { get; set; }

    [DataMember()]
    public string PlantID { get; set; }

    [DataMember()]
    public string PlantName { get; set; }

    [DataMember()]
    public string Designation { get; set; }

    [DataMember()]
    public string DateOfBirth { get; set; }

    [DataMember()]
    public string DateOfJoining { get; set; }

    [DataMember()]
    public string EmailID { get; set; }

    [DataMember()]
    public string MobileNo { get; set; }

    [DataMember()]
    public string Department { get; set; }

    [DataMember()]
    public string ReportingManager { get; set; }

    [DataMember()]
    public string HeadOfDepartment { get; set; }

    [DataMember()]
    public string Location { get; set; }

    [DataMember()]
    public string BloodGroup { get; set; }

    [DataMember()]
    public string Grade { get; set; }

    [DataMember()]
    public string EmployeeStatus { get; set; }

    [DataMember()]
    public string Gender { get; set; }

    [DataMember()]
    public string LocationCode { get; set; }

    [DataMember()]
    public string Title { get; set; }

    /// <summary>
    /// Also present on PushNotificationRes, there too as a string.
    /// </summary>
    [DataMember()]
    public string AttendanceInput { get; set; }
}
