/*
 * Handles guest-house booking: it lists active locations for selection and submits a room booking
 * through a stored procedure, then makes a notification call when the booking succeeds. Both
 * methods first compare the request's TokenNo with tokenNo and return Status false with "Invalid
 * Token Number." on a mismatch. Submission maps request fields to 23 SqlParameters, using DBNull
 * or fixed text depending on selector ids. It then reads the procedure's return value and output
 * request number back from the same array.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace PELNONO.Solbedex.App.Services.BAL
{
    public class GuestHouseBooking
    {
        public GHLocationRes GHB_GetLocation(GHLocationReq clientReq, string tokenNo)
        {
            GHLocationRes response = new GHLocationRes();
            if (clientReq.TokenNo == tokenNo)
            {                
                // The inline query takes no parameters. It returns only rows with Status=1, sorted
                // by Locn_desc.
                DataTable objDt = PELNONO.BaseLibrary.DataAccess.GetDataTable("SELECT Locn_code,Locn_desc FROM [dbo].[Users_Locations] WHERE Status=1 ORDER BY Locn_desc ASC", CommandType.Text, null);
                
                if (objDt.Rows.Count > 0)
                {
                    List<GHLocationList> GHLocationData = new List<GHLocationList>();

                    for (int i = 0; i < objDt.Rows.Count; i++)
                    {
                        GHLocationData.Add(new GHLocationList
                        {
                            LocationID = Convert.ToString(objDt.Rows[i]["Locn_code"]),
                            LocationName = objDt.Rows[i]["Locn_desc"].ToString()
                        });
                    }
                    response.GHLocationList = GHLocationData;
                    response.Status = true;
                    response.Message = "Success";
                }
                else
                {
                    // An empty location list is reported with Status false, using the same message
                    // text as the request lists.
                    response.Message = "No Request to Display.";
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
        /// Builds all 23 parameters regardless of the selector values, so the procedure always
        /// receives every name. Selectors decide only whether a value or DBNull is sent.
        /// </summary>
        public GHSubmitRes GHB_Submit(GHSubmitReq Req, string tokenNo)
        {
            GHSubmitRes response = new GHSubmitRes();
            if (Req.TokenNo == tokenNo)
            {
                SqlParameter[] sqlParams = new SqlParameter[23];

                sqlParams[0] = new SqlParameter("@fromdate", PELNONO.BaseLibrary.CommonFunction.DateConvert(Req.FromDate));
                sqlParams[1] = new SqlParameter("@todate", PELNONO.BaseLibrary.CommonFunction.DateConvert(Req.ToDate));
                sqlParams[2] = new SqlParameter("@remarks", Req.Remarks);
                sqlParams[3] = new SqlParameter("ReturnValue", DbType.Int32);
                sqlParams[3].Direction = ParameterDirection.ReturnValue;
                sqlParams[4] = new SqlParameter("@reqno", SqlDbType.VarChar, 50);
                sqlParams[4].Direction = ParameterDirection.Output;
                // PurposeID "4" sends the free-text OtherPurpose. Any other id sends PurposeText.
                sqlParams[5] = new SqlParameter("@purpose", (Req.PurposeID == "4" ? Req.OtherPurpose : Req.PurposeText));
                sqlParams[6] = new SqlParameter("@HotelLoc", Req.LocationID);
                sqlParams[7] = new SqlParameter("@mobileNo", Req.MobileNo);
                sqlParams[8] = new SqlParameter("@Training_Address", Req.Address);
                sqlParams[9] = new SqlParameter("@Email", Req.EmailID);
                sqlParams[10] = new SqlParameter("@UID", Req.UserID);
                sqlParams[11] = new SqlParameter("@otherReq", Req.OtherRequirement);
                sqlParams[12] = new SqlParameter("@paymentType", Req.PaymentType);
                sqlParams[13] = new SqlParameter("@RequestFor", Req.RequestForText);
                sqlParams[14] = new SqlParameter("@File_Name", System.DBNull.Value);
                sqlParams[15] = new SqlParameter("@CheckInTime", Req.CheckInTime);
                sqlParams[16] = new SqlParameter("@CheckOutTime", Req.CheckOutTime);

                // Guest name and company are sent only when RequestForID is "2". Otherwise DBNull
                // is sent even if the fields were filled.
                if (Req.RequestForID == "2")
                {
                    sqlParams[17] = new SqlParameter("@guestName", Req.GuestName);
                    sqlParams[18] = new SqlParameter("@guestCompany", Req.GuestCompanyName);
                }
                else
                {
                    sqlParams[17] = new SqlParameter("@guestName", System.DBNull.Value);
                    sqlParams[18] = new SqlParameter("@guestCompany", System.DBNull.Value);
                }

                sqlParams[19] = new SqlParameter("@RequestBy", Req.UserID);

                // VisitTypeID "1" maps to "Personal". Any other value, including null, maps to
                // "Official".
                if (Req.VisitTypeID == "1")
                {
                    sqlParams[20] = new SqlParameter("@Visit_Type", "Personal");
                }
                else
                {
                    sqlParams[20] = new SqlParameter("@Visit_Type", "Official");
                }

                sqlParams[21] = new SqlParameter("@IS_Family", Req.IsTravelWithFamily);

                // @IS_Family is always sent as given, but the family count is sent only when it is
                // "1"; for example, "0" with a count of 3 sends DBNull.
                if (Req.IsTravelWithFamily == "1")
                {
                    sqlParams[22] = new SqlParameter("@No_Of_Family", Req.NoOfFamily);
                }
                else
                {
                    sqlParams[22] = new SqlParameter("@No_Of_Family", System.DBNull.Value);
                }

                int Result = PELNONO.BaseLibrary.DataAccess.ExecuteDMLQuery("[dbo].[GHB_RoomDetails_Insert]", CommandType.StoredProcedure, sqlParams);

                // The return value is parsed from the ReturnValue parameter, and the request
                // number is read from the @reqno output. Both are read from sqlParams after the
                // call.
                int ReturnValue = Convert.ToInt32(sqlParams[3].Value.ToString());
                string reqno = sqlParams[4].Value.ToString();
                // A return value of -1 means the slot is already booked. This branch returns
                // before the mail call, so no notification goes out; any other value is passed as
                // text to Email_GuestHouse.
                if (ReturnValue == -1)
                {
                    response.Status = false;
                    response.Message = "Guest House aleardy booked for selected date time.";
                    return response;
                }
                else
                {
                    Mail_GuestHouse.Email_GuestHouse(ReturnValue.ToString(), "Submitted", "User", Req.UserID);
                    response.Status = true;
                    response.Message = "Request Submitted Successfully.Your Request No. :" + reqno;
                    return response;
                }
            }
            else
            {
                response.Message = "Invalid Token Number.";
                response.Status = false;
                return response;
            }
        }
    }
}
