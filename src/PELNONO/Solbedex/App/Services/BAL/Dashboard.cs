/*
 * Fetches per-module pending counts for a user's dashboard. GetDashboardData first requires the
 * request's token to equal the token passed in and the user ID to be non-empty, then runs the
 * Users_Dashboard stored procedure and maps each row into a DashboardList entry. Every path
 * returns a DashboardRes whose Status and Message report success or which check failed.
 */
namespace PELNONO.Solbedex.App.Services.BAL
{
    using System.Runtime.Serialization;
    using System.Data.SqlClient;
    using PELNONO.BaseLibrary;
    using System.Collections.Generic;
    using System.Data;

    public class Dashboard
    {
        /// <summary>
        /// Checks run in order: token, then user ID, then data, and each failed check returns at
        /// once with Status false.
        /// </summary>
        public DashboardRes GetDashboardData(DashboardReq Req, string TokenNo)
        {
            DashboardRes objResposone = new DashboardRes();
            // String == compares ordinally and case-sensitively, so tokens that differ only in
            // case are rejected.
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    /*  Start Getting Data */
                    SqlParameter[] sqlParameter = new SqlParameter[3];
                    sqlParameter[0] = new SqlParameter("@UserID", Req.UserID);
                    // @DomURI and @IsMobileUsr are fixed for every call, so only @UserID varies.
                    sqlParameter[1] = new SqlParameter("@DomURI", "");
                    sqlParameter[2] = new SqlParameter("@IsMobileUsr", "1");
                    DataTable dataTable = DataAccess.GetDataTable("[dbo].[Users_Dashboard]", CommandType.StoredProcedure, sqlParameter);
                    if (dataTable.Rows.Count > 0)
                    {
                        List<DashboardList> DashboardList = new List<DashboardList>();
                        // ToString turns a DBNull cell into an empty string instead of throwing,
                        // but a missing column name throws; a row with ModID 3 and PendingCnt 5
                        // becomes ModuleID "3", PendingCount "5".
                        for (int i = 0; i < dataTable.Rows.Count; i++)
                        {
                            DashboardList.Add(new DashboardList()
                            {
                                ModuleID = dataTable.Rows[i]["ModID"].ToString(),
                                ModuleName = dataTable.Rows[i]["ModName"].ToString(),
                                PendingCount = dataTable.Rows[i]["PendingCnt"].ToString(),
                            });
                        }
                        objResposone.DashboardList = DashboardList;
                        objResposone.Status = true;
                        objResposone.Message = "Success";
                    }
                    else
                    {
                        // An empty result also sets Status false, so callers can tell it apart
                        // from a failed check only by Message.
                        objResposone.Message = "No Request to Display.";
                        objResposone.Status = false;
                    }
                    /*  End Getting Data */
                }
                else
                {
                    objResposone.Message = "Invalid User ID.";
                    objResposone.Status = false;
                    return objResposone;
                }
            }
            else
            {
                objResposone.Message = "Invalid Token No.";
                objResposone.Status = false;
                return objResposone;
            }
            return objResposone;
        }
    }

    [DataContract]
    public class DashboardReq
    {
        [DataMember]
        public string TokenNo { get; set; }
        [DataMember]
        public string UserID { get; set; }
    }

    public class DashboardRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Stays null unless the procedure returned at least one row.
        /// </summary>
        public List<DashboardList> DashboardList {get;set;}
    }

    public class DashboardList
    {
        public string ModuleName { get; set; }
        public string PendingCount { get; set; }
        public string ModuleID { get; set; }
    }

}
