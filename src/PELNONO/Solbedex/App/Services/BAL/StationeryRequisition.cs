/*
 * Backs a stationery requisition workflow with request handlers that each compare the request's
 * TokenNo with the caller's tokenNo, check one or two ID fields, run a stored procedure or
 * parameterized SQL through DataAccess, and map the rows into a response whose Status and Message
 * report the outcome. CheckEligibility returns the category list and a StationeryID read from
 * Stationary_InsertDetails. GetItemList and GetUnitList narrow a category to its items and an item
 * to its unit, while Add, StationeryList and DeleteStationeryList manage individual lines and
 * Submit sends a stationery ID to stationary_Requisition_Insert and reports the request number it
 * returns. MyRequest, ArchiveRequest and PendingRequest list requisitions through one select
 * procedure that differs only by @Type, and ViewRequest loads one requisition and sets which
 * details and buttons are visible. The class has no fields, so calls share no state.
 */
using PELNONO.Solbedex.BaseLibrary;
using PELNONO.BaseLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Every method builds a new response, sets Status and Message on each path, and returns it.
    /// Failed checks come back as Status = false, but nothing here catches exceptions from
    /// DataAccess or from indexing missing rows and columns.
    /// </summary>
    public class StationeryRequisition
    {
        /// <summary>
        /// Runs three gates in order: the token, the HOD lookup and the category lookup. Only when
        /// all three pass does it call Stationary_InsertDetails, so a failure at any gate means
        /// that procedure is never run.
        /// </summary>
        public StationeryBasicRes CheckEligibility(StationeryBasicReq Req, string tokenNo)
        {
            StationeryBasicRes res = new StationeryBasicRes();

            // Exact, case-sensitive string equality. On a mismatch no database call is made, and
            // every other method here opens with the same check.
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // If the Abouvemanage user-name lookup for this user returns an empty string,
                    // the method stops with the HOD message. The category query and the insert
                    // procedure below are then skipped.
                    if (GeneralFunction.GetUserName(UserNameType.Abouvemanage, Req.UserID) == string.Empty)
                    {
                        res.Message = "Your HOD is not set.";
                        res.Status = false;
                        return res;
                    }

                    // The user's ID is sent to stationary_BindCategory under the parameter name
                    // @LocnID, so the procedure receives it as that parameter.
                    SqlParameter[] sqlParameter1 = new SqlParameter[1];
                    sqlParameter1[0] = new SqlParameter("@LocnID", Req.UserID);

                    DataTable dt = DataAccess.GetDataTable("stationary_BindCategory", CommandType.StoredProcedure, sqlParameter1);

                    // With no category rows the method returns at once. The response then has no
                    // category list and no StationeryID.
                    if (dt.Rows.Count > 0)
                    {
                        List<StationeryCategoryList> list = new List<StationeryCategoryList>();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            list.Add(new StationeryCategoryList
                            {
                                CategoryID = Convert.ToString(dt.Rows[i]["Cat_ID"]),
                                CategoryName = dt.Rows[i]["Category"].ToString()
                            });
                        }

                        // The list is attached before the insert call, so a successful response
                        // carries both the categories and the new StationeryID.
                        res.StationeryCategoryList = list;
                    }
                    else
                    {
                        res.Message = "Your Category is not set.";
                        res.Status = false;
                        return res;
                    }

                    // The @UserID sent here comes from GeneralFunction.GetUserID with the
                    // Abouvemanage type and an empty second argument, not from Req.UserID.
                    SqlParameter[] sqlParameter = new SqlParameter[1];
                    sqlParameter[0] = new SqlParameter("@UserID", GeneralFunction.GetUserID(UserIDType.Abouvemanage, ""));

                    DataSet ds = DataAccess.GetDataSet("[dbo].[Stationary_InsertDetails]", CommandType.StoredProcedure, sqlParameter);

                    // Reads the StatinaryID column from the first row of the first table. The
                    // procedure must return at least one table with one row, or the indexing
                    // throws instead of producing a failed response.
                    res.StationeryID = ds.Tables[0].Rows[0]["StatinaryID"].ToString();

                    res.Message = "Success";
                    res.Status = true;
                }
                else
                {
                    res.Message = "Invalid User ID";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }

        /// <summary>
        /// Returns the items of one category, built from the Item_ID and Item columns of
        /// Stationary_Items.
        /// </summary>
        public StationeryItemRes GetItemList(StationeryItemReq Req, string tokenNo)
        {
            StationeryItemRes res = new StationeryItemRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.CategoryID))
                {
                    SqlParameter[] sqlParameter = new SqlParameter[1];
                    // The parameter is typed Int but is given the string CategoryID. ADO.NET
                    // converts it when the command runs, so a non-numeric ID such as "abc" raises
                    // an error there rather than the "Invalid Category ID" message.
                    sqlParameter[0] = new SqlParameter("@CatID", SqlDbType.Int);
                    sqlParameter[0].Value = Req.CategoryID;
                    DataTable dt = DataAccess.GetDataTable("SELECT Item,Item_ID FROM [dbo].[Stationary_Items] WHERE Cat_Id=@CatID", CommandType.Text, sqlParameter);

                    // An existing category with no items gives Status = false, the same as an
                    // unknown category, because both produce zero rows.
                    if (dt.Rows.Count > 0)
                    {
                        List<StationeryItemList> list = new List<StationeryItemList>();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            list.Add(new StationeryItemList
                            {
                                ItemID = Convert.ToString(dt.Rows[i]["Item_ID"]),
                                ItemName = dt.Rows[i]["Item"].ToString()
                            });
                        }

                        res.StationeryItemList = list;
                        res.Status = true;
                        res.Message = "Success";
                    }
                    else
                    {
                        res.Message = "No Request to Display.";
                        res.Status = false;
                    }
                }
                else
                {
                    res.Message = "Invalid Category ID";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }

        /// <summary>
        /// Combines two lookups for one item: its stock availability, and its unit read from
        /// Stationary_Items.
        /// </summary>
        public StationeryUnitRes GetUnitList(StationeryUnitReq Req, string tokenNo)
        {
            StationeryUnitRes res = new StationeryUnitRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ItemID))
                {
                    SqlParameter[] sqlParameter1 = new SqlParameter[1];
                    sqlParameter1[0] = new SqlParameter("@ITEM_ID", Req.ItemID);

                    // Only the first table of the availability result set is read. The procedure
                    // must return at least one table, because Tables[0] is indexed without a count
                    // check.
                    DataSet ds = DataAccess.GetDataSet("[dbo].[STATIONARY_ITEM_AVAILABILITY]", CommandType.StoredProcedure, sqlParameter1);
                    DataTable dt1 = ds.Tables[0];

                    // When availability rows exist, AVAILABLE from the first row becomes the
                    // displayed quantity and the flag turns on. Any further rows are ignored.
                    if (dt1.Rows.Count > 0)
                    {
                        res.IsAvailableQuantityVisable = true;
                        res.AvailableQuantity = dt1.Rows[0]["AVAILABLE"].ToString();
                    }
                    else
                    {
                        // The availability flag is set whether or not the unit query below finds
                        // rows, so a failed response can still have it set to true.
                        res.IsAvailableQuantityVisable = false;
                    }


                    // Same Int-typed parameter pattern as GetItemList, so a non-numeric ItemID
                    // fails when the command runs.
                    SqlParameter[] sqlParameter = new SqlParameter[1];
                    sqlParameter[0] = new SqlParameter("@ItemID", SqlDbType.Int);
                    sqlParameter[0].Value = Req.ItemID;
                    DataTable dt = DataAccess.GetDataTable("SELECT Item_ID, UNIT FROM [dbo].[Stationary_Items] WHERE Item_ID=@ItemID", CommandType.Text, sqlParameter);

                    if (dt.Rows.Count > 0)
                    {
                        List<StationeryUnitList> list = new List<StationeryUnitList>();

                        // UnitID is filled from Item_ID, not from a separate unit key. For item 7
                        // with unit "Box", the entry is UnitID "7", UnitName "Box", and Add later
                        // receives that value as @UnitID.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            list.Add(new StationeryUnitList
                            {
                                UnitID = Convert.ToString(dt.Rows[i]["Item_ID"]),
                                UnitName = dt.Rows[i]["UNIT"].ToString()
                            });
                        }

                        res.StationeryUnitList = list;

                        res.Status = true;
                        res.Message = "Success";
                    }
                    else
                    {
                        res.Message = "No Request to Display.";
                        res.Status = false;
                    }
                }
                else
                {
                    res.Message = "Invalid Category ID";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }

        /// <summary>
        /// Adds one line to a stationery requisition. Only StationaryID and UserID are checked for
        /// content; CategoryID, ItemID, UnitID and Quantity go to the procedure exactly as
        /// received.
        /// </summary>
        public StationeryAddRes Add(StationeryAddReq Req, string tokenNo)
        {
            StationeryAddRes res = new StationeryAddRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.StationaryID))
                {
                    if (!string.IsNullOrEmpty(Req.UserID))
                    {
                        // Seven parameters: six inputs, plus a seventh slot that receives the
                        // procedure's RETURN value after execution.
                        SqlParameter[] sqlParameter = new SqlParameter[7];
                        sqlParameter[0] = new SqlParameter("@StationaryID", Req.StationaryID);
                        sqlParameter[1] = new SqlParameter("@CategoryID", Req.CategoryID);
                        sqlParameter[2] = new SqlParameter("@ItemID", Req.ItemID);
                        sqlParameter[3] = new SqlParameter("@UnitID", Req.UnitID);
                        sqlParameter[4] = new SqlParameter("@Quantity", Req.Quantity);
                        sqlParameter[5] = new SqlParameter("@UserID", Req.UserID);
                        // With ParameterDirection.ReturnValue, ADO.NET fills this parameter from
                        // the procedure's RETURN statement, and the name given does not bind it to
                        // any procedure parameter.
                        sqlParameter[6] = new SqlParameter("ResultValue", SqlDbType.Int);
                        sqlParameter[6].Direction = ParameterDirection.ReturnValue;

                        DataAccess.ExecuteDMLQuery("[dbo].[stationary_RequisitionDetails_Insert]", CommandType.StoredProcedure, sqlParameter);

                        // The return value is read only after ExecuteDMLQuery has run. Before that
                        // the parameter holds no result.
                        int resultValue = Convert.ToInt32(sqlParameter[6].Value.ToString());

                        // Any positive return counts as added. Zero or a negative value is
                        // reported as a duplicate: a return of 1 gives "Item Successfully Added.",
                        // and a return of 0 or -1 gives "Item Already Exists."
                        if (resultValue > 0)
                        {
                            res.Message = "Item Successfully Added.";
                            res.Status = true;
                        }
                        else
                        {
                            res.Message = "Item Already Exists.";
                            res.Status = false;
                        }
                    }
                    else
                    {
                        res.Message = "Invalid User ID";
                        res.Status = false;
                    }
                }
                else
                {
                    res.Message = "Invalid Stationary ID";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }

        /// <summary>
        /// Lists the lines entered so far for a user, using the same Stationary_InsertDetails
        /// procedure that CheckEligibility calls.
        /// </summary>
        public StationeryDetailsRes StationeryList(StationeryDetailsReq Req, string tokenNo)
        {
            StationeryDetailsRes res = new StationeryDetailsRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] sqlParameter = new SqlParameter[1];
                    sqlParameter[0] = new SqlParameter("@UserID", Req.UserID);

                    // Here the procedure receives Req.UserID, and GetDataTable returns a single
                    // table of line rows. CheckEligibility, by contrast, reads one StatinaryID
                    // value from a DataSet.
                    DataTable dt = DataAccess.GetDataTable("[dbo].[Stationary_InsertDetails]", CommandType.StoredProcedure, sqlParameter);

                    if (dt.Rows.Count > 0)
                    {
                        List<StationeryDetailsList> list = new List<StationeryDetailsList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            list.Add(new StationeryDetailsList
                            {
                                StationeryID = Convert.ToString(dt.Rows[i]["id"]),
                                Category = dt.Rows[i]["Category"].ToString(),
                                Item = dt.Rows[i]["Item"].ToString(),
                                Unit = dt.Rows[i]["Unit"].ToString(),
                                Quantity = dt.Rows[i]["Quantity"].ToString()
                            });
                        }
                        res.StationeryDetailsList = list;
                        res.Status = true;
                        res.Message = "Success";
                    }
                    else
                    {
                        res.Message = "No Request to Display.";
                        res.Status = false;
                    }
                }
                else
                {
                    res.Message = "Invalid Category ID";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }

        /// <summary>
        /// Removes one requisition line by its id. It returns the same response type as Add.
        /// </summary>
        public StationeryAddRes DeleteStationeryList(StationeryDeleteReq Req, string tokenNo)
        {
            StationeryAddRes res = new StationeryAddRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.StationeryID))
                {
                    SqlParameter[] sqlParameter = new SqlParameter[1];
                    // Int-typed parameter holding the string ID, so a non-numeric value fails when
                    // the DELETE runs.
                    sqlParameter[0] = new SqlParameter("@StationeryID", SqlDbType.Int);
                    sqlParameter[0].Value = Req.StationeryID;

                    DataAccess.ExecuteDMLQuery("DELETE FROM [dbo].[Stationary_RequisitionDetails] WHERE id=@StationeryID", CommandType.Text, sqlParameter);

                    // The value returned by ExecuteDMLQuery is not checked, so an ID that matches
                    // no row still returns "Delete Sucessfully" with Status true.
                    res.Message = "Delete Sucessfully";
                    res.Status = true;
                }
                else
                {
                    res.Message = "Invalid Stationery ID";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }

        /// <summary>
        /// Sends the stationery ID and remarks to stationary_Requisition_Insert and reports the
        /// request number the procedure writes back.
        /// </summary>
        public StationerySubmitRes Submit(StationerySubmitReq Req, string tokenNo)
        {
            StationerySubmitRes res = new StationerySubmitRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.StationeryID))
                {
                    if (!string.IsNullOrEmpty(Req.UserID))
                    {
                        // Three parameters: Remarks in, reqno out, and StationaryID in. UserID is
                        // checked above but is not among them.
                        SqlParameter[] sqlParameter = new SqlParameter[3];
                        sqlParameter[0] = new SqlParameter("@Remarks", Req.Remarks);
                        // @reqno is an output VARCHAR(50). Output values are available only after
                        // the command has executed.
                        sqlParameter[1] = new SqlParameter("@reqno", SqlDbType.VarChar, 50);
                        sqlParameter[1].Direction = ParameterDirection.Output;
                        sqlParameter[2] = new SqlParameter("@StationaryID", Req.StationeryID);


                        int rValue = DataAccess.ExecuteDMLQuery("[dbo].[stationary_Requisition_Insert]", CommandType.StoredProcedure, sqlParameter);

                        // The request number is read before the success test, so it is copied even
                        // when the submit is reported as failed. It is shown only in the success
                        // message.
                        string result = sqlParameter[1].Value.ToString();


                        // Success depends only on the value ExecuteDMLQuery returns being above
                        // zero. A return of 0 gives "Not Submitted." whatever @reqno holds.
                        if (rValue > 0)
                        {
                            res.Message = "Submitted Successfully. Your Request No. :" + result;
                            res.Status = true;
                        }
                        else
                        {
                            res.Message = "Not Submitted.";
                            res.Status = false;
                        }
                    }
                    else
                    {
                        res.Message = "Invalid User ID";
                        res.Status = false;
                    }
                }
                else
                {
                    res.Message = "Invalid Stationary ID";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }

        public StationeryRes MyRequest(StationeryListReq Req, string tokenNo)
        {
            StationeryRes res = new StationeryRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // An empty request number becomes "%" to act as a match-everything pattern in
                    // the procedure. A null ReqNo is passed through unchanged, because only "" is
                    // replaced.
                    string ReqNo = Req.ReqNo;
                    if (ReqNo == "") ReqNo = "%";

                    // Removes JSON-style escaped slashes before the dates are parsed, so an input
                    // like 10\/05 becomes 10/05. A null FromDate or ToDate throws here.
                    string FromDate = Req.FromDate.Replace(@"\/", "/");
                    string ToDate = Req.ToDate.Replace(@"\/", "/");

                    // The parameters use these names and positions across all three list methods.
                    // Only the @Type value and the columns read back differ.
                    SqlParameter[] sqlParameter = new SqlParameter[5];
                    sqlParameter[0] = new SqlParameter("@FromDate", CommonFunction.DateConvert(FromDate));
                    sqlParameter[1] = new SqlParameter("@ToDate", CommonFunction.DateConvert(ToDate));
                    sqlParameter[2] = new SqlParameter("@UserID", Req.UserID);
                    sqlParameter[3] = new SqlParameter("@ReqNo", ReqNo);
                    sqlParameter[4] = new SqlParameter("@Type", "UserView");

                    DataTable dt = DataAccess.GetDataTable("[dbo].[stationary_RequisitionDetails_Select]", CommandType.StoredProcedure, sqlParameter);

                    if (dt.Rows.Count > 0)
                    {
                        List<StationeryList> list = new List<StationeryList>();

                        // Each row gets a fixed Type of "UserView". Admin_Approval supplies
                        // AdminStatus, and EmployeeCode is left unset.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            list.Add(new StationeryList
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["StationaryID"]),
                                ReqNo = dt.Rows[i]["reqno"].ToString(),
                                EmployeeName = dt.Rows[i]["name"].ToString(),
                                ReqDate = dt.Rows[i]["ReqDate"].ToString(),
                                AdminStatus = Convert.ToString(dt.Rows[i]["Admin_Approval"]),
                                Type = "UserView"
                            });
                        }

                        // TotalNoOfRecord is the number of rows in this one result, as a string.
                        // The empty branch sets it to "0" explicitly.
                        res.TotalNoOfRecord = dt.Rows.Count.ToString();
                        res.StationeryList = list;
                        res.Status = true;
                        res.Message = "Success";
                    }
                    else
                    {
                        res.TotalNoOfRecord = "0";
                        res.Message = "No Request to Display.";
                        res.Status = false;
                    }
                }
                else
                {
                    res.Message = "Invalid User Id";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }

        public StationeryRes ArchiveRequest(StationeryListReq Req, string tokenNo)
        {
            StationeryRes res = new StationeryRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string ReqNo = Req.ReqNo;
                    if (ReqNo == "") ReqNo = "%";

                    string FromDate = Req.FromDate.Replace(@"\/", "/");
                    string ToDate = Req.ToDate.Replace(@"\/", "/");

                    SqlParameter[] sqlParameter = new SqlParameter[5];
                    sqlParameter[0] = new SqlParameter("@FromDate", CommonFunction.DateConvert(FromDate));
                    sqlParameter[1] = new SqlParameter("@ToDate", CommonFunction.DateConvert(ToDate));
                    sqlParameter[2] = new SqlParameter("@UserID", Req.UserID);
                    sqlParameter[3] = new SqlParameter("@ReqNo", ReqNo);
                    sqlParameter[4] = new SqlParameter("@Type", "Archived");

                    DataTable dt = DataAccess.GetDataTable("[dbo].[stationary_RequisitionDetails_Select]", CommandType.StoredProcedure, sqlParameter);

                    if (dt.Rows.Count > 0)
                    {
                        List<StationeryList> list = new List<StationeryList>();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Unlike MyRequest, this reads Emp_Code and takes AdminStatus from
                            // CommonStatus. Type is still the constant "UserView", so ViewRequest
                            // treats these rows as the user's own view.
                            list.Add(new StationeryList
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["StationaryID"]),
                                ReqNo = dt.Rows[i]["reqno"].ToString(),
                                EmployeeName = dt.Rows[i]["name"].ToString(),
                                EmployeeCode = dt.Rows[i]["Emp_Code"].ToString(),
                                ReqDate = dt.Rows[i]["ReqDate"].ToString(),
                                AdminStatus = Convert.ToString(dt.Rows[i]["CommonStatus"]),
                                Type = "UserView"
                            });
                        }

                        res.TotalNoOfRecord = dt.Rows.Count.ToString();
                        res.StationeryList = list;
                        res.Status = true;
                        res.Message = "Success";
                    }
                    else
                    {
                        res.TotalNoOfRecord = "0";
                        res.Message = "No Request to Display.";
                        res.Status = false;
                    }
                }
                else
                {
                    res.Message = "Invalid User Id";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }

        public StationeryRes PendingRequest(StationeryListReq Req, string tokenNo)
        {
            StationeryRes res = new StationeryRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    string ReqNo = Req.ReqNo;
                    if (ReqNo == "") ReqNo = "%";

                    string FromDate = Req.FromDate.Replace(@"\/", "/");
                    string ToDate = Req.ToDate.Replace(@"\/", "/");

                    SqlParameter[] sqlParameter = new SqlParameter[5];
                    sqlParameter[0] = new SqlParameter("@FromDate", CommonFunction.DateConvert(FromDate));
                    sqlParameter[1] = new SqlParameter("@ToDate", CommonFunction.DateConvert(ToDate));
                    sqlParameter[2] = new SqlParameter("@UserID", Req.UserID);
                    sqlParameter[3] = new SqlParameter("@ReqNo", ReqNo);
                    sqlParameter[4] = new SqlParameter("@Type", "Pending");

                    DataTable dt = DataAccess.GetDataTable("[dbo].[stationary_RequisitionDetails_Select]", CommandType.StoredProcedure, sqlParameter);

                    if (dt.Rows.Count > 0)
                    {
                        List<StationeryList> list = new List<StationeryList>();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Type comes from each row's Type column. ViewRequest shows approval
                            // buttons only when a caller passes it back as "Level1" or "Level2".
                            list.Add(new StationeryList
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["StationaryID"]),
                                ReqNo = dt.Rows[i]["reqno"].ToString(),
                                EmployeeName = dt.Rows[i]["name"].ToString(),
                                EmployeeCode = dt.Rows[i]["Emp_Code"].ToString(),
                                ReqDate = dt.Rows[i]["ReqDate"].ToString(),
                                AdminStatus = Convert.ToString(dt.Rows[i]["CommonStatus"]),
                                Type = Convert.ToString(dt.Rows[i]["Type"])
                            });
                        }

                        res.TotalNoOfRecord = dt.Rows.Count.ToString();
                        res.StationeryList = list;
                        res.Status = true;
                        res.Message = "Success";
                    }
                    else
                    {
                        res.TotalNoOfRecord = "0";
                        res.Message = "No Request to Display.";
                        res.Status = false;
                    }
                }
                else
                {
                    res.Message = "Invalid User Id";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }

        /// <summary>
        /// Loads one requisition as a header table and an optional lines table, adds the
        /// requester's employee details, and sets visibility flags from the approval state, cancel
        /// state, caller and Type.
        /// </summary>
        public StationeryViewRes ViewRequest(StationeryViewReq Req, string tokenNo)
        {
            StationeryViewRes res = new StationeryViewRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ReqID))
                {
                    SqlParameter[] sqlParameter = new SqlParameter[1];
                    sqlParameter[0] = new SqlParameter("@ReqID", Req.ReqID);

                    // The result set's first table holds the header row, and its second table,
                    // when present, holds the lines.
                    DataSet ds = DataAccess.GetDataSet("[dbo].[stationary_RequisitionDetailByID]", CommandType.StoredProcedure, sqlParameter);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // The requester's ID from the header row is sent to UserDetails_Select
                        // under the name UserID without the @ prefix.
                        SqlParameter[] sqlParameter1 = new SqlParameter[1];
                        sqlParameter1[0] = new SqlParameter("UserID", ds.Tables[0].Rows[0]["UserID"].ToString());
                        DataTable dt1 = DataAccess.GetDataTable("[dbo].[UserDetails_Select]", CommandType.StoredProcedure, sqlParameter1);

                        // If no user row comes back, the employee fields stay unset and the method
                        // still succeeds.
                        if (dt1.Rows.Count > 0)
                        {
                            DataRow dRow = dt1.Rows[0];

                            res.EmpCode = dRow["EMP_CODE"].ToString();
                            res.EmpName = dRow["Name"].ToString();
                            res.EmpDepartment = dRow["DEPT_Name"].ToString();
                            res.EmpDesignation = dRow["Desg_Desc"].ToString();
                            res.EmpLocation = dRow["Locn_desc"].ToString();
                            res.EmpDOJ = dRow["DOJ"].ToString();

                        }

                        // These header columns are read from row 0 without checking that each
                        // column exists, so a missing column throws.
                        res.EmpID = ds.Tables[0].Rows[0]["userid"].ToString();
                        res.ReqNo = ds.Tables[0].Rows[0]["reqno"].ToString();
                        res.ReqDate = ds.Tables[0].Rows[0]["ReqDate"].ToString();
                        res.Remarks = ds.Tables[0].Rows[0]["Remarks"].ToString();

                        // A result set that has only the header table gives a successful response
                        // with no line list.
                        if (ds.Tables.Count > 1)
                        {
                            if (ds.Tables[1].Rows.Count > 0)
                            {
                                DataTable dt = ds.Tables[1];
                                List<StationeryViewList> list = new List<StationeryViewList>();

                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    list.Add(new StationeryViewList
                                    {
                                        ID = Convert.ToString(dt.Rows[i]["UniqueID"]),
                                        RefID = dt.Rows[i]["RefID"].ToString(),
                                        Category = dt.Rows[i]["Category"].ToString(),
                                        Item = dt.Rows[i]["Item"].ToString(),
                                        Quantity = Convert.ToString(dt.Rows[i]["Quantity"]),
                                        BalanceQuantity = dt.Rows[i]["BalQty"].ToString(),
                                        IssuedQuantity = dt.Rows[i]["ApprovedQuantity"].ToString(),
                                    });
                                }

                                res.StationeryViewList = list;
                            }
                        }

                        // Cancel and approval details are always copied from the header. The flags
                        // below decide whether the client shows them.
                        res.CancelStatus = ds.Tables[0].Rows[0]["CancelBy"].ToString();
                        res.CancelDate = ds.Tables[0].Rows[0]["Cancel_Dates"].ToString();
                        res.AdminStatus = ds.Tables[0].Rows[0]["AdminStatus"].ToString();
                        res.ApproverDate = ds.Tables[0].Rows[0]["Approval1_Dates"].ToString();
                        res.ApproverRemarks = ds.Tables[0].Rows[0]["Approval1_Remarks"].ToString();

                        // Shows the first-approval details once Approval1_Status is no longer "0",
                        // if someone other than the viewer approved. The check below widens this
                        // to any non-"0" status.
                        if (ds.Tables[0].Rows[0]["Approval1_Status"].ToString() != "0" && ds.Tables[0].Rows[0]["Approval1_ID"].ToString() != Req.UserID)
                        {
                            res.IsFirstApprovalDetailsVisable = true;
                        }
                        // A bit column converted to string reads "True", so only a true
                        // cancel_status shows the cancel details.
                        if (ds.Tables[0].Rows[0]["cancel_status"].ToString() == "True")
                        {
                            res.IsCancelDetailsVisable = true;
                        }

                        // The cancel button needs all four conditions. For example, with
                        // Approval1_Status "0", userid equal to Req.UserID, cancel_status "False"
                        // and Type "UserView", the button shows and the first-approval details are
                        // hidden.
                        if (ds.Tables[0].Rows[0]["Approval1_Status"].ToString() == "0" && ds.Tables[0].Rows[0]["userid"].ToString() == Req.UserID && ds.Tables[0].Rows[0]["cancel_status"].ToString() != "True" && Req.Type == "UserView")
                        {
                            res.IsCancelButtonVisable = true;
                            res.IsFirstApprovalDetailsVisable = false;


                        }

                        // Applied last, so any non-"0" Approval1_Status turns the details on. This
                        // cannot undo the false set above, because that branch requires the status
                        // "0".
                        if (ds.Tables[0].Rows[0]["Approval1_Status"].ToString() != "0")
                        {
                            res.IsFirstApprovalDetailsVisable = true;
                        }


                        // Approval buttons depend only on the Type the caller sends, not on the
                        // stored approval status.
                        if (Req.Type == "Level1" || Req.Type == "Level2")
                        {
                            res.IsApprovalbuttonVisable = true;
                        }
                        res.Message = "Success";
                        res.Status = true;
                    }
                    else
                    {
                        res.Message = "No Request to Display.";
                        res.Status = false;
                    }
                }
                else
                {
                    res.Message = "Invalid Request ID.";
                    res.Status = false;
                }
            }
            else
            {
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }

            return res;
        }
    }
}
