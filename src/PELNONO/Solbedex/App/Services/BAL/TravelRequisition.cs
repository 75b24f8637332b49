/*
 * Serves a travel requisition workflow against SQL Server: city and travel-class lookups, an
 * eligibility check, saving and submitting a requisition header, adding, listing and deleting its
 * travel legs and hotel stays, and listing a user's requests in three views. Every public method
 * first compares the token inside the request with the tokenNo argument, then checks its required
 * fields, then runs one query or stored procedure through DataAccess, and reports the outcome as a
 * Status flag plus a Message on the response object. The methods share no state in memory; the
 * database ties them together through the requisition id passed as TR_ID. SaveMainDetails and
 * SubmitRequest call the same procedure and read back a requisition id and number, while the
 * detail, accommodation and listing methods take that id back in from the caller.
 */
using PELNONO.BaseLibrary;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Collections.Generic;


namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Holds no fields, so each call builds its own parameter array and response object and nothing
    /// carries over between calls.
    /// </summary>
    public class TravelRequisition
    {
        /// <summary>
        /// Returns active cities (status=1) filtered by the is_domestic flag chosen from
        /// TravelType. This method assigns the city list only on the success path; a token
        /// mismatch, an empty TravelType or zero matching rows leave it unassigned and set Status
        /// false with a reason.
        /// </summary>
        public TravelRequisitionCityResList GetCityMaster(TravelRequisitionCityReq clientReq, string tokenNo)
        {
            // Every branch below sets both Status and Message on this object before the single
            // return at the end.
            TravelRequisitionCityResList objResList = new TravelRequisitionCityResList();
            // Plain string equality, so the caller's token must match tokenNo exactly, including
            // case and any spaces; the same check opens every method in this class.
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.TravelType))
                {
                    // Only fixed text is appended to this string below, so no client value enters
                    // the SQL here.
                    string queryString = "SELECT ID, CITY FROM [DBO].[TRAVEL_CITY] WHERE status=1 ";
                    // Only the exact text "1" selects is_domestic=1; any other non-empty value,
                    // such as "2" or "abc", falls to is_domestic=2 instead of being rejected.
                    if (clientReq.TravelType == "1")
                    {
                        queryString = queryString + "And is_domestic=1 ORDER BY City ASC";
                    }
                    else
                    {
                        queryString = queryString + "And is_domestic=2 ORDER BY City ASC";
                    }



                    // Null is passed for the parameter list because this query binds nothing.
                    DataTable dt = DataAccess.GetDataTable(queryString, CommandType.Text, null);

                    // Zero rows is reported as Data Not Found with Status false, not as a
                    // successful empty list.
                    if (dt.Rows.Count > 0)
                    {
                        List<TravelRequisitionCityRes> lst = new List<TravelRequisitionCityRes>();
                        // Rows are copied in the order the query returns them, which is by city
                        // name ascending.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Convert.ToString on a DBNull ID yields an empty string, and DBNull's
                            // own ToString does the same for CITY, so a null column produces ""
                            // rather than an exception.
                            lst.Add(new TravelRequisitionCityRes()
                            {
                                CityID = Convert.ToString(dt.Rows[i]["ID"]),
                                CityName = dt.Rows[i]["CITY"].ToString()
                            });
                        }
                        // Status true is set only on this path, so whenever Status is true the
                        // list has been assigned.
                        objResList.objTravelRequisitionCityRes = lst;
                        objResList.Status = true;
                        objResList.Message = "Success";

                    }
                    else
                    {
                        objResList.Message = "Data Not Found";
                        objResList.Status = false;
                    }
                }
                else
                {
                    objResList.Message = "Invalid Travel Type";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }

        /// <summary>
        /// Lists the classes for one travel mode, ordered by class name, and maps ID and TCLASS
        /// onto the generic OptionId and OptionText fields so a client can fill a dropdown
        /// directly.
        /// </summary>
        public TravelRequisitionClassResList GetClassMaster(TravelRequisitionClassReq clientReq, string tokenNo)
        {
            TravelRequisitionClassResList objResList = new TravelRequisitionClassResList();
            if (clientReq.TokenNo == tokenNo)
            {
                // IsNullOrEmpty rejects only null or ""; a non-numeric ModeID like "abc" passes
                // this check and is left to the Int typing of @ModeID.
                if (!string.IsNullOrEmpty(clientReq.ModeID))
                {
                    SqlParameter[] parameters = new SqlParameter[1];
                    // Typed as Int while the value assigned is the request string, so the
                    // conversion to an integer happens when the command executes.
                    parameters[0] = new SqlParameter("@ModeID", SqlDbType.Int);
                    parameters[0].Value = clientReq.ModeID;
                    DataTable dt = DataAccess.GetDataTable("SELECT ID,TCLASS FROM [DBO].[travel_class] where mode_id=@ModeID ORDER by TCLASS", CommandType.Text, parameters);

                    // As with cities, a mode with no classes is reported as Data Not Found rather
                    // than an empty list.
                    if (dt.Rows.Count > 0)
                    {
                        List<TravelRequisitionClassRes> lst = new List<TravelRequisitionClassRes>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            lst.Add(new TravelRequisitionClassRes()
                            {
                                OptionId = Convert.ToString(dt.Rows[i]["ID"]),
                                OptionText = dt.Rows[i]["TCLASS"].ToString()
                            });
                        }
                        objResList.objTravelRequisitionClassRes = lst;
                        objResList.Status = true;
                        objResList.Message = "Success";

                    }
                    else
                    {
                        objResList.Message = "Data Not Found";
                        objResList.Status = false;
                    }
                }
                else
                {
                    objResList.Message = "Invalid Mode ID.";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }

        /// <summary>
        /// Asks the GET_TR_ELIGBLITY procedure whether a user may travel in a class for a given
        /// mode and tour type; only Status and Message are set, and Status true means eligible.
        /// </summary>
        public TRClassEligibityRes GetClassEligibity(TRClassEligibityReq Req, string tokenNo)
        {
            TRClassEligibityRes objResList = new TRClassEligibityRes();
            if (Req.TokenNo == tokenNo)
            {
                // All four ids are required; if any one is null or empty the procedure is not
                // called and the reply is Invalid Request.
                if (!string.IsNullOrEmpty(Req.UserID) && !string.IsNullOrEmpty(Req.ModeID) && !string.IsNullOrEmpty(Req.ClassID) && !string.IsNullOrEmpty(Req.TourTypeID))
                {

                    // Built with the two-argument constructor from string values, so SqlClient
                    // infers a string type for each id.
                    SqlParameter[] parameters = new SqlParameter[4];
                    parameters[0] = new SqlParameter("@EMPID", Req.UserID);
                    parameters[1] = new SqlParameter("@MODE", Req.ModeID);
                    parameters[2] = new SqlParameter("@CLASS", Req.ClassID);
                    parameters[3] = new SqlParameter("@TOURTYPE", Req.TourTypeID);

                    DataTable dt = DataAccess.GetDataTable("[DBO].[GET_TR_ELIGBLITY]", CommandType.StoredProcedure, parameters);

                    // Only the first row is read; extra rows are ignored, and no rows at all gives
                    // Data Not Found.
                    if (dt.Rows.Count > 0)
                    {
                        // Exact, case-sensitive match on the text "False": if the column is a bit,
                        // ToString yields "True" or "False", and any value other than "False",
                        // such as "0", is taken as eligible.
                        if (dt.Rows[0]["value"].ToString() == "False")
                        {
                            objResList.Status = false;
                            objResList.Message = "You are not eligible for selected class.";
                        }
                        else
                        {
                            objResList.Status = true;
                            objResList.Message = "Success";
                        }
                    }
                    else
                    {
                        objResList.Message = "Data Not Found";
                        objResList.Status = false;
                    }
                }
                else
                {
                    objResList.Message = "Invalid Request";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }


        public TRAddMainDetailsRes SaveMainDetails(TRAddMainDetailsReq Req, string tokenNo)
        {
            TRAddMainDetailsRes objResList = new TRAddMainDetailsRes();
            if (Req.TokenNo == tokenNo)
            {
                // Checked before TRID, so a request missing both reports Invalid User ID.
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    // A TRID must be supplied even on the first save; it is sent as @TR_ID, and
                    // the TRID in the reply is whatever the procedure returns, not an echo of this
                    // value.
                    if (!string.IsNullOrEmpty(Req.TRID))
                    {
                        // Indexes 0 to 15 are inputs, 16 is the output @REQNO and 17 receives the
                        // RETURN value; the reads after execution depend on these exact positions.
                        SqlParameter[] parameters = new SqlParameter[18];
                        parameters[0] = new SqlParameter("@USERID", Req.UserID);
                        parameters[1] = new SqlParameter("@TOUR_TYPE", Req.TourType);
                        parameters[2] = new SqlParameter("@TK_BOOKED_BY", Req.TicketBookedBy);
                        parameters[3] = new SqlParameter("@BOOKFOR", Req.BookFor);
                        // Turns each escaped "\/" pair, as some JSON encoders write slashes, back
                        // into "/" before DateConvert parses the text; a null TourFromDate makes
                        // Replace throw here because nothing checks it first.
                        parameters[4] = new SqlParameter("@TOUR_FDATE", CommonFunction.DateConvert(Req.TourFromDate.Replace(@"\/", "/")));
                        parameters[5] = new SqlParameter("@TOUR_TDATE", CommonFunction.DateConvert(Req.TourToDate.Replace(@"\/", "/")));
                        parameters[6] = new SqlParameter("@ACCOMMODATION", Req.IsAccommodationTaken);
                        parameters[7] = new SqlParameter("@ADVANCE", Req.IsAdvanceTaken);
                        // Amount and currency reach the procedure only when an advance is taken;
                        // otherwise both are sent as DBNull, so whatever the request carried in
                        // those fields is dropped.
                        if (Req.IsAdvanceTaken)
                        {
                            parameters[8] = new SqlParameter("@ADVANCE_AMOUNT", Req.AdvanceAmount);
                            parameters[9] = new SqlParameter("@CURRENCY", Req.AdvanceCurrency);
                        }
                        else
                        {
                            parameters[8] = new System.Data.SqlClient.SqlParameter("@ADVANCE_AMOUNT", DBNull.Value);
                            parameters[9] = new System.Data.SqlClient.SqlParameter("@CURRENCY", DBNull.Value);
                        }
                        // Sent as the text "0" from both the save and the submit path in this
                        // class.
                        parameters[10] = new SqlParameter("@TEC_STATUS", "0");
                        parameters[11] = new SqlParameter("@PURPOSE", Req.Purpose);
                        parameters[12] = new SqlParameter("@REMARK", Req.Remarks);
                        parameters[13] = new SqlParameter("@TR_ID", Req.TRID);
                        // @SAVE_STATUS "0" together with @STATEMENT "SAVE" is what separates this
                        // call from SubmitRequest, which sends "1" and "INSERT".
                        parameters[14] = new SqlParameter("@SAVE_STATUS", "0");
                        parameters[15] = new SqlParameter("@STATEMENT", "SAVE");
                        // Declared with a size because a variable-length output parameter needs
                        // one to receive text back from the procedure.
                        parameters[16] = new SqlParameter("@REQNO", SqlDbType.VarChar, 50);
                        parameters[16].Direction = ParameterDirection.Output;
                        // The ReturnValue direction, not the name, is what makes SqlClient fill
                        // this parameter with the procedure's RETURN value.
                        parameters[17] = new SqlParameter("ReturnValue", DbType.Int32);
                        parameters[17].Direction = ParameterDirection.ReturnValue;

                        // The value this call returns is not used here; the outcome is read from
                        // the output and return-value parameters afterwards.
                        int insertStatus = DataAccess.ExecuteDMLQuery("[DBO].[TR_REQUISITION_INSERTUPDATE]", CommandType.StoredProcedure, parameters);


                        // Parameter values are only filled once the command has run, so these
                        // reads must stay after the call; a RETURN of 57, for example, becomes the
                        // TRID "57".
                        string tr_id = parameters[17].Value.ToString();
                        // If the output comes back as DBNull, ToString yields an empty ReqNo
                        // instead of throwing.
                        string reqNo = parameters[16].Value.ToString();

                        objResList.TRID = tr_id;
                        objResList.ReqNo = reqNo;
                        objResList.Message = "Success";
                        objResList.Status = true;
                        return objResList;

                    }
                    else
                    {
                        objResList.Message = "Invalid Transaction ID.";
                        objResList.Status = false;
                        return objResList;
                    }
                }
                else
                {
                    objResList.Message = "Invalid User ID.";
                    objResList.Status = false;
                    return objResList;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
                return objResList;
            }
        }


        /// <summary>
        /// Adds one travel leg under the requisition given by TRID. After the token it tests no
        /// field, and its dates go to DateConvert as received, without the escaped-slash
        /// replacement the header and accommodation methods apply.
        /// </summary>
        public TRClassEligibityRes AddTravelRequisition(TRAddReq Req, string tokenNo)
        {
            TRClassEligibityRes objResList = new TRClassEligibityRes();
            if (Req.TokenNo == tokenNo)
            {

                // Index 11 holds the RETURN value, which this method never reads; the decision
                // below uses the call's own result.
                SqlParameter[] parameters = new SqlParameter[12];
                parameters[0] = new SqlParameter("@TR_ID", Req.TRID);
                parameters[1] = new SqlParameter("@NAME", Req.Name);
                parameters[2] = new SqlParameter("@DEP_DATE", CommonFunction.DateConvert(Req.DepartureDate));
                parameters[3] = new SqlParameter("@FROM_TIME", Req.DepartureTime);
                parameters[4] = new SqlParameter("@ARR_DATE", CommonFunction.DateConvert(Req.ArrivalDate));
                parameters[5] = new SqlParameter("@TO_TIME", Req.ArrivalTime);
                parameters[6] = new SqlParameter("@DEP_FROM", Req.DepartureCity);
                parameters[7] = new SqlParameter("@ARR_TO", Req.DestinationCity);
                parameters[8] = new SqlParameter("@MODE", Req.Mode);
                parameters[9] = new SqlParameter("@CLASS", Req.ClassID);
                parameters[10] = new SqlParameter("@REMARKS", (Req.Remarks == "")? string.Empty: Req.Remarks);
                parameters[11] = new SqlParameter("ReturnValue", DbType.Int32);
                parameters[11].Direction = ParameterDirection.ReturnValue;

                int insertStatus = DataAccess.ExecuteDMLQuery("[DBO].[TRAVEL_TR_INSERT_DETAILS]", CommandType.StoredProcedure, parameters);

                // A result of 0 is reported as a clash with an existing leg in the chosen date and
                // time; any other value, positive or negative, is reported as added.
                if (insertStatus == 0)
                {
                    objResList.Message = "Request has already added with in selected datetime.";
                    objResList.Status = false;
                }
                else
                {
                    objResList.Message = "Details Successfully Added";
                    objResList.Status = true;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }

        /// <summary>
        /// Adds a hotel stay to a requisition once both check-in and check-out dates are present;
        /// the call's result code selects one of three replies.
        /// </summary>
        public TRClassEligibityRes AddAccommodationDetails(TRAddAccommodationReq Req, string tokenNo)
        {
            TRClassEligibityRes objResList = new TRClassEligibityRes();
            if (Req.TokenNo == tokenNo)
            {
                // Only the two dates are tested; TRID, city, times and hotel name go to the
                // procedure as received.
                if (!string.IsNullOrEmpty(Req.CheckInDate) && !string.IsNullOrEmpty(Req.CheckOutDate))
                {
                    SqlParameter[] parameters = new SqlParameter[8];
                    parameters[0] = new SqlParameter("@TR_ID", Req.TRID);
                    parameters[1] = new SqlParameter("@CITY", Req.DestinationCityID);
                    // Same escaped-slash clean-up as the header dates; CheckInDate is known
                    // non-empty here, so Replace cannot see null.
                    parameters[2] = new SqlParameter("@CINDATE", CommonFunction.DateConvert(Req.CheckInDate.Replace(@"\/", "/")));
                    parameters[3] = new SqlParameter("@CINTIME", Req.CheckInTime);
                    parameters[4] = new SqlParameter("@COUTDATE", CommonFunction.DateConvert(Req.CheckOutDate.Replace(@"\/", "/")));
                    parameters[5] = new SqlParameter("@COUTTIME", Req.CheckOutTime);
                    parameters[6] = new SqlParameter("@HOTEL", Req.HotelName);
                    parameters[7] = new SqlParameter("ReturnValue", DbType.Int32);
                    parameters[7].Direction = ParameterDirection.ReturnValue;

                    // As in AddTravelRequisition, the reply is chosen from this call's result, not
                    // from the ReturnValue parameter.
                    int insertStatus = DataAccess.ExecuteDMLQuery("[DBO].[TRAVEL_TR_INSERT_ACCOMODATION]", CommandType.StoredProcedure, parameters);

                    // Result codes: 0 means a stay already exists in the chosen range, 2 means the
                    // requisition has no travel details yet so legs must be added first, and any
                    // other value, for example 1, is success.
                    if (insertStatus == 0)
                    {
                        objResList.Message = "Accommodation Details has already added with in selected datetime.";
                        objResList.Status = false;
                    }
                    else if (insertStatus == 2)
                    {
                        objResList.Message = "Please Add Travel Details.";
                        objResList.Status = false;
                    }
                    else
                    {
                        objResList.Message = "Accommodation Details Successfully Added.";
                        objResList.Status = true;
                    }
                }
                else
                {
                    objResList.Message = "Invalid Check In/Check Out Date.";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }

        /// <summary>
        /// Returns every travel leg stored under one TR_ID, with the two dates preformatted as text
        /// by SQL Server and the remaining columns copied as stored.
        /// </summary>
        public TRDetailsRes GetTravelRequisitionList(TRDetailsReq Req, string tokenNo)
        {
            TRDetailsRes objResList = new TRDetailsRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.TRID))
                {
                    SqlParameter[] parameters = new SqlParameter[1];
                    // Typed as Int, so TRID must be numeric text; the emptiness check above does
                    // not test that.
                    parameters[0] = new SqlParameter("@TR_ID", SqlDbType.Int);
                    parameters[0].Value = Req.TRID;
                    // CONVERT style 103 renders dates as dd/mm/yyyy; DEPDATE and ARRDATE are those
                    // text forms, and the * adds the raw columns from which ID, FROM_TIME, NAME
                    // and the rest are read.
                    DataTable dt = DataAccess.GetDataTable("SELECT CONVERT(VARCHAR(15),DEP_DATE,103) AS DEPDATE,CONVERT(VARCHAR(15),ARR_DATE,103) AS ARRDATE,* FROM [dbo].[TRAVEL_TR_DETAILS] WHERE TR_ID=@TR_ID", CommandType.Text, parameters);

                    if (dt.Rows.Count > 0)
                    {
                        List<TRDetailsList> lst = new List<TRDetailsList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // The item's ID is the leg's own row ID, which
                            // DeleteTravelRequisitionRequest expects; times are passed as stored,
                            // while the dates use the converted text columns.
                            lst.Add(new TRDetailsList()
                            {
                                ID = Convert.ToString(dt.Rows[i]["ID"]),
                                DepartureDate = dt.Rows[i]["DEPDATE"].ToString(),
                                DepartureTime = dt.Rows[i]["FROM_TIME"].ToString(),
                                ArrivalDate = dt.Rows[i]["ARRDATE"].ToString(),
                                ArrivalTime = dt.Rows[i]["TO_TIME"].ToString(),
                                DepartureCity = dt.Rows[i]["DEP_FROM"].ToString(),
                                DestinationCity = dt.Rows[i]["ARR_TO"].ToString(),
                                Mode = dt.Rows[i]["MODE"].ToString(),
                                Class = dt.Rows[i]["CLASS"].ToString(),
                                Name = dt.Rows[i]["NAME"].ToString(),
                                Remarks = dt.Rows[i]["REMARKS"].ToString()
                            });
                        }
                        objResList.TRDetailsList = lst;
                        objResList.Status = true;
                        objResList.Message = "Success";

                    }
                    else
                    {
                        objResList.Message = "Data Not Found";
                        objResList.Status = false;
                    }
                }
                else
                {
                    objResList.Message = "Invalid Travel Requisition ID.";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }

        /// <summary>
        /// Deletes one travel leg by its row ID, the ID returned in each TRDetailsList item, not a
        /// whole requisition.
        /// </summary>
        public TRClassEligibityRes DeleteTravelRequisitionRequest(TRDeleteReq Req, string tokenNo)
        {
            TRClassEligibityRes objResList = new TRClassEligibityRes();
            if (Req.TokenNo == tokenNo)
            {
                // Only emptiness is checked; the Int-typed @ID below still needs numeric text.
                if (!string.IsNullOrEmpty(Req.ID))
                {
                    SqlParameter[] parameters = new SqlParameter[1];
                    parameters[0] = new SqlParameter("@ID", SqlDbType.Int);
                    parameters[0].Value = Req.ID;
                    int deleted = DataAccess.ExecuteDMLQuery("DELETE FROM [dbo].[TRAVEL_TR_DETAILS] WHERE ID=@ID", CommandType.Text, parameters);
                    // Any result above zero counts as deleted; zero or a negative value is
                    // reported as Data Not Found.
                    if (deleted > 0)
                    {
                        objResList.Status = true;
                        objResList.Message = "Delete Successfully.";
                    }
                    else
                    {
                        objResList.Message = "Data Not Found";
                        objResList.Status = false;
                    }
                }
                else
                {
                    objResList.Message = "Invalid Travel Requisition ID.";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }

        /// <summary>
        /// Req.AccommodationID is matched against TR_ID, so it must carry the requisition id and
        /// the call returns every stay under that requisition; each item's AccommodationID is then
        /// the stay's own row ID.
        /// </summary>
        public TRAccommodationRes GetAccommodationList(TRAccommodationReq Req, string tokenNo)
        {
            TRAccommodationRes objResList = new TRAccommodationRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.AccommodationID))
                {
                    SqlParameter[] parameters = new SqlParameter[1];
                    parameters[0] = new SqlParameter("@AccommodationID", SqlDbType.Int);
                    parameters[0].Value = Req.AccommodationID;
                    // Style 103 gives dd/mm/yyyy text in INDATE and OUTDATE; times and the CITY
                    // value are returned as stored.
                    DataTable dt = DataAccess.GetDataTable("SELECT CONVERT(varchar(15),CINDATE,103)INDATE,CONVERT(varchar(15),COUTDATE,103)OUTDATE,* from [dbo].[TRAVEL_TR_ACCOMODATION] WHERE TR_ID=@AccommodationID", CommandType.Text, parameters);

                    if (dt.Rows.Count > 0)
                    {
                        List<TRAccommodationList> lst = new List<TRAccommodationList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            lst.Add(new TRAccommodationList()
                            {
                                AccommodationID = Convert.ToString(dt.Rows[i]["ID"]),
                                DestinationCity = dt.Rows[i]["CITY"].ToString(),
                                HotelName = dt.Rows[i]["HOTEL"].ToString(),
                                CheckInDate = dt.Rows[i]["INDATE"].ToString(),
                                CheckInTime = dt.Rows[i]["CINTIME"].ToString(),
                                CheckOutDate = dt.Rows[i]["OUTDATE"].ToString(),
                                CheckOutTime = dt.Rows[i]["COUTTIME"].ToString()
                            });
                        }
                        objResList.TRAccommodationList = lst;
                        objResList.Status = true;
                        objResList.Message = "Success";

                    }
                    else
                    {
                        objResList.Message = "Data Not Found";
                        objResList.Status = false;
                    }
                }
                else
                {
                    objResList.Message = "Invalid Travel Requisition ID.";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }

        /// <summary>
        /// Removes one hotel stay by the row ID that GetAccommodationList hands back as
        /// AccommodationID, after the usual token and emptiness checks.
        /// </summary>
        public TRClassEligibityRes DeleteAccommodationRequest(TRDeleteReq Req, string tokenNo)
        {
            TRClassEligibityRes objResList = new TRClassEligibityRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ID))
                {
                    SqlParameter[] parameters = new SqlParameter[1];
                    parameters[0] = new SqlParameter("@ID", SqlDbType.Int);
                    parameters[0].Value = Req.ID;
                    DataTable dt = DataAccess.GetDataTable("DELETE FROM [dbo].[TRAVEL_TR_ACCOMODATION] WHERE ID=@ID", CommandType.Text, parameters);
                    objResList.Status = true;
                    objResList.Message = "Delete Successfully.";
                }
                else
                {
                    objResList.Message = "Invalid Travel Requisition ID.";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }

        public TRAddMainDetailsRes SubmitRequest(TRAddMainDetailsReq Req, string tokenNo)
        {
            TRAddMainDetailsRes objResList = new TRAddMainDetailsRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.TRID))
                    {
                        // The index layout must stay identical to SaveMainDetails, since both feed
                        // the same procedure and read positions 16 and 17 back.
                        SqlParameter[] parameters = new SqlParameter[18];
                        parameters[0] = new SqlParameter("@USERID", Req.UserID);
                        parameters[1] = new SqlParameter("@TOUR_TYPE", Req.TourType);
                        parameters[2] = new SqlParameter("@TK_BOOKED_BY", Req.TicketBookedBy);
                        parameters[3] = new SqlParameter("@BOOKFOR", Req.BookFor);
                        parameters[4] = new SqlParameter("@TOUR_FDATE", CommonFunction.DateConvert(Req.TourFromDate.Replace(@"\/", "/")));
                        parameters[5] = new SqlParameter("@TOUR_TDATE", CommonFunction.DateConvert(Req.TourToDate.Replace(@"\/", "/")));
                        parameters[6] = new SqlParameter("@ACCOMMODATION", Req.IsAccommodationTaken);
                        parameters[7] = new SqlParameter("@ADVANCE", Req.IsAdvanceTaken);
                        if (Req.IsAdvanceTaken)
                        {
                            parameters[8] = new SqlParameter("@ADVANCE_AMOUNT", Req.AdvanceAmount);
                            parameters[9] = new SqlParameter("@CURRENCY", Req.AdvanceCurrency);
                        }
                        else
                        {
                            parameters[8] = new System.Data.SqlClient.SqlParameter("@ADVANCE_AMOUNT", DBNull.Value);
                            parameters[9] = new System.Data.SqlClient.SqlParameter("@CURRENCY", DBNull.Value);
                        }
                        parameters[10] = new SqlParameter("@TEC_STATUS", "0");
                        parameters[11] = new SqlParameter("@PURPOSE", Req.Purpose);
                        parameters[12] = new SqlParameter("@REMARK", Req.Remarks);
                        parameters[13] = new SqlParameter("@TR_ID", Req.TRID);
                        parameters[14] = new SqlParameter("@SAVE_STATUS", "1");
                        parameters[15] = new SqlParameter("@STATEMENT", "INSERT");
                        parameters[16] = new SqlParameter("@REQNO", SqlDbType.VarChar, 50);
                        parameters[16].Direction = ParameterDirection.Output;
                        parameters[17] = new SqlParameter("ReturnValue", DbType.Int32);
                        parameters[17].Direction = ParameterDirection.ReturnValue;

                        int insertStatus = DataAccess.ExecuteDMLQuery("[DBO].[TR_REQUISITION_INSERTUPDATE]", CommandType.StoredProcedure, parameters);


                        // As in SaveMainDetails, these reads only see values after the call above
                        // has executed.
                        string tr_id = parameters[17].Value.ToString();
                        string reqNo = parameters[16].Value.ToString();

                        objResList.TRID = tr_id;
                        objResList.ReqNo = reqNo;
                        // A returned REQNO of "TR-12", for example, gives "Successfully Submitted.
                        // ReqNo :TR-12"; an empty output leaves just the prefix.
                        objResList.Message = "Successfully Submitted. ReqNo :" + reqNo;
                        objResList.Status = true;
                        return objResList;

                    }
                    else
                    {
                        objResList.Message = "Invalid Transaction ID.";
                        objResList.Status = false;
                        return objResList;
                    }
                }
                else
                {
                    objResList.Message = "Invalid User ID.";
                    objResList.Status = false;
                    return objResList;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
                return objResList;
            }
        }

        public TRRequestRes MyRequest(TRListReq Req, string tokenNo)
        {
            TRRequestRes objResList = new TRRequestRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] parameters = new SqlParameter[6];
                    parameters[0] = new SqlParameter("@UserID", Req.UserID);
                    // @DateType is fixed at "2" in all three list methods, so the caller cannot
                    // change it.
                    parameters[1] = new SqlParameter("@DateType", "2");
                    // From and to dates go to DateConvert as received, without the escaped-slash
                    // clean-up applied to header dates.
                    parameters[2] = new SqlParameter("@FromDate", CommonFunction.DateConvert(Req.FromDate));
                    parameters[3] = new SqlParameter("@ToDate", CommonFunction.DateConvert(Req.ToDate));
                    parameters[4] = new SqlParameter("@ReqNo", "%");
                    parameters[5] = new SqlParameter("@Type", "UserView");
                    // All three list methods call this procedure with the same six parameters in
                    // the same order, so the column names read below must exist in every @Type
                    // result.
                    DataTable dt = DataAccess.GetDataTable("[dbo].[Travel_TR_Details_Select]", CommandType.StoredProcedure, parameters);

                    if (dt.Rows.Count > 0)
                    {
                        List<TRRequestList> lst = new List<TRRequestList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // FROMDATE, TODATE and REQDATE are copied as the procedure returns
                            // them; no date formatting happens in this method.
                            lst.Add(new TRRequestList()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["TR_ID"]),
                                ReqNo = dt.Rows[i]["REQNO"].ToString(),
                                TourType = Convert.ToString(dt.Rows[i]["TOURTYPE"]),
                                TourFromDate = dt.Rows[i]["FROMDATE"].ToString(),
                                TourToDate = Convert.ToString(dt.Rows[i]["TODATE"]),
                                RequestedDate = dt.Rows[i]["REQDATE"].ToString(),
                                RMStatus = Convert.ToString(dt.Rows[i]["RMSTATUS"]),
                                FinanceStatus = dt.Rows[i]["FINANCESTATUS"].ToString(),
                                EmpName = Convert.ToString(dt.Rows[i]["EMPNAME"]),
                                Type = "UserView"
                            });
                        }
                        objResList.TRRequestList = lst;
                        objResList.Status = true;
                        objResList.Message = "Success";

                    }
                    else
                    {
                        objResList.Message = "Data Not Found";
                        objResList.Status = false;
                    }
                }
                else
                {
                    objResList.Message = "Invalid User ID.";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }

        public TRRequestRes ArchiveRequest(TRListReq Req, string tokenNo)
        {
            TRRequestRes objResList = new TRRequestRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] parameters = new SqlParameter[6];
                    parameters[0] = new SqlParameter("@UserID", Req.UserID);
                    parameters[1] = new SqlParameter("@DateType", "2");
                    parameters[2] = new SqlParameter("@FromDate", CommonFunction.DateConvert(Req.FromDate));
                    parameters[3] = new SqlParameter("@ToDate", CommonFunction.DateConvert(Req.ToDate));
                    parameters[4] = new SqlParameter("@ReqNo", "%");
                    // This value is the only procedure input that differs from MyRequest.
                    parameters[5] = new SqlParameter("@Type", "ARCHIVED");
                    DataTable dt = DataAccess.GetDataTable("[dbo].[Travel_TR_Details_Select]", CommandType.StoredProcedure, parameters);

                    if (dt.Rows.Count > 0)
                    {
                        List<TRRequestList> lst = new List<TRRequestList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            lst.Add(new TRRequestList()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["TR_ID"]),
                                ReqNo = dt.Rows[i]["REQNO"].ToString(),
                                TourType = Convert.ToString(dt.Rows[i]["TOURTYPE"]),
                                TourFromDate = dt.Rows[i]["FROMDATE"].ToString(),
                                TourToDate = Convert.ToString(dt.Rows[i]["TODATE"]),
                                RequestedDate = dt.Rows[i]["REQDATE"].ToString(),
                                RMStatus = Convert.ToString(dt.Rows[i]["RMSTATUS"]),
                                FinanceStatus = dt.Rows[i]["FINANCESTATUS"].ToString(),
                                EmpName = Convert.ToString(dt.Rows[i]["EMPNAME"]),
                                Type = "ARCHIVED"
                            });
                        }
                        objResList.TRRequestList = lst;
                        objResList.Status = true;
                        objResList.Message = "Success";

                    }
                    else
                    {
                        objResList.Message = "Data Not Found";
                        objResList.Status = false;
                    }
                }
                else
                {
                    objResList.Message = "Invalid User ID.";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }

        public TRRequestRes PendingRequest(TRListReq Req, string tokenNo)
        {
            TRRequestRes objResList = new TRRequestRes();
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] parameters = new SqlParameter[6];
                    parameters[0] = new SqlParameter("@UserID", Req.UserID);
                    parameters[1] = new SqlParameter("@DateType", "2");
                    parameters[2] = new SqlParameter("@FromDate", CommonFunction.DateConvert(Req.FromDate));
                    parameters[3] = new SqlParameter("@ToDate", CommonFunction.DateConvert(Req.ToDate));
                    parameters[4] = new SqlParameter("@ReqNo", "%");
                    parameters[5] = new SqlParameter("@Type", "PENDING");
                    DataTable dt = DataAccess.GetDataTable("[dbo].[Travel_TR_Details_Select]", CommandType.StoredProcedure, parameters);

                    if (dt.Rows.Count > 0)
                    {
                        List<TRRequestList> lst = new List<TRRequestList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // A client comparing Type must expect "Pending" here, while "ARCHIVED"
                            // and "UserView" match the @Type text their methods send.
                            lst.Add(new TRRequestList()
                            {
                                ReqID = Convert.ToString(dt.Rows[i]["TR_ID"]),
                                ReqNo = dt.Rows[i]["REQNO"].ToString(),
                                TourType = Convert.ToString(dt.Rows[i]["TOURTYPE"]),
                                TourFromDate = dt.Rows[i]["FROMDATE"].ToString(),
                                TourToDate = Convert.ToString(dt.Rows[i]["TODATE"]),
                                RequestedDate = dt.Rows[i]["REQDATE"].ToString(),
                                RMStatus = Convert.ToString(dt.Rows[i]["RMSTATUS"]),
                                FinanceStatus = dt.Rows[i]["FINANCESTATUS"].ToString(),
                                EmpName = Convert.ToString(dt.Rows[i]["EMPNAME"]),
                                Type = "Pending"
                            });
                        }
                        // As in the other list methods, the list is assigned only when at least
                        // one row came back.
                        objResList.TRRequestList = lst;
                        objResList.Status = true;
                        objResList.Message = "Success";

                    }
                    else
                    {
                        objResList.Message = "Data Not Found";
                        objResList.Status = false;
                    }
                }
                else
                {
                    objResList.Message = "Invalid User ID.";
                    objResList.Status = false;
                }
            }
            else
            {
                objResList.Message = "Invalid Token Number.";
                objResList.Status = false;
            }
            return objResList;
        }
    }
}
