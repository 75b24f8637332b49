/*
 * Builds mobile attendance responses from stored procedures and records punch-in/out events.
 * GetMyAttendance turns a month's calendar rows and a legend of status abbreviations into one
 * result, and uses GetDateFormat to reorder each day's date. GetStatusOfPunchInOut reads an
 * employee's in/out flags and decides which punch button to show, adding location rows when the
 * attendance mode calls for them. SavePunchInOutDetails stores a punch through a stored procedure
 * with an output message, then writes an optional image through the inherited SaveFile. Every
 * public entry first requires the request's TokenNo to equal the tokenNo argument by ordinary
 * string equality.
 */
using PELNONO.Solbedex.AppServices;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using PELNONO.BaseLibrary;

namespace PELNONO.Solbedex.App.Services.BAL
{
    public class Attendance : UploadFile
    {
        /// <summary>
        /// Returns calendar rows for one user and month plus a legend of abbreviations; Status and
        /// Message reflect only the calendar query.
        /// </summary>
        public MyAttendanceResList GetMyAttendance(AttendanceReq clientReq, string tokenNo)
        {
            MyAttendanceResList obj = new MyAttendanceResList();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserId))
                {
                    SqlParameter[] objParam = new SqlParameter[2];
                    // Turns escaped slashes back into plain ones, so "a\/b\/c" becomes "a/b/c"
                    // before it reaches the procedure.
                    objParam[0] = new SqlParameter("@DATEOFFICE", clientReq.Date.Replace("\\/", "/"));
                    objParam[1] = new SqlParameter("@UID", clientReq.UserId);
                    DataTable _dt = DataAccess.GetDataTable("[dbo].[MONTHLY_Attendance_CALENDAR]", CommandType.StoredProcedure, objParam);
                    if (_dt.Rows.Count > 0)
                    {
                        List<MyAttendanceRes> objLst = new List<MyAttendanceRes>();
                        for (int i = 0; i < _dt.Rows.Count; i++)
                        {
                            // An empty IN_TIME or OUT_TIME, which is what Convert.ToString gives
                            // for DBNull, becomes "N/A"; otherwise the value is shown on a 12-hour
                            // clock, so 14:05 becomes "02:05 PM".
                            objLst.Add(new MyAttendanceRes
                            {
                                PayCode = Convert.ToString(_dt.Rows[i]["PAY_CODE"]),
                                DateOffice = Convert.ToString(_dt.Rows[i]["DATE_OFFICE"]),
                                InTime = Convert.ToString(_dt.Rows[i]["IN_TIME"]) == "" ? "N/A" : Convert.ToDateTime(_dt.Rows[i]["IN_TIME"]).ToString("hh:mm tt"),
                                OutTime = Convert.ToString(_dt.Rows[i]["OUT_TIME"]) == "" ? "N/A" : Convert.ToDateTime(_dt.Rows[i]["OUT_TIME"]).ToString("hh:mm tt"),
                                DateOffice2 = GetDateFormat(Convert.ToString(_dt.Rows[i]["DATEOFFICE2"])),
                                Status = Convert.ToString(_dt.Rows[i]["Day_Status"]),
                                Color = Convert.ToString(_dt.Rows[i]["COLOUR"]),
                                ToolTip = Convert.ToString(_dt.Rows[i]["LvRegName"])
                            });
                        }
                        obj.objMyAttendanceRes = objLst;
                        obj.Status = true;
                        obj.Message = "Success";
                    }
                    else
                    {
                        obj.Message = "Data Not Found";
                        obj.Status = false;
                    }
                    // The legend query runs whatever the calendar query returned, and it leaves
                    // Status and Message alone; when it returns no rows,
                    // MyAttendanceAbbreviationRes is never assigned.
                    SqlParameter[] objParam1 = new SqlParameter[2];
                    objParam1[0] = new SqlParameter("@UserID", clientReq.UserId);
                    objParam1[1] = new SqlParameter("@DateOffice", clientReq.Date.Replace("\\/", "/"));
                    DataTable _dt1 = DataAccess.GetDataTable("[dbo].[Attendance_Calendar_GetAbbreviation]", CommandType.StoredProcedure, objParam1);
                    if (_dt1.Rows.Count > 0)
                    {
                        List<MyAttendanceAbbreviationRes> objLst = new List<MyAttendanceAbbreviationRes>();
                        for (int i = 0; i < _dt1.Rows.Count; i++)
                        {
                            objLst.Add(new MyAttendanceAbbreviationRes
                            {
                                Color = Convert.ToString(_dt1.Rows[i]["Colour"]),
                                CalenderStatus = Convert.ToString(_dt1.Rows[i]["Calender_Status"]),
                                ShortDesc = Convert.ToString(_dt1.Rows[i]["Short_Desc"]),
                                AbbreviationDayCount = Convert.ToString(_dt1.Rows[i]["AbbrDayCnt"]),
                            });
                        }
                        obj.MyAttendanceAbbreviationRes = objLst;
                    }
                }
                else
                {
                    obj.Message = "Enter User Id";
                    obj.Status = false;
                }
            }
            else
            {
                obj.Message = "Invalid Token Number.";
                obj.Status = false;
            }
            return obj;
        }
        /// <summary>
        /// Splits on '/', swaps the first two parts and keeps the last two characters of the third,
        /// so "1/2/3456" becomes "2/1/56". Input needs at least three parts and a third part of two
        /// or more characters; otherwise the indexing or Substring throws.
        /// </summary>
        public string GetDateFormat(string Date) {
            string[] tempDate = Date.Split('/');
            string year = tempDate[2];
            year = year.Substring(year.Length-2);
            return tempDate[1] + "/" + tempDate[0] + "/" + year;
        }
        /// <summary>
        /// Picks which punch button the app shows from the flags returned for EmpCode, and attaches
        /// location rows for some attendance modes.
        /// </summary>
        public InOutStatusRes GetStatusOfPunchInOut(string tokenNo, InOutReq lgn)
        {
            InOutStatusRes obj = new InOutStatusRes();
            if (lgn.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(lgn.EmpCode))
                {
                    SqlParameter[] objParm = new SqlParameter[1];
                    objParm[0] = new SqlParameter("@EmpCode", lgn.EmpCode);
                    // Only the first row's InStatus and OutStatus are read; when no row comes
                    // back, the final else shows the In button with empty times.
                    DataTable objDt = DataAccess.GetDataTable("[dbo].[TBLTIMEREGISTER_CheckAppInOut]", CommandType.StoredProcedure, objParm);
                    if (objDt.Rows.Count > 0)
                    {
                        string AttendanceMode = "";
                        string sInTime = Convert.ToString(objDt.Rows[0]["InStatus"]);
                        string sOutTime = Convert.ToString(objDt.Rows[0]["OutStatus"]);
                        SqlParameter[] objParm1 = new SqlParameter[1];
                        objParm1[0] = new SqlParameter("@UserID", lgn.UserID);
                        // The push-notification result must hold at least three tables, because
                        // tables 1 and 2 are indexed directly and a missing table throws.
                        DataSet DS = DataAccess.GetDataSet("[dbo].[MobApp_GetPushNotification]", CommandType.StoredProcedure, objParm1);
                        if (DS.Tables[1].Rows.Count > 0)
                        {
                            // AttendanceMode stays empty when table 1 has no rows, and then no
                            // location list is built.
                            AttendanceMode = DS.Tables[1].Rows[0]["Attendance_Input"].ToString();
                        }

                        if ((AttendanceMode == "A" || AttendanceMode == "M") && DS.Tables[2].Rows.Count > 0)
                        {
                            List<LatlongdisattList> objLst = new List<LatlongdisattList>();
                            for (int i = 0; i < DS.Tables[2].Rows.Count; i++)
                            {
                                // Orderid numbers the rows from 2, so the first row gets "2", the
                                // second "3", and so on.
                                objLst.Add(new LatlongdisattList
                                {
                                    Orderid = (i + 2).ToString(),
                                    Latitude = DS.Tables[2].Rows[i]["Latitude"].ToString(),
                                    Longitude = DS.Tables[2].Rows[i]["Longitude"].ToString(),
                                    Distance = DS.Tables[2].Rows[i]["Distance"].ToString()
                                });
                            }
                            obj.LatlongdisattList = objLst;
                        }

                        // Branches are tested in order: InStatus "1" with OutStatus other than "2"
                        // shows the In button; failing that, OutStatus "1" or "2" shows the Out
                        // button. Any other combination sets none of the status fields, so the
                        // defaults of InOutStatusRes come back.
                        if (sInTime == "1" && sOutTime != "2")
                        {
                            obj.Status = true;
                            obj.Message = "Success";
                            obj.distanceMessage = "When Outside the office, Unable to punch. Please locate yourself within radius of 100 meter";
                            obj.InTime = sInTime;
                            obj.OutTime = sOutTime;
                            obj.IsInButtonVisable = true;
                            obj.IsOutButtonVisable = false;
                        }
                        else if (sOutTime =="1")
                        {
                            obj.Status = true;
                            obj.Message = "Success";
                            obj.InTime = sInTime;
                            obj.distanceMessage = "When Outside the office, Unable to punch. Please locate yourself within radius of 100 meter";
                            obj.OutTime = sOutTime;
                            obj.IsInButtonVisable = false;
                            obj.IsOutButtonVisable = true;
                        }
                        else if (sOutTime == "2")
                        {
                            obj.Status = true;
                            obj.Message = "Success";
                            obj.InTime = sInTime;
                            obj.OutTime = sOutTime;
                            obj.distanceMessage = "When Outside the office, Unable to punch. Please locate yourself within radius of 100 meter";
                            obj.IsInButtonVisable = false;
                            obj.IsOutButtonVisable = true;
                        }
                    } else
                    {
                        obj.Status = true;
                        obj.Message = "Success";
                        obj.InTime = string.Empty;
                        obj.distanceMessage = "When Outside the office, Unable to punch. Please locate yourself within radius of 100 meter";
                        obj.OutTime = string.Empty;
                        obj.IsInButtonVisable = true;
                        obj.IsOutButtonVisable = false;
                    }
                }
                else
                {
                    obj.Status = false;
                    obj.Message = "Enter User Id";
                }
            }
            else
            {
                obj.Status = false;
                obj.Message = "Invalid Token No.";
            }
            return obj;
        }
        /// <summary>
        /// Records a punch and, when FileExt is given, saves an image under a generated name. The
        /// outer try turns any exception thrown outside the inner try into a failed result carrying
        /// ex.Message.
        /// </summary>
        public InOutOutput SavePunchInOutDetails(string tokenNo, InOutInput lgn)
        {
            InOutOutput obj = new InOutOutput();
            try
            {
                if (lgn.TokenNo == tokenNo)
                {
                    if (!string.IsNullOrEmpty(lgn.UserID))
                    {
                        if (!string.IsNullOrEmpty(lgn.Address))
                        {
                            try
                            {
                                string filePath = "";
                                // Type falls back to "Punch", and it is upper-cased both in the
                                // file name and in the @Type parameter.
                                if (string.IsNullOrEmpty(lgn.Type))
                                {
                                    lgn.Type = "Punch";
                                }

                                    // The name joins UserID, the upper-cased Type, the local time
                                    // as ddMMyyyyHHmmss, and FileExt. For UserID "7", the default
                                    // type and ".jpg", it reads "7_PUNCH" followed by the
                                    // fourteen-digit timestamp and ".jpg".
                                    filePath = lgn.UserID + "_" +  lgn.Type.ToUpper() + DateTime.Now.ToString("ddMMyyyyHHmmss") + lgn.FileExt;

                                // The invalid-character check applies only when an image is sent,
                                // because only then does the name become a stored path and a file
                                // on disk.
                                if (!string.IsNullOrEmpty(lgn.FileExt) && filePath.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                                {
                                    obj.Status = false;
                                    obj.Message = "Invalid file name";
                                    return obj;
                                }

                                SqlParameter[] objParm = new SqlParameter[11];
                                objParm[0] = new SqlParameter("@UserID", lgn.UserID);
                                objParm[1] = new SqlParameter("@Latitude", lgn.Latitude);
                                objParm[2] = new SqlParameter("@Longitude", lgn.Longitude);
                                objParm[3] = new SqlParameter("@Address", lgn.Address);
                                objParm[4] = new SqlParameter("@Type", lgn.Type.ToUpper());
                                if (!string.IsNullOrEmpty(lgn.FileExt))
                                {
                                    objParm[5] = new SqlParameter("@FilePath", filePath);
                                }
                                else
                                {
                                    // With no FileExt, the generated name is dropped and the
                                    // procedure gets a database NULL for @FilePath.
                                    objParm[5] = new SqlParameter("@FilePath", DBNull.Value);
                                }
                                objParm[6] = new SqlParameter("@DateTime", lgn.DateTime);
                                objParm[7] = new SqlParameter("@AttendanceType", lgn.AttendanceType);
                                objParm[8] = new SqlParameter("@InTime", lgn.Intime);
                                objParm[9] = new SqlParameter("@OutTime", lgn.OutTime);
                                // The procedure fills this 500-character output parameter, and its
                                // value becomes the reply message once the call returns.
                                objParm[10] = new SqlParameter("@Message", SqlDbType.VarChar, 500);
                                objParm[10].Direction = ParameterDirection.Output;
                                // The record is stored before the image is written, so a failure
                                // in SaveFile or a missing setting is caught by the inner handler
                                // after this call has already finished.
                                DataAccess.ExecuteDMLQuery("[dbo].[MobApp_Save_Punch_In_Out_Time]", CommandType.StoredProcedure, objParm);
                                if (!string.IsNullOrEmpty(lgn.FileExt))
                                {
                                    // The UsersAttendanceImage setting is the folder handed to
                                    // SaveFile; if the key is missing, ToString throws and the
                                    // inner catch reports the failure.
                                    string _CMSPath = ConfigurationManager.AppSettings["UsersAttendanceImage"].ToString();
                                    SaveFile(lgn.FileInBase64, filePath, _CMSPath);
                                }
                                obj.Status = true;
                                obj.Message = Convert.ToString(objParm[10].Value);
                            }
                            catch (Exception ex)
                            {
                                obj.Status = false;
                                // Echoes the request fields, joined by " || ", together with the
                                // exception and inner exception messages, so the caller sees which
                                // input went with the failure.
                                obj.Message = lgn.UserID + " || " + lgn.Latitude + " || " + lgn.Longitude + " || " + lgn.Address + " || " + lgn.Type + " || " + ex.Message + " || " + ex.InnerException?.Message;
                            }
                        }
                        else
                        {
                            obj.Status = false;
                            obj.Message = "Address not captured";
                        }
                    }
                    else
                    {
                        obj.Status = false;
                        obj.Message = "Enter User Id";
                    }
                }
                else
                {
                    obj.Status = false;
                    obj.Message = "Invalid Token No.";
                }
            }
            catch (Exception ex)
            {
                obj.Status = false;
                obj.Message = ex.Message;
            }
            
            return obj;
        }
        
    }
}
