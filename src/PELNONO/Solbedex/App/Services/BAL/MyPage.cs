/*
 * Serves a client's personal-page requests: the current opinion poll, pending and submitted
 * surveys, daily notes (add, list, delete), the profile picture and the office list. Every public
 * method first compares the token in the request with the token passed in by the caller. On a
 * mismatch it returns "Invalid Token No." without touching the database. Otherwise each method
 * calls a stored procedure through DataAccess, copies the rows column by column into string fields
 * of a response object, and sets Status and Message. The profile-picture path also uses the
 * image-type list, the folder check below and SaveFile inherited from UploadFile, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using PELNONO.BaseLibrary;

namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Derives from UploadFile to get SaveFile. The only state it keeps is a static read-only list,
    /// so each call stands alone and the methods can run in any order.
    /// </summary>
    public class MyPage:UploadFile
    {
        /// <summary>
        /// Returns the topic in the first row of OpinionPoll_Topic_Select together with its
        /// options, and ignores any further rows. Columns are read by position: 0 is the topic ID,
        /// 1 its name, 2 the selection flag, and 4 and 5 the start and end dates.
        /// </summary>
        public OpinionPollRes GetOpinionPoll(OpinionPollReq Req, string TokenNo)
        {
            var obj = new OpinionPollRes();

            if (Req.TokenNo == TokenNo)
            {
                DataSet dss = DataAccess.GetDataSet("[dbo].[OpinionPoll_Topic_Select]", CommandType.StoredProcedure, null);
                if (dss.Tables[0].Rows.Count != 0)
                {
                    int topicid = Convert.ToInt32(dss.Tables[0].Rows[0]["q_id"]);
                    // An empty end date means the poll has no time window, and the else branch
                    // below loads it with no date check.
                    if (dss.Tables[0].Rows[0][5].ToString() != "")
                    {
                        string topic_startdate = dss.Tables[0].Rows[0][4].ToString();
                        string topic_enddate = dss.Tables[0].Rows[0][5].ToString();
                        DateTime dates = DateTime.Now;
                        // Each side goes through ToShortDateString and back, which drops the time
                        // of day, so days are compared whole and both ends are inclusive. Example:
                        // with start on the 1st and end on the 10th, the poll is still shown on
                        // the 10th at 23:00, and on the 11th it falls outside. The strings are
                        // parsed with the current culture.
                        if (Convert.ToDateTime(dates.ToShortDateString()) > Convert.ToDateTime(Convert.ToDateTime(topic_enddate).ToShortDateString()) || Convert.ToDateTime(dates.ToShortDateString()) < Convert.ToDateTime(Convert.ToDateTime(topic_startdate).ToShortDateString()))
                        {
                            // Outside the window, the topic is written back with status 0 through
                            // OpinionPoll_Update in the same call that reports no active poll, and
                            // the method returns at once with Status false.
                            SqlParameter[] param = new SqlParameter[2];
                            param[0] = new SqlParameter("@topicid", Convert.ToInt32(dss.Tables[0].Rows[0][0]));
                            int _stat = 0;
                            param[1] = new SqlParameter("@status", _stat);
                            DataAccess.ExecuteDMLQuery("[dbo].[OpinionPoll_Update]", CommandType.StoredProcedure, param);
                            obj.Message = "There is no poll activated.";
                            obj.Status = false;
                            return obj;
                        }
                        else
                        {
                            int TID = Convert.ToInt32(dss.Tables[0].Rows[0][0]);
                            obj.TopicID = Convert.ToString(TID);
                            obj.TopicName = dss.Tables[0].Rows[0][1].ToString();
                            SqlParameter[] param = new SqlParameter[1];
                            param[0] = new SqlParameter("@topicid", TID);
                            DataTable dt = DataAccess.GetDataTable("[dbo].[OpinionPoll_Select]", CommandType.StoredProcedure, param);
                            // A 0 in column 2 means single selection; any other number means
                            // multiple selection.
                            if (Convert.ToInt32(dss.Tables[0].Rows[0][2]) == 0)
                            { obj.IsSingleSelection = true; }
                            else { obj.IsSingleSelection = false; }
                            List<OpinionPollList> OpinionPollList = new List<OpinionPollList>();
                            // Each option row becomes an entry holding its o_id and p_option as
                            // strings. An empty option table gives an empty list, not a failure,
                            // and Status is still set to true.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                OpinionPollList.Add(new global::OpinionPollList
                                {
                                    OptionID = dt.Rows[i]["o_id"].ToString(),
                                    OptionName = dt.Rows[i]["p_option"].ToString(),
                                });
                            }
                            obj.OpinionPollList = OpinionPollList;
                        }
                    }
                    else
                    {
                        // Loads the poll the same way as the dated branch; used when no end date
                        // is stored.
                        int TID = Convert.ToInt32(dss.Tables[0].Rows[0][0]);
                        obj.TopicID = Convert.ToString(TID);
                        obj.TopicName = dss.Tables[0].Rows[0][1].ToString();
                        SqlParameter[] param = new SqlParameter[1];
                        param[0] = new SqlParameter("@topicid", TID);
                        DataTable dt = DataAccess.GetDataTable("[dbo].[OpinionPoll_Select]", CommandType.StoredProcedure, param);
                        if (Convert.ToInt32(dss.Tables[0].Rows[0][2]) == 0)
                        { obj.IsSingleSelection = true; }
                        else { obj.IsSingleSelection = false; }
                        List<OpinionPollList> OpinionPollList = new List<OpinionPollList>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            OpinionPollList.Add(new global::OpinionPollList
                            {
                                OptionID = dt.Rows[i]["o_id"].ToString(),
                                OptionName = dt.Rows[i]["p_option"].ToString(),
                            });
                        }
                        obj.OpinionPollList = OpinionPollList;
                    }
                    // Reached from both loading branches; the out-of-window branch has already
                    // returned with Status false.
                    obj.Status = true;
                    obj.Message = "Success";
                }
                else
                {
                    obj.Message = "There is no poll activated.";
                    obj.Status = false;
                }
            }
            else
            {
                obj.Message = "Invalid Token No.";
                obj.Status = false;
            }
            return obj;
        }

        /// <summary>
        /// Runs two independent queries for the user, one for pending and one for submitted
        /// surveys, and fills each list or its own message. Status is true whenever the token
        /// matches, even if both lists are empty. An empty result leaves that list unassigned and
        /// sets only its message.
        /// </summary>
        public SurveyRes GetSurveyList(SurveyListReq Req, string TokenNo)
        {
            var Obj = new SurveyRes();
            if (Req.TokenNo == TokenNo)
            {
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@user_ID", Req.UserID);
                DataTable dt = DataAccess.GetDataTable("[dbo].[Survey_PendingDetails_Select]", CommandType.StoredProcedure, param);

                if (dt.Rows.Count > 0)
                {
                    List<PendingSurveyList> PList = new List<PendingSurveyList>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PList.Add(new PendingSurveyList
                        {
                            SurveyID = dt.Rows[i]["Survey_ID"].ToString(),
                            SurveyName = dt.Rows[i]["Survey_Name"].ToString(),
                            StartDate = dt.Rows[i]["Survey_Start"].ToString(),
                            EndDate = dt.Rows[i]["Survey_End"].ToString(),
                        });
                    }
                    Obj.PendingSurveyList = PList;
                }
                else
                {
                    Obj.PendingMessage = "No Pending Survey!";
                }

                // The submitted query runs whether or not the pending one returned rows. Its
                // parameter is named @uid, not @user_ID as above.
                SqlParameter[] param1 = new SqlParameter[1];
                param1[0] = new SqlParameter("@uid", Req.UserID); ;
                DataTable dt1 = DataAccess.GetDataTable("[dbo].[Survey_SubmittedDetails_Select]", CommandType.StoredProcedure, param1);

                if (dt1.Rows.Count > 0)
                {
                    List<SubmittedSurveyList> SList = new List<SubmittedSurveyList>();
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        SList.Add(new SubmittedSurveyList
                        {
                            SurveyID = dt1.Rows[i]["Survey_ID"].ToString(),
                            SurveyName = dt1.Rows[i]["Survey_Name"].ToString(),
                            StartDate = dt1.Rows[i]["Survey_Start"].ToString(),
                            EndDate = dt1.Rows[i]["Survey_End"].ToString(),
                            SubmittedDate = dt1.Rows[i]["submit_date"].ToString(),
                        });
                    }
                    Obj.SubmittedSurveyList = SList;
                }
                else 
                {
                    Obj.SubmittedMessage = "No Submitted Survey!";
                }
                Obj.Status = true;
            }
            else
            {
                Obj.PendingMessage = "Invalid Token No.";
                Obj.SubmittedMessage = "Invalid Token No.";
                Obj.Status = false;
            }
            return Obj;
        }

        /// <summary>
        /// Checks, in order, the token, a non-empty user ID and non-empty notes, and returns the
        /// message of the first check that fails. MyPage_DailyNotes_Insert is called only when all
        /// three pass. Whitespace-only notes get through, since only null and empty are rejected.
        /// </summary>
        public DailyNotesRes DailyNotes_Submit(DailyNotesSaveReq Req, string TokenNo)
        {
            var Obj = new DailyNotesRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.Notes))
                    {
                        SqlParameter[] param = new SqlParameter[2];
                        param[0] = new SqlParameter("@uid1", Req.UserID);
                        param[1] = new SqlParameter("@notes", Req.Notes);
                        DataAccess.ExecuteDMLQuery("[dbo].[MyPage_DailyNotes_Insert]", CommandType.StoredProcedure, param);
                        Obj.Status = true;
                        Obj.Message = "Notes added Successfully.";
                    }
                    else
                    {
                        Obj.Status = false;
                        Obj.Message = "Enter Notes.";
                    }
                }
                else
                {
                    Obj.Status = false;
                    Obj.Message = "Invalid User ID";
                }
            }
            else
            {
                Obj.Message = "Invalid Token No.";
                Obj.Status = false;
            }
            return Obj;
        }

        /// <summary>
        /// Lists the user's notes, each with a short and a full text plus its creation date, all as
        /// strings. No rows is reported as Status false with "There are no Records Found.", unlike
        /// GetSurveyList, where an empty list still gives Status true.
        /// </summary>
        public DailyNotesListRes GetNotesList(DailyNotesReq Req, string TokenNo)
        {
            var Obj = new DailyNotesListRes();
            if (Req.TokenNo == TokenNo)
            {
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@uid", Req.UserID);
                DataTable dt = DataAccess.GetDataTable("[dbo].[DailyNotes_Select]", CommandType.StoredProcedure, param);
                if (dt.Rows.Count > 0)
                {
                    List<DailyNotesList> DNList = new List<DailyNotesList>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DNList.Add(new DailyNotesList
                        {
                            NotesID = dt.Rows[i]["id"].ToString(),
                            ShortNotes = dt.Rows[i]["Notes_Edit"].ToString(),
                            FullNotes = dt.Rows[i]["Notes_Full"].ToString(),
                            Date = dt.Rows[i]["CreatedDate"].ToString(),
                        });
                    }
                    Obj.DailyNotesList = DNList;
                    Obj.Message = "Success";
                    Obj.Status = true;
                }
                else
                {
                    Obj.Message = "There are no Records Found.";
                    Obj.Status = false;
                }
            }
            else
            {
                Obj.Message = "Invalid Token No.";
                Obj.Status = false;
            }
            return Obj;
        }

        /// <summary>
        /// Checks only that NotesID is non-empty, then passes the ID as a string to
        /// MyPage_DailyNotes_Delete. The reply is "Success" whatever the procedure did, since its
        /// result is not read.
        /// </summary>
        public DailyNotesRes DailyNotes_Delete(DailyNotesDeleteReq Req, string TokenNo)
        {
            var Obj = new DailyNotesRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.NotesID))
                {
                    SqlParameter[] param = new SqlParameter[1];
                    param[0] = new SqlParameter("@id", Req.NotesID);
                    DataAccess.ExecuteDMLQuery("[dbo].[MyPage_DailyNotes_Delete]", CommandType.StoredProcedure, param);
                    Obj.Message = "Success";
                    Obj.Status = true;   
                }
                else
                {
                    Obj.Message = "Invalid Notes ID.";
                    Obj.Status = false;
                }
            }
            else
            {
                Obj.Message = "Invalid Token No.";
                Obj.Status = false;
            }
            return Obj;
        }

        /// <summary>
        /// Validation runs in a fixed order: token, user ID, employee code, extension, then image
        /// data. Each failure returns its own message before any file or database work. The
        /// response reuses DailyNotesRes, whose ImagePath carries the public address of the new
        /// picture.
        /// </summary>
        public DailyNotesRes UpdateProfilePic(UpdateProfilePicReq Req, string TokenNo)
        {
            var Obj = new DailyNotesRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.EmpCode))
                    {
                        // The extension is lower-cased before it is compared with ImageTypes and
                        // must include the dot. For example, ".PNG" passes as ".png" while "png"
                        // is rejected; the original case is kept in the stored file name.
                        if (!string.IsNullOrEmpty(Req.FileExt) && Array.IndexOf(ImageTypes, Req.FileExt.ToLowerInvariant()) >= 0)
                        {
                            if (!string.IsNullOrEmpty(Req.FileInBase64))
                            {
                                // The file name is the employee code with the extension appended:
                                // EmpCode "E101" and FileExt ".png" give "E101.png". Every upload
                                // for that employee with that extension therefore uses the same
                                // name.
                                string filename = Req.EmpCode + Req.FileExt;
                                // The setting is joined to the folder without a separator, so
                                // ProjectPhysicalPath must end with one for the result to be a
                                // mypage\emppic\ folder inside it.
                                string path = System.Configuration.ConfigurationManager.AppSettings["ProjectPhysicalPath"].ToString() + @"mypage\emppic\";
                                string url = System.Configuration.ConfigurationManager.AppSettings["Url"].ToString();
                                // Runs before saving, so no file is written when the name, built
                                // from the employee code, would resolve outside the picture
                                // folder. That case is reported as an invalid employee code.
                                if (!IsFileInFolder(path, filename))
                                {
                                    Obj.Status = false;
                                    Obj.Message = "Invalid Employee Code.";
                                    return Obj;
                                }
                                // SaveFile comes from UploadFile. A false result is reported as an
                                // invalid image, and the database is left unchanged.
                                if (!SaveFile(Req.FileInBase64, filename, path))
                                {
                                    Obj.Status = false;
                                    Obj.Message = "Invalid Image.";
                                    return Obj;
                                }

                                // The update matches both UID and EMP_CODE, so the picture name is
                                // stored only on a row where that user ID and that employee code
                                // belong together.
                                var param = new SqlParameter[3];
                                param[0] = new SqlParameter("@EmpPic", SqlDbType.VarChar, 100);
                                param[0].Value = filename;
                                param[1] = new SqlParameter("@UserID", SqlDbType.Int);
                                param[1].Value = Req.UserID;
                                param[2] = new SqlParameter("@EmpCode", SqlDbType.VarChar, 50);
                                param[2].Value = Req.EmpCode;
                                DataAccess.ExecuteDMLQuery(@"UPDATE [dbo].[Users] SET Emp_pic=@EmpPic WHERE UID=@UserID AND EMP_CODE=@EmpCode", CommandType.Text, param);
                                Obj.Status = true;
                                // The public address joins the Url setting, the same folder in URL
                                // form and the file name, for example the setting followed by
                                // /mypage/emppic/E101.png.
                                Obj.ImagePath = url + "/mypage/emppic/" + filename;
                                Obj.Message = "Profile picture updated Successfully.";
                            }
                            else
                            {
                                Obj.Status = false;
                                Obj.Message = "Invalid Image.";
                            }
                        }
                        else
                        {
                            Obj.Status = false;
                            Obj.Message = "Invalid Image Extension.";
                        }
                    }
                    else 
                    {
                        Obj.Status = false;
                        Obj.Message = "Invalid Employee Code.";
                    }
                }
                else
                {
                    Obj.Status = false;
                    Obj.Message = "Invalid User ID";
                }
            }
            else
            {
                Obj.Message = "Invalid Token No.";
                Obj.Status = false;
            }
            return Obj;
        }

        // A profile picture is an image; the folder is served by the web site.
        private static readonly string[] ImageTypes = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        /// <summary>
        /// Returns true only when fileName, joined to folder, resolves to a file directly inside
        /// that folder and not in a sub-folder or parent.
        /// </summary>
        private static bool IsFileInFolder(string folder, string fileName)
        {
            // Rejects separators and any other character not allowed in a file name, so the name
            // cannot point into a sub-folder.
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return false;
            // An empty folder stands for the current directory. Trailing separators are trimmed so
            // the folder has the same form that Path.GetDirectoryName returns.
            string dir = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // GetFullPath resolves segments such as "..". With dir C:\site\emppic, "E101.png"
            // resolves to C:\site\emppic\E101.png, whose directory equals dir. ".." resolves to
            // C:\site, whose directory is C:\, so that check fails.
            string full = Path.GetFullPath(Path.Combine(dir, fileName));
            // The comparison ignores case, so folder paths that differ only in letter case still
            // count as equal.
            return string.Equals(Path.GetDirectoryName(full), dir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns every branch office from BranchOfficeDetails_Select. The procedure takes no
        /// parameters, so only the token is read from the request. Each row is copied column by
        /// column into strings, and an empty table gives Status false.
        /// </summary>
        public MyOfficesRes GetMyOfficesList(MyOfficesReq Req, string TokenNo)
        {
            var Obj = new MyOfficesRes();
            if (Req.TokenNo == TokenNo)
            {
                DataTable dt = DataAccess.GetDataTable("[dbo].[BranchOfficeDetails_Select]", CommandType.StoredProcedure, null);
                if (dt.Rows.Count > 0)
                {
                    List<MyOfficesList> MOList = new List<MyOfficesList>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        MOList.Add(new MyOfficesList
                        {
                            BranchID = dt.Rows[i]["BRANCHID"].ToString(),
                            OfficeCategory = dt.Rows[i]["OFFICECATEGORY"].ToString(),
                            City = dt.Rows[i]["CITYNAME"].ToString(),
                            State = dt.Rows[i]["STATENAME"].ToString(),
                            Country = dt.Rows[i]["COUNTRYNAME"].ToString(),
                            ContactNo = dt.Rows[i]["CONTACTNO"].ToString(),
                            EmailID = dt.Rows[i]["EMAILID"].ToString(),
                            ContactPerson = dt.Rows[i]["CONTACTPERSON"].ToString(),
                            ContactAddress = dt.Rows[i]["ContactAddress"].ToString(),
                        });
                    }
                    Obj.MyOfficesList = MOList;
                    Obj.Message = "Success";
                    Obj.Status = true;
                }
                else
                {
                    Obj.Message = "There are no Records Found.";
                    Obj.Status = false;
                }
            }
            else
            {
                Obj.Message = "Invalid Token No.";
                Obj.Status = false;
            }
            return Obj;
        }

    }
}
