/*
 * Serves mobile-app requests for local conveyance expense claims. It lists cities, reports a
 * user's policy attributes, lists earlier entries, checks one travel entry before it is saved,
 * submits a claim with its detail rows, miscellaneous rows and attached files, lists own, archived
 * and pending claims, shows one claim, and records approve, disapprove and cancel actions. Every
 * public method first compares the token inside the request with the tokenNo argument. It then
 * runs inline SQL or stored procedures through DataAccess and copies DataTable columns into
 * response objects as strings, reporting each outcome through Message and Status. Files written at
 * submit time under the ProjectPhysicalPath setting are exposed again by the view method, which
 * puts the Url setting in front of the same folder names. Approve, disapprove and cancel all go
 * through the private Action helper, which runs one stored procedure and may send mail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using PELNONO.Solbedex.BaseLibrary;
using System.Configuration;
using PELNONO.BaseLibrary;

namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Inherits SaveFile from UploadFile. SubmitLocalConveyance calls it to write each attached
    /// base64 document to disk. No instance state is kept between calls, so each method depends
    /// only on its arguments, the database and the configuration.
    /// </summary>
    public class LocalConveyanceExpenses : UploadFile
    {
        #region City
        /// <summary>
        /// Returns active cities whose TypeID is 1 to 4, ordered by name. When no row matches,
        /// Status is false with "Data Not Found" and LCCityRes is never assigned, so callers must
        /// check Status before reading the list.
        /// </summary>
        public LCCityResList GetCityMaster(LCCityReq clientReq, string tokenNo)
        {
            LCCityResList objClientRes = new LCCityResList();

            // A token mismatch short-circuits before any database access. Every public method in
            // this class uses the same gate, and the comparison is an exact, case-sensitive string
            // equality.
            if (clientReq.TokenNo == tokenNo)
            {
                // The query takes no parameters, so null is passed. Only the first table of the
                // returned set is read.
                DataTable resObj = DataAccess.GetDataSet(@"SELECT ID, CITY FROM [dbo].[TRAVEL_CITY] WHERE TypeID IN(1,2,3,4) AND STATUS=1 ORDER BY CITY ASC", CommandType.Text, null).Tables[0];
                if (resObj.Rows.Count > 0)
                {
                    List<LCCityRes> lstRes = new List<LCCityRes>();

                    for (int i = 0; i < resObj.Rows.Count; i++)
                    {
                        // Convert.ToString turns a DBNull column into an empty string, so a city
                        // with a null name still produces an entry rather than failing.
                        lstRes.Add(new LCCityRes
                        {
                            CityID = Convert.ToString(resObj.Rows[i]["ID"]),
                            CityName = Convert.ToString(resObj.Rows[i]["CITY"]),
                        });
                    }

                    objClientRes.LCCityRes = lstRes;
                    objClientRes.Status = true;
                    objClientRes.Message = "Success";
                }
                else
                {
                    objClientRes.Message = "Data Not Found";
                    objClientRes.Status = false;
                }
            }
            else
            {
                objClientRes.Message = "Invalid Token Number.";
                objClientRes.Status = false;
            }

            return objClientRes;
        }
        #endregion

        #region Check Policy
        /// <summary>
        /// Runs a fixed chain of checks and stops at the first failure: token, non-empty UserID, a
        /// non-empty GeneralFunction.GetUserName result, and the LocalConveyPolicy_Exists
        /// procedure. Only then does it read the user's row and fill the response. Each attribute
        /// is set only when its column is non-empty, so absent values stay unset in the response.
        /// Status is true even when the USERS query returns no row.
        /// </summary>
        public LCCheckPolicyRes CheckPolicy(LCCheckPolicyReq Req, string tokenNo)
        {
            LCCheckPolicyRes objRes = new LCCheckPolicyRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // An empty result from GetUserName for this user is reported as "RM has not
                    // set." rather than as an invalid user.
                    if (!string.IsNullOrEmpty(GeneralFunction.GetUserName(UserNameType.UserName, Req.UserID)))
                    {
                        // First to check weather policy is set or not.
                        SqlParameter[] objSqlParameter = new SqlParameter[1];
                        objSqlParameter[0] = new SqlParameter("@UserID", Req.UserID);
                        // The scalar result decides whether any policy exists for the user. A null
                        // object converts to false here, which leads to the "has not set" message.
                        bool rt = Convert.ToBoolean(DataAccess.ExecuteScaler("[dbo].[LocalConveyPolicy_Exists]", CommandType.StoredProcedure, objSqlParameter));
                        if (rt)
                        {
                            // Grade, Designation, Location, Department and Company
                            SqlParameter[] objUserParameter = new SqlParameter[] { new SqlParameter("@UserID", Req.UserID) };
                            DataTable objData = DataAccess.GetDataSet(@"SELECT grade,desg_code,locn_code,company,department FROM USERS WHERE uid=@UserID", CommandType.Text, objUserParameter).Tables[0];
                            if (objData.Rows.Count > 0)
                            {

                                // ToString on a DBNull column yields an empty string, so null and
                                // empty columns are both skipped by these checks.
                                if (objData.Rows[0]["grade"].ToString() != "")
                                {
                                    objRes.GradeID = objData.Rows[0]["grade"].ToString();
                                }
                                if (objData.Rows[0]["company"].ToString() != "")
                                {
                                    objRes.CompanyID = objData.Rows[0]["company"].ToString();
                                }
                                if (objData.Rows[0]["desg_code"].ToString() != "")
                                {
                                    objRes.DesignationID = objData.Rows[0]["desg_code"].ToString();
                                }
                                if (objData.Rows[0]["department"].ToString() != "")
                                {
                                    // Department becomes "1" when the user's department row has a
                                    // name containing SALES and "2" otherwise. For example, a
                                    // department id whose Dept_name is "Domestic SALES" yields
                                    // "1", and any other name yields "2".
                                    SqlParameter[] objDeptParameter = new SqlParameter[] { new SqlParameter("@DeptID", objData.Rows[0]["department"].ToString()) };
                                    DataTable dtSaleDept = DataAccess.GetDataSet("SELECT * FROM Users_Dept where Dept_id=@DeptID and Dept_name LIKE '%SALES%'", CommandType.Text, objDeptParameter).Tables[0];
                                    if (dtSaleDept.Rows.Count > 0)
                                        objRes.Department = "1";
                                    else
                                        objRes.Department = "2";
                                }
                                if (objData.Rows[0]["locn_code"].ToString() != "")
                                {
                                    // LocationID is the raw code. Location is "1" only when an
                                    // active (status=1) Users_Locations row with this code has a
                                    // description matching the pattern in the query, and "2"
                                    // otherwise.
                                    objRes.LocationID = objData.Rows[0]["locn_code"].ToString();
                                    SqlParameter[] objLocnParameter = new SqlParameter[] { new SqlParameter("@LocnCode", objData.Rows[0]["locn_code"].ToString()) };
                                    DataTable dtLocationHQ = DataAccess.GetDataSet("SELECT * FROM Users_Locations WHERE Locn_desc LIKE '%Gurgaon%' AND status=1 AND Locn_code=@LocnCode", CommandType.Text, objLocnParameter).Tables[0];
                                    if (dtLocationHQ.Rows.Count > 0)
                                        objRes.Location = "1";
                                    else
                                        objRes.Location = "2";
                                }
                                // CompanyID may still be null if the company column was empty. It
                                // is then sent as DBNull, and an equality test against NULL
                                // matches no row under the default ANSI_NULLS setting, so
                                // PolicyType stays unset.
                                SqlParameter[] objCmpParameter = new SqlParameter[] { new SqlParameter("@CompanyID", (object)objRes.CompanyID ?? DBNull.Value) };
                                DataTable dtPolicyCmp = DataAccess.GetDataSet("SELECT * FROM Localconvey_PolicyComp WHERE CmpnyID=@CompanyID AND status=1", CommandType.Text, objCmpParameter).Tables[0];
                                if (dtPolicyCmp.Rows.Count > 0)
                                {
                                    // PolicyType is only ever set to "1". When the company has no
                                    // active row in Localconvey_PolicyComp, the field is left at
                                    // its default.
                                    objRes.PolicyType = "1";
                                }
                            }
                            // Success is reported once the policy exists, whether or not the USERS
                            // row was found.
                            objRes.Message = "Success";
                            objRes.Status = true;
                        }
                        else
                        {
                            objRes.Message = "Local Conveyance Policy has not set.";
                            objRes.Status = false;
                        }
                    }
                    else
                    {
                        objRes.Message = "RM has not set.";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User ID.";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }

            return objRes;
        }
        #endregion

        #region Get Details On Listing
        /// <summary>
        /// Returns a user's saved detail and miscellaneous rows from LocalConveyanceDetails_Select.
        /// The procedure is expected to return two tables: the first holds travel detail rows and
        /// the second holds miscellaneous rows. UserID is not checked for emptiness here and is
        /// passed straight to the procedure.
        /// </summary>
        public LCLocalConvList GetPreviousData(LCCheckPolicyReq Req, string tokenNo)
        {
            LCLocalConvList objRes = new LCLocalConvList();
            if (Req.TokenNo == tokenNo)
            {
                SqlParameter[] objSqlParameter = new SqlParameter[1];
                objSqlParameter[0] = new SqlParameter("@UserID", Req.UserID);

                // Local Conv.
                DataSet objData = DataAccess.GetDataSet("[dbo].[LocalConveyanceDetails_Select]", CommandType.StoredProcedure, objSqlParameter);
                // This condition only tests that some table came back. If both tables are empty,
                // Status is still true and both lists are returned empty.
                if (objData.Tables.Count > 0)
                {
                    List<LCLocalConvRes> lstRes = new List<LCLocalConvRes>();
                    // Each detail row is copied column by column. ToString and Convert.ToString
                    // both map DBNull to an empty string, so a null KM or file name arrives as "".
                    for (int i = 0; i < objData.Tables[0].Rows.Count; i++)
                    {

                        lstRes.Add(new LCLocalConvRes
                        {
                            ID = Convert.ToString(objData.Tables[0].Rows[i]["ID"]),
                            Date = objData.Tables[0].Rows[i]["Date"].ToString(),
                            City = Convert.ToString(objData.Tables[0].Rows[i]["CityName"]),
                            From = objData.Tables[0].Rows[i]["from_place"].ToString(),
                            To = Convert.ToString(objData.Tables[0].Rows[i]["to_place"]),
                            Purpose = objData.Tables[0].Rows[i]["purpose"].ToString(),
                            ArrangedBy = Convert.ToString(objData.Tables[0].Rows[i]["Arranged_by"]),
                            Mode = objData.Tables[0].Rows[i]["Mode"].ToString(),
                            KM = Convert.ToString(objData.Tables[0].Rows[i]["KM"]),
                            RatePerKM = objData.Tables[0].Rows[i]["rate_km"].ToString(),
                            Amount = Convert.ToString(objData.Tables[0].Rows[i]["Amount"]),
                            VehicleNo = objData.Tables[0].Rows[i]["Vehicle_No"].ToString(),
                            SupportDocument = Convert.ToString(objData.Tables[0].Rows[i]["sdoc"]),
                            FilePath = objData.Tables[0].Rows[i]["fileupload"].ToString(),
                        });
                    }

                    // The second result table supplies the miscellaneous entries. They are built
                    // into their own list and kept apart from the travel rows in the response.
                    List<LCLocalConvMiscRes> lstMisc = new List<LCLocalConvMiscRes>();
                    for (int j = 0; j < objData.Tables[1].Rows.Count; j++)
                    {
                        lstMisc.Add(new LCLocalConvMiscRes
                        {
                            ID = Convert.ToString(objData.Tables[1].Rows[j]["ID"]),
                            Particular = objData.Tables[1].Rows[j]["Particular"].ToString(),
                            Amount = Convert.ToString(objData.Tables[1].Rows[j]["Amount"]),
                            SupportDocument = objData.Tables[1].Rows[j]["sdoc"].ToString(),
                            FilePath = Convert.ToString(objData.Tables[1].Rows[j]["Fileupload"]),
                        });
                    }

                    objRes.LCLocalConvRes = lstRes;
                    objRes.LCLocalConvMiscRes = lstMisc;
                    objRes.Status = true;
                    objRes.Message = "Success";

                }
                else
                {
                    objRes.Message = "Data Not Found";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }

            return objRes;
        }
        #endregion

        #region On Save
        /// <summary>
        /// Looks up a city's Typeid in Travel_City. The result is 0 when the city is not found,
        /// when CityID is null (sent as DBNull, which matches nothing), or when Typeid is null,
        /// because isnull maps that to 0.
        /// </summary>
        Int32 GetCityType(string CityID)
        {
            Int32 CityType = 0;
            SqlParameter[] objSqlParameter = new SqlParameter[] { new SqlParameter("@City", (object)CityID ?? DBNull.Value) };
            DataTable objData = DataAccess.GetDataSet(@"SELECT isnull(Typeid,0) as Type_id FROM Travel_City where ID=@City", CommandType.Text, objSqlParameter).Tables[0];
            if (objData.Rows.Count > 0)
            {
                // The value goes through a string before conversion, so Typeid must hold an
                // integer. For example, a stored 3 becomes "3" and then 3.
                CityType = Convert.ToInt32(objData.Rows[0]["Type_id"].ToString());
            }
            return CityType;
        }
        /// <summary>
        /// Validates one travel entry before the client adds it. The city's type, the user and the
        /// company select a policy through LocalConveyPolicy_PerKM. That policy and the mode give a
        /// KM ceiling, and the entry's KM must not exceed it. Finally, if the user has any earlier
        /// detail rows, the travel date must not already be claimed. Any failure returns at once
        /// with Status false.
        /// </summary>
        public LCSaveRes CheckOnSaveLocalConv(LCSaveReq Req, string tokenNo)
        {
            LCSaveRes objRes = new LCSaveRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.KM))
                    {
                        // Both defaults matter. If no policy row is found, PolicyID 0 is used in
                        // the limit query, and if no mode row matches, MaxLimit stays 0. In that
                        // case any positive KM is rejected; for example, KM "12.5" gives 12.5 > 0,
                        // so the check fails, while KM "0" passes.
                        Int32 PolicyID = 0;
                        decimal MaxLimit = 0;
                        Int32 CityType = GetCityType(Req.CityID);
                        SqlParameter[] objSqlParameter = new SqlParameter[3];
                        objSqlParameter[0] = new SqlParameter("@UID", Req.UserID);
                        objSqlParameter[1] = new SqlParameter("@Company", Req.CompanyID);
                        objSqlParameter[2] = new SqlParameter("@CityTypeID", CityType);
                        // Only PolicyID is read from the procedure's first row. Any other columns
                        // or rows it returns are ignored.
                        DataTable ObjModeData = DataAccess.GetDataSet("[dbo].[LocalConveyPolicy_PerKM]", CommandType.StoredProcedure, objSqlParameter).Tables[0];
                        if (ObjModeData.Rows.Count > 0)
                        {
                            PolicyID = Convert.ToInt32(ObjModeData.Rows[0]["PolicyID"].ToString());
                        }
                        SqlParameter[] objLimitParameter = new SqlParameter[2];
                        objLimitParameter[0] = new SqlParameter("@PolicyID", PolicyID);
                        // A null ModeID is sent as DBNull. The equality on ModeId then matches no
                        // row, and the limit stays 0.
                        objLimitParameter[1] = new SqlParameter("@ModeID", (object)Req.ModeID ?? DBNull.Value);
                        DataTable ObjMaxLimit = DataAccess.GetDataSet("select isnull(Max_Limit,0) as Max_Limit from LocalConvPolicy_Mode where policyID=@PolicyID and ModeId=@ModeID", CommandType.Text, objLimitParameter).Tables[0];
                        if (ObjMaxLimit.Rows.Count > 0)
                        {
                            // A stored limit of "OnActual" is replaced by a fixed ceiling of
                            // 10000. Any other value must be whole-number text, because it is
                            // parsed with Convert.ToInt32. For example, "50" gives 50.
                            if (ObjMaxLimit.Rows[0]["Max_Limit"].ToString() != "OnActual")
                            {
                                MaxLimit = Convert.ToInt32(ObjMaxLimit.Rows[0]["Max_Limit"].ToString());
                            }
                            else
                            {
                                MaxLimit = 10000M;
                            }
                        }
                        // The comparison is strictly greater-than, so KM equal to the limit is
                        // accepted. With a limit of 50, "50" passes and "50.1" is rejected. Req.KM
                        // is parsed with the current culture's number format.
                        if (Convert.ToDecimal(Req.KM) > MaxLimit)
                        {
                            objRes.Message = "KM Values is greater then Limit.";
                            objRes.Status = false;
                            return objRes;
                        }

                        // Check Date is Same

                        SqlParameter[] objLastDateParameter = new SqlParameter[] { new SqlParameter("@UserID", Req.UserID) };
                        // Only whether this query returns any row matters. A user with no earlier
                        // detail rows skips the duplicate-date check entirely and gets success.
                        DataTable dtLastDate = DataAccess.GetDataSet(@"SELECT 8 FROM [dbo].[LOCAL_CONVEYANCE_DETAILS] lv inner join [dbo].[LOCAL_CONVEYANCE] l
                                                                    on lv.LC_ID=l.id WHERE l.UserID=@UserID ORDER BY date DESC", CommandType.Text, objLastDateParameter).Tables[0];
                        if (dtLastDate.Rows.Count > 0)
                        {
                            SqlParameter[] SqlParameters = new SqlParameter[2];
                            SqlParameters[0] = new SqlParameter("@uid", Req.UserID);
                            // DateOfTravel is converted with CommonFunction.DateConvert before
                            // being passed. LocalConvey_Exists reports a clash by returning at
                            // least one row in its first table.
                            SqlParameters[1] = new SqlParameter("@DATE", CommonFunction.DateConvert(Req.DateOfTravel));
                            DataSet dsData = DataAccess.GetDataSet("[dbo].[LocalConvey_Exists]", CommandType.StoredProcedure, SqlParameters);
                            if (dsData.Tables[0].Rows.Count > 0)
                            {
                                objRes.Message = "You have already applied for this date.";
                                objRes.Status = false;
                                return objRes;
                            }
                            else
                            {
                                // Both the no-clash branch and the no-history branch below end in
                                // the same success result. Only the "already applied" branch
                                // returns early with Status false.
                                objRes.Message = "Success";
                                objRes.Status = true;
                            }
                        }
                        else
                        {
                            objRes.Message = "Success";
                            objRes.Status = true;
                        }
                    }
                    else
                    {
                        objRes.Message = "Invalid KM.";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User ID.";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }
        #endregion

        #region Submit
        // Supporting documents are images or documents; a blank extension means no file.
        private static readonly string[] AllowedFileExts = { ".pdf", ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".doc", ".docx", ".xls", ".xlsx" };
        /// <summary>
        /// Returns false for a null or empty extension, which means no file is attached. Otherwise
        /// it returns true when the text holds any character not allowed in file names, or when its
        /// lower-cased form is not in AllowedFileExts. For example, ".PDF" becomes ".pdf", which is
        /// allowed; "pdf" without the dot and ".exe" are both rejected. The character test matters
        /// because the extension is appended directly to the name used on disk.
        /// </summary>
        private static bool IsInvalidFileExt(string fileExt)
        {
            return !string.IsNullOrEmpty(fileExt) && (fileExt.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !AllowedFileExts.Contains(fileExt.ToLowerInvariant()));
        }
        /// <summary>
        /// Submits a whole claim. It validates all file extensions, inserts the header through
        /// LocalConveyance_Insert, and reads back the request number (output) and the request id
        /// (return value). It then inserts each detail and miscellaneous row, saving each row's
        /// file after that row's insert. Finally it mails and pushes a notification to the user's
        /// RM. Insert calls are separate, so a failure midway leaves the rows inserted so far in
        /// place.
        /// </summary>
        public LCSaveRes SubmitLocalConveyance(LCSubmitReq Req, string tokenNo)
        {
            LCSaveRes objRes = new LCSaveRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // Every attachment is checked before anything is written, so one bad extension
                    // in either list rejects the whole claim with no rows inserted. Null lists and
                    // null items are skipped here.
                    if ((Req.LCSubmitLocalConvDetailsReq != null && Req.LCSubmitLocalConvDetailsReq.Any(d => d != null && IsInvalidFileExt(d.FileExt)))
                        || (Req.LCSubmitMiscReq != null && Req.LCSubmitMiscReq.Any(m => m != null && IsInvalidFileExt(m.FileExt))))
                    {
                        objRes.Message = "Invalid File Extension.";
                        objRes.Status = false;
                        return objRes;
                    }
                    // LimitExceed is "1" when GrandTotalAmount exceeds the limit value and "0"
                    // otherwise. For example, a total of "250" gives 250 > 10, so "1", while "8"
                    // gives "0".
                    String Limit = "10";
                    SqlParameter[] objSqlParameter = new SqlParameter[13];
                    objSqlParameter[0] = new SqlParameter("@uid", Req.UserID);
                    objSqlParameter[1] = new SqlParameter("@level1", DBNull.Value);
                    objSqlParameter[2] = new SqlParameter("@LocalTotal", Req.LocalConvAmount);
                    objSqlParameter[3] = new SqlParameter("@MisTotal", Req.MisAmount);
                    objSqlParameter[4] = new SqlParameter("@Total", Req.GrandTotalAmount);
                    objSqlParameter[5] = new SqlParameter("@plant_id", Req.PlantID);
                    // Index 6 receives the procedure's RETURN value, which becomes ReqID. Index 7
                    // receives @reqno as an output of up to 50 characters. Both can only be read
                    // after the procedure has run.
                    objSqlParameter[6] = new SqlParameter("ReturnValue", SqlDbType.Int);
                    objSqlParameter[6].Direction = ParameterDirection.ReturnValue;
                    objSqlParameter[7] = new SqlParameter("@reqno", SqlDbType.VarChar, 50);
                    objSqlParameter[7].Direction = ParameterDirection.Output;
                    objSqlParameter[8] = new SqlParameter("@IS_Updated", "1");
                    objSqlParameter[9] = new SqlParameter("@LocalConvType", DBNull.Value);
                    if (Limit != "-2")
                    {
                        if (Convert.ToDouble(Req.GrandTotalAmount) > Convert.ToDouble(Limit))
                        {
                            objSqlParameter[10] = new SqlParameter("@LimitExceed", "1");
                        }
                        else
                        {
                            objSqlParameter[10] = new SqlParameter("@LimitExceed", "0");
                        }
                    }
                    else
                    {
                        objSqlParameter[10] = new SqlParameter("@LimitExceed", "0");
                    }
                    objSqlParameter[11] = new SqlParameter("@Month", DBNull.Value);
                    objSqlParameter[12] = new SqlParameter("@Year", DBNull.Value);
                    // The integer returned by ExecuteDMLQuery is used as the header id for every
                    // child row. A value of zero or less is treated as a failed submission.
                    Int32 LocalConvID = DataAccess.ExecuteDMLQuery("[dbo].[LocalConveyance_Insert]", CommandType.StoredProcedure, objSqlParameter);
                    // ReqNo is shown to the user in the success message. ReqID prefixes every
                    // stored file name and is passed to the mail step.
                    string ReqNo = objSqlParameter[7].Value.ToString();
                    string ReqID = objSqlParameter[6].Value.ToString();
                    if (LocalConvID > 0)
                    {
                        // A null detail list is treated as empty, so a claim with only
                        // miscellaneous rows still proceeds.
                        foreach (LCSubmitLocalConvDetailsReq obj1 in Req.LCSubmitLocalConvDetailsReq ?? new List<LCSubmitLocalConvDetailsReq>())
                        {
                            // Each row gets its own name made from ReqID, an underscore and a new
                            // GUID, with the extension appended. For example, ReqID "57" and
                            // ".pdf" give "57_<guid>.pdf". The same string is stored in @filepath
                            // and used as the file name on disk, so the database and the disk
                            // always agree.
                            string FileName = ReqID + "_" + Guid.NewGuid().ToString();
                            SqlParameter[] objSqlParameters = new SqlParameter[15];
                            objSqlParameters[0] = new SqlParameter("@Conveyance_id", LocalConvID);
                            objSqlParameters[1] = new SqlParameter("@date", CommonFunction.DateConvert(obj1.Date));
                            objSqlParameters[2] = new SqlParameter("@mode", obj1.Mode);
                            objSqlParameters[3] = new SqlParameter("@from_place", obj1.FromPlace);
                            objSqlParameters[4] = new SqlParameter("@to_place", obj1.ToPlace);
                            objSqlParameters[5] = new SqlParameter("@amount", obj1.Amount);
                            // An empty KM is stored as NULL rather than as an empty string. KMRate
                            // below follows the same rule.
                            if (!string.IsNullOrEmpty(obj1.KM))
                            {
                                objSqlParameters[6] = new SqlParameter("@km", obj1.KM);
                            }
                            else
                            {
                                objSqlParameters[6] = new SqlParameter("@km", DBNull.Value);

                            }
                            if (!string.IsNullOrEmpty(obj1.KMRate))
                            {
                                objSqlParameters[7] = new SqlParameter("@rate_km", obj1.KMRate);
                            }
                            else
                            {
                                objSqlParameters[7] = new SqlParameter("@rate_km", DBNull.Value);

                            }
                            objSqlParameters[8] = new SqlParameter("@purpose", obj1.Purpose);
                            objSqlParameters[9] = new SqlParameter("@Vehicle", obj1.Vehicle);
                            // @filepath is NULL when the row has no attachment. LCViewDetails then
                            // sees an empty file_path and returns no link.
                            if (!string.IsNullOrEmpty(obj1.FileExt))
                                objSqlParameters[10] = new SqlParameter("@filepath", (FileName + obj1.FileExt));
                            else
                                objSqlParameters[10] = new SqlParameter("@filepath", DBNull.Value);
                            objSqlParameters[11] = new SqlParameter("@ID", SqlDbType.Int);
                            objSqlParameters[11].Direction = ParameterDirection.ReturnValue;
                            objSqlParameters[12] = new SqlParameter("@sdoc", obj1.SupportDoc);
                            objSqlParameters[13] = new SqlParameter("@arrenged", obj1.ArrangeBy);
                            objSqlParameters[14] = new SqlParameter("@CITYNAME", obj1.CityName);
                            Int32 LocalDetailsID = DataAccess.ExecuteDMLQuery("[dbo].[LocalConveyanceDetails_Insert]", CommandType.StoredProcedure, objSqlParameters);
                            Int32 ReturnValue = Convert.ToInt32(objSqlParameters[11].Value.ToString());
                            // The file is written only when an extension is present, and only
                            // after its row has been inserted. FileInBase64 is handed to SaveFile
                            // as is.
                            if (!string.IsNullOrEmpty(obj1.FileExt))
                            {
                                // This folder must match the one LCViewDetails adds after the Url
                                // setting. Renaming it here without changing it there would
                                // produce broken links.
                                string filePath = ConfigurationManager.AppSettings["ProjectPhysicalPath"].ToString() + "LocalConveyance/LocalConyDetailsDocument/";
                                SaveFile(obj1.FileInBase64, FileName + obj1.FileExt, filePath);
                            }
                        }
                        // Miscellaneous rows follow the same pattern as detail rows: a null list
                        // counts as empty, each row gets a fresh GUID file name, and files go to a
                        // separate miscellaneous folder.
                        foreach (LCSubmitMiscReq obj2 in Req.LCSubmitMiscReq ?? new List<LCSubmitMiscReq>())
                        {
                            string FileName = ReqID + "_" + Guid.NewGuid().ToString();
                            SqlParameter[] objSqlParameters = new SqlParameter[6];
                            objSqlParameters[0] = new SqlParameter("@Conveyance_id", LocalConvID);
                            objSqlParameters[1] = new SqlParameter("@Particular", obj2.Particular);
                            objSqlParameters[2] = new SqlParameter("@amount", obj2.Amount);
                            objSqlParameters[3] = new SqlParameter("@sdoc", obj2.SupportDoc);
                            if (!string.IsNullOrEmpty(obj2.FileExt))
                            {
                                objSqlParameters[4] = new SqlParameter("@filepath", (FileName + obj2.FileExt));
                            }
                            else
                            {
                                objSqlParameters[4] = new SqlParameter("@filepath", DBNull.Value);
                            }
                            objSqlParameters[5] = new SqlParameter("@ID", SqlDbType.Int);
                            objSqlParameters[5].Direction = ParameterDirection.ReturnValue;
                            Int32 LocalMiscID = DataAccess.ExecuteDMLQuery("[dbo].[LocalConveyanceMisc_Insert]", CommandType.StoredProcedure, objSqlParameters);
                            Int32 ReturnValue = Convert.ToInt32(objSqlParameters[5].Value.ToString());
                            if (!string.IsNullOrEmpty(obj2.FileExt))
                            {
                                string filePath = ConfigurationManager.AppSettings["ProjectPhysicalPath"].ToString() + "LocalConveyance/LocalConyMiscellaneous_Doc/";
                                SaveFile(obj2.FileInBase64, FileName + obj2.FileExt, filePath);
                            }
                        }
                    }
                    else
                    {
                        // Returning here skips the mail and the push notification, so nothing
                        // announces a header that failed to insert.
                        objRes.Message = "Local Conveyance Not Submitted.";
                        objRes.Status = false;
                        return objRes;
                    }
                    // Mail Function
                    Mail_LocalConveyance objMail = new Mail_LocalConveyance();
                    // The mail is keyed by ReqID with an empty status string. Action passes
                    // "Approved" or "DisApproved" in the same position instead.
                    objMail.SendMail(ReqID, "");
                    // Send FCIM
                    SqlParameter[] SqlParametersUser = new SqlParameter[1];
                    SqlParametersUser[0] = new SqlParameter("@UserID", Req.UserID);
                    // MobApp_GetUsersDetails supplies the submitter's name, the RM's id and the
                    // RM's device id. A push is sent only when that device id is non-empty, and it
                    // is then recorded against the RM's id.
                    DataTable dtuser = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, SqlParametersUser);
                    if (dtuser.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(dtuser.Rows[0]["RMDeviceID"].ToString()))
                        {
                            // The push text is built from the submitter's UserName column, so an
                            // empty name yields a message that starts with a space.
                            string Message = dtuser.Rows[0]["UserName"].ToString() + " requested for local conveyance.";
                            FCMPushNotification.SendPushNotification(dtuser.Rows[0]["RMDeviceID"].ToString(), Message);
                            SqlParameter[] SqlParametersFCM = new SqlParameter[3];
                            SqlParametersFCM[0] = new SqlParameter("@UserID", dtuser.Rows[0]["RMID"].ToString());
                            SqlParametersFCM[1] = new SqlParameter("@Message", Message);
                            SqlParametersFCM[2] = new SqlParameter("@ModuleID", "4");
                            // Each sent push is also stored through MobAPP_SavePushNotificatio,
                            // with ModuleID "4" passed as a fixed value.
                            DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, SqlParametersFCM);
                        }
                    }
                    // The request number read from the output parameter is appended so the user
                    // can quote it later in the list filters.
                    objRes.Message = "Local Conveyance Submitted Successfully. Your Req. No. : " + ReqNo;
                    objRes.Status = true;
                }
                else
                {
                    objRes.Message = "Invalid User ID.";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
            }
            return objRes;
        }
        #endregion

        #region My Detaits
        public LCMyListRes LCMyDetails(LCMyDetailsReq Req, string TokenNo)
        {
            LCMyListRes objRes = new LCMyListRes();
            if (Req.TokenNo == TokenNo)
            {

                if (!string.IsNullOrEmpty(Req.UserID))
                {


                    // Only an exact empty string gets the wide default range. For example,
                    // FromDate "" becomes "01/01/1900" and ToDate "" becomes "01/01/2100". Any
                    // other value, including null, goes through CommonFunction.DateConvert.
                    string FromDate = Req.FromDate == "" ? "01/01/1900" : CommonFunction.DateConvert(Req.FromDate);
                    string ToDate = Req.ToDate == "" ? "01/01/2100" : CommonFunction.DateConvert(Req.ToDate);
                    // "%" is sent when the request number is null, empty or only whitespace.
                    // Otherwise the caller's text is sent unchanged.
                    string ReqNo = "%";
                    if (!string.IsNullOrWhiteSpace(Req.ReqNo))
                        ReqNo = Req.ReqNo;
                    SqlParameter[] objSqlParameter = new SqlParameter[6];
                    objSqlParameter[0] = new SqlParameter("@UserID", Req.UserID);
                    objSqlParameter[1] = new SqlParameter("@DateType", Req.DateTypeID);
                    objSqlParameter[2] = new SqlParameter("@FromDate", FromDate);
                    objSqlParameter[3] = new SqlParameter("@ToDate", ToDate);
                    objSqlParameter[4] = new SqlParameter("@ReqNo", ReqNo);
                    // The @Type value selects which set of claims the shared procedure returns for
                    // the same user and filters.
                    objSqlParameter[5] = new SqlParameter("@Type", "USERVIEW");
                    DataTable dtLCDetails = DataAccess.GetDataSet("[DBO].[LOCAL_CONVEYANCE_DETAILS_SELECT]", CommandType.StoredProcedure, objSqlParameter).Tables[0];
                    if (dtLCDetails.Rows.Count > 0)
                    {
                        List<LCMyDetailsRes> lstRes = new List<LCMyDetailsRes>();
                        for (int i = 0; i < dtLCDetails.Rows.Count; i++)
                        {
                            // The employee name is not mapped in this view. Type is always an
                            // empty string, which LCViewDetails treats as the owner's view.
                            lstRes.Add(new LCMyDetailsRes
                            {
                                ReqID = dtLCDetails.Rows[i]["id"].ToString(),
                                ReqNo = dtLCDetails.Rows[i]["Reqno"].ToString(),
                                ReqDate = dtLCDetails.Rows[i]["SUBDATE"].ToString(),
                                ConveyanceAmt = dtLCDetails.Rows[i]["LocalConveyance_Total"].ToString(),
                                MiscAmt = dtLCDetails.Rows[i]["Misc_Total"].ToString(),
                                TotalAmt = Convert.ToString(dtLCDetails.Rows[i]["Total_amount"]),
                                RMStatus = Convert.ToString(dtLCDetails.Rows[i]["rmStatus"]),
                                FinanceStatus = dtLCDetails.Rows[i]["Financestatus"].ToString(),
                                ApproveAmt = dtLCDetails.Rows[i]["approve_total"].ToString(),
                                Type = "",
                            });
                        }
                        // TotalNoOfRecord is simply the number of rows returned, as text. No
                        // paging is applied, so it always equals the list length.
                        objRes.TotalNoOfRecord = dtLCDetails.Rows.Count.ToString();
                        objRes.objLCMyDetailsRes = lstRes;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        // An empty result still sets TotalNoOfRecord to "0" but reports Status
                        // false, so clients must not treat false as an error in this case.
                        objRes.TotalNoOfRecord = "0";
                        objRes.Message = "No Request to Display.";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User ID.";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }
        #endregion

        #region Archive Details
        public LCMyListRes LCArchiveDetails(LCMyDetailsReq Req, string TokenNo)
        {
            LCMyListRes objRes = new LCMyListRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // The date and request-number defaults are identical to LCMyDetails. For
                    // example, empty dates span 01/01/1900 to 01/01/2100, and a blank ReqNo
                    // becomes "%".
                    string FromDate = Req.FromDate == "" ? "01/01/1900" : CommonFunction.DateConvert(Req.FromDate);
                    string ToDate = Req.ToDate == "" ? "01/01/2100" : CommonFunction.DateConvert(Req.ToDate);
                    string ReqNo = "%";
                    if (!string.IsNullOrWhiteSpace(Req.ReqNo))
                        ReqNo = Req.ReqNo;
                    SqlParameter[] objSqlParameter = new SqlParameter[6];
                    objSqlParameter[0] = new SqlParameter("@UserID", Req.UserID);
                    objSqlParameter[1] = new SqlParameter("@DateType", Req.DateTypeID);
                    objSqlParameter[2] = new SqlParameter("@FromDate", FromDate);
                    objSqlParameter[3] = new SqlParameter("@ToDate", ToDate);
                    objSqlParameter[4] = new SqlParameter("@ReqNo", ReqNo);
                    objSqlParameter[5] = new SqlParameter("@Type", "ARCHIVED");
                    DataTable dtLCDetails = DataAccess.GetDataSet("[DBO].[LOCAL_CONVEYANCE_DETAILS_SELECT]", CommandType.StoredProcedure, objSqlParameter).Tables[0];
                    if (dtLCDetails.Rows.Count > 0)
                    {
                        List<LCMyDetailsRes> lstRes = new List<LCMyDetailsRes>();
                        for (int i = 0; i < dtLCDetails.Rows.Count; i++)
                        {
                            lstRes.Add(new LCMyDetailsRes
                            {
                                ReqID = dtLCDetails.Rows[i]["id"].ToString(),
                                ReqNo = dtLCDetails.Rows[i]["Reqno"].ToString(),
                                ReqDate = dtLCDetails.Rows[i]["SUBDATE"].ToString(),
                                EmpName = dtLCDetails.Rows[i]["Name"].ToString(),
                                ConveyanceAmt = dtLCDetails.Rows[i]["LocalConveyance_Total"].ToString(),
                                MiscAmt = dtLCDetails.Rows[i]["Misc_Total"].ToString(),
                                TotalAmt = Convert.ToString(dtLCDetails.Rows[i]["Total_amount"]),
                                RMStatus = Convert.ToString(dtLCDetails.Rows[i]["rmStatus"]),
                                FinanceStatus = dtLCDetails.Rows[i]["Financestatus"].ToString(),
                                ApproveAmt = dtLCDetails.Rows[i]["approve_total"].ToString(),
                                Type = "",
                            });
                        }
                        objRes.TotalNoOfRecord = dtLCDetails.Rows.Count.ToString();
                        objRes.objLCMyDetailsRes = lstRes;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        objRes.TotalNoOfRecord = "0";
                        objRes.Message = "No Request to Display.";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User ID.";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }
        #endregion

        #region Pending Details
        public LCMyListRes LCPendingDetails(LCMyDetailsReq Req, string TokenNo)
        {
            LCMyListRes objRes = new LCMyListRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {


                    string FromDate = Req.FromDate == "" ? "01/01/1900" : CommonFunction.DateConvert(Req.FromDate);
                    string ToDate = Req.ToDate == "" ? "01/01/2100" : CommonFunction.DateConvert(Req.ToDate);
                    string ReqNo = "%";
                    if (!string.IsNullOrWhiteSpace(Req.ReqNo))
                        ReqNo = Req.ReqNo;
                    SqlParameter[] objSqlParameter = new SqlParameter[6];
                    objSqlParameter[0] = new SqlParameter("@UserID", Req.UserID);
                    objSqlParameter[1] = new SqlParameter("@DateType", Req.DateTypeID);
                    objSqlParameter[2] = new SqlParameter("@FromDate", FromDate);
                    objSqlParameter[3] = new SqlParameter("@ToDate", ToDate);
                    objSqlParameter[4] = new SqlParameter("@ReqNo", ReqNo);
                    objSqlParameter[5] = new SqlParameter("@Type", "PENDING");
                    DataTable dtLCDetails = DataAccess.GetDataSet("[DBO].[LOCAL_CONVEYANCE_DETAILS_SELECT]", CommandType.StoredProcedure, objSqlParameter).Tables[0];
                    if (dtLCDetails.Rows.Count > 0)
                    {
                        List<LCMyDetailsRes> lstRes = new List<LCMyDetailsRes>();
                        for (int i = 0; i < dtLCDetails.Rows.Count; i++)
                        {
                            lstRes.Add(new LCMyDetailsRes
                            {
                                ReqID = dtLCDetails.Rows[i]["id"].ToString(),
                                ReqNo = dtLCDetails.Rows[i]["Reqno"].ToString(),
                                ReqDate = dtLCDetails.Rows[i]["SUBDATE"].ToString(),
                                EmpName = dtLCDetails.Rows[i]["Name"].ToString(),
                                ConveyanceAmt = dtLCDetails.Rows[i]["LocalConveyance_Total"].ToString(),
                                MiscAmt = dtLCDetails.Rows[i]["Misc_Total"].ToString(),
                                TotalAmt = Convert.ToString(dtLCDetails.Rows[i]["Total_amount"]),
                                RMStatus = Convert.ToString(dtLCDetails.Rows[i]["rmStatus"]),
                                FinanceStatus = dtLCDetails.Rows[i]["Financestatus"].ToString(),
                                Type = "Pending",
                            });
                        }
                        // As in the other lists, the count is the number of rows returned, sent as
                        // a string.
                        objRes.TotalNoOfRecord = dtLCDetails.Rows.Count.ToString();
                        objRes.objLCMyDetailsRes = lstRes;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        objRes.TotalNoOfRecord = "0";
                        objRes.Message = "No Request to Display.";
                        objRes.Status = false;

                    }
                }
                else
                {
                    objRes.Message = "Invalid User ID.";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }
        #endregion

        #region View Details
        /// <summary>
        /// Builds the detail screen for one claim from LocalConveyance_SelectLocalClaimDetails.
        /// Table 0 holds the header, table 1 the travel rows and table 2 the miscellaneous rows.
        /// Employee data comes from UserDetails_Select for the header's UserID. It then decides
        /// which amounts, approval sections and buttons the client should show, based on the
        /// approver statuses, the cancel flag, the caller's UserID and Req.Type.
        /// </summary>
        public LCViewRes LCViewDetails(LCViewReq Req, string TokenNo)
        {
            LCViewRes objRes = new LCViewRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ReqID))
                {
                    // The Url setting is put in front of the stored file names below to turn them
                    // into download links.
                    string URLPath = ConfigurationManager.AppSettings["Url"].ToString();
                    SqlParameter[] objSqlParameter = new SqlParameter[1];
                    objSqlParameter[0] = new SqlParameter("@ReqID", Req.ReqID);
                    DataSet dsData = DataAccess.GetDataSet("[dbo].[LocalConveyance_SelectLocalClaimDetails]", CommandType.StoredProcedure, objSqlParameter);
                    // A header row is required. Without one, the response is "No Request to
                    // Display." and nothing else is filled.
                    if (dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
                    {
                        // Employee Detail 
                        SqlParameter[] objSqlParameterEmp = new SqlParameter[1];
                        objSqlParameterEmp[0] = new SqlParameter("UserID", dsData.Tables[0].Rows[0]["UserID"].ToString());
                        DataTable dtEmpData = DataAccess.GetDataTable("[dbo].[UserDetails_Select]", CommandType.StoredProcedure, objSqlParameterEmp);
                        // If UserDetails_Select returns no row, the employee fields stay unset,
                        // but the rest of the claim is still returned.
                        if (dtEmpData.Rows.Count > 0)
                        {
                            DataRow dr = dtEmpData.Rows[0];
                            objRes.EmpCode = dr["Emp_Code"].ToString();
                            objRes.EmpName = dr["Name"].ToString();
                            objRes.EmpDepartment = dr["Dept_Name"].ToString();
                            objRes.EmpDesignation = dr["Desg_desc"].ToString();
                            objRes.EmpLocation = dr["Locn_desc"].ToString();
                            objRes.EmpDOJ = dr["DOJ"].ToString();
                        }
                        // A non-empty Type marks an approver's view. That view shows the
                        // amount-entry field, while the owner's view shows the read-only amount.
                        if (!string.IsNullOrEmpty(Req.Type))
                        {
                            objRes.IsEnterAmountVisable = true;
                            objRes.IsAmountVisable = false;
                        }
                        else
                        {
                            objRes.IsAmountVisable = true;
                            objRes.IsEnterAmountVisable = false;
                        }
                        objRes.EmpID = dsData.Tables[0].Rows[0]["UserId"].ToString();
                        objRes.ReqNo = dsData.Tables[0].Rows[0]["reqno"].ToString();
                        // The first approver level whose status is "0" is the current one.
                        // ApprovalAmount becomes the previous level's amount, or the total for
                        // level 1, and Amount becomes the current level's amount. For example,
                        // status1 "1" and status2 "0" give ApprovalAmount = APPROVER1_AMOUNT and
                        // Amount = APPROVER2_AMOUNT. When all four statuses are non-zero, both
                        // fields take TOTAL_AMOUNT.
                        if (dsData.Tables[0].Rows[0]["APPROVER1_STATUS"].ToString() == "0")
                        {
                            objRes.ApprovalAmount = dsData.Tables[0].Rows[0]["TOTAL_AMOUNT"].ToString();
                            objRes.Amount = dsData.Tables[0].Rows[0]["APPROVER1_AMOUNT"].ToString();
                        }
                        else if (dsData.Tables[0].Rows[0]["APPROVER2_STATUS"].ToString() == "0")
                        {
                            objRes.ApprovalAmount = dsData.Tables[0].Rows[0]["APPROVER1_AMOUNT"].ToString();
                            objRes.Amount = dsData.Tables[0].Rows[0]["APPROVER2_AMOUNT"].ToString();
                        }
                        else if (dsData.Tables[0].Rows[0]["APPROVER3_STATUS"].ToString() == "0")
                        {
                            objRes.ApprovalAmount = dsData.Tables[0].Rows[0]["APPROVER2_AMOUNT"].ToString();
                            objRes.Amount = dsData.Tables[0].Rows[0]["APPROVER3_AMOUNT"].ToString();
                        }
                        else if (dsData.Tables[0].Rows[0]["APPROVER4_STATUS"].ToString() == "0")
                        {
                            objRes.ApprovalAmount = dsData.Tables[0].Rows[0]["APPROVER3_AMOUNT"].ToString();
                            objRes.Amount = dsData.Tables[0].Rows[0]["APPROVER4_AMOUNT"].ToString();
                        }
                        else
                        {
                            objRes.ApprovalAmount = dsData.Tables[0].Rows[0]["TOTAL_AMOUNT"].ToString();
                            objRes.Amount = dsData.Tables[0].Rows[0]["TOTAL_AMOUNT"].ToString();
                        }
                        objRes.GrandTotal = dsData.Tables[0].Rows[0]["TOTAL_AMOUNT"].ToString();
                        objRes.MiscAmount = dsData.Tables[0].Rows[0]["Misc_total"].ToString();
                        objRes.LocalConvAmount = dsData.Tables[0].Rows[0]["LocalConveyance_Total"].ToString();
                        // Cancel details are filled only when cancel_status is "1". The display
                        // text comes from the separate cancelstatus column.
                        if (dsData.Tables[0].Rows[0]["cancel_status"].ToString() == "1")
                        {
                            objRes.IsCancelDetailsVisable = true;
                            objRes.CancelStatus = dsData.Tables[0].Rows[0]["cancelstatus"].ToString();
                            objRes.CancelDate = dsData.Tables[0].Rows[0]["cancel_datetime"].ToString();
                        }
                        // The RM section, with its date, remarks and amount, appears once level 1
                        // is no longer "0". Before that, only the RM status text is sent.
                        if (dsData.Tables[0].Rows[0]["APPROVER1_STATUS"].ToString() != "0")
                        {
                            objRes.IsRMStatusVisable = true;
                            objRes.IsRMStatusAmountVisable = true;
                            objRes.RMStatus = dsData.Tables[0].Rows[0]["rmStatus"].ToString();
                            objRes.RMApprovalDate = dsData.Tables[0].Rows[0]["APPROVER1_DATE"].ToString();
                            objRes.RMRemarks = dsData.Tables[0].Rows[0]["Approver1_Remarks"].ToString();
                            objRes.RMApprovalAmount = dsData.Tables[0].Rows[0]["APPROVER1_AMOUNT"].ToString();
                        }
                        else { objRes.RMStatus = dsData.Tables[0].Rows[0]["rmStatus"].ToString(); }
                        // The finance section follows the same rule as the RM section, but for
                        // level 2.
                        if (dsData.Tables[0].Rows[0]["APPROVER2_STATUS"].ToString()!="0")
                        {
                            objRes.IsFinanceStatusVisable = true;
                            objRes.IsFinanceStatusAmountVisable = true;
                            objRes.FinanceStatus = dsData.Tables[0].Rows[0]["FinanceStatus"].ToString();
                            objRes.FinanceApprovalDate = dsData.Tables[0].Rows[0]["APPROVER2_DATE"].ToString();
                            objRes.FinanceRemarks = dsData.Tables[0].Rows[0]["Approver2_Remarks"].ToString();
                            objRes.FinanceApprovalAmount = dsData.Tables[0].Rows[0]["APPROVER2_AMOUNT"].ToString();
                        }
                        else
                        {
                            objRes.FinanceStatus = dsData.Tables[0].Rows[0]["FinanceStatus"].ToString();
                        }
                        // The cancel button appears only for the claim's owner in the owner view
                        // (empty Type), and only while the claim is neither cancelled nor acted on
                        // at level 1.
                        if (dsData.Tables[0].Rows[0]["UserID"].ToString() == Req.UserID && string.IsNullOrEmpty(Req.Type))
                        {
                            if (dsData.Tables[0].Rows[0]["cancel_status"].ToString() == "0" && dsData.Tables[0].Rows[0]["APPROVER1_STATUS"].ToString()=="0")
                            {
                                objRes.IsCancelButtonVisable = true;
                            }

                        }
                        // The comparison is an exact, case-sensitive match on "Pending", the value
                        // LCPendingDetails puts on each row.
                        if (Req.Type == "Pending")
                        {
                            objRes.IsApprovalButtonVisable = true;
                        }
                        List<LCViewListRes> lstViewRes = new List<LCViewListRes>();
                        for (int i = 0; i < dsData.Tables[1].Rows.Count; i++)
                        {
                            // FilePath is empty when file_path is empty. Otherwise it is the Url
                            // setting followed by "/LocalConveyance/LocalConyDetailsDocument/" and
                            // the stored name, so a Url ending in a slash gives a double slash in
                            // the link.
                            lstViewRes.Add(new LCViewListRes
                            {
                                DateOfTravel = dsData.Tables[1].Rows[i]["TRDATE"].ToString(),
                                City = dsData.Tables[1].Rows[i]["CITYNAME"].ToString(),
                                From = dsData.Tables[1].Rows[i]["FROM_PLACE"].ToString(),
                                To = dsData.Tables[1].Rows[i]["TO_PLACE"].ToString(),
                                Mode = dsData.Tables[1].Rows[i]["MODE"].ToString(),
                                ArrangeBy = dsData.Tables[1].Rows[i]["Arranged_by"].ToString(),
                                KM = Convert.ToString(dsData.Tables[1].Rows[i]["KM"]),
                                Amount = Convert.ToString(dsData.Tables[1].Rows[i]["Amount"]),
                                VehicleNo = dsData.Tables[1].Rows[i]["VEHICLE_NO"].ToString(),
                                Purpose = dsData.Tables[1].Rows[i]["PURPOSE"].ToString(),
                                SupportDoc = dsData.Tables[1].Rows[i]["SDOC"].ToString(),
                                FilePath = dsData.Tables[1].Rows[i]["file_path"].ToString() == string.Empty ? "" : URLPath + "/LocalConveyance/LocalConyDetailsDocument/" + dsData.Tables[1].Rows[i]["file_path"].ToString(),
                            });
                        }
                        List<LCMiscViewListRes> lstMiscViewRes = new List<LCMiscViewListRes>();
                        for (int i = 0; i < dsData.Tables[2].Rows.Count; i++)
                        {
                            // Miscellaneous links use the fileupload column and the miscellaneous
                            // folder, which is the same folder SubmitLocalConveyance writes into.
                            lstMiscViewRes.Add(new LCMiscViewListRes
                            {
                                Particular = dsData.Tables[2].Rows[i]["Particular"].ToString(),
                                Amount = dsData.Tables[2].Rows[i]["Amount"].ToString(),
                                SupportDoc = dsData.Tables[2].Rows[i]["sdoc"].ToString(),
                                FilePath = dsData.Tables[2].Rows[i]["fileupload"].ToString() == string.Empty ? "" : URLPath + "/LocalConveyance/LocalConyMiscellaneous_Doc/" + dsData.Tables[2].Rows[i]["fileupload"].ToString(),
                            });
                        }
                        objRes.LCViewListRes = lstViewRes;
                        objRes.LCMiscViewListRes = lstMiscViewRes;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        objRes.Message = "No Request to Display.";
                        objRes.Status = false;
                    }
                }
                else
                {
                    objRes.Message = "Invalid User ID.";
                    objRes.Status = false;
                }
            }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }
        #endregion

        #region Action
        /// <summary>
        /// Shared step for approve, disapprove and cancel. It sends the action code, claim id,
        /// acting user and approved amount to LOCAL_CONVEYANCE_APPROV_DISAPP. Empty Remarks and
        /// Amount become NULL, and an empty Type is sent as "UserView". Mail goes out only when the
        /// caller supplied a non-empty Type.
        /// </summary>
        void Action(string sts, string ReqID, string Remarks, string EmpID, string Type, string Amount)
        {
            SqlParameter[] objSqlParameter = new SqlParameter[6];
            objSqlParameter[0] = new SqlParameter("@ID", ReqID);
            objSqlParameter[1] = new SqlParameter("@ACTION", sts);
            if (string.IsNullOrEmpty(Remarks))
            {
                objSqlParameter[2] = new SqlParameter("@REMARK", DBNull.Value);
            }
            else
            {
                objSqlParameter[2] = new SqlParameter("@REMARK", Remarks);

            }
            objSqlParameter[3] = new SqlParameter("@USERSID", EmpID);

            if (string.IsNullOrEmpty(Amount))
            {
                objSqlParameter[4] = new SqlParameter("@APPAMOUNT", DBNull.Value);
            }
            else
            {
                objSqlParameter[4] = new SqlParameter("@APPAMOUNT", Amount);

            }
            // An empty Type is replaced with "UserView" in the parameter only. The local Type
            // stays empty, so the mail check below still sees it as empty.
            if (string.IsNullOrEmpty(Type))
            {
                objSqlParameter[5] = new SqlParameter("@Type", "UserView");

            }
            else
            {
                objSqlParameter[5] = new SqlParameter("@Type", Type);

            }
            DataAccess.ExecuteDMLQuery("[DBO].[LOCAL_CONVEYANCE_APPROV_DISAPP]", CommandType.StoredProcedure, objSqlParameter);
            Mail_LocalConveyance objMail = new Mail_LocalConveyance();
            if (!string.IsNullOrEmpty(Type))
            {
                // The mail status word depends only on sts: "1" gives "Approved", and anything
                // else gives "DisApproved". For example, LCDisapproved passes "2" and so sends
                // "DisApproved".
                objMail.SendMail(ReqID.ToString(), sts == "1" ? "Approved" : "DisApproved");
            }
        }
        /// <summary>
        /// Checks the approval amount, records the approval through Action with code "1", and then
        /// pushes a notice to the employee's device if one is registered. The amount must be at
        /// least 1 and must not exceed GrandTotal when both values are given.
        /// </summary>
        public LCSaveRes LCApproved(LCActionReq Req, string tokenNo)
        {
            LCSaveRes objRes = new LCSaveRes();
            if (Req.TokenNo == tokenNo)
            {
                // This check runs before the GrandTotal comparison. A null Amount converts to 0
                // and is rejected here. For example, "0.5" is rejected and "1" passes.
                if (Convert.ToDouble(Req.Amount) < 1)
                {
                    objRes.Message = "Please enter approval amount.";
                    objRes.Status = false;
                    return objRes;
                }

                if (!string.IsNullOrEmpty(Req.GrandTotal) && !string.IsNullOrEmpty(Req.Amount))
                {
                    // Equal values are allowed and only a larger amount is rejected. For example,
                    // GrandTotal "500" with Amount "600" fails, and with Amount "500" it passes.
                    if (Convert.ToDouble(Req.GrandTotal) < Convert.ToDouble(Req.Amount))
                    {
                        objRes.Message = "Approval amount should be less than approved total Or Total amount.";
                        objRes.Status = false;
                        return objRes;
                    }
                }
                Action("1", Req.ReqID, Req.Remarks, Req.EmpID, Req.Type, Req.Amount);
                // Send FCIM
                SqlParameter[] SqlParametersUser = new SqlParameter[1];
                SqlParametersUser[0] = new SqlParameter("@UserID", Req.EmpID);
                // The notice goes to the employee named by Req.EmpID, using the UserDeviceID
                // column. Compare the submit path, which uses the RM's device.
                DataTable dtuser = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, SqlParametersUser);
                if (dtuser.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dtuser.Rows[0]["UserDeviceID"].ToString()))
                    {
                        string Message = "";
                        Message = "Your local conveyance request approve.";
                        FCMPushNotification.SendPushNotification(dtuser.Rows[0]["UserDeviceID"].ToString(), Message);
                        SqlParameter[] SqlParametersFCM = new SqlParameter[3];
                        SqlParametersFCM[0] = new SqlParameter("@UserID", Req.EmpID);
                        SqlParametersFCM[1] = new SqlParameter("@Message", Message);
                        SqlParametersFCM[2] = new SqlParameter("@ModuleID", "4");
                        DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, SqlParametersFCM);
                    }
                }
                objRes.Message = "Approved Successfully";
                objRes.Status = true;
                return objRes;
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
                return objRes;
            }

        }

        /// <summary>
        /// Records the rejection through Action with code "2". No amount check is made; an empty
        /// Amount is sent as NULL. It then pushes and stores a notice for the employee's device, as
        /// LCApproved does.
        /// </summary>
        public LCSaveRes LCDisapproved(LCActionReq Req, string tokenNo)
        {

            LCSaveRes objRes = new LCSaveRes();
            if (Req.TokenNo == tokenNo)
            {
                Action("2", Req.ReqID, Req.Remarks, Req.EmpID, Req.Type, Req.Amount);
                // Send FCIM
                SqlParameter[] SqlParametersUser = new SqlParameter[1];
                SqlParametersUser[0] = new SqlParameter("@UserID", Req.EmpID);
                DataTable dtuser = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, SqlParametersUser);
                if (dtuser.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dtuser.Rows[0]["UserDeviceID"].ToString()))
                    {
                        string Message = "";
                        Message = "Your local conveyance request disapprove.";
                        FCMPushNotification.SendPushNotification(dtuser.Rows[0]["UserDeviceID"].ToString(), Message);
                        SqlParameter[] SqlParametersFCM = new SqlParameter[3];
                        SqlParametersFCM[0] = new SqlParameter("@UserID", Req.EmpID);
                        SqlParametersFCM[1] = new SqlParameter("@Message", Message);
                        SqlParametersFCM[2] = new SqlParameter("@ModuleID", "4");
                        DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, SqlParametersFCM);
                    }
                }
                objRes.Message = "Disapproved Successfully";
                objRes.Status = true;
                return objRes;
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
                return objRes;
            }
        }
        /// <summary>
        /// Passes action code "1" together with the request's Type, Remarks and Amount, and sends
        /// no push notification. Mail goes out only when Type is non-empty, and in that case it
        /// reads "Approved" because the code is "1".
        /// </summary>
        public LCSaveRes LCCancel(LCActionReq Req, string tokenNo)
        {
            LCSaveRes objRes = new LCSaveRes();

            if (Req.TokenNo == tokenNo)
            {
                Action("1", Req.ReqID, Req.Remarks, Req.EmpID, Req.Type, Req.Amount);
                objRes.Message = "Cancelled Successfully";
                objRes.Status = true;
                return objRes;
            }
            else
            {
                objRes.Message = "Invalid Token Number.";
                objRes.Status = false;
                return objRes;
            }

        }
        #endregion



    }
}
