/*
 * Builds HTML mail content from database lookups and declares the data contracts used by the
 * service's employee master, directory and gate-pass calls. ConMailBodyDetails turns a user id
 * into a body fragment. GetMailBody resolves the id, picks a block by MailBodyType and asks
 * [dbo].[MailDetails_Select] for it with a type code. GetMailFormat wraps a finished body string
 * in a fixed page frame whose colour comes from Mail_Format_Details, so fragments are built before
 * framing. Every query goes through ConDataAccess and the class keeps no fields between calls; the
 * remaining classes are property bags with no logic.
 */
using PELNONO.Solbedex.AppServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Web;

    #region ESS_App
    #region Mail
    /// <summary>
    /// Holds no fields, so one instance can build any number of mails and calls can come in any
    /// order.
    /// </summary>
    public class ConMailBodyDetails
    {
        /// <summary>
        /// The enum is sent as a parameter and the procedure's scalar is turned into text;
        /// Convert.ToString gives an empty string for a null or DBNull result, so an unknown style
        /// yields "" rather than an exception.
        /// </summary>
        public string GetMailFormatStyle(EmailFormatStyle EmailStyleType)
        {
            var objPara = new SqlParameter[]{
                new SqlParameter("@EmailStyleType",EmailStyleType)
            };
            return Convert.ToString(ConDataAccess.ExecuteScaler("[dbo].[EmailFormatStyleDetails]", CommandType.StoredProcedure, objPara));
        }
        /// <summary>
        /// Resolves whose details to use, then picks the block. With Param set, the id is confirmed
        /// by selecting UID from Users, and an unmatched id still flows on as whatever
        /// Convert.ToString makes of the empty result. With Param empty, the id comes from
        /// ConDataAccess.GetUserID("0") with no Users check. Any member not named in the three
        /// conditions below returns "".
        /// </summary>
        public String GetMailBody(MailBodyType MailType, string Param = "")
        {
            string OutPut = "";
            String UserID = "";
            // Only the empty string takes the else branch; a null Param enters here and is sent as
            // DBNull, which never matches under UID=@UID.
            if (Param != "")
            {
                var objUserPara = new SqlParameter[]{
                    new SqlParameter("@UID",(object)Param ?? DBNull.Value)
                };
                UserID = Convert.ToString(ConDataAccess.ExecuteScaler("SELECT UID FROM Users WHERE UID=@UID", CommandType.Text, objUserPara));
            }
            else
            {
                UserID = ConDataAccess.GetUserID("0").ToString();

            }
            // Every block that opens a mail with the user's details is the user-info block; the
            // password mail is the forgot-password block; _NONE adds nothing.
            if (MailType == MailBodyType.UserInfo || MailType == MailBodyType.middle || MailType == MailBodyType.Greeting
                || MailType == MailBodyType.Header || MailType == MailBodyType.Personalized || MailType == MailBodyType.UserMailHeader)
            {
                OutPut = GetUserInfo(UserID);
            }
            else if (MailType == MailBodyType.LoginForgotPassword || MailType == MailBodyType.OnlyUserPassword)
            {
                // Both password mail kinds share one block, so these two members produce identical
                // text.
                OutPut = GetForgotPasswordDetails(UserID);
            }
            else if (MailType == MailBodyType.AdminKeyPassword)
            {
                // Uses the Admin_Login key rather than the Users password.
                OutPut = GetAdminKeyDetails(UserID);
            }
            
            return OutPut;
        }
        private String GetUserInfo(string param)
        {
            return GetDetails("0", param);
        }

        private String GetDetails(string Type, string UserID, string Password = "")
        {
            var objPara = new SqlParameter[]{
                new SqlParameter("@UserID",UserID),
                new SqlParameter("@type",Type),
                new SqlParameter("@Password",Password),
            };
            return Convert.ToString(ConDataAccess.ExecuteScaler("[dbo].[MailDetails_Select]", CommandType.StoredProcedure, objPara));
        }

        private String GetForgotPasswordDetails(string param)
        {
            var objUserPara = new SqlParameter[]{
                new SqlParameter("@UID",(object)param ?? DBNull.Value)
            };
            String Password = Convert.ToString(ConDataAccess.ExecuteScaler("SELECT Password FROM Users WHERE UID=@UID", CommandType.Text, objUserPara));
            return GetDetails("1", param, PELNONO.BaseLibrary.CommonFunction.DecryptPwd(Password));
        }
        /// <summary>
        /// Same flow as GetForgotPasswordDetails, but the value comes from loginkey in Admin_Login
        /// and the block code is "2".
        /// </summary>
        private String GetAdminKeyDetails(string param)
        {
            var objUserPara = new SqlParameter[]{
                new SqlParameter("@UID",(object)param ?? DBNull.Value)
            };
            String LoginKey = Convert.ToString(ConDataAccess.ExecuteScaler("select loginkey from Admin_Login where uid=@UID", CommandType.Text, objUserPara));
            return GetDetails("2", param, PELNONO.BaseLibrary.CommonFunction.DecryptPwd(LoginKey));
        }

        /// <summary>
        /// Numbered from 0 in declaration order: UserID 0, RM 1, HOD 2, BackOfficeAdminPage 3,
        /// BackOfficeEmailAddress 4, EmpCode 5; sharing a line does not change that.
        /// </summary>
        public enum UserEmailType
        {
            UserID,
            RM,
            HOD,
            BackOfficeAdminPage,
            BackOfficeEmailAddress, EmpCode
        }
        public enum MailUserType
        {
            UserID,
            EmpCode
        }
        /// <summary>
        /// GetMailBody tests these members by name in three groups; a new member left out of those
        /// conditions falls through to the empty result.
        /// </summary>
        public enum MailBodyType
        {
            UserInfo,
            LoginForgotPassword,
            AdminKeyPassword,
            _NONE, Greeting, Header, middle, OnlyUserPassword, Personalized, UserMailHeader
        }
        public enum MailHeadFormat
        {
            TestMail
        }
        /// <summary>
        /// Sent as @EmailStyleType (its number) to [dbo].[EmailFormatStyleDetails], which answers
        /// the style attribute text; the numbers must not change.
        /// </summary>
        public enum EmailFormatStyle
        {
            MainDiv,
            Table,
            Th,
            TrAlternate,
            Td,
            /// <summary>
            /// Case-differing names are separate members with separate numbers: Table is 1 but
            /// table is 37, and Td is 4 while td is 42 and TD is 43. Inserting a member anywhere
            /// shifts every number after it.
            /// </summary>
            _HEADER, _TABLE, _TABLE_COLUMN, _TABLE_ROW, Body, Design_bggray, Design_PurBorder, Design_Tabstyle,
            Design_th, Design_th_light, div, Div, Header, LableStyle, MailFormat_TableCSS, MailFormatTableCell,
            MailFormatTableHeaderCSS, MailFormatTableRow, MailFormatTrBgcolor, MailTableCelltd, MailTableTd, MaiTableTh,
            mMainTable, mMainTableTd, mMainTableTh, mMainTableTR, Row, RowColor, Style1, Style2, Style3, Style4,
            table, TableHead, TableHeader, TableHeading, TableRow, td, TD, th, tr, TR, TRAlter
        }

        /// <summary>
        /// The mail frame for the given body; the enum forms frame it as GetMailFormat(body, 0) does.
        /// </summary>
        public string GetMailFormat(string MailBody, MailBodyType MailType)
        {
            // Literal 0 also converts to both enums, but the int overload is an exact match for
            // it, so this binds to GetMailFormat(string, int) and does not recurse.
            return GetMailFormat(MailBody, 0);
        }
        public string GetMailFormat(string MailBody, MailHeadFormat HeadFormat)
        {
            return GetMailFormat(MailBody, 0);
        }

        /// <summary>
        /// Reads the frame colour, chooses a background image address, then appends nested markup:
        /// body, outer styled div, width div, grey wrapper, a header band with the logo, and a
        /// content area holding MailBody. PrintFlag only changes the width div.
        /// </summary>
        public string GetMailFormat(string MailBody, int PrintFlag = 0)
        {
            String SpCommand = "SELECT MainBGColor FROM Mail_Format_Details";
            DataTable dtMailFormat = ConDataAccess.GetDataTable(SpCommand, CommandType.Text, null);
            // Needs at least one row in Mail_Format_Details or Rows[0] throws; only the first row
            // is used, and its value is inserted into the CSS as written.
            string MainBGColour = dtMailFormat.Rows[0]["MainBGColor"].ToString();
            string OutPut = "";
            string Style = "";
            string BgBody = "";
            StringBuilder stringBulder = new StringBuilder();
            // MapPath turns the app-relative path into a disk path; the check only decides which
            // address the mail uses, and the image itself is referenced by URL, not embedded.
            string RealPath = System.Web.Hosting.HostingEnvironment.MapPath("~/ImagesMail/MailBg.jpg");
            if (System.IO.File.Exists(RealPath))
                BgBody = PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetMailURL() + "ImagesMail/MailBg.jpg";
            else
                BgBody = "https://ci3.googleusercontent.com/proxy/ietTpQPXUVRKiAlXq5dFKk2pURFbIlh30rCn52cYe9OlMrtva1gfI6h4QoFFy2YfbuK-2XMFVQkXNdGr96Lc7Rk9hCTNy_wyvbM8Q9RIImAxqEPTCwOsP1ZcxA=s0-d-e1-ft#http://img1a.flixcart.com//www/promos/new/20131004-142249-pattern.png";
            // The same style string is applied to both body and the outer div; the background
            // image repeats behind the whole mail.
            Style = "style='width: 100%; float: left; font-family: Open Sans, Arial, sans-serif; margin: 0; padding: 0; background: #ffffff url(" + BgBody + ") repeat'";
            stringBulder.Append("<body " + Style + "><div " + Style + ">");
            // 0 gives a frame capped at 900px and centred; any other value, such as 1, gives full
            // width.
            if (PrintFlag == 0)
                stringBulder.Append("<div style='max-width: 900px; margin: 0 auto;'>");
            else
                stringBulder.Append("<div style='width: 100%; margin: 0 auto;'>");


            stringBulder.Append("<div style='width: 100%; float: left; background: #f7f7f7;'>");
            // Header band in the configured colour; box-sizing keeps the 4px padding inside the
            // 100% width.
            stringBulder.Append("<div style='background: " + MainBGColour + "; height: auto; padding: 4px; width: 100%; float: left; box-sizing: border-box; -webkit-box-sizing: border-box; position: relative;'>");
            // Logo address is GetMailURL() plus a fixed path, so the logo depends on that file
            // being reachable at the mail URL.
            stringBulder.Append("<img src='" + PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetMailURL() + "images/Logo/cmpny_main_logo.png' alt='' title='' />");
            stringBulder.Append("</div>");

            // Content area with a 300px minimum height, closed off by a 5px bottom border in the
            // same colour as the header band.
            stringBulder.Append("<div style='width: 100%; float: left; padding: 5px; box-sizing: border-box; -webkit-box-sizing: border-box; min-height: 300px; position: relative; border-bottom: solid 5px " + MainBGColour + ";'>");
            stringBulder.Append("<table style='width: 100%; float: left;'>");
            stringBulder.Append("<tr>");
            stringBulder.Append("<td>");
            // MailBody is inserted as raw markup without encoding, so fragments from
            // MailDetails_Select render as HTML.
            stringBulder.Append("<div style='line-height: 34px;'>" + MailBody + "</div>");
            stringBulder.Append("</td>");
            stringBulder.Append("</tr>");
            stringBulder.Append("</table>");
            // Closes, in order, the content area, grey wrapper, width div and outer styled div;
            // the header band was closed earlier. A div added above needs a matching close here.
            stringBulder.Append("</div></div></div></div></body>");
            OutPut = stringBulder.ToString();

            return OutPut;

        }
    }
        #endregion
        #region EmployeeMaster
        /// <summary>
        /// Every field is a string, dates included, so nothing here parses DateOfBirth or the other
        /// dates. With no Name on DataMember, property names are the wire names, and renaming one
        /// breaks existing clients.
        /// </summary>
        [DataContract]
        public class EmpMastersReq
        {
            /// <summary>
            /// TokenNo leads every request contract in this file.
            /// </summary>
            [DataMember]
            public string TokenNo { get; set; }
            [DataMember]
            public string UserID { get; set; }
            [DataMember]
            public string EmployeeCode { get; set; }
            [DataMember]
            public string Title { get; set; }
            [DataMember]
            public string PersonalContactNo { get; set; }
            [DataMember]
            public string FirstName { get; set; }
            [DataMember]
            public string MiddleName { get; set; }
            [DataMember]
            public string LastName { get; set; }
            [DataMember]
            public string FatherName { get; set; }
            [DataMember]
            public string EmailID { get; set; }
            [DataMember]
            public string ContactNo { get; set; }
            [DataMember]
            public string Gender { get; set; }
            [DataMember]
            public string MaritalStatus { get; set; }
            [DataMember]
            public string Bloodgroup { get; set; }
            [DataMember]
            public string Nationality { get; set; }
            [DataMember]
            public string CountryofBirth { get; set; }
            [DataMember]
            public string Religion { get; set; }
            [DataMember]
            public string StateofBirth { get; set; }
            [DataMember]
            public string Birthplace { get; set; }
            [DataMember]
            public string DateOfBirth { get; set; }
            [DataMember]
            public string DateofJoining { get; set; }
            [DataMember]
            public string DateofMarriage { get; set; }
            [DataMember]
            public string DateofReleving { get; set; }
            [DataMember]
            public string DateofConfirmation { get; set; }
            [DataMember]
            public string ReportingManager { get; set; }
            [DataMember]
            public string BranchCode { get; set; }
            [DataMember]
            public string ReportingManagerHOD { get; set; }
            [DataMember]
            public string Add1Permanent { get; set; }
            [DataMember]
            public string Add2Permanent { get; set; }
            [DataMember]
            public string CityPermanent { get; set; }
            [DataMember]
            public string PinPermanent { get; set; }
            [DataMember]
            public string StatePermanent { get; set; }
            [DataMember]
            public string DisttPermanent { get; set; }
            [DataMember]
            public string Add1Correspondance { get; set; }
            [DataMember]
            public string Add2Correspondance { get; set; }
            [DataMember]
            public string CityCorrespondance { get; set; }
            [DataMember]
            public string PinCorrespondance { get; set; }
            [DataMember]
            public string StateCorrespondance { get; set; }
            [DataMember]
            public string DisttCorrespondance { get; set; }
            [DataMember]
            public string Company { get; set; }
            [DataMember]
            public string BusinessUnit { get; set; }
            [DataMember]
            public string Plant { get; set; }
            [DataMember]
            public string Region { get; set; }
            [DataMember]
            public string Division { get; set; }
            [DataMember]
            public string Location { get; set; }
            [DataMember]
            public string Department { get; set; }
            [DataMember]
            public string DepartmentIdSap { get; set; }
            [DataMember]
            public string LineSectionSubDep { get; set; }
            [DataMember]
            public string LineSectionSubDepIdSap { get; set; }
            [DataMember]
            public string Grade { get; set; }
            [DataMember]
            public string GradeIdSap { get; set; }
            [DataMember]
            public string Designation { get; set; }
            [DataMember]
            public string PersonalArea { get; set; }
            [DataMember]
            public string SubArea { get; set; }
            [DataMember]
            public string CostCenter { get; set; }
            [DataMember]
            public string PositionCode { get; set; }
            [DataMember]
            public string EmpTypeCategory { get; set; }
            [DataMember]
            public string EmpTypeSubCategory { get; set; }
            [DataMember]
            public string Panno { get; set; }
            [DataMember]
            public string PassportNO { get; set; }
            [DataMember]
            public string PersonTypeOnrollOffroll { get; set; }
            [DataMember]
            public string AadharNo { get; set; }
            [DataMember]
            public string DrivingLicence { get; set; }
            [DataMember]
            public string UniformStatus { get; set; }
            [DataMember]
            public string TypeofUniform { get; set; }
            [DataMember]
            public string ExtraUniform { get; set; }
            [DataMember]
            public string ESINo { get; set; }
            [DataMember]
            public string UANNo { get; set; }
            [DataMember]
            public string BankAccountNo { get; set; }
            [DataMember]
            public string BankName { get; set; }
            [DataMember]
            public string PFAccountNo { get; set; }
            [DataMember]
            public string BankIFSC { get; set; }
            [DataMember]
            public string BeneficiaryName { get; set; }
            [DataMember]
            public string PFCeiling { get; set; }
            [DataMember]
            public string Attendance_Input { get; set; }
            [DataMember]
            public string PostingState { get; set; }
            [DataMember]
            public string BioMetricEmpCode { get; set; }
            [DataMember]
            public string OldEmpCode { get; set; }
            [DataMember]
            public string SubCostCenter { get; set; }
            [DataMember]
            public string EmailIDPersonal { get; set; }
            [DataMember]
            public string ContactNoPersonal { get; set; }
            [DataMember]
            public string EmergencyNumber { get; set; }
            [DataMember]
            public string ExtensionName { get; set; }
            [DataMember]
            public string BusinessHead { get; set; }
            [DataMember]
            public string PayMode { get; set; }
            [DataMember]
            public string NewTaxRegime { get; set; }
            [DataMember]
            public string HRA { get; set; }
            [DataMember]
            public string BonusWagesType { get; set; }
            [DataMember]
            public string PostingUnitType { get; set; }
            [DataMember]
            public string ABRYApplicable { get; set; }
            [DataMember]
            public string ExpenseTypeMaster { get; set; }
            [DataMember]
            public string GRPDepartmentCode { get; set; }
            [DataMember]
            public string AUCode{ get; set; }
            [DataMember]
            public string FunctionalDesignation { get; set; }
            [DataMember]
            public string GlobalPosition { get; set; }
            [DataMember]
            public string TransferDate { get; set; }
            [DataMember]
            public string GratuityType { get; set; }
            [DataMember]
            public string CityCategory { get; set; }
            [DataMember]
            public string JobField { get; set; }
           
        }
        /// <summary>
        /// Same two members as GPBasicReq; separate types keep separate contract names on the wire.
        /// </summary>
        [DataContract]
        public class DirMasterReq
        {
            [DataMember]
            public string TokenNo { get; set; }
            [DataMember]
            public string UserID { get; set; }
        }
        /// <summary>
        /// Directory filters; the ID fields and Status are strings, so their values follow whatever
        /// the lookup lists in DirMasterRes hand out.
        /// </summary>
        [DataContract]
        public class EmpDirReq
        {
            [DataMember]
            public string TokenNo { get; set; }
            [DataMember]
            public string Name { get; set; }
            [DataMember]
            public string EmpCode { get; set; }
            [DataMember]
            public string LocationID { get; set; }
            [DataMember]
            public string DepartmentID { get; set; }
            [DataMember]
            public string DesignationID { get; set; }
            [DataMember]
            public string Status { get; set; }
            [DataMember]
            public string EmpBloodGroup { get; set; }
        }

        #region ResponseClass
        /// <summary>
        /// EmpCode is a separate member from Message, so a client reads the code without parsing
        /// text.
        /// </summary>
        [DataContract]
        public class EmpMasterRes
        {
            [DataMember]
            public string Message { get; set; }
            [DataMember]
            public String EmpCode { get; set; }
            [DataMember]
            public Boolean Status { get; set; }
        }
        /// <summary>
        /// Carries four lookup lists of ID and name pairs, all strings.
        /// </summary>
        [DataContract]
        public class DirMasterRes
        {
            [DataMember]
            public Boolean Status { get; set; }
            [DataMember]
            public string Message { get; set; }
            [DataMember]
            public List<DirLocationList> LocationList { get; set; }
            [DataMember]
            public List<DirDepartmentList> DepartmentList { get; set; }
            [DataMember]
            public List<DirDesignationList> DesignationList { get; set; }
            [DataMember]
            public List<DirBloodgrpList> BloodgrpList { get; set; }
        }
        [DataContract]
        public class DirLocationList
        {
            [DataMember]
            public string LocID { get; set; }
            [DataMember]
            public string LocName { get; set; }
        }
        [DataContract]
        public class DirDepartmentList
        {
            [DataMember]
            public string DepID { get; set; }
            [DataMember]
            public string DepName { get; set; }
        }
        [DataContract]
        public class DirDesignationList
        {
            [DataMember]
            public string DesgID { get; set; }
            [DataMember]
            public string DesgName { get; set; }
        }
        [DataContract]
        public class DirBloodgrpList
        {
            [DataMember]
            public string BloodgrpID { get; set; }
            [DataMember]
            public string BloodgrpName { get; set; }
        }
        /// <summary>
        /// The property shares its name with its element type; C# allows this, and
        /// List&lt;SAPEmpDirList&gt; inside the class still refers to the type.
        /// </summary>
        [DataContract]
        public class SAPEmpDirRes
        {
            [DataMember]
            public Boolean Status { get; set; }
            [DataMember]
            public string Message { get; set; }
            [DataMember]
            public List<SAPEmpDirList> SAPEmpDirList { get; set; }
        }
        [DataContract]
        public class EmpDirRes
        {
            [DataMember]
            public Boolean Status { get; set; }
            [DataMember]
            public string Message { get; set; }
            [DataMember]
            public List<EmpDirList> EmpDirList { get; set; }
        }

        /// <summary>
        /// Upper-case names are serialized verbatim as the member names.
        /// </summary>
        [DataContract]
        public class SAPEmpDirList
        {
            [DataMember]
            public string EMPNO { get; set; }
            [DataMember]
            public string E_ABBR_NAME { get; set; }
            [DataMember]
            public string L_FULL_NAME { get; set; }
            [DataMember]
            public string BIRTHDAY { get; set; }
            [DataMember]
            public string DATE_HIRED { get; set; }
            [DataMember]
            public string DATE_RETIRED { get; set; }
            [DataMember]
            public string PARTNER_ID { get; set; }
            [DataMember]
            public string DEPT_CD { get; set; }
            [DataMember]
            public string UPDATE_DATE { get; set; }
            [DataMember]
            public string STATUS { get; set; }
            [DataMember]
            public string EMAIL_ID { get; set; }
            [DataMember]
            public string REPORTING_TO { get; set; }
            [DataMember]
            public string SUBSIDIARY { get; set; }
        }
        /// <summary>
        /// All members are strings, including EmpImagePath, which carries a path as text.
        /// </summary>
        [DataContract]
        public class EmpDirList
        {
            [DataMember]
            public string UserID { get; set; }
            [DataMember]
            public string EmpName { get; set; }
            [DataMember]
            public string EmpDepartment { get; set; }
            [DataMember]
            public string EmpDesignation { get; set; }
            [DataMember]
            public string EmpLocation { get; set; }
            [DataMember]
            public string EmpEmailID { get; set; }
            [DataMember]
            public string EmpCode { get; set; }
            [DataMember]
            public string EmpRM { get; set; }
            [DataMember]
            public string EmpHOD { get; set; }
            [DataMember]
            public string EmpMobileNo { get; set; }
            [DataMember]
            public string EmpBloodGroup { get; set; }
            [DataMember]
            public string EmpEmergencyContactPerson { get; set; }
            [DataMember]
            public string EmpEmergencyContactNo { get; set; }
            [DataMember]
            public string EmpImagePath { get; set; }
        }
        #endregion
        #region GatePass
        /// <summary>
        /// Same shape as DirMasterReq.
        /// </summary>
        [DataContract]
        public class GPBasicReq
        {
            [DataMember]
            public string TokenNo { get; set; }
            [DataMember]
            public string UserID { get; set; }
        }
        /// <summary>
        /// Times travel as separate hour and minute strings and GatePassDate as a string; nothing
        /// here validates or combines them.
        /// </summary>
        [DataContract]
        public class GPSubmitReq
        {
            [DataMember]
            public string TokenNo { get; set; }
            [DataMember]
            public string UserID { get; set; }
            [DataMember]
            public String GatePassDate { get; set; }
            [DataMember]
            public string DesignationText { get; set; }
            [DataMember]
            public string Reason { get; set; }
            [DataMember]
            public string FromTimeHour { get; set; }
            [DataMember]
            public string FromTimeMin { get; set; }
            [DataMember]
            public string ToTimeHour { get; set; }
            [DataMember]
            public string ToTimeMin { get; set; }
        }
        /// <summary>
        /// DateType, FromDate, ToDate, ReqNo and Type are all strings with no format enforced by
        /// this type.
        /// </summary>
        [DataContract]
        public class GPGetListReq
        {
            [DataMember]
            public string TokenNo { get; set; }
            /// <summary>
            /// UserId differs in case from UserID in the other contracts; data contract member
            /// names are case-sensitive, so clients must send this exact spelling.
            /// </summary>
            [DataMember]
            public string UserId { get; set; }
            [DataMember]
            public string DateType { get; set; }
            [DataMember]
            public string FromDate { get; set; }
            [DataMember]
            public string ToDate { get; set; }
            [DataMember]
            public string ReqNo { get; set; }
            [DataMember]
            public string Type { get; set; }
        }
        /// <summary>
        /// Type is sent alongside ReqId as a plain string.
        /// </summary>
        [DataContract]
        public class ViewGatePassReq
        {
            [DataMember]
            public string TokenNo { get; set; }
            [DataMember]
            public string ReqId { get; set; }
            [DataMember]
            public string Type { get; set; }
        }
        [DataContract]
        public class GatePassActionReq
        {
            [DataMember]
            public string TokenNo { get; set; }
            [DataMember]
            public string ReqId { get; set; }
            [DataMember]
            public string UserID { get; set; }
            [DataMember]
            public string Remarks { get; set; }
            [DataMember]
            public string Type { get; set; }
            [DataMember]
            public string InTimeHour { get; set; }
            [DataMember]
            public string InTimeMIn { get; set; }
        }
        #region Response
        /// <summary>
        /// These response types carry no DataContract attribute, so the serializer treats them as
        /// plain types and includes every public read/write property.
        /// </summary>
        public class GPBasicResList
        {
            public Boolean Status { get; set; }
            public String Message { get; set; }
            public String Date { get; set; }
            public String Name { get; set; }
            public String Designation { get; set; }

        }
        public class GPSubmitRes
        {
            public Boolean Status { get; set; }
            public String Message { get; set; }
            public String RequestNo { get; set; }
        }
        /// <summary>
        /// TotalNoOfRecord is a string set independently of the list, so it is not derived from
        /// objGPGetDataRes.Count here.
        /// </summary>
        public class GPGetDataListRes
        {
            public Boolean Status { get; set; }
            public String Message { get; set; }
            public String TotalNoOfRecord { get; set; }
            public List<GPGetDataRes> objGPGetDataRes { get; set; }
        }
        /// <summary>
        /// One gate-pass row; RMStatus and HRStatus are separate strings, and Period is a single
        /// text field rather than a pair of times.
        /// </summary>
        public class GPGetDataRes
        {
            public String ReqID { get; set; }
            public String ReqNo { get; set; }
            public String RequestDate { get; set; }
            public String GatePassDate { get; set; }
            public String Period { get; set; }
            public String ReasonForGatePass { get; set; }
            public String RMStatus { get; set; }
            public String HRStatus { get; set; }
            public String EmpName { get; set; }
            public String Type { get; set; }
        }
        #endregion
        #endregion
        #endregion
        #endregion
