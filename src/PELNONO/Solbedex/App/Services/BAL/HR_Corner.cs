/*
 * Serves HR-corner data to a client: lists of employees with birthdays, new joinees and
 * anniversaries, photo gallery categories and their images, and suggestion submissions with an
 * optional attachment. Every public method first compares the token inside the request with the
 * token passed as a separate argument. If they differ, it returns Status false with "Invalid Token
 * No." and does no work. The list methods run a stored procedure and copy each row into a DTO
 * list, building image paths from app settings; an empty result gives Status false with "Data Not
 * Found". The suggestion methods check the attachment name, insert the record to get its id, and
 * then save the file under a name that starts with that id.
 */
using PELNONO.Solbedex.App.Services.BAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.IO;
using PELNONO.BaseLibrary;
using PELNONO.Solbedex.BaseLibrary;
using System.Web;

namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Inherits from UploadFile, which supplies the SaveFile method and the AttachmentTypes
    /// collection that the suggestion methods rely on.
    /// </summary>
    public class HR_Corner : UploadFile
    {
        #region "BirthdayAPI"

        /// <summary>
        /// Only Req.TokenNo is read from the request, so every caller gets every row that
        /// BirthdayDetails_Select returns. Column values go through ToString, so a database null
        /// becomes an empty string rather than throwing.
        /// </summary>
        public EmpBirthdayRes BirthdayList(EmpBirthdayReq Req, string TokenNo)
        {
            EmpBirthdayRes objRes = new EmpBirthdayRes();
            if (Req.TokenNo == TokenNo)
            {
                // AppSettings returns null for a missing key, and calling ToString on it throws
                // before the query runs. The same applies to every other setting this class reads.
                string ImagePath = ConfigurationManager.AppSettings["UsersImage"].ToString();
                DataTable dt = PELNONO.BaseLibrary.DataAccess.GetDataTable("[dbo].[BirthdayDetails_Select]", CommandType.StoredProcedure);
                // An empty result leaves EmpBirthdayList at its default. Callers therefore get
                // either a filled list with Status true or no list with Status false, never an
                // empty list marked as success.
                if (dt.Rows.Count > 0)
                {
                    List<EmpBirthdayList> birthdayList = new List<EmpBirthdayList>();
                    for (int j = 0; j < dt.Rows.Count; ++j)
                    {
                        // EmpImage is plain concatenation with no separator added. A UsersImage of
                        // "images/" and an emp_pic of "123.jpg" give "images/123.jpg", and an
                        // empty emp_pic gives just "images/".
                        birthdayList.Add(new EmpBirthdayList
                        {
                            EmpID = dt.Rows[j]["UID"].ToString(),
                            EmpName = dt.Rows[j]["EmpName"].ToString(),
                            EmpDOB = dt.Rows[j]["DOB"].ToString(),
                            EmpDesignation = dt.Rows[j]["DESG_DESC"].ToString(),
                            EmpLocation = dt.Rows[j]["Locn_desc"].ToString(),
                            EmpDepartment = dt.Rows[j]["Dept_name"].ToString(),
                            EmpImage = ImagePath + dt.Rows[j]["emp_pic"].ToString(),
                        });
                    }
                    objRes.EmpBirthdayList = birthdayList;
                    objRes.Status = true;
                    objRes.Message = "Success";
                }
                else
                {
                    objRes.Message = "Data Not Found";
                    objRes.Status = false;
                }

            }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }
        /// <summary>
        /// Reuses the birthday response and DTO types but fills EmpFirstName and EmpDOJ instead of
        /// EmpDOB. Clients must read the join-date field for this list.
        /// </summary>
        public EmpBirthdayRes NewJoineeList(EmpBirthdayReq Req, string TokenNo)
        {
            EmpBirthdayRes objRes = new EmpBirthdayRes();
            if (Req.TokenNo == TokenNo)
            {
                string ImagePath = ConfigurationManager.AppSettings["UsersImage"].ToString();
                DataTable dt = PELNONO.BaseLibrary.DataAccess.GetDataTable("[dbo].[NewJoineeDetails_Select]", CommandType.StoredProcedure);
                if (dt.Rows.Count > 0)
                {
                    List<EmpBirthdayList> joineeList = new List<EmpBirthdayList>();
                    for (int j = 0; j < dt.Rows.Count; ++j)
                    {
                        joineeList.Add(new EmpBirthdayList
                        {
                            EmpID = dt.Rows[j]["UID"].ToString(),
                            EmpName = dt.Rows[j]["EmpName"].ToString(),
                            EmpFirstName = dt.Rows[j]["Emp_First_name"].ToString(),
                            EmpDOJ = dt.Rows[j]["DOJ"].ToString(),
                            EmpDesignation = dt.Rows[j]["Desg_Desc"].ToString(),
                            EmpLocation = dt.Rows[j]["Locn_desc"].ToString(),
                            EmpDepartment =dt.Rows[j]["Dept_name"].ToString(),
                            EmpImage = ImagePath + dt.Rows[j]["emp_pic"].ToString(),
                        });
                    }
                    objRes.EmpBirthdayList = joineeList;
                    objRes.Status = true;
                    objRes.Message = "Success";
                }
                else
                {
                    objRes.Message = "Data Not Found";
                    objRes.Status = false;
                }

            }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }
        #endregion

        #region "Suggestion Box API"
        /// <summary>
        /// Accepts a name only if it is non-empty, has no characters that are invalid in file
        /// names, and is not made up only of dots and spaces. It must also equal its own
        /// Path.GetFileName, so any directory part is rejected. Finally, its lower-cased extension
        /// must appear in AttachmentTypes. Path.GetExtension keeps the leading dot, so "memo.PDF"
        /// matches only if AttachmentTypes holds ".pdf".
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name.Trim('.', ' ').Length > 0
                && Path.GetFileName(name) == name
                && Array.IndexOf(AttachmentTypes, Path.GetExtension(name).ToLowerInvariant()) >= 0;
        }
        /// <summary>
        /// Stores the suggestion and returns the stored procedure's return value as a string, which
        /// the callers use as the new record's id. The stored file name is FileName + FileExt
        /// without the id prefix, and becomes an empty string when both are null.
        /// </summary>
        protected string InsertSuggestionDetails(string SendBy, string FileName, string UserID, string Suggestion, string FileExt)
        {
            string FileNameOuter = "";
            if (!string.IsNullOrEmpty(FileName))
            {
                FileNameOuter = FileName;
            }
            SqlParameter[] sqlparameter = new SqlParameter[5];            
            // Convert.ToInt32 turns a null UserID into 0 and throws FormatException on non-numeric
            // text. In that case nothing is inserted and no file is saved.
            sqlparameter[0] = new SqlParameter("@uid", Convert.ToInt32(UserID));
            sqlparameter[1] = new SqlParameter("@title", SendBy);
            sqlparameter[2] = new SqlParameter("@sugg", Suggestion);
            sqlparameter[3] = new SqlParameter("@file_name", FileNameOuter + FileExt);
            // The ReturnValue direction makes Value hold the procedure's RETURN integer once
            // ExecuteDMLQuery has run. It must therefore be read after the call, not before.
            sqlparameter[4] = new SqlParameter("identity", SqlDbType.Int);
            sqlparameter[4].Direction = ParameterDirection.ReturnValue;
            int numAffected = DataAccess.ExecuteDMLQuery("[dbo].[SuggestionBox_FormSubmission_Insert]", System.Data.CommandType.StoredProcedure, sqlparameter);
            return sqlparameter[4].Value.ToString();
        }
        /// <summary>
        /// Sends a suggestion titled "Send with Identity". It differs from
        /// Suggestion_SendByAnonymous only in that title string, and both pass Req.UserID to the
        /// insert.
        /// </summary>
        public SuggestionRes Suggestion_SendWithIdentity(SuggestionReq Req, string TokenNo)
        {
            SuggestionRes objRes = new SuggestionRes();
            if (Req.TokenNo == TokenNo)
            {
                // Validation runs before the insert, so a rejected name leaves no database row.
                // When FileExt is empty, the name is not checked and no file is written, and the
                // suggestion is stored without an attachment.
                if (!string.IsNullOrEmpty(Req.FileExt) && !IsPlainFileName(Req.FileName + Req.FileExt))
                {
                    objRes.Message = "Invalid file name.";
                    objRes.Status = false;
                    return objRes;
                }
                // The insert must come first because its id becomes the file name prefix. For
                // example, id 57, FileName "memo" and FileExt ".pdf" are saved as "57_memo.pdf",
                // and only "memo.pdf" is kept in the table.
                string Id = InsertSuggestionDetails("Send with Identity", Req.FileName, Req.UserID, Req.Suggestion, Req.FileExt);
                if (!string.IsNullOrEmpty(Req.FileExt))
                {
                    // The folder is plain concatenation onto ProjectPhysicalPath, so that setting
                    // has to end with a path separator. Otherwise "suggestion" is joined straight
                    // onto the last folder name.
                    string path = ConfigurationManager.AppSettings["ProjectPhysicalPath"].ToString() + "suggestion\\attach\\";
                    SaveFile(Req.FileInBase64, Id + "_" + Req.FileName + Req.FileExt, path);
                }
                
                // Success is reported only after SaveFile returns. If SaveFile throws, the
                // exception escapes after the suggestion row has already been inserted.
                objRes.Status = true;
                objRes.Message = "Thank you for your valuable comments. We appreciate your efforts for the growth of the organization.";
            }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }
        /// <summary>
        /// Same steps as Suggestion_SendWithIdentity, but the record is titled "Send by anonymous".
        /// Req.UserID is still converted and stored, so the row is linked to the user as before.
        /// </summary>
        public SuggestionRes Suggestion_SendByAnonymous(SuggestionReq Req, string TokenNo)
        {
            SuggestionRes objRes = new SuggestionRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.FileExt) && !IsPlainFileName(Req.FileName + Req.FileExt))
                {
                    objRes.Message = "Invalid file name.";
                    objRes.Status = false;
                    return objRes;
                }
                string Id = InsertSuggestionDetails("Send by anonymous", Req.FileName, Req.UserID, Req.Suggestion, Req.FileExt);
                if (!string.IsNullOrEmpty(Req.FileExt))
                {
                    string path = ConfigurationManager.AppSettings["ProjectPhysicalPath"].ToString() + "suggestion\\attach\\";
                    SaveFile(Req.FileInBase64, Id + "_" + Req.FileName + Req.FileExt, path);
                }
                objRes.Status = true;
                objRes.Message = "Thank you for your valuable comments. We appreciate your efforts for the growth of the organization.";
            }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }
        #endregion
        #region "Gallery API"

        /// <summary>
        /// Lists gallery categories for one plant, passing Req.PlantID to
        /// PhotoGallery_Details_Select. GetDataSet is used and only Tables[0] is read, so any
        /// further result sets are ignored.
        /// </summary>
        public GalleryCategoryRes GalleryCategoryList(GalleryCategoryReq Req, string TokenNo)
        {
            GalleryCategoryRes objRes = new GalleryCategoryRes();
            if (Req.TokenNo == TokenNo)
            {
               
                    // Both gallery methods build paths as Url + "/…", so Url is expected to have
                    // no trailing slash. Otherwise the paths contain a double slash.
                    string ImagePath = ConfigurationManager.AppSettings["Url"].ToString();
                    SqlParameter[] sqlparameter = new SqlParameter[1];
                    sqlparameter[0] = new SqlParameter("@PlantID", Req.PlantID);
                    DataTable dt = PELNONO.BaseLibrary.DataAccess.GetDataSet("[dbo].[PhotoGallery_Details_Select]", CommandType.StoredProcedure, sqlparameter).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        List<GalleryCategoryList> categoryList = new List<GalleryCategoryList>();
                        for (int j = 0; j < dt.Rows.Count; ++j)
                        {
                            // An empty Image1, including a database null, falls back to the
                            // default picture. With Url "site", an empty Image1 gives
                            // "site/Event_Gallary/img/photo_gallery.jpg", while an Image1 of
                            // "/a.jpg" gives "site/a.jpg". Image1 is appended directly, so it must
                            // carry its own leading separator.
                            categoryList.Add(new GalleryCategoryList
                            {
                                GalleryCategoryID = dt.Rows[j]["ID"].ToString(),
                                GalleryCategoryTitleName = dt.Rows[j]["Category_Title"].ToString(),
                                ImagePath = (dt.Rows[j]["Image1"].ToString() == string.Empty ? ImagePath + "/Event_Gallary/img/photo_gallery.jpg" : ImagePath + dt.Rows[j]["Image1"].ToString()),
                            });
                        }
                        objRes.GalleryCategoryList = categoryList;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else
                    {
                        objRes.Message = "Data Not Found";
                        objRes.Status = false;
                    }




             }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }

        /// <summary>
        /// Lists the images in one category chosen by Req.CategoryID. It reuses the category DTO:
        /// GalleryCategoryID carries the image row's ID, and the title field carries Image_Title.
        /// </summary>
        public GalleryCategoryRes GalleryList(GalleryReq Req, string TokenNo)
        {
            GalleryCategoryRes objRes = new GalleryCategoryRes();
            if (Req.TokenNo == TokenNo)
            {
                
                    string ImagePath = ConfigurationManager.AppSettings["Url"].ToString();
                    SqlParameter[] sqlparameter = new SqlParameter[1];
                    sqlparameter[0] = new SqlParameter("@ID", Req.CategoryID);
                    DataTable dt = PELNONO.BaseLibrary.DataAccess.GetDataTable("[dbo].[PhotoGallery_ImagesDetails_Select]", CommandType.StoredProcedure, sqlparameter);
                    if (dt.Rows.Count > 0)
                    {
                        List<GalleryCategoryList> imageList = new List<GalleryCategoryList>();
                        for (int j = 0; j < dt.Rows.Count; ++j)
                        {
                            // Image_Name is a bare file name placed under the fixed admin upload
                            // folder. For example, Url "site" and "p1.jpg" give
                            // "site/Event_Gallary/Admin/PhotoGallary/p1.jpg", and an empty name
                            // leaves only the folder path.
                            imageList.Add(new GalleryCategoryList
                            {
                                GalleryCategoryID = dt.Rows[j]["ID"].ToString(),
                                GalleryCategoryTitleName = dt.Rows[j]["Image_Title"].ToString(),
                                ImagePath = ImagePath + "/Event_Gallary/Admin/PhotoGallary/" + dt.Rows[j]["Image_Name"].ToString(),
                            });
                        }
                        objRes.GalleryCategoryList = imageList;
                        objRes.Status = true;
                        objRes.Message = "Success";
                    }
                    else 
                    {
                        objRes.Message = "Data Not Found";
                        objRes.Status = false;
                    }
                
            }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }
        #endregion
        #region "AniversaryAPI"

        /// <summary>
        /// Fills the same DTO as NewJoineeList and adds EmpAniversary from the DOA column. Like the
        /// other employee lists, it ignores everything in the request except the token.
        /// </summary>
        public EmpBirthdayRes AniversaryList(EmpBirthdayReq Req, string TokenNo)
        {
            EmpBirthdayRes objRes = new EmpBirthdayRes();
            if (Req.TokenNo == TokenNo)
            {
                string ImagePath = ConfigurationManager.AppSettings["UsersImage"].ToString();
                DataTable dt = PELNONO.BaseLibrary.DataAccess.GetDataTable("[dbo].[AniversaryDetails_Select]", CommandType.StoredProcedure);
                if (dt.Rows.Count > 0)
                {
                    List<EmpBirthdayList> aniversaryList = new List<EmpBirthdayList>();
                    for (int j = 0; j < dt.Rows.Count; ++j)
                    {
                        aniversaryList.Add(new EmpBirthdayList
                        {
                            EmpID = dt.Rows[j]["UID"].ToString(),
                            EmpName = dt.Rows[j]["EmpName"].ToString(),
                            EmpFirstName = dt.Rows[j]["Emp_First_name"].ToString(),
                            EmpDOJ = dt.Rows[j]["DOJ"].ToString(),
                            EmpAniversary = dt.Rows[j]["DOA"].ToString(),
                            EmpDesignation = dt.Rows[j]["Desg_Desc"].ToString(),
                            EmpLocation = dt.Rows[j]["Locn_desc"].ToString(),
                            EmpDepartment = dt.Rows[j]["Dept_name"].ToString(),
                            EmpImage = ImagePath + dt.Rows[j]["emp_pic"].ToString()
                        });
                    }
                    objRes.EmpBirthdayList = aniversaryList;
                    objRes.Status = true;
                    objRes.Message = "Success";
                }
                else
                {
                    objRes.Message = "Data Not Found";
                    objRes.Status = false;
                }

            }
            else
            {
                objRes.Message = "Invalid Token No.";
                objRes.Status = false;
            }
            return objRes;
        }
        #endregion
    }
}
