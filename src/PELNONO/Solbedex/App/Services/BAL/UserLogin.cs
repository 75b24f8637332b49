/*
 * Serves the mobile app's sign-in, profile, password, notification, holiday, document and circular
 * requests by turning each request into a stored procedure or parameterised SQL call through
 * DataAccess, then copying the returned columns into a response object whose Status and Message
 * report the outcome. Every public method except CircularsList first compares the request's
 * TokenNo with the token the caller passes in, and does no work on a mismatch. LoginAuth and
 * UpdateEmpProfile fill LoginRes with the same column mapping and the same photo fallback, which
 * is built from the UsersImage base URL held in the one instance field. Some methods build HTML
 * mail bodies and hand them to GeneralFunction.SendMailWithService. Others build links to PDF
 * files that exist on disk under the SlipPath setting. Methods wrapped in try/catch report any
 * exception through Message, while the rest let database, conversion and configuration exceptions
 * reach their caller.
 */
namespace PELNONO.Solbedex.App.Services.BAL
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using PELNONO.BaseLibrary;
    using PELNONO.Solbedex.BaseLibrary;
    using System.Data;
    using System.Data.SqlClient;
    using System.Xml;
    using System.Web.UI.HtmlControls;
    using System.Net;
    /// <summary>
    /// Holds no per-request state. UserImageURL is fixed when the instance is created, so the same
    /// instance can serve any sequence of calls in any order.
    /// </summary>
    public class UserLogin
    {
        /// <summary>
        /// AppSettings returns null for a missing key, so without UsersImage the ToString call
        /// throws while the object is being constructed, before any method can run. File names are
        /// appended to this value with no separator, so any trailing slash has to be part of the
        /// setting itself.
        /// </summary>
        string UserImageURL = ConfigurationManager.AppSettings["UsersImage"].ToString();
        /// <summary>
        /// Only reads the profile and never writes it. It looks the user up by Req.UID alone
        /// through MobApp_Users_LoginMobileApp and fills the same LoginRes fields as LoginAuth,
        /// except IsSuperAdmin and the device save. That lets a signed-in client refresh its copy
        /// of the profile without sending the password again.
        /// </summary>
        public LoginRes UpdateEmpProfile(UpdateEmpProfile Req, string tokenNo)
        {
            LoginRes Res = new LoginRes();

            try
            {
                // Exact, case-sensitive string comparison. On a mismatch the method returns
                // "Invalid Token Number." and never touches the database.
                if (Req.TokenNo == tokenNo)
                {
                    SqlParameter[] paramss = new SqlParameter[1];
                    paramss[0] = new SqlParameter("@LoginID", Req.UID);

                    // Only the first row is read if the procedure returns several. Zero rows leads
                    // to the "Not Ok" branch.
                    DataTable dt = DataAccess.GetDataTable("[dbo].[MobApp_Users_LoginMobileApp]", CommandType.StoredProcedure, paramss);
                    if (dt.Rows.Count > 0)
                    {
                        // A DBNull UserID makes Convert.ToInt32 throw. The catch below then
                        // returns the exception text with Status false instead of a partly filled
                        // profile.
                        Res.UserID = Convert.ToInt32(dt.Rows[0]["UserID"]);
                        Res.UserName = dt.Rows[0]["UserName"].ToString();
                        // DBNull.ToString() yields an empty string, so a NULL Emp_pic column falls
                        // through to the gender-based default picture, just as an empty one does.
                        if (!string.IsNullOrEmpty(dt.Rows[0]["Emp_pic"].ToString()))
                        {
                            Res.ImageURL = UserImageURL + dt.Rows[0]["Emp_pic"].ToString();
                        }
                        else
                        {
                            // Gender is compared as text. "1" selects male.PNG and "2" selects
                            // pro_pic.jpg, each under UserImageURL. Any other value, including an
                            // empty string, leaves ImageURL null, so the client gets no picture at
                            // all.
                            if (dt.Rows[0]["Gender"].ToString() == "1")
                            {
                                Res.ImageURL = UserImageURL + "male.PNG";
                            }
                            else if (dt.Rows[0]["Gender"].ToString() == "2")
                            {
                                Res.ImageURL = UserImageURL + "pro_pic.jpg";
                            }
                            else
                            {
                                Res.ImageURL = null;
                            }
                        }
                        // Each column is looked up by name, and a column missing from the result
                        // set throws ArgumentException, which is caught below. NULL values arrive
                        // as empty strings because of ToString().
                        Res.EmpCode = dt.Rows[0]["EMP_CODE"].ToString();
                        Res.PlantID = dt.Rows[0]["Plant_id"].ToString();
                        Res.PlantName = dt.Rows[0]["plant_name"].ToString();
                        Res.Designation = dt.Rows[0]["Desg_Desc"].ToString();
                        // Dates are passed on as the server's ToString() text of the column value,
                        // so their format follows the culture the service runs under. The client
                        // receives them unparsed.
                        Res.DateOfBirth = dt.Rows[0]["DOB"].ToString();
                        Res.DateOfJoining = dt.Rows[0]["DOJ"].ToString();
                        Res.EmailID = dt.Rows[0]["Email_id"].ToString();
                        Res.MobileNo = dt.Rows[0]["Mobile_no"].ToString();
                        Res.Department = dt.Rows[0]["Dept_name"].ToString();
                        Res.ReportingManager = dt.Rows[0]["RM"].ToString();
                        Res.HeadOfDepartment = dt.Rows[0]["HOD"].ToString();
                        Res.Location = dt.Rows[0]["Locn_desc"].ToString();
                        Res.BloodGroup = dt.Rows[0]["BloodGroup"].ToString();
                        Res.Grade = dt.Rows[0]["grade_name"].ToString();
                        Res.EmployeeStatus = dt.Rows[0]["EmpStatus"].ToString();
                        Res.Gender = dt.Rows[0]["Gender"].ToString();
                        Res.LocationCode = dt.Rows[0]["Locn_code"].ToString();
                        Res.Title = dt.Rows[0]["Title"].ToString();
                        Res.AttendanceInput = dt.Rows[0]["Attendance_Input"].ToString();
                        Res.ChangePwdDate = dt.Rows[0]["ChangePwdDate"].ToString();



                        Res.Message = "Ok";
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = "Not Ok";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid Token Number.";
                    Res.Status = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or mapping, such as a missing setting, column or
                // database error, reaches the client only as this message text.
                Res.Message = ex.Message.ToString();
                Res.Status = false;
            }
            return Res;
        }

        public ForgotPasswordRess ChangePassword(ChangePwdReq Req, string tokenNo)
        {
            ForgotPasswordRess Res = new ForgotPasswordRess();
            if (Req.TokenNo == tokenNo)
            {
                // All three values must be non-empty. A string of spaces still passes here,
                // because only null and "" are rejected.
                if (!string.IsNullOrEmpty(Req.OLDPassword) && !string.IsNullOrEmpty(Req.UID) && !string.IsNullOrEmpty(Req.NewPassword))
                {
                    SqlParameter[] pwdParams = new SqlParameter[2];
                    pwdParams[0] = new SqlParameter("@uid", Req.UID);
                    pwdParams[1] = new SqlParameter("@oldpwd", Req.OLDPassword);
                    // The old password is passed through [dbo].[FnEncSHAPwd] inside SQL and
                    // compared with the stored password column. The same row also supplies
                    // email_id and the display name used later in the mail, so a match both
                    // validates the old password and fetches the mail data.
                    DataSet dsUserEmail = DataAccess.GetDataSet("select password,email_id,dbo.getusername(uid) as name from users where uid=@uid and password=[dbo].[FnEncSHAPwd](@oldpwd)", CommandType.Text, pwdParams);

                    // No row means the UID and old password did not match, and nothing is updated.
                    if (dsUserEmail.Tables[0].Rows.Count > 0)
                    {
                        SqlParameter[] param = new SqlParameter[5];
                        param[0] = new SqlParameter("@uid", Req.UID);
                        // Only the new password is trimmed, while the old one was compared exactly
                        // as sent. A new password of " abc " is therefore stored as "abc".
                        param[1] = new SqlParameter("pwd", Req.NewPassword.Trim());
                        // Blank IP address and the fixed "Mobile App" browser text tell the
                        // procedure that this change came from the app.
                        param[2] = new SqlParameter("@IPAddress", "");
                        param[3] = new SqlParameter("@BrowserVersion", "Mobile App");

                        // Output parameter, read only after ExecuteDMLQuery returns. The
                        // procedure's result code arrives here, not as a row count.
                        param[4] = new SqlParameter("@ret", SqlDbType.Int);
                        param[4].Direction = ParameterDirection.Output;

                        DataAccess.ExecuteDMLQuery("[dbo].[Password_Mypage_Update]", CommandType.StoredProcedure, param);

                        // Result codes: 1 means changed, 2 means the new password matched one of
                        // the last three, and anything else means no change. If the procedure
                        // leaves @ret unset, Value is DBNull, its text is "", and
                        // Convert.ToInt32("") throws FormatException out of this method.
                        int retValue = Convert.ToInt32(param[4].Value.ToString());
                        if (retValue == 1)
                        {

                            // The mail is skipped when the user has no address, but the change is
                            // still reported as successful.
                            string MailId = dsUserEmail.Tables[0].Rows[0]["email_id"].ToString();
                            if (MailId != "")
                            {
                                // The body is a small HTML table with the employee name and a
                                // fixed "Changed" line. The name is concatenated in as stored.
                                string msgbody = "<table style='background-color: #bcd7ae;' width='100%' border='1'>";
                                msgbody = msgbody + "<tr><td>Employee Name: </td><td>" + dsUserEmail.Tables[0].Rows[0]["name"].ToString() + "</td></tr>";
                                msgbody = msgbody + "<tr><td>Your intranet password: </td><td>Changed</td></tr>";

                                msgbody += "</table>";

                                // The user's own address is passed as both the sender and the
                                // recipient argument.
                                GeneralFunction.SendMailWithService("New Changed Password - Mobile App", msgbody, MailId, MailId, "New Changed Password - Mobile App", string.Empty, "");
                            }
                            Res.Message = "Password has been changed successfully.";
                            Res.Status = true;

                        }
                        else if (retValue == 2)
                        {
                            Res.Message = "The password cannot be the same as any of the last three passwords.";
                            Res.Status = false;
                        }
                        else
                        {
                            Res.Message = "No change";
                            Res.Status = false;
                        }
                    }
                    else
                    {
                        Res.Message = "Please enter correct old password.";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Enter Correct Details. Input Parameter Missing.";
                    Res.Status = false;
                }
            }
            else
            {
                Res.Message = "Invalid Token Number.";
                Res.Status = false;
            }
            return Res;
        }

        public LoginRes LoginAuth(LoginReq Req, string tokenNo)
        {
            LoginRes Res = new LoginRes();

            try
            {
                if (Req.TokenNo == tokenNo)
                {
                    // The check is case-insensitive, so "admin" and "Admin" also match. For that
                    // login the device ID is blanked before both the login procedure and the later
                    // device save, which therefore receive "" whatever the client sent. A null
                    // LoginID throws here and ends in the catch below.
                    if (Req.LoginID.ToUpper() == "ADMIN")
                    {
                        Req.DeviceID = "";
                    }
                    SqlParameter[] paramss = new SqlParameter[4];
                    paramss[0] = new SqlParameter("@LoginID", Req.LoginID);
                    paramss[1] = new SqlParameter("@Password", Req.Password);
                    paramss[2] = new SqlParameter("@DeviceID", Req.DeviceID);
                    // VarChar output sized at 200 characters, so longer procedure messages are cut
                    // to that length by the parameter.
                    paramss[3] = new SqlParameter("@message", SqlDbType.VarChar, 200);
                    paramss[3].Direction = ParameterDirection.Output;

                    DataTable dt = DataAccess.GetDataTable("[dbo].[MobApp_Users_Login]", CommandType.StoredProcedure, paramss);
                    // Read after the call because output parameters are only filled once the
                    // command has run. Convert.ToString turns an unset DBNull into "", so the
                    // client may receive an empty message.
                    string Message = Convert.ToString(paramss[3].Value);
                    if (dt.Rows.Count > 0)
                    {
                        Res.UserID = Convert.ToInt32(dt.Rows[0]["UserID"]);
                        Res.UserName = dt.Rows[0]["UserName"].ToString();
                        if(!string.IsNullOrEmpty(dt.Rows[0]["Emp_pic"].ToString()))
                        {
                            Res.ImageURL = UserImageURL + dt.Rows[0]["Emp_pic"].ToString();
                        }
                        else
                        {
                            if (dt.Rows[0]["Gender"].ToString() == "1")
                            {
                                Res.ImageURL = UserImageURL + "male.PNG";
                            }
                            else if (dt.Rows[0]["Gender"].ToString() == "2")
                            {
                                Res.ImageURL = UserImageURL + "pro_pic.jpg";
                            }
                            else
                            {
                                Res.ImageURL = null;
                            }
                        }
                        // Computed from the UserID column text of the same first row that supplies
                        // the rest of the profile.
                        Res.IsSuperAdmin = GeneralFunction.IsSuperAdmin(dt.Rows[0]["UserID"].ToString());
                        Res.EmpCode = dt.Rows[0]["EMP_CODE"].ToString();
                        Res.PlantID = dt.Rows[0]["Plant_id"].ToString();
                        Res.PlantName = dt.Rows[0]["plant_name"].ToString();
                        Res.Designation = dt.Rows[0]["Desg_Desc"].ToString();
                        Res.DateOfBirth = dt.Rows[0]["DOB"].ToString();
                        Res.DateOfJoining = dt.Rows[0]["DOJ"].ToString();
                        Res.EmailID = dt.Rows[0]["Email_id"].ToString();
                        Res.MobileNo = dt.Rows[0]["Mobile_no"].ToString();
                        Res.Department = dt.Rows[0]["Dept_name"].ToString();
                        Res.ReportingManager = dt.Rows[0]["RM"].ToString();
                        Res.HeadOfDepartment = dt.Rows[0]["HOD"].ToString();
                        Res.Location = dt.Rows[0]["Locn_desc"].ToString();
                        Res.BloodGroup = dt.Rows[0]["BloodGroup"].ToString();
                        Res.Grade = dt.Rows[0]["grade_name"].ToString();
                        Res.EmployeeStatus = dt.Rows[0]["EmpStatus"].ToString();
                        Res.Gender = dt.Rows[0]["Gender"].ToString();
                        Res.LocationCode = dt.Rows[0]["Locn_code"].ToString();
                        Res.Title = dt.Rows[0]["Title"].ToString();
                        Res.AttendanceInput = dt.Rows[0]["Attendance_Input"].ToString();
                        // Convert.ToString gives "" for NULL here, the same result ToString()
                        // gives in UpdateEmpProfile.
                        Res.ChangePwdDate = Convert.ToString(dt.Rows[0]["ChangePwdDate"]);
                        // The device details are saved only after the login row has been mapped.
                        // If this insert fails, the exception is caught below and the client sees
                        // Status false even though the login procedure accepted the credentials.
                        SqlParameter[] param = new SqlParameter[4];
                        param[0] = new SqlParameter("@UserID", Res.UserID);
                        param[1] = new SqlParameter("@IMEINo", Req.IMEINo);
                        param[2] = new SqlParameter("@DeviceName", Req.DeviceName);
                        param[3] = new SqlParameter("@DeviceID", Req.DeviceID);
                        // The DeviceID sent here is the same value that went to the login
                        // procedure, so it is "" for the ADMIN login.
                        DataAccess.ExecuteDMLQuery("[dbo].[SaveUsersDeviceDetails]", CommandType.StoredProcedure, param);
                        Res.Message = Message;
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = Message;
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid Token Number.";
                    Res.Status = false;
                }
            }
            catch (Exception ex)
            {
                Res.Message = ex.Message.ToString();
                Res.Status=false;
            }
            return Res;
        }

        /// <summary>
        /// Signs the device out by setting the user's MobileDeviceID to NULL. Any non-empty UserID
        /// is accepted, and the response is "Successfully Logout" whether or not a row matched,
        /// since the affected count is ignored.
        /// </summary>
        public LoginRes LogoutAuth(LogoutReq Req, string tokenNo)
        {
            LoginRes Res = new LoginRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                        SqlParameter[] paramss = new SqlParameter[1];
                        // Typed as Int while the value is a string, so the text is converted when
                        // the command executes. A non-numeric UserID throws there, and with no
                        // try/catch the error reaches the caller.
                        paramss[0] = new SqlParameter("@UserID", SqlDbType.Int);
                        paramss[0].Value = Req.UserID;
                       DataAccess.ExecuteDMLQuery("UPDATE [dbo].[Users_Details] SET MobileDeviceID=NULL WHERE UserID=@UserID", CommandType.Text, paramss);
                         Res.Message = "Successfully Logout";
                         Res.Status = true;
                }
                else
                {
                    Res.Message = "Invalid User ID";
                    Res.Status = false;
                }
            }
            else
            {
                Res.Message = "Invalid Token Number.";
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Req is used only for its token. The years come from every plant in Holiday_Plant_Wise,
        /// with duplicates removed by DISTINCT. There is no ORDER BY, so the order of the list is
        /// whatever the database returns.
        /// </summary>
        public HolidayYearRes GetHolidayYear(LocationReq Req, string TokenNo)
        {
            HolidayYearRes Res = new HolidayYearRes();
            if (Req.TokenNo == TokenNo)
            {
                DataTable dtYears = DataAccess.GetDataTable("SELECT DISTINCT holiday_year FROM [dbo].[Holiday_Plant_Wise]", CommandType.Text, null);
                if (dtYears.Rows.Count > 0)
                {
                    List<HolidayYearList> HolidayYearList = new List<HolidayYearList>();

                    for (int i = 0; i < dtYears.Rows.Count; i++)
                    {
                        HolidayYearList.Add(new HolidayYearList
                        {
                            HolidayYear = dtYears.Rows[i]["holiday_year"].ToString(),
                        });
                    }

                    Res.HolidayYearList = HolidayYearList;
                    Res.Status = true;
                    Res.Message = "Success";

                }
                else
                {
                    Res.Message = "Data Not Found";
                    Res.Status = false;
                }
            }
            else
            {
                Res.Message = "Invalid Token No.";
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// LocationID must be non-empty. HolidayYear and UserId are passed to HolidayList_Select as
        /// sent, with no checks. NoOfHoliday holds the row count as text, "0" when nothing matched,
        /// and is left unset on the two rejection paths.
        /// </summary>
        public HolidayCalRes GetHolidayList(HolidayReq Req, string TokenNo)
        {
            HolidayCalRes Res = new HolidayCalRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.LocationID))
                {
                    SqlParameter[] pm = new SqlParameter[3];
                    pm[0] = new SqlParameter("@HolidayYear", Req.HolidayYear);
                    pm[1] = new SqlParameter("@locn_code", Req.LocationID);
                    pm[2] = new SqlParameter("@UserId", Req.UserId);
                    DataTable dtHolidays = DataAccess.GetDataTable("[dbo].[HolidayList_Select]", CommandType.StoredProcedure, pm);
                    if (dtHolidays.Rows.Count > 0)
                    {
                        List<HolidayCalList> HolidayCalList = new List<HolidayCalList>();

                        for (int i = 0; i < dtHolidays.Rows.Count; i++)
                        {
                            // Each row is copied field by field. Convert.ToString turns NULL date,
                            // day, half/full-day and type values into "". CurrentMonth is passed
                            // on as the procedure's text, not computed here.
                            HolidayCalList.Add(new HolidayCalList
                            {
                                Occation = dtHolidays.Rows[i]["Holiday_name"].ToString(),
                                Date = Convert.ToString(dtHolidays.Rows[i]["Holiday_Date"]),
                                Day = Convert.ToString(dtHolidays.Rows[i]["Holiday_Day"]),
                                DayStatus = Convert.ToString(dtHolidays.Rows[i]["halfFullDay"]),
                                HolidayType = Convert.ToString(dtHolidays.Rows[i]["Holiday_Type"]),
                                IsCurrentMonthHoliday = dtHolidays.Rows[i]["CurrentMonth"].ToString(),
                            });
                        }
                        Res.NoOfHoliday = dtHolidays.Rows.Count.ToString();
                        Res.HolidayCalList = HolidayCalList;
                        Res.Status = true;
                        Res.Message = "Success";

                    }
                    else
                    {
                        Res.NoOfHoliday = "0";
                        Res.Message = "Data Not Found";
                        Res.Status = false;
                    }
                }
                else
                {
                    // The message speaks of a plant ID, but it is returned when LocationID is
                    // missing.
                    Res.Message = "Invalid Plant ID";
                    Res.Status = false;
                }
            }
            else
            {
                Res.Message = "Invalid Token No.";
                Res.Status = false;
            }
            return Res;
        }

        public LocationRes GetLocationList(LocationReq Req, string TokenNo)
        {
            LocationRes Res = new LocationRes();
            if (Req.TokenNo == TokenNo)
            {
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@type", 6);
                DataTable dtLocations = DataAccess.GetDataTable("[dbo].[Users_Master_Select]", CommandType.StoredProcedure, param);
                if (dtLocations.Rows.Count > 0)
                {
                    List<LocationList> LocationList = new List<LocationList>();

                    for (int i = 0; i < dtLocations.Rows.Count; i++)
                    {
                        LocationList.Add(new LocationList
                        {
                            LocationID = dtLocations.Rows[i]["Id"].ToString(),
                            LocationName = dtLocations.Rows[i]["plant_name"].ToString(),
                        });
                    }

                    Res.LocationList = LocationList;
                    Res.Status = true;
                    Res.Message = "Success";

                }
                else
                {
                    Res.Message = "Data Not Found";
                    Res.Status = false;
                }
            }
            else
            {
                Res.Message = "Invalid Token No.";
                Res.Status = false;
            }
            return Res;
        }

        private static bool GetCurrentMonth(string Date)
        {
            bool retValue = false;
            if (Convert.ToDateTime(CommonFunction.DateConvert(Date)).Month == DateTime.Now.Month)
            {
                retValue = true;
            }
            else
            {
                retValue = false;
            }
            return retValue;
        }

        /// <summary>
        /// Req.UserName is treated as an employee code. GetEmailID resolves the address and a
        /// scalar query finds the UID, which MailBodyDetails uses to build the OnlyUserPassword
        /// body. Success means the send call returned without throwing; there is no try/catch.
        /// </summary>
        public ForgotPasswordRes ForgetPassword(ForgetPwdReq Req, string tokenNo)
        {
            ForgotPasswordRes Res = new ForgotPasswordRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserName))
                {
                    string Email = GeneralFunction.GetEmailID(UserEmailType.USERID, Req.UserName);
                    // An unknown code gives no address, so nothing is looked up or sent and the
                    // caller is asked for a valid employee code.
                    if (!string.IsNullOrEmpty(Email))
                    {
                        MailBodyDetails cls = new MailBodyDetails();
                        SqlParameter[] uidParams = new SqlParameter[1];
                        uidParams[0] = new SqlParameter("@EmpCode", Req.UserName);
                        // Convert.ToString turns a null scalar into "", so a code with an address
                        // but no USERS row passes an empty UID to GetMailBody.
                        string uID = Convert.ToString(DataAccess.ExecuteScaler("SELECT UID FROM [dbo].[USERS] WHERE EMP_CODE=@EmpCode", CommandType.Text, uidParams));

                        string Body = cls.GetMailBody(MailBodyDetails.MailBodyType.OnlyUserPassword, uID);

                        // The sender comes from GetEmailIDForAdminPortal and the recipient is the
                        // address resolved above.
                        GeneralFunction.SendMailWithService("Forgot Password - Mobile APP", Body, GeneralFunction.GetEmailIDForAdminPortal(), Email, "Forgot Password - Mobile APP", "", "");

                        Res.Message = "Password sent to your email id. Please check your email.";
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = "Enter Valid Employee Code";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Enter Employee Code";
                    Res.Status = false;
                }
            }
            else
            {
                Res.Message = "Invalid Token Number.";
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Stores the client's push device ID against the user. A null or empty DeviceID is saved
        /// as "", not NULL, which is different from LogoutAuth, which clears the column to NULL.
        /// </summary>
        public FCMRes SaveFCMDeviceID(FCMReq Req, string tokenNo)
        {
            FCMRes Res = new FCMRes();

            try
            {
                if (Req.TokenNo == tokenNo)
                {
                    if (string.IsNullOrEmpty(Req.DeviceID))
                    {
                        Req.DeviceID = "";
                    }

                    SqlParameter[] param = new SqlParameter[2];
                    param[0] = new SqlParameter("@UserID", SqlDbType.Int);
                    // UserID goes into an Int parameter as text, so a non-numeric value throws on
                    // execution. That error is caught and returned as the message.
                    param[0].Value = Req.UserID;
                    param[1] = new SqlParameter("@MobileDeviceID", SqlDbType.VarChar);
                    param[1].Value = Req.DeviceID;

                    // The affected-row count is ignored, so an unknown UserID still returns
                    // "Success".
                    DataAccess.ExecuteDMLQuery("UPDATE [dbo].[Users_Details] SET MobileDeviceID=@MobileDeviceID WHERE UserID=@UserID", CommandType.Text, param);
                    Res.Message = "Success";
                    Res.Status = true;
                }
                else
                {
                    Res.Message = "Invalid Token Number.";
                    Res.Status = false;
                }
            }
            catch (Exception ex)
            {
                Res.Message = ex.Message.ToString();
                Res.Status = false;
            }
            return Res;
        }

        public PendingCountRes GetPendingCount(PendingCountReq Req, string tokenNo)
        {
            PendingCountRes Res = new PendingCountRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] paramss = new SqlParameter[1];
                    paramss[0] = new SqlParameter("@USERID", Req.UserID);
                    DataTable dtEventAll = DataAccess.GetDataTable("[DBO].[USERS_DASHBOARD]", CommandType.StoredProcedure, paramss);
                    if (dtEventAll.Rows.Count > 0)
                    {
                        Res.Leave = dtEventAll.Rows[0]["LEAVE"].ToString();
                        Res.ShortLeave = dtEventAll.Rows[0]["SHORTLEAVE"].ToString();
                        // AttendanceRegularization is filled from the OVERTIME column.
                        Res.AttendanceRegularization = dtEventAll.Rows[0]["OVERTIME"].ToString();
                        Res.Message = "Success";
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = "Details Not Available.";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid User ID.";
                    Res.Status = false;
                }
            }
            else
            {
                Res.Message = "Invalid Token Number.";
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Mails a wish from the user Req.UserId to the employee whose code is Req.EmpCode.
        /// SendWishes_Details_Select must return the sender in table 0 and the recipient in table
        /// 1. Both need a row and a non-empty Email_id, or the same "does not exist" message is
        /// returned.
        /// </summary>
        public EmpBirthWishRes EmpWishesDetails(EmpBirthWishReq Req, string TokenNo)
        {
            EmpBirthWishRes Res = new EmpBirthWishRes();
            if (Req.TokenNo == TokenNo)
            {
                SqlParameter[] empParams = new SqlParameter[1];
                empParams[0] = new SqlParameter("@EmpCode", Req.EmpCode);
                DataTable dtM = DataAccess.GetDataTable("select uid from users where emp_code=@EmpCode", CommandType.Text, empParams);
                // Stays 0 when the employee code matches no user, so the procedure is still
                // called, with a recipient UID of 0.
                int toEmpUID = 0;
                if (dtM.Rows.Count > 0)
                {
                    toEmpUID = Convert.ToInt32(dtM.Rows[0]["uid"].ToString());
                }

                SqlParameter[] paramss = new SqlParameter[2];
                paramss[0] = new SqlParameter("@FromUID", Req.UserId);
                paramss[1] = new SqlParameter("@TOUID", toEmpUID);

                DataSet ds = DataAccess.GetDataSet("[dbo].[SendWishes_Details_Select]", CommandType.StoredProcedure, paramss);
                // Table 1 is checked first, but both tables need at least one row before either is
                // read.
                if (ds.Tables[1].Rows.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    string Subject = "Birthday Wish to " + ds.Tables[1].Rows[0]["Name"].ToString();
                    string RecipientMailid = ds.Tables[1].Rows[0]["Email_id"].ToString();

                    string SenderName = ds.Tables[0].Rows[0]["Name"].ToString();
                    string SenderMailid = ds.Tables[0].Rows[0]["Email_id"].ToString();

                    if (RecipientMailid != "" && SenderMailid != "")
                    {
                        string Url = ConfigurationManager.AppSettings["Url"].ToString();
                        // Req.WishMessage is wrapped in a div as sent, and an image tag under the
                        // Url setting is appended after a line break.
                        string MailBody = "<div>"+ Req.WishMessage + "</div>";

                        // The right side is the lower-cased literal, "to wishbday", and the
                        // comparison is case-sensitive. Only that exact text picks photo 3.jpg;
                        // every other WishType, including null, gets 5.jpg.
                        if (Req.WishType== "TO WishBday".ToLower())
                        {
                            MailBody += "<br/><img src='" + Url + "EmpDirectory/photo/3.jpg' align='center'/>";
                        }
                        else
                        {
                            MailBody += "<br/><img src='" + Url + "EmpDirectory/photo/5.jpg' align='center'/>";
                        }

                        // Sent from the sender's own address to the recipient, with a fixed
                        // subject and heading. The Subject string built above is not what gets
                        // passed.
                        GeneralFunction.SendMailWithService("Happy Birthday Alert", MailBody, SenderMailid, RecipientMailid, "Wish You Very Very Happy Birthday", "", "");
                        Res.Message = "Birthday Wishes sent successfully";
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = "Recipient/Sender mail id does not exist";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Recipient/Sender mail id does not exist";
                    Res.Status = false;
                }

            }
            else
            {
                Res.Message = "Invalid Token No.";
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Builds the app's home-screen payload from MobApp_GetPushNotification. Table 0 holds
        /// notifications, table 1 holds location points, table 2 holds user and attendance status,
        /// and table 3 holds the In/Out button state. It then adds a pending-approval total from
        /// Users_Dashboard and the banner images, which are read even when the first procedure
        /// returns no tables. Any exception ends in the catch, which replaces Status and Message.
        /// </summary>
        public PushNotificationRes GetPushNotificationList(PendingCountReq Req, string TokenNo)
        {
            PushNotificationRes Res = new PushNotificationRes();
            try
            {
                if (Req.TokenNo == TokenNo)
                {
                    string PhotoURL = ConfigurationManager.AppSettings["Url"].ToString();
                    SqlParameter[] pms = new SqlParameter[1];
                    pms[0] = new SqlParameter("@UserID", Req.UserID);
                    DataSet DS = DataAccess.GetDataSet("[dbo].[MobApp_GetPushNotification]", CommandType.StoredProcedure, pms);
                    // Only checks that some table came back. Tables 1, 2 and 3 are still indexed
                    // directly below, so a result with fewer tables throws and ends in the catch.
                    if (DS.Tables.Count>0)
                    {
                        List<PushNotificationList> PushNotificationList = new List<PushNotificationList>();

                        for (int i = 0; i < DS.Tables[0].Rows.Count; i++)
                        {
                            PushNotificationList.Add(new PushNotificationList
                            {
                                NotificationID = DS.Tables[0].Rows[i]["MsgID"].ToString(),
                                Message = DS.Tables[0].Rows[i]["Message"].ToString(),
                                DateTime = DS.Tables[0].Rows[i]["CreateDate"].ToString(),
                                ModuleID = DS.Tables[0].Rows[i]["ModuleID"].ToString(),
                                IsRead = DS.Tables[0].Rows[i]["IsRead"].ToString(),
                            });
                        }
                        // Blank defaults, so that both fields are defined when table 2 has no row.
                        Res.InTimeLive = "";
                        Res.OutTimeLive = "";
                        if (DS.Tables[2].Rows.Count > 0)
                        {
                            Res.ActiveUserStatus = Convert.ToBoolean(DS.Tables[2].Rows[0]["IsValidUsr"]);
                            Res.ChangePwdDate = Convert.ToString(DS.Tables[2].Rows[0]["ChangePwdDate"]);
                            // The "hh:mm tt" format gives 12-hour time with AM/PM, so 14:05
                            // becomes "02:05 PM". A NULL time is not formattable and becomes "".
                            Res.InTimeLive = string.Format("{0:hh:mm tt}", DS.Tables[2].Rows[0]["InTime"]);
                            Res.OutTimeLive = string.Format("{0:hh:mm tt}", DS.Tables[2].Rows[0]["OutTime"]);
                            Res.AttendanceInput = DS.Tables[2].Rows[0]["Attendance_Input"].ToString();
                            Res.Title = "Contoso HRMS";
                        }
                        if (DS.Tables[3].Rows.Count > 0)
                        {
                            Res.IsInButtonVisable = Convert.ToBoolean(DS.Tables[3].Rows[0]["InStatus"]);
                            Res.IsOutButtonVisable = Convert.ToBoolean(DS.Tables[3].Rows[0]["OutStatus"]);
                        }
                        else
                        {
                            // With no button-state row, both live-time fields are overwritten with
                            // "1", replacing any times set from table 2, and both button flags
                            // keep their default values.
                            Res.InTimeLive = "1";
                            Res.OutTimeLive = "1";
                        }
                        // The location list is built before AttendanceInput is rewritten below, so
                        // it uses the raw value: "A" or "M" includes the points, while "R" never
                        // does. Orderid numbers the points from 1 in the order the procedure
                        // returned them.
                        if ((Res.AttendanceInput == "A" || Res.AttendanceInput == "M") && DS.Tables[1].Rows.Count > 0)
                        {
                            List<LatlongdisattList> LatlongdisattList = new List<LatlongdisattList>();
                            for (int k = 0; k < DS.Tables[1].Rows.Count; k++)
                            {
                                LatlongdisattList.Add(new LatlongdisattList
                                {
                                    Orderid = (k + 1).ToString(),
                                    Latitude = DS.Tables[1].Rows[k]["Latitude"].ToString(),
                                    Longitude = DS.Tables[1].Rows[k]["Longitude"].ToString(),
                                    Distance = DS.Tables[1].Rows[k]["Distance"].ToString(),
                                });
                            }
                            Res.LatlongdisattList = LatlongdisattList;

                        }
                        // After this step and the next, the client only ever sees "A" or "". Raw
                        // "A", "R" and "M" all become "A", and every other value becomes "". Raw
                        // "M" gets both the point list and "A"; raw "R" gets "A" without points.
                        if (Res.AttendanceInput == "R" || Res.AttendanceInput == "M")
                        {
                            Res.AttendanceInput = "A";
                        }
                        if(Res.AttendanceInput!="A" && Res.AttendanceInput != "R" && Res.AttendanceInput != "M")
                        {
                            Res.AttendanceInput = "";
                        }
                        Res.PushNotificationList = PushNotificationList;
                        Res.TotalCount = DS.Tables[0].Rows.Count.ToString();
                        Res.Status = true;
                        Res.Message = "Success";
                        // Starts as true and is cleared only for versions 1.0 and above. An empty
                        // VersionName is treated as "1.0", so it counts as current. "0.9" stays
                        // older.
                        Res.isOlderVersion = true;
                        if (string.IsNullOrEmpty(Req.VersionName))
                        {
                            Req.VersionName = "1.0";
                        }
                        if (Convert.ToDouble(Req.VersionName) >= 1.0)
                        {
                            Res.isOlderVersion = false;
                        }
                        // Sums PendingCnt over every row of Users_Dashboard and skips empty or
                        // NULL values, so rows with 3, NULL and 2 give "5". With no rows the total
                        // is "0".
                        int Count = 0;
                        SqlParameter[] pm = new SqlParameter[3];
                        pm[0] = new SqlParameter("@UserID", Req.UserID);
                        pm[1] = new SqlParameter("@DomURI", "");
                        pm[2] = new SqlParameter("@IsMobileUsr", "1");
                        DataTable DT = DataAccess.GetDataTable("[dbo].[Users_Dashboard]", CommandType.StoredProcedure, pm);
                        if (DT.Rows.Count > 0)
                        {
                            List<DashboardList> DashboardList = new List<DashboardList>();
                            for (int i = 0; i < DT.Rows.Count; i++)
                            {
                                    if (!string.IsNullOrEmpty(DT.Rows[i]["PendingCnt"].ToString()))
                                    {
                                        Count += Convert.ToInt32(DT.Rows[i]["PendingCnt"].ToString());
                                    }
                            }

                        }
                        Res.PendingCount = Count.ToString();

                    }
                    else
                    {
                        // Reached only when MobApp_GetPushNotification returned no tables. The
                        // banner list below is still built and attached.
                        Res.Message = "Data Not Found";
                        Res.Status = false;
                    }

                    int MCount = 0;
                    string rezWebPhysical = ConfigurationManager.AppSettings["ProjectPhysicalPath"].ToString();
                    string rezWebURL = ConfigurationManager.AppSettings["Url"].ToString();
                    string mSlideImagePath = rezWebPhysical + "MobileAPI\\SliderImage";
                    
                    SqlParameter[] pme = new SqlParameter[1];
                    pme[0] = new SqlParameter("@Mode", "1");
                    // @Mode "1" selects the banner rows. Each BannerImage value is appended to the
                    // Url setting under "images/Banner/". With no rows the client gets an empty
                    // list rather than null.
                    DataTable dtBanner = DataAccess.GetDataTable("[dbo].[BannerImageDetails]", CommandType.StoredProcedure, pme);
                    List<SliderImageList> SliderImageList = new List<SliderImageList>();
                    if (dtBanner.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtBanner.Rows.Count; i++)
                        {
                            SliderImageList.Add(new SliderImageList
                            {
                                ImageURL = rezWebURL + "images/Banner/" + dtBanner.Rows[i]["BannerImage"].ToString(),
                            });
                        }
                    }
                    Res.SliderImageList = SliderImageList;
                }
                else
                {
                    Res.Message = "Invalid Token No.";
                    Res.Status = false;
                }
            }
            catch (Exception ex)
            {
                Res.Message = ex.Message.ToString();
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Marks one notification as read by its MsgID and reports "Success" without checking how
        /// many rows changed. No try/catch is used, so a NotificatioID that is not a number throws
        /// when the Int parameter is converted.
        /// </summary>
        public FCMRes MarkNotification(PushNotificatioMarkReq Req, string TokenNo)
        {
            FCMRes Res = new FCMRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.NotificatioID))
                {
                    SqlParameter[] paramss = new SqlParameter[1];
                    paramss[0] = new SqlParameter("@NotificatioID", SqlDbType.Int);
                    paramss[0].Value = Req.NotificatioID;
                    DataAccess.ExecuteDMLQuery("UPDATE [dbo].[MobApp_PushNotification] SET IsRead=1 WHERE MsgID=@NotificatioID", CommandType.Text, paramss);
                    Res.Status = true;
                    Res.Message = "Success";
                }
                else
                {
                    Res.Status = false;
                    Res.Message = "Invalid Notification ID";
                }
            }
            else
            {
                Res.Message = "Invalid Token No.";
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Deletes every notification of the user. The count returned by ExecuteDMLQuery is treated
        /// as rows deleted, so a user with nothing to clear gets "Data Not Found" and Status false
        /// rather than success.
        /// </summary>
        public FCMRes ClearPushNotification(PendingCountReq Req, string TokenNo)
        {
            FCMRes Res = new FCMRes();
            if (Req.TokenNo == TokenNo)
            {
                SqlParameter[] pms = new SqlParameter[1];
                pms[0] = new SqlParameter("@USERID", Req.UserID);
                int deleted = DataAccess.ExecuteDMLQuery("DELETE FROM [dbo].[MobApp_PushNotification] WHERE UserID=@UserID", CommandType.Text, pms);
                if (deleted > 0)
                {
                    Res.Status = true;
                    Res.Message = "Success";
                }
                else
                {
                    Res.Message = "Data Not Found";
                    Res.Status = false;
                }
            }
            else
            {
                Res.Message = "Invalid Token No.";
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Reads ShowButton from the first row of UsersRegistrationButtonstatus. On a token
        /// mismatch or an empty result, the response keeps its default values with no Message set,
        /// unlike the other methods here.
        /// </summary>
        public RegistrationBtnStatusRes RegistrationBtnStatus(RegistrationBtnStatusReq Req, string TokenNo)
        {
            RegistrationBtnStatusRes Res = new RegistrationBtnStatusRes();
            if (Req.TokenNo == TokenNo)
            {
                SqlParameter[] pms = new SqlParameter[0];
                DataTable dt = DataAccess.GetDataTable("[dbo].[UsersRegistrationButtonstatus]", CommandType.StoredProcedure, null);
                if (dt.Rows.Count > 0)
                {
                    Res.ButtonStatus = Convert.ToBoolean(dt.Rows[0]["ShowButton"]);
                }
            }
            return Res;
        }
        /// <summary>
        /// Returns fixed contact values and touches no database. The token check is its only logic.
        /// </summary>
        public ContactDetailsRes GetContactDetails(ContactDetailsReq Req, string TokenNo)
        {
            ContactDetailsRes Res = new ContactDetailsRes();
            if (Req.TokenNo == TokenNo)
            {
                Res.MobileNo = "+1800-555-0100";
                Res.EmailID = "marketing@contoso.example";
                Res.WebURL = "https://www.contoso.example/in";
                Res.abxcc = "https://www.contoso.example/in";
                Res.Status = true;
                Res.Message = "Success";
            }
            else
            {
                Res.Message = "Invalid Token No.";
                Res.Status = false;
            }
            return Res;
        }


        /// <summary>
        /// Only whether MobApp_ContactDetails has any row matters, and no column is read. Any row
        /// turns every menu flag on, while an empty table leaves all flags at their default false
        /// and returns "Data Not Found".
        /// </summary>
        public MenuVisableRes GetMenuVisability(ContactDetailsReq Req, string TokenNo)
        {
            MenuVisableRes Res = new MenuVisableRes();
            if (Req.TokenNo == TokenNo)
            {
                DataTable dt = DataAccess.GetDataTable("SELECT * FROM [dbo].[MobApp_ContactDetails]", CommandType.Text, null);
                if (dt.Rows.Count > 0)
                {
                    Res.IsDashboardShow = true;
                    Res.IsMarkAttendanceShow = true;
                    Res.IsAttendanceShow = true;
                    Res.IsHelpDeskShow = true;
                    Res.IsLeavesShow = true;
                    Res.IsSuggestionShow = true;
                    Res.IsMyTeamShow = true;
                    Res.IsNewJoineeShow = true;
                    Res.IsBirthdayShow = true;
                    Res.Status = true;
                    Res.Message = "Success";
                }
                else
                {
                    Res.Message = "Data Not Found";
                    Res.Status = false;
                }
            }
            else
            {
                Res.Message = "Invalid Token No.";
                Res.Status = false;
            }
            return Res;
        }


        /// <summary>
        /// Returns a link for one of four document types, and each is found by checking that a file
        /// exists under SlipPath. The link is built from the URL setting plus the same relative
        /// path. An unrecognised documentType matches no branch and returns the response with
        /// Status and Message unset. There is no try/catch.
        /// </summary>
        public FCMRes GetSalarySlip(SalarySlipReq Req, string tokenNo)
        {
            FCMRes Res = new FCMRes();

            if (Req.TokenNo == tokenNo)
            {
                string MpgUrl = ConfigurationManager.AppSettings["URL"].ToString();
                string SlPath = ConfigurationManager.AppSettings["SlipPath"].ToString();
                // A missing documentType is treated as a salary slip, and a missing FinYear gets
                // the fixed year range on the next check.
                if (string.IsNullOrEmpty(Req.documentType))
                {
                    Req.documentType = "salarySlip";
                }
                if (string.IsNullOrEmpty(Req.FinYear))
                {
                    Req.FinYear = "2021-2022";
                }
                // Form 16 files carry the year in short: 2021-2022 gives _2021-22.
                string FinYearShort = Req.FinYear.Length == 9 ? Req.FinYear.Remove(5, 2) : Req.FinYear;
                string sFilePath = "";
                if (Req.documentType == "salarySlip")
                {
                    // The slip name is Month, then Year, then an underscore and EmpCode, joined
                    // exactly as sent. Month "Jan" and EmpCode "E1" name "Jan" + Year + "_E1.pdf".
                    // That means the month's case has to match the stored file name wherever the
                    // file system is case-sensitive.
                    sFilePath = "/mypage/zxyabcslip/" + Req.Month + Req.Year + "_" + Req.EmpCode + ".pdf";
                    if (System.IO.File.Exists(SlPath + sFilePath))
                    {
                        Res.PDFPath = MpgUrl + sFilePath;
                        Res.Message = "Success";
                        Res.Status = true;
                    }
                    else
                    {
                        // When no PDF exists, the user's Company is looked up and, if non-empty,
                        // copied into Req.PlantID before the HTML payslip link is built.
                        SqlParameter[] userParams = new SqlParameter[1];
                        userParams[0] = new SqlParameter("@UID", Req.UserID);
                        DataTable dt = DataAccess.GetDataTable("SELECT Company FROM [dbo].[Users] where UID=@UID", CommandType.Text, userParams);
                        if (dt.Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(dt.Rows[0]["Company"].ToString()))
                            {
                                Req.PlantID = dt.Rows[0]["Company"].ToString();
                            }
                            else
                            {
                                Req.PlantID = Req.PlantID;
                            }
                        }
                        else
                        {
                            Req.PlantID = Req.PlantID;
                        }

                        // Year followed by the two-digit month. Month "mar" with Year "Y" gives
                        // "Y03", and the month comparison ignores case. An unrecognised month
                        // leaves PayrollMonth empty, and a null Month throws out of this method.
                        string PayrollMonth = "";
                        if (Req.Month.ToUpper() == "JAN") {  PayrollMonth = Req.Year + "01";  }
                         else if (Req.Month.ToUpper() == "FEB") {  PayrollMonth = Req.Year + "02"; }
                          else if (Req.Month.ToUpper() == "MAR") { PayrollMonth = Req.Year + "03";  }
                          else if (Req.Month.ToUpper() == "APR") {  PayrollMonth = Req.Year + "04"; }
                          else if (Req.Month.ToUpper() == "MAY") { PayrollMonth = Req.Year + "05";  }
                           else if (Req.Month.ToUpper() == "JUN") {  PayrollMonth = Req.Year + "06"; }
                           else if (Req.Month.ToUpper() == "JUL") { PayrollMonth = Req.Year + "07";  }
                           else if (Req.Month.ToUpper() == "AUG") {  PayrollMonth = Req.Year + "08"; }
                           else if (Req.Month.ToUpper() == "SEP") {  PayrollMonth = Req.Year + "09"; }
                           else if (Req.Month.ToUpper() == "OCT") {  PayrollMonth = Req.Year + "10"; }
                           else if (Req.Month.ToUpper() == "NOV") {  PayrollMonth = Req.Year + "11"; }
                           else if (Req.Month.ToUpper() == "DEC") {  PayrollMonth = Req.Year + "12"; }

                        string Url = ConfigurationManager.AppSettings["Url"].ToString();
                        // FileType "HTML" tells the client this link opens the PaySlipDetails page
                        // instead of a PDF. Both query values are passed through
                        // CommonFunction.EncryptBase64 before being put in the URL.
                        Res.FileType = "HTML";
                        Res.PDFPath = Url + "MobilePages/PaySlipDetails.aspx?EmpCode=" + CommonFunction.EncryptBase64(Req.EmpCode) + "&SalMonth=" + CommonFunction.EncryptBase64(PayrollMonth);
                        Res.Message = "Success";
                        Res.Status = true;
                    }
                }
                else if (Req.documentType == "form16partA")
                {
                    string strPanNo = "qad";

                    SqlParameter[] panParams = new SqlParameter[1];
                    panParams[0] = new SqlParameter("@EmpCode", Req.EmpCode);
                    // Form 16 files are named by PAN, so the employee code is mapped to PANNO
                    // through the users table. If no row is found, the initial value is what goes
                    // into the file name, and the existence check below decides the answer.
                    DataTable dt = DataAccess.GetDataTable("select PANNO from PAYROLL_EMPMASTER inner join users on users.UID=USERID where users.EMP_CODE=@EmpCode", CommandType.Text, panParams);
                    if (dt.Rows.Count > 0)
                    {
                        strPanNo = dt.Rows[0]["PANNO"].ToString();
                    }
                    // The path is built from the folder, the full FinYear as a subfolder, then the
                    // PAN and the short year. For example, PAN "P1" in a nine-character year
                    // folder "aaaa-bbbb" gives "P1_aaaa-bb.pdf".
                    sFilePath = "/mypage/zxyabcsformA/" + Req.FinYear + "/" + strPanNo + "_" + FinYearShort + ".pdf";
                    if (System.IO.File.Exists(SlPath + sFilePath))
                    {
                        Res.PDFPath = MpgUrl + sFilePath;
                        Res.Message = "Success";
                        Res.Status = true;
                    }
                    else {
                        Res.Message = "There is no form A for the selected financial year.!";
                        Res.Status = false;
                    }
                }
                else if (Req.documentType == "form16partB")
                {
                    string strPanNo = "qad";

                    SqlParameter[] panParams = new SqlParameter[1];
                    panParams[0] = new SqlParameter("@EmpCode", Req.EmpCode);
                    DataTable dt = DataAccess.GetDataTable("select PANNO from PAYROLL_EMPMASTER inner join users on users.UID=USERID where users.EMP_CODE=@EmpCode", CommandType.Text, panParams);
                    if (dt.Rows.Count > 0)
                    {
                        strPanNo = dt.Rows[0]["PANNO"].ToString();
                    }
                    // Same folder and PAN lookup as part A. Only the "_PARTB_" infix tells the two
                    // files apart.
                    sFilePath = "/mypage/zxyabcsformA/" + Req.FinYear + "/" + strPanNo + "_PARTB_" + FinYearShort + ".pdf";
                    if (System.IO.File.Exists(SlPath + sFilePath))
                    {
                        Res.PDFPath = MpgUrl + sFilePath;
                        Res.Message = "Success";
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = "There is no form B for the selected financial year.!";
                        Res.Status = false;
                    }
                }
                else if (Req.documentType == "medicalCard")
                {
                    // One card per employee, named by EmpCode alone. FinYear plays no part in the
                    // path even though the missing-file message mentions it.
                    sFilePath = "/mypage/zxyabcMediclaim/" + Req.EmpCode + ".pdf";
                    if (System.IO.File.Exists(SlPath + sFilePath))
                    {
                        Res.PDFPath = MpgUrl + sFilePath;
                        Res.Message = "Success";
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = "There is no medicalCard for the selected financial year.!";
                        Res.Status = false;
                    }
                }
            }
            else
            {
                Res.Message = "Invalid Token Number.";
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Looks for part B in its own folder, named by employee code rather than PAN, so it can
        /// find a different file from the form16partB branch of GetSalarySlip. FinYear and EmpCode
        /// are used without defaults; a null FinYear leaves an empty folder segment in the path.
        /// </summary>
        public FCMRes GetFormB(SalarySlipReq Req, string tokenNo)
        {
            FCMRes Res = new FCMRes();

            if (Req.TokenNo == tokenNo)
            {
                string MpgUrl = ConfigurationManager.AppSettings["URL"].ToString();
                string SlPath = ConfigurationManager.AppSettings["SlipPath"].ToString();
                string sFilePath = "";
                sFilePath = "/mypage/zxyabcsformB/" + Req.FinYear + "/" + Req.EmpCode + ".pdf";
                if (System.IO.File.Exists(SlPath + sFilePath))
                {
                    Res.PDFPath = MpgUrl + sFilePath;
                    Res.Message = "Success";
                    Res.Status = true;
                }
                else
                {
                    Res.Message = "There is no form B for the selected financial year.!";
                    Res.Status = false;
                }
            }
            else
            {
                Res.Message = "Invalid Token Number.";
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Returns announcement snippets from an XML file under the pagesfile setting. The text of
        /// a data node is split into pages, root-relative links are made absolute, and up to
        /// nannounce items are kept. A missing file still returns Status true with an empty list.
        /// </summary>
        public CircularsRes CircularsList(CircularsReq Req, string tokenNo)
        {
            CircularsRes Res = new CircularsRes();

            string MessageBody = ""; string xmlPath = "";
            string type = "_announcement.xml";
            string structBody = "";
            structBody = "<table ><tr>";
            xmlPath = ConfigurationManager.AppSettings["pagesfile"] + "announcementCirculars/" + type;
            XmlDocument doc = new XmlDocument();
            // A null resolver stops Load from fetching external DTDs or entities that the file
            // references.
            doc.XmlResolver = null;
            List<CircularsList> CircularsList = new List<CircularsList>();

            if (System.IO.File.Exists(xmlPath))
            {
                doc.Load(xmlPath);
                // Expects a root element named announcement. If it is missing, xn is null and the
                // next line throws, with no catch here. Only the root's last child is examined.
                XmlNode xn = doc.SelectSingleNode("announcement");
                XmlNode xnLast = xn.LastChild;
                XmlNodeList xList;

                xList = xnLast.ChildNodes;
                foreach (XmlNode node in xList)
                {
                    // If the last child holds several data nodes, each one overwrites MessageBody,
                    // so the last one wins. If it holds none, MessageBody stays "", and the split
                    // below then yields one empty page, which becomes a single "<ul></ul>" item.
                    if (node.Name == "data")
                    {
                        MessageBody = node.InnerText;

                    }
                }

                string[] stringSeparators = new string[] { "[page]" };
                string[] result;

                // The split is on the literal text "[page]" and keeps empty pieces, so
                // back-to-back separators produce empty list items.
                result = MessageBody.Split(stringSeparators, StringSplitOptions.None);

                int lenF = result.Length;
                int intRows = 0;
                for (int j = 0; j < lenF; j++)
                {
                    intRows++;
                    // The setting is read on every pass. A missing nannounce converts from null to
                    // 0, so no page is added; a value of 2 keeps only the first two pages.
                    if (intRows <= Convert.ToInt32(ConfigurationManager.AppSettings["nannounce"]))
                    {
                        String Url = ConfigurationManager.AppSettings["Url"].ToString();
                        var circular = result[j].Trim();

                        var strHTML1 = "href=\"" + Url;
                        var strHTML2 = "src=\"" + Url;
                        // Only root-relative links are rewritten: href="/docs/a.pdf" becomes
                        // href=" + Url + "docs/a.pdf", which assumes Url ends with a slash.
                        // Absolute and relative links are left unchanged.
                        circular = circular.Replace("href=\"/", strHTML1);
                        circular = circular.Replace("src=\"/", strHTML2);
                        CircularsList.Add(new CircularsList
                        {
                            Listdata = "<ul>" + circular + "</ul>",
                        });

                    }
                }
                doc = null;
            }
            Res.CircularsList = CircularsList;
            Res.Message = "Success";
            Res.Status = true;
            return Res;
        }
    }
}
