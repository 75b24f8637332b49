/*
 * Leave-module operations, each of which builds an array of SqlParameter values and calls one
 * stored procedure through ConDataAccess. The class has no fields, so calls do not depend on one
 * another or on their order. Results come back in three ways: Approve_Leave and Insert_Leave read
 * a message column from the first row of a DataTable, the three Cancel methods read a varchar
 * output parameter, and the two Is methods convert a scalar or a bit output to bool.
 * IsOnbhfNCancelAdm returns early for user ID 1 without touching the database.
 */
using PELNONO.Solbedex.AppServices;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Welleto.LeaveModule
{
    /// <summary>
    /// The class holds no fields, so a serialized instance carries no data.
    /// </summary>
    [Serializable()]
    public class ConLeaveModule
    { 
        /// <summary>
        /// Passes all six strings unchanged to Leave_UserDetails_EditApprovalStatus and returns the
        /// OUTMESSAGE column of the first returned row, or the empty string when no row comes back.
        /// </summary>
        public string Approve_Leave(string EmpID, string Req_No, string RM_HOD_ID, string Flag, string RM_HOD_Flag, string Remarks)
        {
            string ret = "";
            SqlParameter[] arr = new SqlParameter[6];
            // A null string argument leaves the parameter's Value null, which SqlClient does not
            // send, so the procedure sees a missing parameter rather than SQL NULL.
            arr[0] = new SqlParameter("@EMPID", EmpID);
            arr[1] = new SqlParameter("@REQ_NO", Req_No);
            arr[2] = new SqlParameter("@RM_HOD_ID", RM_HOD_ID);
            arr[3] = new SqlParameter("@FLAG", Flag);
            arr[4] = new SqlParameter("@RM_HOD_FLAG", RM_HOD_Flag);
            arr[5] = new SqlParameter("@REMARKS", Remarks);

            DataTable TABLE = ConDataAccess.GetDataTable("[dbo].[Leave_UserDetails_EditApprovalStatus]", CommandType.StoredProcedure, arr);
            // Only row 0 is read; any further rows are ignored.
            if (TABLE.Rows.Count > 0)
                ret = TABLE.Rows[0]["OUTMESSAGE"].ToString();

            return ret;
        }

        /// <summary>
        /// Returns true for user ID 1 without any database call; for any other ID it asks
        /// Leave_OnBehalfAdmin_Check and converts the scalar it returns to bool.
        /// </summary>
        public bool IsOnbhfNCancelAdm(int userID, byte privilegeType)
        {
            bool flag = false;

            if (userID == 1)
                return true;
            else
            {
                SqlParameter[] arr = new SqlParameter[2];
                arr[0] = new SqlParameter("@UserID", userID);
                // privilegeType is a byte, so SqlParameter infers a TinyInt parameter from the
                // value.
                arr[1] = new SqlParameter("@PrivilegeType", privilegeType);

                // Convert.ToBoolean maps a nonzero number to true and zero to false, parses "True"
                // or "False", returns false for a null reference and throws InvalidCastException
                // for DBNull.
                flag = Convert.ToBoolean(ConDataAccess.ExecuteScaler("[dbo].[Leave_OnBehalfAdmin_Check]", CommandType.StoredProcedure, arr));
                return flag;
            }
        }

        public bool IsCompOffExpViolation(string userID)
        {
            bool flag = false;
            SqlParameter[] arr = new SqlParameter[2];
            arr[0] = new SqlParameter("@UserID", userID);
            arr[1] = new SqlParameter("@Flag", SqlDbType.Bit);
            // The direction must be set before the call so that the procedure's value is copied
            // back into arr[1].Value afterwards.
            arr[1].Direction = ParameterDirection.Output;

            ConDataAccess.ExecuteScaler("[dbo].[Leave_CompOff_IsExpiryViolation]", CommandType.StoredProcedure, arr);
            // If the procedure never sets @Flag, Value is DBNull and Convert.ToBoolean throws.
            flag = Convert.ToBoolean(arr[1].Value);
            return flag;
        }


        public string Cancel_Leave(string cancelBy, string leaveID, string remarks)
        {
            SqlParameter[] arr = new SqlParameter[4];
            arr[0] = new SqlParameter("@CancelBy", cancelBy);
            arr[1] = new SqlParameter("@LeaveID", leaveID);
            arr[2] = new SqlParameter("@Remarks", remarks);
            // Size 300 limits the output: a longer message from the procedure is truncated to 300
            // characters.
            arr[3] = new SqlParameter("@OutMessage",SqlDbType.VarChar,300);
            arr[3].Direction = ParameterDirection.Output;

            DataTable TABLE = ConDataAccess.GetDataTable("[dbo].[Leave_UserDetails_EditCancelStatus]", CommandType.StoredProcedure, arr);
            // DBNull.ToString gives the empty string, so an output the procedure never sets yields
            // "" rather than an exception.
            string returnMessage = arr[3].Value.ToString();
            return returnMessage;
        }

        public string Cancel_AttReg(string cancelBy, string attRegID, string remarks)
        {
            SqlParameter[] arr = new SqlParameter[4];
            arr[0] = new SqlParameter("@CancelBy", cancelBy);
            arr[1] = new SqlParameter("@AttRegID", attRegID);
            arr[2] = new SqlParameter("@Remarks", remarks);
            arr[3] = new SqlParameter("@OutMessage", SqlDbType.VarChar, 300);
            arr[3].Direction = ParameterDirection.Output;

            DataTable TABLE = ConDataAccess.GetDataTable("[dbo].[AttReg_UserDetails_EditCancelStatus]", CommandType.StoredProcedure, arr);
            string returnMessage = arr[3].Value.ToString();
            return returnMessage;
        }

        public string Cancel_ShLeave(string cancelBy, string shLeaveID, string remarks)
        {
            SqlParameter[] arr = new SqlParameter[4];
            arr[0] = new SqlParameter("@CancelBy", cancelBy);
            arr[1] = new SqlParameter("@ShLeaveID", shLeaveID);
            arr[2] = new SqlParameter("@Remarks", remarks);
            arr[3] = new SqlParameter("@OutMessage", SqlDbType.VarChar, 300);
            arr[3].Direction = ParameterDirection.Output;

            DataTable TABLE = ConDataAccess.GetDataTable("[dbo].[ShLeave_UserDetails_EditCancelStatus]", CommandType.StoredProcedure, arr);
            string returnMessage = arr[3].Value.ToString();
            return returnMessage;
        }

        /// <summary>
        /// Maps each of the 26 arguments, in order, to one parameter of LEAVE_TYPE_INSERT and
        /// returns the MESSAGE column of the first result row, or "" when none comes back. Three
        /// arguments are strings (the two names and gender), MaxLeave is a double and the other 22
        /// are ints.
        /// </summary>
        public string Insert_Leave(int LeaveLocation, int LeaveType, string LName, string LNameSystem, int MaxFrequency,
            double MaxLeave, int MinLeave, int AT_ATime, int BackDate, int FutureDate, int WOFF_Management, int WOFF_Staff,
            int WOFF_Worker, int Holiday_Management, int Holiday_Staff, int Holiday_Worker, int Halfday, int Probation,
            int daysfornewemp, int allowmarried, string gender, int priority, int Certificate, int CompoffExpire, int status, int CompOffAllowFlag)
        {
            string ret = "";
            // The length must match the 26 assignments below; adding an argument without growing
            // the array throws IndexOutOfRangeException at the new index.
            SqlParameter[] arr = new SqlParameter[26];
            arr[0] = new SqlParameter("@LEAVE_LOCNID", LeaveLocation);
            arr[1] = new SqlParameter("@LEAVETYPE", LeaveType);
            arr[2] = new SqlParameter("@LEAVENAME", LName);
            arr[3] = new SqlParameter("@LNAMESYSTEM", LNameSystem);
            arr[4] = new SqlParameter("@MAXFREQ", MaxFrequency);
            // The only double parameter, so a fractional limit such as 1.5 reaches the procedure
            // unrounded.
            arr[5] = new SqlParameter("@MAXLEAVE", MaxLeave);
            arr[6] = new SqlParameter("@MINLEAVE", MinLeave);
            arr[7] = new SqlParameter("@AT_ATime", AT_ATime);
            arr[8] = new SqlParameter("@BACKDATE", BackDate);
            arr[9] = new SqlParameter("@FUTUREDATE", FutureDate);
            arr[10] = new SqlParameter("@WOFF_MANAGEMENT", WOFF_Management);
            arr[11] = new SqlParameter("@WOFF_STAFF", WOFF_Staff);
            arr[12] = new SqlParameter("@WOFF_WORKER", WOFF_Worker);
            arr[13] = new SqlParameter("@HOLIDAY_MANAGEMENT", Holiday_Management);
            arr[14] = new SqlParameter("@HOLIDAY_STAFF", Holiday_Staff);
            arr[15] = new SqlParameter("@HOLIDAY_WORKER", Holiday_Worker);
            arr[16] = new SqlParameter("@HALFDAY", Halfday);
            arr[17] = new SqlParameter("@PROBATION", Probation);
            arr[18] = new SqlParameter("@DAYSFORNEWEMP", daysfornewemp);
            arr[19] = new SqlParameter("@ALLOWMARRIED", allowmarried);
            // The only string parameter besides the two names; a null here goes unsent, as with
            // any null Value.
            arr[20] = new SqlParameter("@GENDER", gender);
            arr[21] = new SqlParameter("@PRIORITY", priority);
            arr[22] = new SqlParameter("@CERTIFICATE", Certificate);
            arr[23] = new SqlParameter("@COMPOFFEXPIRE", CompoffExpire);
            arr[24] = new SqlParameter("@STATUS", status);
            arr[25] = new SqlParameter("@COMPOFFALLOWFLAG", CompOffAllowFlag);

            DataTable TABLE = ConDataAccess.GetDataTable("[dbo].[LEAVE_TYPE_INSERT]", CommandType.StoredProcedure, arr);
            if (TABLE.Rows.Count > 0)
                ret = TABLE.Rows[0]["MESSAGE"].ToString();

            return ret;
        }
    }


}
