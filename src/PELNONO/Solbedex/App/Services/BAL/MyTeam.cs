/*
 * Builds the subordinate list for a user after checking the request token, and resolves each
 * member's photo address from a configured base. MyTeamList reads rows through a stored procedure
 * and calls GetEmpImage once for each row, so every team member costs one extra query.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using PELNONO.BaseLibrary;

namespace PELNONO.Solbedex.App.Services.BAL
{
    public class MyTeam
    {
        /// <summary>
        /// Returns the UsersImage setting joined to the stored picture name, or to pro_pic.jpg when
        /// that column is empty or null. It returns an empty string when no user matches. The two
        /// parts are joined with no separator, so any slash must already be in the setting or in
        /// the name.
        /// </summary>
        public string GetEmpImage(string UserID)
        {
            string ServerURL = ConfigurationManager.AppSettings["UsersImage"].ToString();

            string URL = "";

            SqlParameter[] parameters = new SqlParameter[1];
            // UserID arrives as text but the parameter is typed Int, so it must hold numeric text
            // for the query to run.
            parameters[0] = new SqlParameter("@UserID", SqlDbType.Int) { Value = UserID };

            DataTable dt = DataAccess.GetDataTable("SELECT Emp_pic FROM [dbo].[Users] WHERE UID=@UserID", CommandType.Text, parameters);

            if (dt.Rows.Count > 0)
            {                
                if (!string.IsNullOrEmpty(dt.Rows[0]["Emp_pic"].ToString()))
                {                    
                    URL = ServerURL + dt.Rows[0]["Emp_pic"].ToString();
                }
                else
                {                    
                    URL = ServerURL + "pro_pic.jpg"; ;
                }
            }            

            return URL;
        }

        public MyTeamRes MyTeamList(MyTeamReq Req, string TokenNo)
        {
            MyTeamRes objResp = new MyTeamRes();

            // The token in the body must equal the one passed separately. On a mismatch no query
            // runs, Status is false and the message is "Invalid Token No.".
            if (Req.TokenNo == TokenNo)
            {
                SqlParameter[] p = new SqlParameter[1]
                 {
                    new SqlParameter("@UId",Req.UserID)                   
                 };

                DataTable dt = DataAccess.GetDataTable("[dbo].[MyPage_SubordinateDetails_Select]", CommandType.StoredProcedure, p);

                // When there are no rows, MyTeamList stays null and Status is false with "Data Not
                // Found".
                if (dt.Rows.Count > 0)
                {
                    List<MyTeamList> lstTeam = new List<MyTeamList>();

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        lstTeam.Add(new MyTeamList
                        {
                            EmpID = dt.Rows[i]["UID"].ToString(),
                            EmpCode = dt.Rows[i]["Emp_code"].ToString(),
                            EmpName = dt.Rows[i]["ename"].ToString(),
                            EmpDesignation = dt.Rows[i]["emp_desg"].ToString(),
                            EmpDateOfJoining = dt.Rows[i]["doj"].ToString(),
                            EmpImage = GetEmpImage(dt.Rows[i]["UID"].ToString()),
                            EmpMobileNo = dt.Rows[i]["Mobile_no"].ToString(),
                            EmpEmailID = dt.Rows[i]["Email_id"].ToString()
                        });
                    }

                    objResp.MyTeamList = lstTeam;
                    objResp.Status = true;
                    objResp.Message = "Success";
                }
                else
                {
                    objResp.Message = "Data Not Found";
                    objResp.Status = false;
                }
            }
            else
            {
                objResp.Message = "Invalid Token No.";
                objResp.Status = false;
            }

            return objResp;
        }

    }
}
