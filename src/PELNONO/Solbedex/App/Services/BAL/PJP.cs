/*
 * Serves the PJP (journey plan) request workflow. Each public method compares the request's token
 * with the token passed in, checks one identifying field, runs a stored procedure or parameterised
 * SQL through DataAccess, and maps the rows into a response model carrying Message and Status.
 * CheckEligibility yields the PJP ID and locations. AddPjp, DeletePjpDetails and ClearPjpDetails
 * edit the detail lines under that ID, and SubmitPjpDetails turns them into a numbered request and
 * triggers notification mail. The list methods, ViewRequestDetails and the approve, disapprove and
 * cancel actions then drive review. No state is shared between calls, and the private mail helpers
 * build HTML from PJP_ViewDetail_ByID results.
 */
using PELNONO.BaseLibrary;
using PELNONO.Solbedex.BaseLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;


namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls; every method builds its own
    /// parameter array and response object and talks to the database only through the static
    /// DataAccess helpers.
    /// </summary>
    public class PJP
    {
        /// <summary>
        /// Returns the caller's PJP ID together with the active location list. Checks run in order:
        /// token, then a non-empty UserID, then a row from Pjp_REQUISITION_Insert_Details. Each
        /// failure sets Status false with its own message. Success is reported even when no active
        /// locations exist; PjpLocationList is then left unset rather than empty.
        /// </summary>
        public PjpLocationRes CheckEligibility(PjpBasicReq Req, string tokenNo)
        {
            PjpLocationRes resMdl = new PjpLocationRes();
            // Ordinal string comparison against the token handed to this method by its caller; on
            // a mismatch no database call is made, and the same guard opens every public method
            // below.
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[1];
                    _arrPara[0] = new SqlParameter("@UserID", Req.UserID);
                    // Only the first table and its first row are read. The Pjp_ID found there is
                    // the same key that AddPjp sends as @Pjp_ID and ClearPjpDetails matches
                    // against Pjp_ID.
                    DataSet dsPjp = PELNONO.BaseLibrary.DataAccess.GetDataSet("[DBO].[Pjp_REQUISITION_Insert_Details]", CommandType.StoredProcedure, _arrPara);
                    if (dsPjp.Tables[0].Rows.Count > 0)
                    {
                        resMdl.PjpID = dsPjp.Tables[0].Rows[0]["Pjp_ID"].ToString();
                    }
                    else
                    {
                        // Early return: a user without a PJP row gets neither a PjpID nor a
                        // location list, and the location query is skipped.
                        resMdl.Message = "Your PJP Eligibility Not Set.";
                        resMdl.Status = false;
                        return resMdl;
                    }
                    // The location list is not filtered by user: every location with Status=1 is
                    // returned. There is no ORDER BY, so the order is whatever the server yields.
                    DataTable dtLocation = PELNONO.BaseLibrary.DataAccess.GetDataTable("SELECT Locn_code, Locn_desc FROM [dbo].[Users_Locations] WHERE Status=1", CommandType.Text, null);
                    if (dtLocation.Rows.Count > 0)
                    {
                        List<PjpLocationList> _objLocationList = new List<PjpLocationList>();
                        // Convert.ToString turns a DBNull code into an empty string, and
                        // DBNull.ToString also gives an empty string, so null columns never throw
                        // here.
                        for (int i=0; i< dtLocation.Rows.Count;i++)
                        {
                            _objLocationList.Add(new PjpLocationList()
                            {
                                LocationID=Convert.ToString(dtLocation.Rows[i]["Locn_code"]),
                                LocationName=dtLocation.Rows[i]["Locn_desc"].ToString()
                            });
                        }
                        resMdl.PjpLocationList = _objLocationList;
                    }
                    // Reached only after a PJP row was found, so Status true always comes with a
                    // PjpID.
                    resMdl.Message = "Success";
                    resMdl.Status = true;
                }
                else
                {
                    resMdl.Message = "Invalid User ID";
                    resMdl.Status = false;
                }
            }
            else
            {
                resMdl.Message = "Invalid Token Number.";
                resMdl.Status = false;
            }
            return resMdl;
        }

        /// <summary>
        /// Inserts one detail line under Req.PJPID through PJP_Details_Insert, then re-reads the
        /// user's data with PJP_Select. The response therefore carries the refreshed expense lines
        /// whether or not the insert succeeded. Success is decided only by the procedure's return
        /// value being exactly 1.
        /// </summary>
        public PjpAddRes AddPjp(PjpAddReq Req, string tokenNo)
        {
            PjpAddRes resMdl = new PjpAddRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.PJPID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[10];
                    _arrPara[0] = new SqlParameter("@Pjp_ID", Req.PJPID);
                    // A JSON-escaped backslash-slash pair in the date text is reduced to a plain
                    // slash before CommonFunction.DateConvert receives it. A null PJPDate throws
                    // on Replace before any database work.
                    _arrPara[1] = new SqlParameter("@Pjp_Date", CommonFunction.DateConvert(Req.PJPDate.Replace("\\/", "/")));
                    _arrPara[2] = new SqlParameter("@Pjp_From", Req.From);
                    _arrPara[3] = new SqlParameter("@Pjp_To", Req.To);
                    _arrPara[4] = new SqlParameter("@MarketName", Req.MarketName);
                    _arrPara[5] = new SqlParameter("@Distributor", Req.Distributor);
                    _arrPara[6] = new SqlParameter("@LocId", Req.Location);
                    _arrPara[7] = new SqlParameter("@Travel_Mode", Req.ModeOfTravel);
                    _arrPara[8] = new SqlParameter("@Amount", Req.Amount);
                    // Receives the integer the procedure RETURNs. It is read back only after
                    // ExecuteDMLQuery has run.
                    _arrPara[9] = new SqlParameter("ReturnValue", DbType.Int32);
                    _arrPara[9].Direction = ParameterDirection.ReturnValue;


                    DataAccess.ExecuteDMLQuery("[DBO].[PJP_Details_Insert]", CommandType.StoredProcedure, _arrPara);

                    // A SQL Server procedure that ends without an explicit RETURN yields 0. That
                    // string is "0", which falls into the "Not Added." branch.
                    string ReturnValue = _arrPara[9].Value.ToString();


                    // The refresh is keyed by Req.UserID rather than by the PJPID just written, so
                    // it reflects whatever PJP_Select returns for that user.
                    SqlParameter[] _arrPara1 = new SqlParameter[1];
                    _arrPara1[0] = new SqlParameter("@UserID", Req.UserID);

                    DataSet ds1 = PELNONO.BaseLibrary.DataAccess.GetDataSet("[dbo].[PJP_Select]", CommandType.StoredProcedure, _arrPara1);
                    // ListCount is the row count of the first result set, while the expense lines
                    // come from the second. PJP_Select must return at least two tables, or
                    // indexing Tables[1] throws.
                    resMdl.ListCount = ds1.Tables[0].Rows.Count.ToString();
                    if (ds1.Tables[1].Rows.Count > 0)
                    {
                        DataTable dtPjpAdd = ds1.Tables[1];
                        List<PjpExpenseList> _objPjpExpenseList = new List<PjpExpenseList>();
                        for (int i = 0; i < dtPjpAdd.Rows.Count; i++)
                        {
                            // ExpID carries the row's ID column; DeletePjpDetails deletes by
                            // ID=@ExpID, so this is the value sent back to remove a single line.
                            // The lower-case "location" lookup still resolves, because
                            // DataColumnCollection falls back to a case-insensitive name match
                            // when no exact match exists.
                            _objPjpExpenseList.Add(new PjpExpenseList()
                            {
                                ExpID=Convert.ToString(dtPjpAdd.Rows[i]["ID"]),
                                PJPDate = dtPjpAdd.Rows[i]["Pjp_Date"].ToString(),
                                From = dtPjpAdd.Rows[i]["Pjp_From"].ToString(),
                                To = dtPjpAdd.Rows[i]["Pjp_To"].ToString(),
                                MarketName = dtPjpAdd.Rows[i]["MarketName"].ToString(),
                                Distributer = dtPjpAdd.Rows[i]["Distributor"].ToString(),
                                Location = dtPjpAdd.Rows[i]["location"].ToString(),
                                TravelMode = dtPjpAdd.Rows[i]["Travel_Mode"].ToString(),
                                Amount  = dtPjpAdd.Rows[i]["Amount"].ToString()
                            });
                        }
                        resMdl.PjpExpenseList = _objPjpExpenseList;
                    }
                    // Status reflects only the insert's return value. The expense list above was
                    // filled either way, so a "Not Added." reply can still carry lines.
                    if (ReturnValue == "1")
                    {
                        resMdl.Message = "Added Successfully.";
                        resMdl.Status = true;
                    }
                    else
                    {
                        resMdl.Message = "Not Added.";
                        resMdl.Status = false;
                    }
                }
                else
                {
                    resMdl.Message = "Invalid PJP ID";
                    resMdl.Status = false;
                }
            }
            else
            {
                resMdl.Message = "Invalid Token Number.";
                resMdl.Status = false;
            }
            return resMdl;
        }

        /// <summary>
        /// Removes one detail line by its ID with a parameterised DELETE. The affected-row count
        /// from ExecuteDMLQuery is not consulted, so an ID that matches no row still gets Status
        /// true and "Deleted Successfully.".
        /// </summary>
        public PjpDeleteRes DeletePjpDetails(PjpDeleteReq Req, string tokenNo)
        {
            PjpDeleteRes resMdl = new PjpDeleteRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ExpID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[1];
                    // Typed as SqlDbType.Int while the value is the request string. SqlClient
                    // converts it when the command executes, so a non-numeric ExpID fails at that
                    // point rather than here.
                    _arrPara[0] = new SqlParameter("@ExpID", SqlDbType.Int);
                    _arrPara[0].Value = Req.ExpID;

                    DataAccess.ExecuteDMLQuery("DELETE FROM [DBO].[PJP_REQUISITION_DETAILS] WHERE ID=@ExpID", CommandType.Text, _arrPara);

                    resMdl.Message = "Deleted Successfully.";
                    resMdl.Status = true;
                }
                else
                {
                    resMdl.Message = "Invalid PJP ID";
                    resMdl.Status = false;
                }
            }
            else
            {
                resMdl.Message = "Invalid Token Number.";
                resMdl.Status = false;
            }
            return resMdl;
        }

        /// <summary>
        /// Deletes every detail line stored under one PJP ID in a single statement, the bulk
        /// counterpart of DeletePjpDetails. Only PJP_REQUISITION_DETAILS is touched. The affected
        /// count is not read, so an ID with no lines also reports success, and the reply reuses
        /// PjpDeleteRes.
        /// </summary>
        public PjpDeleteRes ClearPjpDetails(PjpClearReq Req, string tokenNo)
        {
            PjpDeleteRes resMdl = new PjpDeleteRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.PJPID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[1];
                    // Same Int typing as DeletePjpDetails: a non-numeric PJPID is rejected only
                    // when the DELETE executes.
                    _arrPara[0] = new SqlParameter("@PJPID", SqlDbType.Int);
                    _arrPara[0].Value = Req.PJPID;

                    DataAccess.ExecuteDMLQuery("DELETE FROM [DBO].[PJP_REQUISITION_DETAILS] WHERE Pjp_ID=@PJPID", CommandType.Text, _arrPara);

                    resMdl.Message = "Cleare Successfully.";
                    resMdl.Status = true;
                }
                else
                {
                    resMdl.Message = "Invalid PJP ID";
                    resMdl.Status = false;
                }
            }
            else
            {
                resMdl.Message = "Invalid Token Number.";
                resMdl.Status = false;
            }
            return resMdl;
        }

        public PjpSubmitRes SubmitPjpDetails(PjpSubmitReq Req, string tokenNo)
        {
            PjpSubmitRes resMdl = new PjpSubmitRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.PJPID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[5];
                    _arrPara[0] = new SqlParameter("@PJPID ", Req.PJPID);
                    // Output parameter of up to 50 characters; its Value holds the request number
                    // only after the procedure has run.
                    _arrPara[1] = new SqlParameter("@ReqNo ", SqlDbType.VarChar, 50);
                    _arrPara[1].Direction = ParameterDirection.Output;
                    // From this method @is_Submit is always the string "1", and Req.Remarks is
                    // passed as given.
                    _arrPara[2] = new SqlParameter("@is_Submit", "1");
                    _arrPara[3] = new SqlParameter("@Remarks", Req.Remarks);
                    _arrPara[4] = new SqlParameter("ReturnValue", DbType.Int32);
                    _arrPara[4].Direction = ParameterDirection.ReturnValue;

                    DataAccess.ExecuteDMLQuery("[DBO].[PJP_requisition_Insert]", CommandType.StoredProcedure, _arrPara);

                    // Both outputs are read after execution. An output left unset comes back as
                    // DBNull, whose ToString is empty, so the message can show a blank request
                    // number.
                    string ReqNo = _arrPara[1].Value.ToString();
                    string ReturnValue = _arrPara[4].Value.ToString();
                    // Convert.ToInt32 parses the string form again. For example, a return of 57
                    // becomes "57", then 57 > 0, so MailBody is called with "57" as its ReqID
                    // argument. A non-numeric string would throw here.
                    if (Convert.ToInt32(ReturnValue) > 0)
                    {
                        // MailBody catches and logs its own exceptions, so a mail failure never
                        // changes the submission result reported to the caller.
                        MailBody(ReturnValue, ReqNo, Req.UserID);

                        resMdl.Message = "Request Submitted Successfully. Your Request No. " + ReqNo;
                        resMdl.Status = true;
                    }
                    else
                    {
                        resMdl.Message = "Request Not Submitted.";
                        resMdl.Status = false;
                    }
                }
                else
                {
                    resMdl.Message = "Invalid PJP ID";
                    resMdl.Status = false;
                }
            }
            else
            {
                resMdl.Message = "Invalid Token Number.";
                resMdl.Status = false;
            }
            return resMdl;
        }

        public PJPGetDataListRes MyRequest(PjpListReq Req, string tokenNo)
        {
            PJPGetDataListRes listResMdl = new PJPGetDataListRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!String.IsNullOrEmpty(Req.UserID))
                {
                    string ReqNo = Req.ReqNo;

                    // Only the exact empty string becomes "%", the SQL LIKE wildcard for any text.
                    // A null ReqNo is passed on unchanged.
                    if (ReqNo == "")
                        ReqNo = "%";

                    // A null FromDate or ToDate throws on Replace before any database call;
                    // escaped slashes are normalised as in AddPjp.
                    string FromDate = Req.FromDate.Replace("\\/", "/");
                    string ToDate = Req.ToDate.Replace("\\/", "/");

                    // Slots are filled out of order (UserID at index 3). SqlClient binds
                    // stored-procedure parameters by name, so array position does not matter.
                    SqlParameter[] _arrPara = new SqlParameter[6];
                    _arrPara[3] = new SqlParameter("@UserID", Req.UserID);
                    _arrPara[0] = new SqlParameter("@DateType", Req.DateType);
                    _arrPara[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(FromDate));
                    _arrPara[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(ToDate));
                    _arrPara[4] = new SqlParameter("@ReqNo", ReqNo);
                    _arrPara[5] = new SqlParameter("@Type", "UserView");

                    DataTable ds = DataAccess.GetDataTable("[dbo].[PJP_Details_Select]", CommandType.StoredProcedure, _arrPara);

                    if (ds.Rows.Count > 0)
                    {
                        List<PJPGetDataRes> _objPJPGetDataResList = new List<PJPGetDataRes>();
                        for (int i = 0; i < ds.Rows.Count; i++)
                        {
                            _objPJPGetDataResList.Add(
                                new PJPGetDataRes()
                                {
                                    ReqID = Convert.ToString(ds.Rows[i]["PJP_ID"]),
                                    ReqNo = ds.Rows[i]["ReqNo"].ToString(),
                                    EmpCode = ds.Rows[i]["EMP_CODE"].ToString(),
                                    EmpName = ds.Rows[i]["Name"].ToString(),
                                    AppliedDate = Convert.ToString(ds.Rows[i]["CreationDate"]),
                                    Status = ds.Rows[i]["Status"].ToString(),
                                    Type = "UserView"
                                });
                        }
                        // TotalNoOfRecord is the full row count as a string; no paging or trimming
                        // is applied.
                        listResMdl.TotalNoOfRecord = ds.Rows.Count.ToString();
                        listResMdl.objPJPGetDataRes = _objPJPGetDataResList;
                        listResMdl.Status = true;
                        listResMdl.Message = "Success";
                    }
                    else
                    {
                        // An empty result gets Status false and a count of "0". Only the message
                        // separates this case from a token or user-ID failure.
                        listResMdl.TotalNoOfRecord = "0";
                        listResMdl.Message = "No Request to Display.";
                        listResMdl.Status = false;
                    }
                }
                else
                {
                    listResMdl.Message = "Invalid User Id";
                    listResMdl.Status = false;
                }
            }
            else
            {
                listResMdl.Message = "Invalid Token Number.";
                listResMdl.Status = false;
            }
            return listResMdl;
        }

        public PJPGetDataListRes ArchiveRequest(PjpListReq Req, string tokenNo)
        {
            PJPGetDataListRes listResMdl = new PJPGetDataListRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!String.IsNullOrEmpty(Req.UserID))
                {
                    string ReqNo = Req.ReqNo;


                    // Same wildcard rule as MyRequest: only an empty string becomes "%".
                    if (ReqNo == "")
                        ReqNo = "%";

                    string FromDate = Req.FromDate.Replace("\\/", "/");
                    string ToDate = Req.ToDate.Replace("\\/", "/");

                    SqlParameter[] _arrPara = new SqlParameter[6];
                    _arrPara[3] = new SqlParameter("@UserID", Req.UserID);
                    _arrPara[0] = new SqlParameter("@DateType", Req.DateType);
                    _arrPara[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(FromDate));
                    _arrPara[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(ToDate));
                    _arrPara[4] = new SqlParameter("@ReqNo", ReqNo);
                    // This value alone switches PJP_Details_Select to the archived set; the other
                    // five parameters match MyRequest.
                    _arrPara[5] = new SqlParameter("@Type", "Archived");

                    DataTable ds = DataAccess.GetDataTable("[dbo].[PJP_Details_Select]", CommandType.StoredProcedure, _arrPara);

                    if (ds.Rows.Count > 0)
                    {
                        List<PJPGetDataRes> _objPJPGetDataResList = new List<PJPGetDataRes>();
                        for (int i = 0; i < ds.Rows.Count; i++)
                        {
                            _objPJPGetDataResList.Add(
                                new PJPGetDataRes()
                                {
                                    ReqID = Convert.ToString(ds.Rows[i]["PJP_ID"]),
                                    ReqNo = ds.Rows[i]["ReqNo"].ToString(),
                                    EmpCode = ds.Rows[i]["EMP_CODE"].ToString(),
                                    EmpName = ds.Rows[i]["Name"].ToString(),
                                    AppliedDate = Convert.ToString(ds.Rows[i]["CreationDate"]),
                                    ApprovalDate = Convert.ToString(ds.Rows[i]["Approver1_Dates"]),
                                    Status = ds.Rows[i]["Status"].ToString(),
                                    Type = "Archived"
                                });
                        }
                        listResMdl.TotalNoOfRecord = ds.Rows.Count.ToString();
                        listResMdl.objPJPGetDataRes = _objPJPGetDataResList;
                        listResMdl.Status = true;
                        listResMdl.Message = "Success";
                    }
                    else
                    {
                        listResMdl.TotalNoOfRecord = "0";
                        listResMdl.Message = "No Request to Display.";
                        listResMdl.Status = false;
                    }
                }
                else
                {
                    listResMdl.Message = "Invalid User Id";
                    listResMdl.Status = false;
                }
            }
            else
            {
                listResMdl.Message = "Invalid Token Number.";
                listResMdl.Status = false;
            }
            return listResMdl;
        }

        public PJPGetDataListRes PendingRequest(PjpListReq Req, string tokenNo)
        {
            PJPGetDataListRes listResMdl = new PJPGetDataListRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!String.IsNullOrEmpty(Req.UserID))
                {
                    string ReqNo = Req.ReqNo;

                    if (ReqNo == "")
                        ReqNo = "%";

                    string FromDate = Req.FromDate.Replace("\\/", "/");
                    string ToDate = Req.ToDate.Replace("\\/", "/");

                    SqlParameter[] _arrPara = new SqlParameter[6];
                    _arrPara[3] = new SqlParameter("@UserID", Req.UserID);
                    _arrPara[0] = new SqlParameter("@DateType", Req.DateType);
                    _arrPara[1] = new SqlParameter("@FromDate", CommonFunction.DateConvert(FromDate));
                    _arrPara[2] = new SqlParameter("@ToDate", CommonFunction.DateConvert(ToDate));
                    _arrPara[4] = new SqlParameter("@ReqNo", ReqNo);
                    // The result set for "Pending" must include a Type column, since each mapped
                    // row reads it.
                    _arrPara[5] = new SqlParameter("@Type", "Pending");

                    DataTable ds = DataAccess.GetDataTable("[dbo].[PJP_Details_Select]", CommandType.StoredProcedure, _arrPara);

                    if (ds.Rows.Count > 0)
                    {
                        List<PJPGetDataRes> _objPJPGetDataResList = new List<PJPGetDataRes>();
                        for (int i = 0; i < ds.Rows.Count; i++)
                        {
                            _objPJPGetDataResList.Add(
                                new PJPGetDataRes()
                                {
                                    ReqID = Convert.ToString(ds.Rows[i]["PJP_ID"]),
                                    ReqNo = ds.Rows[i]["ReqNo"].ToString(),
                                    EmpCode = ds.Rows[i]["EMP_CODE"].ToString(),
                                    EmpName = ds.Rows[i]["Name"].ToString(),
                                    AppliedDate = Convert.ToString(ds.Rows[i]["CreationDate"]),
                                    Status = ds.Rows[i]["Status"].ToString(),
                                    Type = ds.Rows[i]["Type"].ToString()
                                });
                        }
                        listResMdl.TotalNoOfRecord = ds.Rows.Count.ToString();
                        listResMdl.objPJPGetDataRes = _objPJPGetDataResList;
                        listResMdl.Status = true;
                        listResMdl.Message = "Success";
                    }
                    else
                    {
                        listResMdl.TotalNoOfRecord = "0";
                        listResMdl.Message = "No Request to Display.";
                        listResMdl.Status = false;
                    }
                }
                else
                {
                    listResMdl.Message = "Invalid User Id";
                    listResMdl.Status = false;
                }
            }
            else
            {
                listResMdl.Message = "Invalid Token Number.";
                listResMdl.Status = false;
            }
            return listResMdl;
        }

        /// <summary>
        /// Builds the detail view for one request from pjp_ViewDetail_ByID: table 0 is the header
        /// row and table 1 the PJP lines. The requester's profile is then fetched with
        /// UserDetails_Select, and visibility flags are set from status columns and Req.Type.
        /// Profile fields stay unset when the user lookup finds nothing, but the call still
        /// succeeds.
        /// </summary>
        public PjpViewRes ViewRequestDetails(PjpViewReq Req, string tokenNo)
        {
            PjpViewRes resMdl = new PjpViewRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ReqID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[1];
                    _arrPara[0] = new SqlParameter("@ReqID", Req.ReqID);
                    // Table 1 is indexed whenever table 0 has a row, so the procedure must return
                    // both result sets in that case.
                    DataSet ds = DataAccess.GetDataSet("[dbo].[pjp_ViewDetail_ByID]", CommandType.StoredProcedure, _arrPara);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        //emp 
                        SqlParameter[] arr = new SqlParameter[1];
                        // The profile looked up belongs to the header row's UserID, not the
                        // caller. An approver opening the request therefore sees the applicant's
                        // code, name, department, designation, location and joining date.
                        arr[0] = new SqlParameter("UserID", ds.Tables[0].Rows[0]["UserID"].ToString());
                        DataTable _dtuser = DataAccess.GetDataTable("[dbo].[UserDetails_Select]", CommandType.StoredProcedure, arr);
                        if (_dtuser.Rows.Count > 0)
                        {
                            DataRow _objUser = _dtuser.Rows[0];
                            resMdl.EmpCode = _objUser["EMP_CODE"].ToString();
                            resMdl.EmpName = _objUser["Name"].ToString();
                            resMdl.EmpDepartment = _objUser["DEPT_Name"].ToString();
                            resMdl.EmpDesignation = _objUser["Desg_Desc"].ToString();
                            resMdl.EmpLocation = _objUser["Locn_desc"].ToString();
                            resMdl.EmpDOJ = _objUser["DOJ"].ToString();
                        }

                        // EmpID, ReqNo, ReqDate and Remarks come straight from the header row and
                        // are filled even when the profile lookup returned nothing.
                        resMdl.EmpID = ds.Tables[0].Rows[0]["UserID"].ToString();
                        resMdl.ReqNo = ds.Tables[0].Rows[0]["ReqNo"].ToString();
                        resMdl.ReqDate = ds.Tables[0].Rows[0]["CreationDate"].ToString();

                        resMdl.Remarks = ds.Tables[0].Rows[0]["Remark"].ToString();

                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            List<PJPViewList> _objPJPViewList = new List<PJPViewList>();
                            for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                            {
                                // ExpID is filled from Pjp_ID here, whereas AddPjp fills ExpID
                                // from the line's ID column. Values taken from this list are not
                                // the per-line IDs DeletePjpDetails deletes by.
                                _objPJPViewList.Add(new PJPViewList()
                                {
                                    ExpID = Convert.ToString(ds.Tables[1].Rows[i]["Pjp_ID"]),
                                    EmployeeName = ds.Tables[1].Rows[i]["Name"].ToString(),
                                    AppliedDate = ds.Tables[1].Rows[i]["CreationDate"].ToString(),
                                    From = ds.Tables[1].Rows[i]["Pjp_From"].ToString(),
                                    To = Convert.ToString(ds.Tables[1].Rows[i]["Pjp_To"]),
                                    MarketName = ds.Tables[1].Rows[i]["MarketName"].ToString(),
                                    Distributor = ds.Tables[1].Rows[i]["Distributor"].ToString(),
                                    Location = ds.Tables[1].Rows[i]["Location"].ToString(),
                                    TravelBy = ds.Tables[1].Rows[i]["Travel_Mode"].ToString(),
                                    Amount = ds.Tables[1].Rows[i]["Amount"].ToString()
                                });
                            }
                            resMdl.PJPViewList = _objPJPViewList;
                        }

                        // Cancellation details are shown whenever cancel_status is "1", whatever
                        // Req.Type is.
                        if (ds.Tables[0].Rows[0]["cancel_status"].ToString() == "1")
                        {
                            resMdl.IsCancelDetailsVisable = true;
                            resMdl.CancelStatus = ds.Tables[0].Rows[0]["CancelBy"].ToString();
                            resMdl.CancelRemarks = ds.Tables[0].Rows[0]["Cancel_Remarks"].ToString();
                            resMdl.CancelDate = ds.Tables[0].Rows[0]["Cancel_Dates"].ToString();
                        }

                        // The cancel button appears only in the applicant's view, only while
                        // Approver1_Status is "0" and only while Cancel_Status is "0". For
                        // example, Approver1_Status "1" with Cancel_Status "0" hides it.
                        if (Req.Type == "UserView")
                        {
                            if (ds.Tables[0].Rows[0]["Approver1_Status"].ToString() == "0")
                            {
                                if (ds.Tables[0].Rows[0]["Cancel_Status"].ToString() == "0")
                                {
                                    resMdl.IsCancelButtonVisable = true;
                                }
                            }
                        }

                        // Any Approver1_Status other than "0" shows the first approver's decision,
                        // date and remarks. The "RM Status" name contains a space and must match
                        // the procedure's column exactly.
                        if (ds.Tables[0].Rows[0]["Approver1_Status"].ToString() != "0")
                        {
                            resMdl.IsFirstApprovalDetailsVisable = true;
                            resMdl.RMStatus = ds.Tables[0].Rows[0]["RM Status"].ToString();
                            resMdl.Approver1_Date = ds.Tables[0].Rows[0]["Approver1_Date"].ToString();
                            resMdl.Approver1_Remarks = ds.Tables[0].Rows[0]["Approver1_Remarks"].ToString();
                        }

                        // The approve/disapprove button depends only on Req.Type, not on whether
                        // the request is still pending or already cancelled.
                        if (Req.Type == "Level1" || Req.Type == "Level2")
                        {
                            resMdl.IsApprovalbuttonVisable = true;
                        }
                        resMdl.Status = true;
                        resMdl.Message = "Success";
                    }
                    else
                    {
                        resMdl.Message = "No Request to Display.";
                        resMdl.Status = false;
                    }
                }
                else
                {
                    resMdl.Message = "Invalid Request Id";
                    resMdl.Status = false;
                }
            }
            else
            {
                resMdl.Message = "Invalid Token Number.";
                resMdl.Status = false;
            }
            return resMdl;
        }

        public PjpApprovalRes CancelRequest(PjpApprovalReq Req, string tokenNo)
        {
            PjpApprovalRes resMdl = new PjpApprovalRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ReqID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[6];
                    _arrPara[0] = new SqlParameter("@ReqID", Req.ReqID);
                    _arrPara[1] = new SqlParameter("@ActionBy", Req.UserID);
                    _arrPara[2] = new SqlParameter("@Remarks", Req.Remarks);
                    _arrPara[3] = new SqlParameter("@Type", Req.Type);
                    _arrPara[4] = new SqlParameter("@ActionStatus", "1");
                    _arrPara[5] = new SqlParameter("ReturnValue", DbType.Int32);
                    _arrPara[5].Direction = ParameterDirection.ReturnValue;

                    // Success depends solely on ExecuteDMLQuery returning a value above zero.
                    if (DataAccess.ExecuteDMLQuery("[dbo].[PJP_ApproveDis_Update]", CommandType.StoredProcedure, _arrPara) > 0)
                    {
                        resMdl.Message = "Cancelled Successfully.";
                        resMdl.Status = true;
                    }
                    else
                    {
                        resMdl.Message = "Not Cancelled.";
                        resMdl.Status = false;
                    }
                }
                else
                {
                    resMdl.Message = "Invalid Request ID.";
                    resMdl.Status = false;
                }
            }
            else
            {
                resMdl.Message = "Invalid Token Number.";
                resMdl.Status = false;
            }
            return resMdl;
        }

        public PjpApprovalRes ApproveRequest(PjpApprovalReq Req, string tokenNo)
        {
            PjpApprovalRes resMdl = new PjpApprovalRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ReqID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[6];
                    _arrPara[0] = new SqlParameter("@ReqID", Req.ReqID);
                    _arrPara[1] = new SqlParameter("@ActionBy", Req.UserID);
                    _arrPara[2] = new SqlParameter("@Remarks", Req.Remarks);
                    _arrPara[3] = new SqlParameter("@Type", Req.Type);
                    _arrPara[4] = new SqlParameter("@ActionStatus", "1");
                    _arrPara[5] = new SqlParameter("ReturnValue", DbType.Int32);
                    _arrPara[5].Direction = ParameterDirection.ReturnValue;

                    if (DataAccess.ExecuteDMLQuery("[dbo].[PJP_ApproveDis_Update]", CommandType.StoredProcedure, _arrPara) > 0)
                    {
                        resMdl.Message = "Approved Successfully.";
                        resMdl.Status = true;
                    }
                    else
                    {
                        resMdl.Message = "Not Approved.";
                        resMdl.Status = false;
                    }
                }
                else
                {
                    resMdl.Message = "Invalid Request ID.";
                    resMdl.Status = false;
                }
            }
            else
            {
                resMdl.Message = "Invalid Token Number.";
                resMdl.Status = false;
            }
            return resMdl;
        }

        public PjpApprovalRes DisapproveRequest(PjpApprovalReq Req, string tokenNo)
        {
            PjpApprovalRes resMdl = new PjpApprovalRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ReqID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[6];
                    _arrPara[0] = new SqlParameter("@ReqID", Req.ReqID);
                    _arrPara[1] = new SqlParameter("@ActionBy", Req.UserID);
                    _arrPara[2] = new SqlParameter("@Remarks", Req.Remarks);
                    _arrPara[3] = new SqlParameter("@Type", Req.Type);
                    _arrPara[4] = new SqlParameter("@ActionStatus", "2");
                    _arrPara[5] = new SqlParameter("ReturnValue", DbType.Int32);
                    _arrPara[5].Direction = ParameterDirection.ReturnValue;

                    if (DataAccess.ExecuteDMLQuery("[dbo].[PJP_ApproveDis_Update]", CommandType.StoredProcedure, _arrPara) > 0)
                    {
                        resMdl.Message = "Disapproved Successfully.";
                        resMdl.Status = true;
                    }
                    else
                    {
                        resMdl.Message = "Not Disapproved.";
                        resMdl.Status = false;
                    }
                }
                else
                {
                    resMdl.Message = "Invalid Request ID.";
                    resMdl.Status = false;
                }
            }
            else
            {
                resMdl.Message = "Invalid Token Number.";
                resMdl.Status = false;
            }
            return resMdl;
        }

        /// <summary>
        /// Sends the submission notices after a successful SubmitPjpDetails. One mail goes from the
        /// admin-portal address to the applicant, and one goes from the applicant to their RM with
        /// a link to the pending page. Both are sent only when the applicant's and the RM's
        /// addresses are neither empty nor "0"; otherwise an error-log mail is sent instead. Every
        /// exception is caught and logged with the request number, so callers never see it.
        /// </summary>
        private void MailBody(string ReqID, string ReqNo, string UserID)
        {
            try
            {
                string url = GeneralFunction.GetMailURL();

                MailBodyDetails _mailBody = new MailBodyDetails();
                Mail_Pjp _mailBodyForm = new Mail_Pjp();

                // The admin copy is the Mail_Pjp body wrapped in the common frame. The RM copy
                // below is built separately from the same body plus a link table.
                string MailBodyAdmin = _mailBody.GetMailFormat(_mailBodyForm.GetMailBody(ReqID, UserID), MailBodyDetails.MailBodyType._NONE);
                string _UserMailID = GeneralFunction.GetEmailID(UserEmailType.EMAIL_1, UserID);
                string _RMMailID = GeneralFunction.GetEmailID(UserEmailType.RM, UserID);

                StringBuilder _sbMailBody = new StringBuilder();
                string mailStyle_Table = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._TABLE);
                string mailStyle_RowCol_Header = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._HEADER);
                string mailStyle_Row = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._TABLE_ROW);
                string mailStyle_Col = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._TABLE_COLUMN);
                //Email Format Style Details

                _sbMailBody.Append(_mailBodyForm.GetMailBody(ReqID, UserID));

                if (_UserMailID != "" && _UserMailID != "0" && _RMMailID != "" && _RMMailID != "0")
                {

                    // Sent first, so the applicant is already notified even if building or sending
                    // the RM mail later throws into the catch block.
                    GeneralFunction.SendMailWithService("PJP Submission Form Admin Portal to User", MailBodyAdmin, GeneralFunction.GetEmailIDForAdminPortal(), _UserMailID, "PJP Form Details", "", "");

                    if (_RMMailID != "" && _RMMailID != "0")
                    {
                        string MailBodyUserToRM = "<center><table " + mailStyle_Table + ">";
                        // The link points at url plus the pending-details page, with a _Type query
                        // value produced by CommonFunction.Encrypt. The anchor is followed by
                        // closing td, tr and table tags.
                        MailBodyUserToRM += "<a href='" + url + "PJP/PendingDetails.aspx?_Type=" + CommonFunction.Encrypt("PENDING", null) + "' target='_blank' style='font-size:14px;padding: 2px 10px 6px 10px;width: auto;background-color: #000000;color:#fff;text-decoration:none;border-radius: 4px;display: inline-block;margin: 0 4px 0px 4px;'>Click here to proceed</a></td></tr></table>";

                        // Final order: the Mail_Pjp body, then the link table opened above, then
                        // closing table and center tags, before the common frame is applied.
                        MailBodyUserToRM = _sbMailBody.ToString() + MailBodyUserToRM + "</table></center>";

                        MailBodyUserToRM = _mailBody.GetMailFormat(MailBodyUserToRM, MailBodyDetails.MailBodyType._NONE);

                        GeneralFunction.SendMailWithService("PJP Submission Form User to RM", MailBodyUserToRM, _UserMailID, _RMMailID, "PJP Form Details", "", "");
                    }
                }
                else
                {
                    // Reached when either address is empty or "0"; ReqNo is passed so the logged
                    // message can be tied to the request.
                    GeneralFunction.SendMail_ErrorLog("Reimbursement Form Submission", "RM/User Email id is not set.", ReqNo);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, together with ReqNo, and the method
                // returns normally.
                GeneralFunction.SendMail_ErrorLog("PJP Form Submission", ex.Message.ToString(), ReqNo);
            }
        }

        /// <summary>
        /// Builds and sends a decision mail: the Mail_Pjp body plus an "Approval Details" table
        /// drawn from PJP_ViewDetail_ByID. ActionStatus 1 words the subject as Approval, and any
        /// other value as Disapproval. Only Type "Level1" sends anything, from the acting UserID's
        /// address to the applicant. "UserView" and any other type build the body but send nothing.
        /// </summary>
        private void ApprovalMailBody(string ReqID, int ActionStatus, string Type, string UserID)
        {
            string mailContent = "";
            if (ActionStatus == 1)
            {
                mailContent = "Approval";
            }
            else
            {
                mailContent = "Disapproval";
            }
            MailBodyDetails _mailBody = new MailBodyDetails();
            Mail_Pjp _mailBodyForm = new Mail_Pjp();

            StringBuilder _sbMailBody = new StringBuilder();

            SqlParameter[] arrPara = new SqlParameter[1];
            arrPara[0] = new SqlParameter("@ReqID", ReqID);
            // Only table 0's first row is used. When the query returns no header row, nothing is
            // built or sent and the method simply returns.
            DataSet ds = DataAccess.GetDataSet("[dbo].[PJP_ViewDetail_ByID]", CommandType.StoredProcedure, arrPara);

            DataTable _dtReq = ds.Tables[0];

            if (_dtReq.Rows.Count > 0)
            {
                DataRow _objReq = _dtReq.Rows[0];


                string mailStyle_Table = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._TABLE);
                string mailStyle_RowCol_Header = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._HEADER);
                string mailStyle_Row = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._TABLE_ROW);
                string mailStyle_Col = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._TABLE_COLUMN);
                //Email Format Style Details

                _sbMailBody.Append(_mailBodyForm.GetMailBody(ReqID, UserID));

                StringBuilder sbTAApproval = new StringBuilder();
                sbTAApproval.Append("<table " + mailStyle_Table + ">");
                sbTAApproval.Append("<tr " + mailStyle_Row + ">");
                sbTAApproval.Append("<th COLSPAN=5  " + mailStyle_RowCol_Header + ">Approval Details</td>");
                sbTAApproval.Append("</tr>");


                // The cancel row appears only for a request cancelled before the first approver
                // acted (Approver1_Status "0").
                if (_dtReq.Rows[0]["Cancel_Status"].ToString() == "1" && _dtReq.Rows[0]["Approver1_Status"].ToString() == "0")
                {
                    sbTAApproval.Append("<tr " + mailStyle_Row + ">");
                    sbTAApproval.Append("<td " + mailStyle_Col + "><b>Cancel Status</b></td><td " + mailStyle_Col + ">" + _objReq["CancelBy"].ToString() + "</td>");
                    sbTAApproval.Append("<td " + mailStyle_Col + "><b>Date</b></td><td " + mailStyle_Col + ">" + _objReq["Cancel_Dates"].ToString() + "</td>");
                    sbTAApproval.Append("</tr>");
                }
                // Statuses "1" and "2" append identical rows. The decision's wording comes from
                // the "RM Status" column, not from which branch ran.
                if (_objReq["Approver1_Status"].ToString() == "1")
                {
                    //Approver1
                    sbTAApproval.Append("<tr" + mailStyle_Row + ">");
                    sbTAApproval.Append("<td " + mailStyle_Col + "><b>RM Status</b></td><td " + mailStyle_Col + ">" + _objReq["RM Status"].ToString() + "</td>");
                    sbTAApproval.Append("<td " + mailStyle_Col + "><b>Date</b></td><td " + mailStyle_Col + ">" + _objReq["Approver1_Date"].ToString() + "</td>");
                    sbTAApproval.Append("</tr>");
                    sbTAApproval.Append("<tr>");
                    sbTAApproval.Append("<td " + mailStyle_Col + "><b>Remarks</b></td><td " + mailStyle_Col + ">" + _objReq["Approver1_Remarks"].ToString() + "</td>");
                    sbTAApproval.Append("</tr>");
                }

                if (_objReq["Approver1_Status"].ToString() == "2")
                {
                    //Approver1
                    sbTAApproval.Append("<tr" + mailStyle_Row + ">");
                    sbTAApproval.Append("<td " + mailStyle_Col + "><b>RM Status</b></td><td " + mailStyle_Col + ">" + _objReq["RM Status"].ToString() + "</td>");
                    sbTAApproval.Append("<td " + mailStyle_Col + "><b>Date</b></td><td " + mailStyle_Col + ">" + _objReq["Approver1_Date"].ToString() + "</td>");
                    sbTAApproval.Append("</tr>");
                    sbTAApproval.Append("<tr>");
                    sbTAApproval.Append("<td " + mailStyle_Col + "><b>Remarks</b></td><td " + mailStyle_Col + ">" + _objReq["Approver1_Remarks"].ToString() + "</td>");
                    sbTAApproval.Append("</tr>");
                }
                sbTAApproval.Append("</table>");

                _sbMailBody.Append(sbTAApproval);

                // The decision table is appended after the Mail_Pjp body, and the whole is then
                // wrapped in the common frame.
                string MailBody = _mailBody.GetMailFormat(_sbMailBody.ToString(), MailBodyDetails.MailBodyType._NONE);
                //Mail to userView
                string empEmailId = GeneralFunction.GetEmailID(UserEmailType.EMAIL_1, _objReq["UserID"].ToString());
                if (Type == "UserView")
                {

                }
                //MaiLRM/Admin to User
                else if (Type == "Level1")
                {
                    // An empty applicant address is logged instead of mailed. Unlike MailBody, a
                    // "0" address is not treated as missing here.
                    if (empEmailId != "")
                    {

                        // The sender is the acting user's own address. The subject joins "PJP",
                        // the decision word and the actor's employee name, e.g. "PJPApproval-(BY "
                        // followed by the name and ")".
                        GeneralFunction.SendMailWithService("PJP " + mailContent + " Mail From RM To User",
                                     MailBody.ToString(),
                                    GeneralFunction.GetEmailID(UserEmailType.EMAIL_1, UserID),
                                    empEmailId,
                                   "PJP" + mailContent + "-(BY " + GeneralFunction.GetUserName(UserNameType.Employee_Name, UserID) + ")", "", "");

                    }
                    else
                    {
                        GeneralFunction.SendMail_ErrorLog("PJP" + mailContent + " Mail From Admin To User", "User Mail is Not Set", _objReq["ReqNo"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Returns an HTML fragment for one request: the common header from MailBodyDetails, then a
        /// row with request number and date, then a PJP Details table with one numbered row per
        /// line from table 1. When the header query finds no row the result is an empty string.
        /// Nothing is sent; the caller frames and delivers it.
        /// </summary>
        public string GetMailBody(string ReqID)
        {
            StringBuilder sbMailBody = new StringBuilder();
            SqlParameter[] arrPara = new SqlParameter[1];

            MailBodyDetails _mailBody = new MailBodyDetails();

            string mailStyle_Table = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._TABLE);
            string mailStyle_RowCol_Header = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._HEADER);
            string mailStyle_Row = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._TABLE_ROW);
            string mailStyle_Col = _mailBody.GetMailFormatStyle(MailBodyDetails.EmailFormatStyle._TABLE_COLUMN);

            arrPara[0] = new SqlParameter("@ReqID", ReqID);
            // Reuses the same detail procedure as the view and mail helpers, so column names here
            // must stay in step with ViewRequestDetails.
            DataSet ds = DataAccess.GetDataSet("[dbo].[PJP_ViewDetail_ByID]", CommandType.StoredProcedure, arrPara);

            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow _objReq = ds.Tables[0].Rows[0];

                // The header fragment comes first, then a centred div capped at 800 px that holds
                // all request markup.
                sbMailBody.Append(_mailBody.GetMailBody(MailBodyDetails.MailBodyType._NONE, ""));
                sbMailBody.Append("<div style='max-width: 800px; width:100%; margin: 0 auto; background: #efefef;'>");


                #region Request Details

                sbMailBody.Append("<table width=100% style='background-color: #FFF; margin-bottom: 10px;    font-size: 13px; font-family: -apple-system,system-ui,BlinkMacSystemFont,Arial,sans-serif; color: #292b2c; border: none; cellpadding=0 cellspacing=0'>");


                sbMailBody.Append("<tr>");
                sbMailBody.Append("<td style='padding: 6px;'><b>Req. No. :</b></td><td style='padding: 6px;'>" + _objReq["ReqNo"].ToString() + "</td>");
                sbMailBody.Append("<td style='padding: 6px;'><b>Req. Date. :</b></td><td colspan=3 style='padding: 6px;'>" + _objReq["CreationDate"].ToString() + "</td>");
                sbMailBody.Append("</tr>");



                //Header
                sbMailBody.Append("<tr>");
                sbMailBody.Append("<th COLSPAN=4 style=' background:#00BCD4;  color: #fff;   padding: 4px; text-align:left;  font-size: 14px;   font-weight: normal; '><b> PJP Details</b></th>");
                sbMailBody.Append("</tr>");

                // The lines table is emitted whenever a second result set exists, even an empty
                // one, which then shows only its column headings.
                if (ds.Tables.Count > 1)
                {
                    sbMailBody.Append("<tr>");
                    sbMailBody.Append("<td COLSPAN=4>");

                    sbMailBody.Append("<table width=100% style='background-color: #FFF; margin-bottom: 10px;    font-size: 13px; font-family: -apple-system,system-ui,BlinkMacSystemFont,Arial,sans-serif; color: #292b2c; border: none; cellpadding=0 cellspacing=0'>");
                    sbMailBody.Append("<tr>");
                    sbMailBody.Append("<th><b> S.No.</b></th><th><b>Employee Name</b></th><th><b>Applied Date</b></th><th><b> From</b></th><th><b>To</b></th><th><b> Market Name</b></th><th><b>Distributor</b></th><th><b>Location</b></th><th><b> Travel by</b></th><th><b>Amount</b></th>");
                    sbMailBody.Append("</tr>");

                    // Serial numbers start at 1: the first line prints i + 1 = 1, the fifth prints
                    // 5.
                    for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                    {
                        sbMailBody.Append("<tr>");
                        sbMailBody.Append("<td>" + (i + 1).ToString() + "</td><td>" + ds.Tables[1].Rows[i]["Name"].ToString() + "</td><td>" + ds.Tables[1].Rows[i]["CreationDate"].ToString() + "</td><td>" + ds.Tables[1].Rows[i]["Pjp_From"].ToString() + "</td><td>" + ds.Tables[1].Rows[i]["Pjp_To"].ToString() + "</td><td>" + ds.Tables[1].Rows[i]["MarketName"].ToString() + "</td><td>" + ds.Tables[1].Rows[i]["Distributor"].ToString() + "</td><td>" + ds.Tables[1].Rows[i]["Location"].ToString() + "</td><td>" + ds.Tables[1].Rows[i]["Travel_Mode"].ToString() + "</td><td>" + ds.Tables[1].Rows[i]["Amount"].ToString() + "</td>");
                        sbMailBody.Append("</tr>");
                    }

                    sbMailBody.Append("</table>");
                    sbMailBody.Append("</td>");
                    sbMailBody.Append("</tr>");
                }
              
                // Closes the outer table and the div opened at the start. Both are opened and
                // closed inside the same branch, so an empty result leaves no unbalanced tags.
                sbMailBody.Append("</table></div>");


                #endregion
            }

            return sbMailBody.ToString();
        }

    }
}
