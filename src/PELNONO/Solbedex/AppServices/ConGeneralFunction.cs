/*
 * Wraps single database calls for mail records, error and tracking logs, and user lookups; each
 * method builds its parameter array and passes it to ConDataAccess. GetEmailID, GetUserName and
 * GetPlantID share one rule: a param of 0 is replaced by the UID that ConDataAccess.GetUserID
 * returns for its default argument, and the type enum is sent as its integer value.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Data;

namespace PELNONO.Solbedex.AppServices
{
    public class ConGeneralFunction
    {
        public ConGeneralFunction()
        {

        }

        /// <summary>
        /// Hands the message fields to the Mails_Details_Insert procedure and sends no mail itself.
        /// Empty or null CC and BCC go to the procedure as SQL NULL rather than as empty strings.
        /// </summary>
        public static void SendMailWithService(string AlertType, string body, string frommail, string tomail, string subject, string CC = "", string BCC = "")
        {
            SqlParameter[] mySqlParam = new SqlParameter[7];
            mySqlParam[0] = new SqlParameter("@AlertType", AlertType);
            mySqlParam[1] = new SqlParameter("@Mail_body", body);
            mySqlParam[2] = new SqlParameter("@Mail_from", frommail);
            mySqlParam[3] = new SqlParameter("@Mail_to", tomail);
            mySqlParam[4] = new SqlParameter("@mail_subject", subject);
            if (!string.IsNullOrEmpty(CC))
                mySqlParam[5] = new SqlParameter("@CC", CC);
            else
                mySqlParam[5] = new SqlParameter("@CC", DBNull.Value);

            if (!string.IsNullOrEmpty(BCC))
                mySqlParam[6] = new SqlParameter("@BCC", BCC);
            else
                mySqlParam[6] = new SqlParameter("@BCC", DBNull.Value);

            ConDataAccess.ExecuteDMLQuery("[dbo].[Mails_Details_Insert]", CommandType.StoredProcedure, mySqlParam);
        }

        public static void SendMail_ErrorLog(string AlertType, string ErrorMsg, string ReqNo)
        {
            string sqlStr = "Insert into Mail_ErrorLog_Details(AlertType,ErrorMsg,LogDate,ReqNo)" +
                "VALUES(@AlertType,@ErrorMsg,@LogDate,@ReqNo)";
            SqlParameter[] mySqlParam = new SqlParameter[4];
            // Casting to object lets ?? swap in DBNull for a null argument, because a parameter
            // whose Value is null counts as not supplied and the insert would fail.
            mySqlParam[0] = new SqlParameter("@AlertType", (object)AlertType ?? DBNull.Value);
            mySqlParam[1] = new SqlParameter("@ErrorMsg", (object)ErrorMsg ?? DBNull.Value);
            // The log time is the web server's local clock, written as text in the current
            // culture, not the database server's time.
            mySqlParam[2] = new SqlParameter("@LogDate", DateTime.Now.ToString());
            mySqlParam[3] = new SqlParameter("@ReqNo", (object)ReqNo ?? DBNull.Value);
            ConDataAccess.ExecuteDMLQuery(sqlStr, CommandType.Text, mySqlParam);
        }

        /// <summary>
        /// Returns an empty string when the procedure gives no row or a NULL, since
        /// Convert.ToString maps both to empty.
        /// </summary>
        public static string GetEmailID(PELNONO.Solbedex.BaseLibrary.UserEmailType type = PELNONO.Solbedex.BaseLibrary.UserEmailType.Self, string Param = "0")
        {
            if (Param == "0") Param = ConDataAccess.GetUserID().ToString();
            SqlParameter[] mySqlParam = new SqlParameter[2];
            mySqlParam[0] = new SqlParameter("@param", Param);
            mySqlParam[1] = new SqlParameter("@type", (int)type);
            return Convert.ToString(ConDataAccess.ExecuteScaler("[dbo].[Users_GetEmailID]", CommandType.StoredProcedure, mySqlParam));
        }

        public static string GetUserName(PELNONO.Solbedex.BaseLibrary.UserNameType type = PELNONO.Solbedex.BaseLibrary.UserNameType.Self, string param = "0")
        {
            if (param == "0") param = ConDataAccess.GetUserID().ToString();
            SqlParameter[] mySqlParam = new SqlParameter[2];
            mySqlParam[0] = new SqlParameter("@param", param);
            mySqlParam[1] = new SqlParameter("@type", (int)type);
            return Convert.ToString(ConDataAccess.ExecuteScaler("[dbo].[Users_GetUserName]", CommandType.StoredProcedure, mySqlParam));
        }

        /// <summary>
        /// Records the current user, module, client address and browser; it reads
        /// HttpContext.Current, so it must run inside a web request, where that context is set.
        /// </summary>
        public static void InsertUserTrackLog(string ModuleName)
        {
            SqlParameter[] mySqlParam = new SqlParameter[4];
            mySqlParam[0] = new SqlParameter("@UserID", ConDataAccess.GetUserID());
            mySqlParam[1] = new SqlParameter("@ModuleName", ModuleName);
            mySqlParam[2] = new SqlParameter("@IPAddress", HttpContext.Current.Request.UserHostAddress);
            mySqlParam[3] = new SqlParameter("@BrowserVersion", PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetBrowserWithVersionName());
            ConDataAccess.ExecuteDMLQuery("[dbo].[TrackingUserDetails_Insert]", CommandType.StoredProcedure, mySqlParam);
        }

        public static string GetApprovalLevel(PELNONO.Solbedex.BaseLibrary.ModuleApprovalLevel ModuleCode)
        {
            SqlParameter[] mySqlParam = new SqlParameter[1];
            // Unlike the other lookups, this passes the enum itself as the value rather than
            // casting it to int first.
            mySqlParam[0] = new SqlParameter("@ModuleCode", ModuleCode);
            return Convert.ToString(ConDataAccess.ExecuteScaler("[dbo].[Users_GetApprovalLevel]", CommandType.StoredProcedure, mySqlParam));
        }

        public static string GetEmailIDForAdminPortal()
        {
            // ExecuteScalar keeps only the first column of the first row, so when the table holds
            // several rows, the server's row order decides which address is returned.
            string sqlStr = "SELECT FromMailID FROM [dbo].[SMTP_Details]";
            return Convert.ToString(ConDataAccess.ExecuteScaler(sqlStr, CommandType.Text));
        }

        public static int GetPlantID(PELNONO.Solbedex.BaseLibrary.UserPlantType type = PELNONO.Solbedex.BaseLibrary.UserPlantType.Self, string param = "0")
        {
            if (param == "0") param = ConDataAccess.GetUserID().ToString();
            SqlParameter[] mySqlParam = new SqlParameter[2];
            mySqlParam[0] = new SqlParameter("@param", param);
            mySqlParam[1] = new SqlParameter("@type", (int)type);
            // A null result converts to 0, but a SQL NULL arrives as DBNull and makes
            // Convert.ToInt32 throw.
            return Convert.ToInt32(ConDataAccess.ExecuteScaler("[dbo].[Users_GetPlantID]", CommandType.StoredProcedure, mySqlParam));
        }
    }
}
