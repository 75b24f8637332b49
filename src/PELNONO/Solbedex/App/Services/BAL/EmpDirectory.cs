// Employee directory and employee master. Stored procedures used by this class:
//
// [dbo].[EmpDirectory_Masters_Select] @UserID
//     Four result sets: 0 = locations (LocID, LocName), 1 = departments (DepID, DepName),
//     2 = designations (DesgID, DesgName), 3 = blood groups (BloodgrpID, BloodgrpName).
//
// [dbo].[EmpDirectory_Select] @Name, @EmpCode, @LocationID, @DepartmentID, @DesignationID,
//     @Status, @EmpBloodGroup (all NVARCHAR; NULL or '' means "no filter")
//     One result set, one row per employee: UserID, EmpName, EmpDepartment, EmpDesignation,
//     EmpLocation, EmpEmailID, EmpCode, EmpRM, EmpHOD, EmpMobileNo, EmpBloodGroup,
//     EmpEmergencyContactPerson, EmpEmergencyContactNo, Emp_pic (file name only; the image URL
//     is built here from AppSettings["UsersImage"], "pro_pic.jpg" when empty).
//
// [dbo].[SAPEmpDirectory_Select] same parameters as EmpDirectory_Select
//     One result set: EMPNO, E_ABBR_NAME, L_FULL_NAME, BIRTHDAY, DATE_HIRED, DATE_RETIRED,
//     PARTNER_ID, DEPT_CD, UPDATE_DATE, STATUS, EMAIL_ID, REPORTING_TO, SUBSIDIARY.
//
// [dbo].[EmpMaster_AddUpdate] one NVARCHAR input parameter per EmpMastersReq member except
//     TokenNo, named @ + member name (NULL when not sent):
//     @UserID @EmployeeCode @Title @PersonalContactNo @FirstName @MiddleName @LastName
//     @FatherName @EmailID @ContactNo @Gender @MaritalStatus @Bloodgroup @Nationality
//     @CountryofBirth @Religion @StateofBirth @Birthplace @DateOfBirth @DateofJoining
//     @DateofMarriage @DateofReleving @DateofConfirmation @ReportingManager @BranchCode
//     @ReportingManagerHOD @Add1Permanent @Add2Permanent @CityPermanent @PinPermanent
//     @StatePermanent @DisttPermanent @Add1Correspondance @Add2Correspondance
//     @CityCorrespondance @PinCorrespondance @StateCorrespondance @DisttCorrespondance
//     @Company @BusinessUnit @Plant @Region @Division @Location @Department @DepartmentIdSap
//     @LineSectionSubDep @LineSectionSubDepIdSap @Grade @GradeIdSap @Designation
//     @PersonalArea @SubArea @CostCenter @PositionCode @EmpTypeCategory @EmpTypeSubCategory
//     @Panno @PassportNO @PersonTypeOnrollOffroll @AadharNo @DrivingLicence @UniformStatus
//     @TypeofUniform @ExtraUniform @ESINo @UANNo @BankAccountNo @BankName @PFAccountNo
//     @BankIFSC @BeneficiaryName @PFCeiling @Attendance_Input @PostingState
//     @BioMetricEmpCode @OldEmpCode @SubCostCenter @EmailIDPersonal @ContactNoPersonal
//     @EmergencyNumber @ExtensionName @BusinessHead @PayMode @NewTaxRegime @HRA
//     @BonusWagesType @PostingUnitType @ABRYApplicable @ExpenseTypeMaster
//     @GRPDepartmentCode @AUCode @FunctionalDesignation @GlobalPosition @TransferDate
//     @GratuityType @CityCategory @JobField
//     plus @Result NVARCHAR(200) OUTPUT (message for the app) and
//     @EmpCodeOut NVARCHAR(50) OUTPUT (the saved employee code).
//     RETURN 1 = added, 2 = updated; any other value = not saved (@Result says why).

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using PELNONO.BaseLibrary;

namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Each public method follows one shape: compare the request's TokenNo with the tokenNo
    /// argument, call one stored procedure through DataAccess, copy rows or output values into the
    /// response, and set Message and Status. Any exception inside the try is caught, and its
    /// message is returned with Status false instead of being thrown.
    /// </summary>
    public class EmpDirectory
    {
        /// <summary>
        /// Fills four lookup lists from the four result sets of EmpDirectory_Masters_Select,
        /// matched by table index, so the procedure must return them in the order location,
        /// department, designation, blood group.
        /// </summary>
        public DirMasterRes GetDirectoryMasterList(DirMasterReq Req, string tokenNo)
        {
            DirMasterRes Res = new DirMasterRes();

            try
            {
                // String == is an ordinal, case-sensitive comparison. On a mismatch no database
                // call is made. A null Req throws here, and the catch returns that exception's
                // message.
                if (Req.TokenNo == tokenNo)
                {
                    SqlParameter[] param = new SqlParameter[1];
                    // The cast to object lets ?? choose DBNull.Value for a null UserID. SqlClient
                    // sends DBNull as SQL NULL, while a parameter whose Value is plain null counts
                    // as not supplied.
                    param[0] = new SqlParameter("@UserID", (object)Req.UserID ?? DBNull.Value);

                    DataSet ds = DataAccess.GetDataSet("[dbo].[EmpDirectory_Masters_Select]", CommandType.StoredProcedure, param);

                    List<DirLocationList> lstLocation = new List<DirLocationList>();
                    List<DirDepartmentList> lstDepartment = new List<DirDepartmentList>();
                    List<DirDesignationList> lstDesignation = new List<DirDesignationList>();
                    List<DirBloodgrpList> lstBloodgrp = new List<DirBloodgrpList>();

                    // If the procedure returns fewer than four result sets, a Tables index throws
                    // and the catch turns that into the Message. ToString on a DBNull cell gives
                    // an empty string, so NULL columns become empty text.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        lstLocation.Add(new DirLocationList
                        {
                            LocID = dr["LocID"].ToString(),
                            LocName = dr["LocName"].ToString()
                        });
                    }
                    foreach (DataRow dr in ds.Tables[1].Rows)
                    {
                        lstDepartment.Add(new DirDepartmentList
                        {
                            DepID = dr["DepID"].ToString(),
                            DepName = dr["DepName"].ToString()
                        });
                    }
                    foreach (DataRow dr in ds.Tables[2].Rows)
                    {
                        lstDesignation.Add(new DirDesignationList
                        {
                            DesgID = dr["DesgID"].ToString(),
                            DesgName = dr["DesgName"].ToString()
                        });
                    }
                    foreach (DataRow dr in ds.Tables[3].Rows)
                    {
                        lstBloodgrp.Add(new DirBloodgrpList
                        {
                            BloodgrpID = dr["BloodgrpID"].ToString(),
                            BloodgrpName = dr["BloodgrpName"].ToString()
                        });
                    }

                    // Success needs at least one row in any of the four sets. For example, 0
                    // locations, 5 departments, 0 designations and 0 blood groups add up to 5 and
                    // still succeed, with the three empty lists returned as empty lists rather
                    // than null.
                    if (lstLocation.Count + lstDepartment.Count + lstDesignation.Count + lstBloodgrp.Count > 0)
                    {
                        Res.LocationList = lstLocation;
                        Res.DepartmentList = lstDepartment;
                        Res.DesignationList = lstDesignation;
                        Res.BloodgrpList = lstBloodgrp;
                        Res.Message = "Success";
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = "Data Not Found";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid Token Number.";
                    Res.Status = false;
                }
            }
            catch (Exception ex)
            {
                // The exception text, including any SQL error text, goes to the client as Message.
                Res.Message = ex.Message.ToString();
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Runs EmpDirectory_Select with the seven filters from GetDirectoryParams and adds an
        /// image URL to each row it returns.
        /// </summary>
        public EmpDirRes EmpDirectoryList(EmpDirReq Req, string tokenNo)
        {
            EmpDirRes Res = new EmpDirRes();

            try
            {
                if (Req.TokenNo == tokenNo)
                {
                    // Convert.ToString turns a missing setting into an empty string, so image
                    // paths then hold just the file name.
                    string ServerURL = Convert.ToString(ConfigurationManager.AppSettings["UsersImage"]);

                    DataTable dt = DataAccess.GetDataTable("[dbo].[EmpDirectory_Select]", CommandType.StoredProcedure, GetDirectoryParams(Req));

                    // An empty result counts as a failure with "Data Not Found", and EmpDirList is
                    // left unset rather than set to an empty list.
                    if (dt.Rows.Count > 0)
                    {
                        List<EmpDirList> lstEmp = new List<EmpDirList>();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string EmpPic = dt.Rows[i]["Emp_pic"].ToString();

                            // EmpImagePath joins ServerURL and the file name with no separator, so
                            // UsersImage has to end in a slash. With "img/" and Emp_pic "e1.jpg"
                            // it gives "img/e1.jpg"; an empty or NULL Emp_pic gives
                            // "img/pro_pic.jpg".
                            lstEmp.Add(new EmpDirList
                            {
                                UserID = dt.Rows[i]["UserID"].ToString(),
                                EmpName = dt.Rows[i]["EmpName"].ToString(),
                                EmpDepartment = dt.Rows[i]["EmpDepartment"].ToString(),
                                EmpDesignation = dt.Rows[i]["EmpDesignation"].ToString(),
                                EmpLocation = dt.Rows[i]["EmpLocation"].ToString(),
                                EmpEmailID = dt.Rows[i]["EmpEmailID"].ToString(),
                                EmpCode = dt.Rows[i]["EmpCode"].ToString(),
                                EmpRM = dt.Rows[i]["EmpRM"].ToString(),
                                EmpHOD = dt.Rows[i]["EmpHOD"].ToString(),
                                EmpMobileNo = dt.Rows[i]["EmpMobileNo"].ToString(),
                                EmpBloodGroup = dt.Rows[i]["EmpBloodGroup"].ToString(),
                                EmpEmergencyContactPerson = dt.Rows[i]["EmpEmergencyContactPerson"].ToString(),
                                EmpEmergencyContactNo = dt.Rows[i]["EmpEmergencyContactNo"].ToString(),
                                EmpImagePath = !string.IsNullOrEmpty(EmpPic) ? ServerURL + EmpPic : ServerURL + "pro_pic.jpg"
                            });
                        }

                        Res.EmpDirList = lstEmp;
                        Res.Message = "Success";
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = "Data Not Found";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid Token Number.";
                    Res.Status = false;
                }
            }
            catch (Exception ex)
            {
                Res.Message = ex.Message.ToString();
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Same flow as EmpDirectoryList, but against SAPEmpDirectory_Select: it copies the
        /// thirteen SAP columns as text and adds no image path. If a column is typed as a date,
        /// ToString formats it in the server's current culture.
        /// </summary>
        public SAPEmpDirRes SAPEmpDirectoryList(EmpDirReq Req, string tokenNo)
        {
            SAPEmpDirRes Res = new SAPEmpDirRes();

            try
            {
                if (Req.TokenNo == tokenNo)
                {
                    DataTable dt = DataAccess.GetDataTable("[dbo].[SAPEmpDirectory_Select]", CommandType.StoredProcedure, GetDirectoryParams(Req));

                    if (dt.Rows.Count > 0)
                    {
                        List<SAPEmpDirList> lstEmp = new List<SAPEmpDirList>();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            lstEmp.Add(new SAPEmpDirList
                            {
                                EMPNO = dt.Rows[i]["EMPNO"].ToString(),
                                E_ABBR_NAME = dt.Rows[i]["E_ABBR_NAME"].ToString(),
                                L_FULL_NAME = dt.Rows[i]["L_FULL_NAME"].ToString(),
                                BIRTHDAY = dt.Rows[i]["BIRTHDAY"].ToString(),
                                DATE_HIRED = dt.Rows[i]["DATE_HIRED"].ToString(),
                                DATE_RETIRED = dt.Rows[i]["DATE_RETIRED"].ToString(),
                                PARTNER_ID = dt.Rows[i]["PARTNER_ID"].ToString(),
                                DEPT_CD = dt.Rows[i]["DEPT_CD"].ToString(),
                                UPDATE_DATE = dt.Rows[i]["UPDATE_DATE"].ToString(),
                                STATUS = dt.Rows[i]["STATUS"].ToString(),
                                EMAIL_ID = dt.Rows[i]["EMAIL_ID"].ToString(),
                                REPORTING_TO = dt.Rows[i]["REPORTING_TO"].ToString(),
                                SUBSIDIARY = dt.Rows[i]["SUBSIDIARY"].ToString()
                            });
                        }

                        Res.SAPEmpDirList = lstEmp;
                        Res.Message = "Success";
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = "Data Not Found";
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid Token Number.";
                    Res.Status = false;
                }
            }
            catch (Exception ex)
            {
                Res.Message = ex.Message.ToString();
                Res.Status = false;
            }
            return Res;
        }

        public EmpMasterRes EmpMasterAddUpdate(EmpMastersReq Req, string tokenNo)
        {
            EmpMasterRes Res = new EmpMasterRes();

            try
            {
                if (Req.TokenNo == tokenNo)
                {
                    // A null, empty or whitespace EmployeeCode is rejected before any parameter is
                    // built or the database is called.
                    if (string.IsNullOrWhiteSpace(Req.EmployeeCode))
                    {
                        Res.Message = "Employee Code is required.";
                        Res.Status = false;
                        return Res;
                    }

                    // One input parameter per request member (except TokenNo), named @ + member name.
                    List<SqlParameter> param = new List<SqlParameter>();
                    // GetProperties gives no guaranteed order, which does no harm because
                    // SqlClient binds stored procedure parameters by name. A public property added
                    // to EmpMastersReq becomes a new parameter here, and the procedure has to
                    // declare it, or the call fails and the catch returns the error.
                    foreach (PropertyInfo prop in typeof(EmpMastersReq).GetProperties())
                    {
                        if (prop.Name == "TokenNo")
                            continue;
                        // A null member is sent as DBNull, so the procedure still receives the
                        // parameter as NULL; SqlClient infers each parameter's SQL type from its
                        // value.
                        param.Add(new SqlParameter("@" + prop.Name, prop.GetValue(Req) ?? DBNull.Value));
                    }

                    // The sizes match the procedure's declared outputs (200 and 50 characters);
                    // SqlClient cuts a longer output value to the parameter's Size.
                    SqlParameter pResult = new SqlParameter("@Result", SqlDbType.NVarChar, 200) { Direction = ParameterDirection.Output };
                    SqlParameter pEmpCode = new SqlParameter("@EmpCodeOut", SqlDbType.NVarChar, 50) { Direction = ParameterDirection.Output };
                    // A parameter with ReturnValue direction receives the procedure's RETURN code;
                    // its name is never sent to the server.
                    SqlParameter pReturn = new SqlParameter("ReturnValue", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue };
                    param.Add(pResult);
                    param.Add(pEmpCode);
                    param.Add(pReturn);

                    // ExecuteDMLQuery returns the "ReturnValue" parameter: 1 = added, 2 = updated.
                    int retValue = DataAccess.ExecuteDMLQuery("[dbo].[EmpMaster_AddUpdate]", CommandType.StoredProcedure, param.ToArray());
                    // Output values are filled only after the call completes, so they are read
                    // here. Convert.ToString turns a NULL output (DBNull) into an empty string.
                    string Message = Convert.ToString(pResult.Value);

                    // Both 1 (added) and 2 (updated) count as success. For example, a return of 0
                    // with an empty @Result gives Status false and "Employee details not saved."
                    if (retValue == 1 || retValue == 2)
                    {
                        // EmpCode is filled only on success, from @EmpCodeOut; on failure it keeps
                        // its default value.
                        Res.EmpCode = Convert.ToString(pEmpCode.Value);
                        Res.Message = Message;
                        Res.Status = true;
                    }
                    else
                    {
                        Res.Message = string.IsNullOrEmpty(Message) ? "Employee details not saved." : Message;
                        Res.Status = false;
                    }
                }
                else
                {
                    Res.Message = "Invalid Token Number.";
                    Res.Status = false;
                }
            }
            catch (Exception ex)
            {
                Res.Message = ex.Message.ToString();
                Res.Status = false;
            }
            return Res;
        }

        /// <summary>
        /// Shared by EmpDirectoryList and SAPEmpDirectoryList, so both procedures must accept these
        /// seven parameter names. Each null filter is sent as DBNull, the NULL that the procedures
        /// treat as "no filter".
        /// </summary>
        private SqlParameter[] GetDirectoryParams(EmpDirReq Req)
        {
            SqlParameter[] param = new SqlParameter[7];
            param[0] = new SqlParameter("@Name", (object)Req.Name ?? DBNull.Value);
            param[1] = new SqlParameter("@EmpCode", (object)Req.EmpCode ?? DBNull.Value);
            param[2] = new SqlParameter("@LocationID", (object)Req.LocationID ?? DBNull.Value);
            param[3] = new SqlParameter("@DepartmentID", (object)Req.DepartmentID ?? DBNull.Value);
            param[4] = new SqlParameter("@DesignationID", (object)Req.DesignationID ?? DBNull.Value);
            param[5] = new SqlParameter("@Status", (object)Req.Status ?? DBNull.Value);
            param[6] = new SqlParameter("@EmpBloodGroup", (object)Req.EmpBloodGroup ?? DBNull.Value);
            return param;
        }
    }
}
