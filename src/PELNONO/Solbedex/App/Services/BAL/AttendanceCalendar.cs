/*
 * Builds a user's attendance calendar for the month around a requested date. It checks the
 * request's token against the caller's token, then checks that a user id is present, then runs a
 * stored procedure with the user id and date. Each returned row becomes one calendar entry with
 * formatted in and out times. Every path returns a CalendarResList with Status and Message set,
 * but the entry list is filled only when rows come back.
 */
using PELNONO.Solbedex.AppServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using PELNONO.BaseLibrary;

namespace PELNONO.Solbedex.App.Services.BAL
{
    public class AttendanceCalendar
    {
        public CalendarResList MyAttendance(CalendarReq clientReq, string tokenNo)
        {
            CalendarResList obj = new CalendarResList();
            if (clientReq.TokenNo == tokenNo)
            {
                if (!string.IsNullOrEmpty(clientReq.UserId))
                {
                    SqlParameter[] objParam = new SqlParameter[2];
                    objParam[0] = new SqlParameter("@UID", clientReq.UserId);
                    // The C# literal "\\/" is a backslash followed by a slash, as found in
                    // JSON-escaped text, so each escaped separator in the date becomes a plain
                    // slash before it is sent as @DATEOFFICE.
                    objParam[1] = new SqlParameter("@DATEOFFICE", clientReq.Date.Replace("\\/", "/"));
                    DataTable _dt = DataAccess.GetDataTable("[dbo].[MONTHLY_Attendance_CALENDAR]", CommandType.StoredProcedure, objParam);
                    if (_dt.Rows.Count > 0)
                    {
                        List<CalendarRes> objLst = new List<CalendarRes>();
                        for (int i = 0; i < _dt.Rows.Count; i++)
                        {
                            string sInTime = string.Empty;
                            string InTime = string.Empty;
                            string sOutTime = string.Empty;
                            string OutTime = string.Empty;
                            // A database null converts to an empty string here, so a missing punch
                            // leaves both the time and its label empty.
                            if (!string.IsNullOrEmpty(_dt.Rows[i]["IN_TIME"].ToString()))
                            {
                                // The value is parsed and reformatted to 24-hour hours and
                                // minutes, so 14:07:30 becomes "14:07"; text that isn't a date
                                // makes Convert.ToDateTime throw.
                                sInTime = Convert.ToDateTime(_dt.Rows[i]["IN_TIME"].ToString().Trim()).ToString("HH:mm");
                                InTime = "In Time";
                            }
                            if (!string.IsNullOrEmpty(_dt.Rows[i]["OUT_TIME"].ToString()))
                            {
                                sOutTime = Convert.ToDateTime(_dt.Rows[i]["OUT_TIME"].ToString().Trim()).ToString("HH:mm");
                                OutTime = "Out Time";
                            }
                            objLst.Add(new CalendarRes
                            {
                                Date = Convert.ToString(_dt.Rows[i]["DATEOFFICE2"]),
                                Color = _dt.Rows[i]["COLOUR"].ToString(),
                                DayStatus = _dt.Rows[i]["Day_Status"].ToString(),
                                sInTime = sInTime,
                                InTime = InTime,
                                sOutTime = sOutTime,
                                OutTime = OutTime
                            });
                        }
                        obj.objCalendarRes = objLst;
                        obj.Status = true;
                        obj.Message = "Success";
                    }
                    else
                    {
                        // An empty result set gives a failed status and no entry list.
                        obj.Message = "Data Not Found";
                        obj.Status = false;
                    }
                }
                else
                {
                    obj.Message = "Invalid User Id";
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
    }
}
