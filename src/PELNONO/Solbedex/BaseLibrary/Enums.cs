namespace PELNONO.Solbedex.BaseLibrary
{
    // The numbers go to the database as @type / @ModuleCode, so they must not change. Members that
    // callers use under several names for one lookup share a number.

    /// <summary>@type of [dbo].[Users_GetEmailID].</summary>
    public enum UserEmailType
    {
        /// <summary>0: the address of the user whose UID is the parameter.</summary>
        Self = 0, UID = 0, Email = 0, EmailID = 0, EMAIL_1 = 0, Office_Mail = 0, Primary_Mail = 0,
        To = 0, UserEmail = 0, UserEmailID = 0, AdminEmail = 0,
        /// <summary>1: the address of the reporting manager of that user.</summary>
        RM = 1, RMEmail = 1, AltEmail = 1,
        /// <summary>2: the address of the user whose employee code is the parameter.</summary>
        USERID = 2
    }

    /// <summary>@type of [dbo].[Users_GetUserName].</summary>
    public enum UserNameType
    {
        /// <summary>0: the full name of the user whose UID is the parameter.</summary>
        Self = 0, UID = 0, AdminName = 0, EmpName = 0, EmployeeFullName = 0, Employee_Name = 0,
        FullName = 0, Name = 0, UserName = 0,
        /// <summary>1: that user's first name.</summary>
        FirstName = 1,
        /// <summary>2: the name of that user's reporting manager.</summary>
        Reportingmanage = 2,
        /// <summary>3: the name of that user's head of department.</summary>
        Abouvemanage = 3
    }

    /// <summary>@ModuleCode of [dbo].[Users_GetApprovalLevel]: one number a module.</summary>
    public enum ModuleApprovalLevel
    {
        Leave = 1, LEAVE = 1, LeaveModule = 1,
        ATTREG = 2, AttendanceModule = 2,
        ShortLeave = 3, ShortLeave_STATUS = 3, ShortLeave_SUBMISSION = 3,
        CompOff = 4
    }

    /// <summary>@type of [dbo].[Users_GetPlantID]: 0, the plant of the user whose UID is the parameter.</summary>
    public enum UserPlantType
    {
        Self = 0, PlantID = 0
    }

    /// <summary>@type of [dbo].[Users_GetEmpCode]: 0, the parameter is the employee code itself.</summary>
    public enum UserEmpCodeType
    {
        Param = 0
    }

    /// <summary>@type of [dbo].[Users_GetUserID].</summary>
    public enum UserIDType
    {
        /// <summary>0: the UID of the reporting manager of the user whose UID is the parameter.</summary>
        Email_ID = 0,
        /// <summary>1: the UID of that user's head of department.</summary>
        Abouvemanage = 1
    }
}
