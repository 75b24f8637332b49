using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using PELNONO.Solbedex.AppServices;

namespace PELNONO.Solbedex.BaseLibrary
{
    /// <summary>
    /// The name the business classes use for the shared helpers: the mail queue, names, addresses,
    /// plants and approval levels come from ConGeneralFunction; the rest is here.
    /// </summary>
    public class GeneralFunction : ConGeneralFunction
    {
        /// <summary>
        /// The site address that mail links start with ("Url" app setting, ending in "/").
        /// </summary>
        public static string GetMailURL()
        {
            return ConfigurationManager.AppSettings["Url"];
        }

        /// <summary>
        /// True when the user's reporting manager is also the head of department, so a second
        /// approval mail would go to the same person.
        /// </summary>
        public static bool IsRMHODSame(string UserID)
        {
            SqlParameter[] mySqlParam = new SqlParameter[1];
            mySqlParam[0] = new SqlParameter("@UserID", UserID);
            DataTable dt = ConDataAccess.GetDataTable("SELECT [dbo].[GetLeaveApprover1](@UserID) AS RM, [dbo].[GetLeaveApprover2](@UserID) AS HOD", CommandType.Text, mySqlParam);
            return dt.Rows.Count > 0 && dt.Rows[0]["RM"].ToString() == dt.Rows[0]["HOD"].ToString();
        }

        public static bool IsSuperAdmin(string UserID)
        {
            SqlParameter[] para = new SqlParameter[1];
            para[0] = new SqlParameter("@UserID", SqlDbType.Int);
            para[0].Value = UserID;

            DataTable dt = ConDataAccess.GetDataTable("SELECT ISRole FROM [dbo].[Users] WHERE UID=@UserID", CommandType.Text, para);
            return Convert.ToBoolean(dt.Rows[0]["ISRole"].ToString());
        }

        /// <summary>
        /// The token of a mail's approve/disapprove link: which request of which module, at which
        /// stage, for which approver and requester. Callers add "|1" or "|2" and encrypt it.
        /// </summary>
        public static string EmailApproval(string ReqID, string Module, string Type, string ApproverID, string UserID)
        {
            return string.Join("|", ReqID, Module, Type, ApproverID, UserID);
        }

        public static int GetUserID()
        {
            return ConDataAccess.GetUserID();
        }

        public static int GetUserID(UserIDType type, string param = "0")
        {
            if (param == "0") param = ConDataAccess.GetUserID().ToString();
            SqlParameter[] mySqlParam = new SqlParameter[2];
            mySqlParam[0] = new SqlParameter("@param", param);
            mySqlParam[1] = new SqlParameter("@type", (int)type);
            return Convert.ToInt32(ConDataAccess.ExecuteScaler("[dbo].[Users_GetUserID]", CommandType.StoredProcedure, mySqlParam));
        }

        public static string GetEmpCode(UserEmpCodeType type, string param)
        {
            SqlParameter[] mySqlParam = new SqlParameter[2];
            mySqlParam[0] = new SqlParameter("@param", param);
            mySqlParam[1] = new SqlParameter("@type", (int)type);
            return Convert.ToString(ConDataAccess.ExecuteScaler("[dbo].[Users_GetEmpCode]", CommandType.StoredProcedure, mySqlParam));
        }

        public static string GetBrowserWithVersionName()
        {
            HttpBrowserCapabilities browser = HttpContext.Current.Request.Browser;
            return browser.Browser + " " + browser.Version;
        }
    }
}
