/*
 * Serves taxi requisitions against SQL Server through DataAccess helpers, in two independent steps
 * that return a status and message object rather than throwing. CheckEmployeeEligibility lists the
 * taxis the user's grade may book and resolves the managers, and Submit stores a request through a
 * stored procedure. Both check the token and then the user ID before touching the database.
 */
using PELNONO.BaseLibrary;
using PELNONO.Solbedex.BaseLibrary;
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;

namespace PELNONO.Solbedex.App.Services.BAL
{
    public class TaxiRequisition
    {
        /// <summary>
        /// Every outcome sets Status and Message, and only the success path fills RMName. The taxi
        /// list is attached before the manager check, so it can come back with Status false.
        /// </summary>
        public TaxiRequisitionBasicRes CheckEmployeeEligibility(TaxiRequisitionBasicReq Req, string tokenNo)
        {
            TaxiRequisitionBasicRes res = new TaxiRequisitionBasicRes();

            // This is an ordinal string comparison, so two null tokens count as a match and pass
            // the check.
            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] sqlParameter = new SqlParameter[1];
                    // UserID is a string bound to an Int parameter, so it is converted only when
                    // the query runs.
                    sqlParameter[0] = new SqlParameter("@UserID", SqlDbType.Int);
                    sqlParameter[0].Value = Req.UserID;

                    // Returns distinct taxi ID and name pairs whose console grade list holds the
                    // grade that Taxi_GetGradeId gives for this user, with STATUS 1.
                    DataTable dt = DataAccess.GetDataTable("SELECT DISTINCT A.taxi_ID, B.Taxi FROM Taxi_ConsoleList A LEFT JOIN Taxi_MasterTable B ON A.TAXI_ID=B.ID LEFT JOIN Taxi_ConsoleGradeList C ON A.MASTERID=C.MASTERID WHERE C.GRADE_ID=[DBO].[Taxi_GetGradeId](@UserID) AND STATUS=1", CommandType.Text, sqlParameter);

                    if (dt.Rows.Count > 0)
                    {
                        List<TaxiRequisitionBasicList> list = new List<TaxiRequisitionBasicList>();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            list.Add(new TaxiRequisitionBasicList
                            {
                                TaxtID = Convert.ToString(dt.Rows[i]["taxi_ID"]),
                                TaxtName = dt.Rows[i]["Taxi"].ToString()
                            });
                        }

                        res.TaxiRequisitionBasicList = list;

                        // An empty name from the Abouvemanage lookup ends the call with Status
                        // false.
                        if (GeneralFunction.GetUserName(UserNameType.Abouvemanage, Req.UserID) == "")
                        {
                            if (GeneralFunction.GetUserName(UserNameType.Abouvemanage, Req.UserID) == "")
                            {
                                res.Message = "Your HOD and Eligibility is not set.";
                                res.Status = false;
                                return res;
                            }
                        }

                        // The reporting manager's name is filled only once the Abouvemanage lookup
                        // has returned a name.
                        res.RMName = GeneralFunction.GetUserName(UserNameType.Reportingmanage, Req.UserID);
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

        public TaxiRequisitionSubmitRes Submit(TaxiRequisitionSubmitReq Req, string tokenNo)
        {
            TaxiRequisitionSubmitRes res = new TaxiRequisitionSubmitRes();

            if (Req.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] sqlParameter = new SqlParameter[13];
                    sqlParameter[0] = new SqlParameter("@location_type", Req.LocationTypeText);
                    sqlParameter[1] = new SqlParameter("@travel_date", CommonFunction.DateConvert(Req.TravelDate));
                    sqlParameter[2] = new SqlParameter("@taxiperson", Req.NoOfPerson);
                    sqlParameter[3] = new SqlParameter("@taxifrom", Req.FromPlace);
                    sqlParameter[4] = new SqlParameter("@taxito", Req.ToPlace);
                    sqlParameter[5] = new SqlParameter("@app_car", Req.CarTypeID);
                    sqlParameter[6] = new SqlParameter("@uid", Req.UserID);
                    // The supervisor ID comes from the same Abouvemanage lookup, so it is resolved
                    // again at submit time.
                    sqlParameter[7] = new SqlParameter("@Sup_id", GeneralFunction.GetUserID(UserIDType.Abouvemanage, Req.UserID));
                    // This return value parameter is created, but the code never reads it.
                    sqlParameter[8] = new SqlParameter("ReturnValue", DbType.Int32);
                    sqlParameter[8].Direction = ParameterDirection.ReturnValue;
                    // The procedure writes the generated request number into this output
                    // parameter, which holds at most 50 characters.
                    sqlParameter[9] = new SqlParameter("@reqno", SqlDbType.VarChar, 50);
                    sqlParameter[9].Direction = ParameterDirection.Output;
                    sqlParameter[10] = new SqlParameter("@Othercar", Req.OtherCarType);
                    // CHKTAXI is always sent as "0" from this path.
                    sqlParameter[11] = new SqlParameter("@CHKTAXI", "0");
                    sqlParameter[12] = new SqlParameter("@Purpose", Req.Purpose);

                    // Only a positive result from ExecuteDMLQuery counts as success, and zero or a
                    // negative value yields "Not Submitted."
                    int rValue = DataAccess.ExecuteDMLQuery("[dbo].[Taxi_Details_Insert]", CommandType.StoredProcedure, sqlParameter);

                    // The output value is available only after the call has run, and it is read
                    // before rValue is checked.
                    string reqNo = sqlParameter[9].Value.ToString();

                    if (rValue > 0)
                    {
                        // For example, a request number of 42 gives "Submitted Successfully. Your
                        // Request No. : 42".
                        res.Message = "Submitted Successfully. Your Request No. : " + reqNo;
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
                res.Message = "Invalid Token Number.";
                res.Status = false;
            }


            return res;

        }
    }
}
