/*
 * Serves gate-pass requests through stored procedures. It loads a user's name and designation for
 * the form, inserts a request, lists the user's own requests or a pending or archive list, loads
 * one request with screen-visibility flags, and records approver actions. Every public method
 * first compares clientReq.TokenNo with the tokenNo argument, then checks the required ids, and
 * only then builds SqlParameter arrays for PELNONO.BaseLibrary.DataAccess. A failed check gives
 * Status false with a fixed Message rather than an exception. The four action methods share the
 * private UpdateDetails and differ in the action status number they pass and in their messages. No
 * state is kept between calls, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace PELNONO.Solbedex.App.Services.BAL
{
    public class GatePass
    {
        /// <summary>
        /// Returns today's date as dd/MM/yyyy plus Name and Desg_Desc from the first row of
        /// GatePass_BindDetails for the user; any further rows are ignored. Checks run token first,
        /// then UserID, so a wrong token is reported even when UserID is also empty.
        /// </summary>
        public GPBasicResList GetBasicDetails(GPBasicReq clientReq, string tokenNo)
        {
            GPBasicResList response = new GPBasicResList();

            // C# string == is an ordinal comparison, so case must match exactly, and two null
            // tokens compare equal.
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {

                    SqlParameter[] parameters = new SqlParameter[1];
                    parameters[0] = new SqlParameter("@UserId", clientReq.UserID);

                    DataTable objDt = PELNONO.BaseLibrary.DataAccess.GetDataTable("GatePass_BindDetails", CommandType.StoredProcedure, parameters);

                    if (objDt.Rows.Count > 0)
                    {
                        // The date comes from the server clock at the moment of the call, not from
                        // the database row.
                        response.Date = System.DateTime.Now.ToString("dd/MM/yyyy");
                        response.Name = objDt.Rows[0]["Name"].ToString();
                        response.Designation = objDt.Rows[0]["Desg_Desc"].ToString();
                        response.Status = true;
                        response.Message = "Success";

                    }
                    else
                    {
                        response.Message = "Data Not Found";
                        response.Status = false;
                    }
                }
                else
                {
                    response.Message = "Invalid User Id";
                    response.Status = false;
                }
            }
            else
            {
                response.Message = "Invalid Token Number.";
                response.Status = false;
            }

            return response;
        }

        /// <summary>
        /// Inserts one gate-pass request through GatePass_Insert and reports the generated request
        /// number. The token and UserID are checked first, and nothing reaches the database if
        /// either check fails.
        /// </summary>
        public GPSubmitRes SubmitRequest(GPSubmitReq clientReq, string tokenNo)
        {
            GPSubmitRes response = new GPSubmitRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!String.IsNullOrEmpty(clientReq.UserID))
                {
                    SqlParameter[] parameters = new SqlParameter[8];
                    parameters[0] = new SqlParameter("@UserId", clientReq.UserID);
                    // In C# "\\/" is a backslash followed by a slash, so a JSON-escaped
                    // "dd\/MM\/yyyy" becomes "dd/MM/yyyy" before DateConvert sees it. A null
                    // GatePassDate throws at this point.
                    parameters[1] = new SqlParameter("@GatePassDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(clientReq.GatePassDate.Replace("\\/", "/")));
                    parameters[2] = new SqlParameter("@Designation", clientReq.DesignationText);
                    parameters[3] = new SqlParameter("@Reason", clientReq.Reason);
                    // Hour and minute are joined exactly as given, with no padding: "9" and "5"
                    // become "9:5". The same applies to @ToTime.
                    parameters[4] = new SqlParameter("@FromTime", (clientReq.FromTimeHour)+":"+ clientReq.FromTimeMin);
                    parameters[5] = new SqlParameter("@ToTime", (clientReq.ToTimeHour) + ":" + clientReq.ToTimeMin);
                    // @ReqNo is an output of up to 50 characters that carries back the request
                    // number, and the ReturnValue parameter captures the procedure's RETURN value.
                    parameters[6] = new SqlParameter("@ReqNo", SqlDbType.VarChar, 50);
                    parameters[6].Direction = ParameterDirection.Output;
                    parameters[7] = new SqlParameter("ReturnValue", SqlDbType.Int);
                    parameters[7].Direction = ParameterDirection.ReturnValue;

                    int returnValue = PELNONO.BaseLibrary.DataAccess.ExecuteDMLQuery("[dbo].[GatePass_Insert]", CommandType.StoredProcedure, parameters);
                    // The output is read from the same array after the call returns, so these
                    // reads must stay after ExecuteDMLQuery.
                    String objOutReqNo = parameters[6].Value.ToString();
                    String objReturnValue = parameters[7].Value.ToString();

                    // Success depends only on ExecuteDMLQuery's result being above zero. Zero or a
                    // negative result gives "Not Submitted." even when an output number was set.
                    if (returnValue > 0)
                    {
                        response.Message = "Submitted Successfully. Your Request No. : " + objOutReqNo;
                        response.Status = true;
                        response.RequestNo = objOutReqNo;
                    }
                    else
                    {
                        response.Message = "Not Submitted.";
                        response.Status = false;
                    }
                }
                else
                {
                    response.Message = "User Id is not valid";
                    response.Status = false;
                }
            }
            else
            {
                response.Message = "Invalid Token Number.";
                response.Status = false;
            }

            return response;
        }

        public GPGetDataListRes MyRequest(GPGetListReq clientReq, string tokenNo)
        {
            GPGetDataListRes response = new GPGetDataListRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserId))
                {
                    string reqNo = clientReq.ReqNo;

                    // Only an exact empty string becomes "%". A null ReqNo is passed through
                    // unchanged.
                    if (reqNo == "")
                        reqNo = "%";

                    // Removes the same escaped slashes as SubmitRequest. A null FromDate or ToDate
                    // throws NullReferenceException before any query runs.
                    string fromDate = clientReq.FromDate.Replace("\\/", "/");
                    string toDate = clientReq.ToDate.Replace("\\/", "/");

                    SqlParameter[] parameters = new SqlParameter[6];

                    parameters[0] = new SqlParameter("@DateType", clientReq.DateType);
                    parameters[1] = new SqlParameter("@FromDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(fromDate));
                    parameters[2] = new SqlParameter("@ToDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(toDate));
                    parameters[3] = new SqlParameter("@UserID", clientReq.UserId);
                    parameters[4] = new SqlParameter("@ReqNo", reqNo);
                    parameters[5] = new SqlParameter("@Type", "UserView");
                    DataTable objDt = PELNONO.BaseLibrary.DataAccess.GetDataTable("[dbo].[GatePass_Select]", CommandType.StoredProcedure, parameters);

                    if (objDt.Rows.Count > 0)
                    {
                        List<GPGetDataRes> GPGetData = new List<GPGetDataRes>();

                        for (int i = 0; i < objDt.Rows.Count; i++)
                        {
                            // Builds one entry per row. Period joins the FromTime and ToTime texts
                            // with " - ", so "a" and "b" give "a - b".
                            GPGetData.Add(new GPGetDataRes
                            {
                                ReqID = Convert.ToString(objDt.Rows[i]["GatePassID"]),
                                ReqNo = objDt.Rows[i]["ReqNo"].ToString(),
                                RequestDate = objDt.Rows[i]["ReqDate"].ToString(),
                                GatePassDate = Convert.ToString(objDt.Rows[i]["GatePassDate"]),
                                Period = (objDt.Rows[i]["FromTime"] == null ? null : objDt.Rows[i]["FromTime"].ToString()) + " - " + (objDt.Rows[i]["ToTime"] == null ? null : objDt.Rows[i]["ToTime"].ToString()),
                                ReasonForGatePass = Convert.ToString(objDt.Rows[i]["Reason"]),
                                RMStatus = Convert.ToString(objDt.Rows[i]["RMStatus"]),
                                HRStatus = Convert.ToString(objDt.Rows[i]["HRStatus"]),
                                EmpName = Convert.ToString(objDt.Rows[i]["EmpName"]),
                                Type = "UserView"
                            });
                        }
                        // The count is sent as a string: three rows give "3", and no rows give
                        // "0".
                        response.TotalNoOfRecord = objDt.Rows.Count.ToString();
                        response.objGPGetDataRes = GPGetData;
                        response.Status = true;
                        response.Message = "Success";
                    }
                    else
                    {
                        // An empty result is reported with Status false even though the query ran,
                        // so callers must read Message to tell "no rows" apart from a failed
                        // check.
                        response.TotalNoOfRecord = "0";
                        response.Message = "No Request to Display.";
                        response.Status = false;
                    }
                }
                else
                {
                    response.Message = "Invalid User Id";
                    response.Status = false;
                }
            }
            else
            {
                response.Message = "Invalid Token Number.";
                response.Status = false;
            }
            return response;
        }

        public GPGetDataListRes PendingArchiveRequest(GPGetListReq clientReq, string tokenNo)
        {
            GPGetDataListRes response = new GPGetDataListRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserId))
                {
                    string reqNo = clientReq.ReqNo;

                    if (reqNo == "")
                        reqNo = "%";

                    string fromDate = clientReq.FromDate.Replace("\\/", "/");
                    string toDate = clientReq.ToDate.Replace("\\/", "/");

                    SqlParameter[] parameters = new SqlParameter[6];
                    parameters[0] = new SqlParameter("@DateType", clientReq.DateType);
                    parameters[1] = new SqlParameter("@FromDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(fromDate));
                    parameters[2] = new SqlParameter("@ToDate", PELNONO.BaseLibrary.CommonFunction.DateConvert(toDate));
                    parameters[3] = new SqlParameter("@UserID", clientReq.UserId);
                    parameters[4] = new SqlParameter("@ReqNo", reqNo);
                    parameters[5] = new SqlParameter("@Type", clientReq.Type);
                    DataTable objDt = PELNONO.BaseLibrary.DataAccess.GetDataTable("[dbo].[GatePass_Select]", CommandType.StoredProcedure, parameters);
                    if (objDt.Rows.Count > 0)
                    {
                        List<GPGetDataRes> GPGetData = new List<GPGetDataRes>();

                        for (int i = 0; i < objDt.Rows.Count; i++)
                        {
                            // The two branches differ only in Type. When clientReq.Type is
                            // "Pending", Type is taken from each row's own Type column; for any
                            // other value, clientReq.Type is copied. The comparison is
                            // case-sensitive.
                            if (clientReq.Type == "Pending")
                            {
                                GPGetData.Add(new GPGetDataRes
                                {
                                    ReqID = Convert.ToString(objDt.Rows[i]["GatePassID"]),
                                    ReqNo = objDt.Rows[i]["ReqNo"].ToString(),
                                    RequestDate = objDt.Rows[i]["ReqDate"].ToString(),
                                    GatePassDate = Convert.ToString(objDt.Rows[i]["GatePassDate"]),
                                    Period = (objDt.Rows[i]["FromTime"] == null ? null : objDt.Rows[i]["FromTime"].ToString()) + " - " + (objDt.Rows[i]["ToTime"] == null ? null : objDt.Rows[i]["ToTime"].ToString()),
                                    ReasonForGatePass = Convert.ToString(objDt.Rows[i]["Reason"]),
                                    RMStatus = Convert.ToString(objDt.Rows[i]["CommonStatus"]),
                                    EmpName = Convert.ToString(objDt.Rows[i]["EmpName"]),
                                    Type = Convert.ToString(objDt.Rows[i]["Type"])
                                });
                            }
                            else
                            {
                                GPGetData.Add(new GPGetDataRes
                                {
                                    ReqID = Convert.ToString(objDt.Rows[i]["GatePassID"]),
                                    ReqNo = objDt.Rows[i]["ReqNo"].ToString(),
                                    RequestDate = objDt.Rows[i]["ReqDate"].ToString(),
                                    GatePassDate = Convert.ToString(objDt.Rows[i]["GatePassDate"]),
                                    Period = (objDt.Rows[i]["FromTime"] == null ? null : objDt.Rows[i]["FromTime"].ToString()) + " - " + (objDt.Rows[i]["ToTime"] == null ? null : objDt.Rows[i]["ToTime"].ToString()),
                                    ReasonForGatePass = Convert.ToString(objDt.Rows[i]["Reason"]),
                                    RMStatus = Convert.ToString(objDt.Rows[i]["CommonStatus"]),
                                    EmpName = Convert.ToString(objDt.Rows[i]["EmpName"]),
                                    Type = clientReq.Type,
                                });
                            }
                        }
                        response.TotalNoOfRecord = objDt.Rows.Count.ToString();
                        response.objGPGetDataRes = GPGetData;
                        response.Status = true;
                        response.Message = "Success";
                    }
                    else
                    {
                        response.TotalNoOfRecord = "0";
                        response.Message = "No Request to Display.";
                        response.Status = false;
                    }
                }
                else
                {
                    response.Message = "Invalid User Id";
                    response.Status = false;
                }
            }
            else
            {
                response.Message = "Invalid Token Number.";
                response.Status = false;
            }
            return response;
        }

        /// <summary>
        /// Loads one request by ReqId from GatePass_Select_By_ID and derives visibility flags from
        /// the row's columns together with clientReq.Type.
        /// </summary>
        public ViewGatePassRes ViewRequestDetails(ViewGatePassReq clientReq, string tokenNo)
        {
            ViewGatePassRes response = new ViewGatePassRes();

            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.ReqId))
                {
                    SqlParameter[] parameters = new SqlParameter[1];
                    parameters[0] = new SqlParameter("@ReqID", clientReq.ReqId);
                    DataTable objDt = PELNONO.BaseLibrary.DataAccess.GetDataTable("[dbo].[GatePass_Select_By_ID]", CommandType.StoredProcedure, parameters);

                    if (objDt.Rows.Count > 0)
                    {
                        // Only the first row is used, even if the procedure returns several.
                        DataRow dataRow = objDt.Rows[0];
                        
                        response.UserID = dataRow["UserID"].ToString();
                        response.ReqNo = dataRow["ReqNo"].ToString();
                        response.ReqDate = dataRow["ReqDate"].ToString();
                        response.UserName = dataRow["EmpName"].ToString();
                        response.Designation = dataRow["Designation"].ToString();
                        response.Reason = dataRow["Reason"].ToString();
                        response.FromTime = dataRow["FromTime"].ToString();
                        response.ToTime = dataRow["ToTime"].ToString();

                        // The Approver1_Status property is filled from the RMStatus column, while
                        // the visibility checks below read the separate Approver1_Status column.
                        response.Approver1_Status = dataRow["RMStatus"].ToString();
                        response.Approver1_Date = dataRow["Approver1_Date"].ToString();
                        response.Approver1_Remarks = dataRow["Approver1_Remarks"].ToString();
                        response.Approver2_Status = dataRow["HRStatus"].ToString();
                        response.Approver2_Date = dataRow["Approver2_Date"].ToString();
                        response.Approver2_Remarks = dataRow["Approver2_Remarks"].ToString();
                        response.CancelStatus = dataRow["CancelStatus"].ToString();
                        response.CancelDate = dataRow["Cancel_Date"].ToString();
                        response.ReturnInTime = dataRow["ReturnIntime"].ToString();

                        // "Level1" and "Level2" show the approval section, and "Level3" shows the
                        // return view. Any other Type, such as "UserView", shows neither.
                        if (clientReq.Type == "Level1" || clientReq.Type == "Level2")
                        {
                            response.IsApprovalSectionVisable = true;
                        }
                        else
                        {
                            response.IsApprovalSectionVisable = false;
                        }

                        if (clientReq.Type == "Level3")
                        {
                            response.IsReturnViewVisable = true;
                        }
                        else
                        {
                            response.IsReturnViewVisable = false;
                        }

                        // Any text other than "0" counts as acted on, including "" produced by a
                        // DBNull column, which makes the section visible.
                        if (dataRow["Approver1_Status"].ToString() != "0")
                        {
                            response.IsFirstApprovalVisable = true;
                        }
                        else
                        {
                            response.IsFirstApprovalVisable = false;
                        }

                        if (dataRow["Approver2_Status"].ToString() != "0")
                        {
                            response.IsSecondApprovalVisable = true;
                        }
                        else
                        {
                            response.IsSecondApprovalVisable = false;
                        }

                        // The return input is shown only when isReturned reads exactly "1".
                        if (dataRow["isReturned"].ToString() == "1")
                        {
                            response.IsReturnInputVisable = true;
                        }
                        else
                        {
                            response.IsReturnInputVisable = false;
                        }

                        if (dataRow["isCancel"].ToString() == "1" && clientReq.Type == "UserView")
                        {
                            response.IsCancelViewVisable = true;
                        }
                        else
                        {
                            response.IsCancelViewVisable = false;
                        }

                        if (dataRow["isCancel"].ToString() == "0" && clientReq.Type == "UserView" && dataRow["Approver1_Status"].ToString() != "0")
                        {
                            response.IsCancelButtonVisable = false;
                        }
                        else
                        {
                            response.IsCancelButtonVisable = true;
                        }

                        // After this block, IsCancelButtonVisable is true only for a "UserView"
                        // caller on a request whose isCancel is "0" and whose Approver1_Status is
                        // "0". For example, a "Level1" caller always gets false.
                        if (dataRow["isCancel"].ToString() == "0" && clientReq.Type == "UserView" && dataRow["Approver1_Status"].ToString() == "0")
                        {
                            response.IsCancelButtonVisable = true;
                        }
                        else
                        {
                            response.IsCancelButtonVisable = false;
                        }

                        response.Status = true;
                        response.Message = "Success";
                    }
                    else
                    {
                        response.Message = "No Request to Display.";
                        response.Status = false;
                    }
                }
                else
                {
                    response.Message = "Invalid Request Id";
                    response.Status = false;
                }
            }
            else
            {
                response.Message = "Invalid Token Number.";
                response.Status = false;
            }
            return response;
        }

        /// <summary>
        /// Runs GatePass_ApprovalAction_Update with six parameters and returns ExecuteDMLQuery's
        /// result, which callers treat as success when it is above zero. ActionStatus is 1 from
        /// ApproveRequest and CancelledRequest, 2 from DisapproveRequest and 3 from SaveReturnTime.
        /// </summary>
        private int UpdateDetails(Int32 ActionStatus, String ReqID, String UserID, String Remarks, string Type, String InTimeHour, String InTimeMin)
        {
            SqlParameter[] sqlParams = new SqlParameter[6];
            
            sqlParams[0] = new SqlParameter("@ReqID", ReqID);
            sqlParams[1] = new SqlParameter("@ActionBy", UserID);
            
            // Only an exact empty string is sent as DBNull; any other text is passed as given.
            if (Remarks != string.Empty)
                sqlParams[2] = new SqlParameter("@Remarks", Remarks);
            else
                sqlParams[2] = new SqlParameter("@Remarks", System.DBNull.Value);
            
            sqlParams[3] = new SqlParameter("@Type", Type);
            sqlParams[4] = new SqlParameter("@ActionStatus", ActionStatus);
            // InTime is sent on every action, not only for return time. Null hour and minute
            // concatenate to ":".
            sqlParams[5] = new SqlParameter("@InTime", InTimeHour + ":" + InTimeMin);
            
            return PELNONO.BaseLibrary.DataAccess.ExecuteDMLQuery("[dbo].[GatePass_ApprovalAction_Update]", CommandType.StoredProcedure, sqlParams);
        }

        /// <summary>
        /// Checks token, UserID, ReqId and Type in that order, and the first failing check decides
        /// the message. It then calls UpdateDetails with action status 1.
        /// </summary>
        public GatePassActionRes ApproveRequest(GatePassActionReq clientReq, string tokenNo)
        {
            GatePassActionRes Res = new GatePassActionRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqId))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            if (UpdateDetails(1, clientReq.ReqId, clientReq.UserID, clientReq.Remarks, clientReq.Type, clientReq.InTimeHour, clientReq.InTimeMIn) > 0)
                            {
                                Res.Message = "Approved successfully.";
                                Res.Status = true;
                            }
                            else
                            {
                                Res.Message = "Not Approved.";
                                Res.Status = false;
                            }
                        }
                        else
                        {
                            Res.Message = "Invalid Type";
                            Res.Status = false;
                        }
                    }
                    else
                    {
                        Res.Message = "Invalid Request Id";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid User Id";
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
        /// Uses the same checks and order as ApproveRequest but passes action status 2.
        /// </summary>
        public GatePassActionRes DisapproveRequest(GatePassActionReq clientReq, string tokenNo)
        {
            GatePassActionRes Res = new GatePassActionRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqId))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            if (UpdateDetails(2, clientReq.ReqId, clientReq.UserID, clientReq.Remarks, clientReq.Type, clientReq.InTimeHour, clientReq.InTimeMIn) > 0)
                            {
                                Res.Message = "Disapproved successfully.";
                                Res.Status = true;
                            }
                            else
                            {
                                Res.Message = "Not Disapproved.";
                                Res.Status = false;
                            }
                        }
                        else
                        {
                            Res.Message = "Invalid Type";
                            Res.Status = false;
                        }
                    }
                    else
                    {
                        Res.Message = "Invalid Request Id";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid User Id";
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
        /// Passes the same action status 1 as ApproveRequest, so the two methods differ here only
        /// in their messages.
        /// </summary>
        public GatePassActionRes CancelledRequest(GatePassActionReq clientReq, string tokenNo)
        {
            GatePassActionRes Res = new GatePassActionRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqId))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            if (UpdateDetails(1, clientReq.ReqId, clientReq.UserID, clientReq.Remarks, clientReq.Type, clientReq.InTimeHour, clientReq.InTimeMIn) > 0)
                            {
                                Res.Message = "Cancelled successfully.";
                                Res.Status = true;
                            }
                            else
                            {
                                Res.Message = "Not Cancelled.";
                                Res.Status = false;
                            }
                        }
                        else
                        {
                            Res.Message = "Invalid Type";
                            Res.Status = false;
                        }
                    }
                    else
                    {
                        Res.Message = "Invalid Request Id";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid User Id";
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

        public GatePassActionRes SaveReturnTime(GatePassActionReq clientReq, string tokenNo)
        {
            GatePassActionRes Res = new GatePassActionRes();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserID))
                {
                    if (!string.IsNullOrEmpty(clientReq.ReqId))
                    {
                        if (!string.IsNullOrEmpty(clientReq.Type))
                        {
                            if (UpdateDetails(3, clientReq.ReqId, clientReq.UserID, clientReq.Remarks, clientReq.Type, clientReq.InTimeHour, clientReq.InTimeMIn) > 0)
                            {
                                Res.Message = "Return Time saved successfully.";
                                Res.Status = true;
                            }
                            else
                            {
                                Res.Message = "Return Time not saved.";
                                Res.Status = false;
                            }
                        }
                        else
                        {
                            Res.Message = "Invalid Type";
                            Res.Status = false;
                        }
                    }
                    else
                    {
                        Res.Message = "Invalid Request Id";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid User Id";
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

    }
}
