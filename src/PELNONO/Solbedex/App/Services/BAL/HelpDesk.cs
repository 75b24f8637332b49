/*
 * Serves the mobile help desk. It provides lookup lists, raising tickets, user and admin ticket
 * lists and detail views, admin actions (solve, hold, reassign) and the user's close-or-reopen
 * response. Every public method first compares the token inside the request with the token the
 * caller passes separately, and stops with "Invalid Token No." when they differ. Each method calls
 * stored procedures through DataAccess and copies DataTable columns into a response object whose
 * Status and Message report the outcome. Methods that change a ticket run in a fixed order:
 * validate the attachment name, write the database row, save the file, send mail through the
 * private helpers, then push and record a mobile notification. Ticket state moves through the
 * EscalationStatus codes that GetStatus maps to text.
 */
using PELNONO.BaseLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using System.Configuration;
using PELNONO.Solbedex.BaseLibrary;

namespace PELNONO.Solbedex.App.Services.BAL
{
    /// <summary>
    /// Holds no fields of its own, so every call builds a fresh response and calls can come in any
    /// order. SaveFile and the AttachmentTypes list used by IsPlainFileName come through the
    /// UploadFile base class.
    /// </summary>
    public class HelpDesk : UploadFile
    {
        /// <summary>
        /// Returns all help desk departments as ID/name string pairs. When the tokens differ, no
        /// query runs. An empty result set gives Status false and "Data Not Found", and
        /// HelpDeskDepartmentList is then never assigned rather than set to an empty list.
        /// </summary>
        public HelpDeskDepartmentRes HelpDesk_DepartmentList(HelpDeskReq Req, string TokenNo)
        {
            HelpDeskDepartmentRes result = new HelpDeskDepartmentRes();
            if (Req.TokenNo == TokenNo)
            {
                // The procedure takes no parameters, so the list is the same for every user and
                // plant.
                DataTable dtHelpDeskDepartment = DataAccess.GetDataTable("[dbo].[HelpDesk_Department_Select]", CommandType.StoredProcedure);
                if (dtHelpDeskDepartment.Rows.Count > 0)
                {
                    List<HelpDeskDepartmentList> helpdeskpartmentList = new List<HelpDeskDepartmentList>();
                    // Every column is read through ToString, so a database NULL becomes an empty
                    // string instead of throwing; the list keeps the procedure's row order.
                    for (int i = 0; i < dtHelpDeskDepartment.Rows.Count; i++)
                    {
                        helpdeskpartmentList.Add(new HelpDeskDepartmentList()
                        {
                            DepartmentID = dtHelpDeskDepartment.Rows[i]["DeptID"].ToString(),
                            DepartmentName = dtHelpDeskDepartment.Rows[i]["DeptName"].ToString(),
                        });
                    }
                    result.HelpDeskDepartmentList = helpdeskpartmentList;
                    result.Status = true;
                    result.Message = "Success";
                }
                else
                {
                    result.Message = "Data Not Found";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }

        /// <summary>
        /// Returns the categories of one department. The caller normally takes DepartmentID from
        /// HelpDesk_DepartmentList, and the chosen category then feeds HelpDesk_SubCategoryList.
        /// </summary>
        public HelpDeskCategoryRes HelpDesk_CategoryList(HelpDeskCategoryReq Req, string TokenNo)
        {
            HelpDeskCategoryRes result = new HelpDeskCategoryRes();
            if (Req.TokenNo == TokenNo)
            {
                SqlParameter[] _arrPara = new SqlParameter[1];
                // DepartmentID is sent exactly as received. A blank or unknown ID is not rejected
                // here; it only shows up as an empty result and "Data Not Found".
                _arrPara[0] = new SqlParameter("@DeptId", Req.DepartmentID);
                DataTable dtHelpDeskCategory = DataAccess.GetDataTable("[dbo].[HelpDesk_Category_Select]", CommandType.StoredProcedure, _arrPara);
                if (dtHelpDeskCategory.Rows.Count > 0)
                {
                    List<HelpDeskCategoryList> helpdeskCategoryList = new List<HelpDeskCategoryList>();
                    for (int i = 0; i < dtHelpDeskCategory.Rows.Count; i++)
                    {
                        helpdeskCategoryList.Add(new HelpDeskCategoryList()
                        {
                            CategoryID = dtHelpDeskCategory.Rows[i]["CategoryID"].ToString(),
                            CategoryName = dtHelpDeskCategory.Rows[i]["CategoryName"].ToString(),
                        });
                    }
                    result.HelpDeskCategoryList = helpdeskCategoryList;
                    result.Status = true;
                    result.Message = "Success";
                }
                else
                {
                    result.Message = "Data Not Found";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }


        /// <summary>
        /// Returns the subcategories of one category, narrowed to one plant. The same
        /// CategoryID/PlantID pair, together with the department, later selects the issue row in
        /// IssuesId when a ticket is submitted.
        /// </summary>
        public HelpDeskSubCategoryRes HelpDesk_SubCategoryList(HelpDeskSubCategoryReq Req, string TokenNo)
        {
            HelpDeskSubCategoryRes result = new HelpDeskSubCategoryRes();
            if (Req.TokenNo == TokenNo)
            {
                // Both values go to the procedure unchecked; an empty PlantID is passed as an
                // empty string, not as NULL.
                SqlParameter[] _arrPara = new SqlParameter[2];
                _arrPara[0] = new SqlParameter("@CategoryID", Req.CategoryID);
                _arrPara[1] = new SqlParameter("@PlantID", Req.PlantID);
                DataTable dtHelpDeskSubCategory = DataAccess.GetDataTable("[dbo].[HelpDesk_SubCategoryByPlant_Select]", CommandType.StoredProcedure, _arrPara);
                if (dtHelpDeskSubCategory.Rows.Count > 0)
                {
                    List<HelpDeskSubCategoryList> helpdeskSubCategoryList = new List<HelpDeskSubCategoryList>();
                    for (int i = 0; i < dtHelpDeskSubCategory.Rows.Count; i++)
                    {
                        helpdeskSubCategoryList.Add(new HelpDeskSubCategoryList()
                        {
                            SubCategoryID = dtHelpDeskSubCategory.Rows[i]["SubCategoryID"].ToString(),
                            SubCategoryName = dtHelpDeskSubCategory.Rows[i]["SubCategoryName"].ToString(),
                        });
                    }
                    result.HelpDeskSubCategoryList = helpdeskSubCategoryList;
                    result.Status = true;
                    result.Message = "Success";
                }
                else
                {
                    result.Message = "Data Not Found";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }

        /// <summary>
        /// Confirms that a reference ticket number belongs to the given user before a new ticket
        /// may cite it as RefTicketNo. Only Status and Message are filled; any returned row, one or
        /// several, counts as a match.
        /// </summary>
        public HelpDeskValidateTicketRes HelpDesk_ValidateTicketRefNo(HelpDeskValidateTicketReq Req, string TokenNo)
        {
            HelpDeskValidateTicketRes result = new HelpDeskValidateTicketRes();
            if (Req.TokenNo == TokenNo)
            {
                
                SqlParameter[] _arrPara = new SqlParameter[2];
                _arrPara[0] = new SqlParameter("@Uid", Req.UserID);
                _arrPara[1] = new SqlParameter("@TicketNo", Req.TicketRefNo);
                // The procedure receives the user ID as @Uid and the reference number as
                // @TicketNo; the method reads only the row count, never the columns.
                DataTable dtHelpDeskValidate = DataAccess.GetDataTable("[dbo].[HelpDesk_UserTicketNo_Match]", CommandType.StoredProcedure, _arrPara);
                if (dtHelpDeskValidate.Rows.Count > 0)
                {
                    result.Status = true;
                    result.Message = "Success";
                }
                else
                {
                    result.Message = "Ticket No. is not valid.";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }


            return result;
        }

        /// <summary>
        /// Finds the issue configured for a department, category, subcategory and plant
        /// combination. It returns 0 when the procedure yields no rows, which callers read as "no
        /// admin set for this location and department". When several rows match, only the first
        /// row's IssueID is used. An IssueID text that is not an integer makes Convert.ToInt32
        /// throw.
        /// </summary>
        private int IssuesId(string DepartmentID, string CategoryID, string SubCategoryID, string PlantID)
        {
            int Result = 0;
            SqlParameter[] _arrPara = new SqlParameter[4];
            _arrPara[0] = new SqlParameter("@DeptID", DepartmentID);
            _arrPara[1] = new SqlParameter("@CategoryID", CategoryID);
            _arrPara[2] = new SqlParameter("@SubCategoryID", SubCategoryID);
            _arrPara[3] = new SqlParameter("@PlantId", PlantID);
            DataTable dtIssues = DataAccess.GetDataTable("[dbo].[HelpDesk_Details_Select]", CommandType.StoredProcedure, _arrPara);
            if (dtIssues.Rows.Count > 0)
            {
                Result = Convert.ToInt32(dtIssues.Rows[0]["IssueID"].ToString());
            }
            return Result;
        }

        /// <summary>
        /// Raises a new ticket. It rejects the request when no issue row exists for the chosen
        /// combination, validates the attachment name, inserts the ticket, saves the attachment
        /// under the new request ID, mails the escalation user and admins, and notifies the
        /// submitter's RMID device. The whole body sits in a try block, so any exception becomes
        /// Status false with the exception text as Message. Steps that already ran stay in effect.
        /// </summary>
        public HelpDeskValidateTicketRes HelpDesk_SubmitRequest(HelpDeskSubmitReq Req, string TokenNo)
        {
            HelpDeskValidateTicketRes result = new HelpDeskValidateTicketRes();
            try
            {
                if (Req.TokenNo == TokenNo)
                {
                    // This check runs before anything is written, so a missing issue configuration
                    // leaves no row, file or mail behind.
                    if (IssuesId(Req.DepartmentID, Req.CategoryID, Req.SubCategoryID, Req.PlantID) == 0)
                    {
                        result.Message = "Admin is not set for your location and department.";
                        result.Status = false;
                        return result;
                    }
                    else
                    {
                        // Builds a name from the user ID and the current local time in
                        // MMddyyyyHHmmss form. For user 25 this gives "25_" followed by 14 digits.
                        // Two submissions by the same user within one second therefore produce the
                        // same base name.
                        string tempFileName = Req.UserID + "_" + System.DateTime.Now.ToString("MMddyyyyHHmmss");
                        // The name is checked only when an extension was sent. The request ID is
                        // not known yet, so the check runs on the name without the prefix that the
                        // saved file will carry.
                        if (!string.IsNullOrEmpty(Req.FileExt) && !IsPlainFileName(tempFileName + Req.FileExt))
                        {
                            result.Message = "Invalid file name.";
                            result.Status = false;
                            return result;
                        }
                        // Nine parameters: seven inputs, and two outputs at positions 7 and 8 that
                        // the procedure fills with the ticket number and the new request ID.
                        SqlParameter[] _arrPara = new SqlParameter[9];
                        _arrPara[0] = new SqlParameter("@UserID", Req.UserID);
                        // The issue ID is looked up a second time with the same four values
                        // instead of reusing the result of the check above, so this costs one more
                        // database round trip.
                        _arrPara[1] = new SqlParameter("@IssueID", IssuesId(Req.DepartmentID, Req.CategoryID, Req.SubCategoryID, Req.PlantID));
                        _arrPara[2] = new SqlParameter("@Issue", Req.Issue);
                        // The database stores the attachment name without the request-ID prefix.
                        // With no extension, DBNull is sent so the column stays NULL.
                        if (!string.IsNullOrEmpty(Req.FileExt))
                            _arrPara[3] = new SqlParameter("@Attachment", tempFileName + Req.FileExt);
                        else
                            _arrPara[3] = new SqlParameter("@Attachment", System.DBNull.Value);
                        _arrPara[4] = new SqlParameter("@MobileNo", Req.MobileNo);
                        _arrPara[5] = new SqlParameter("@DeptId", Req.DepartmentID);
                        _arrPara[6] = new SqlParameter("@RefTicketNo", Req.TicketRefNo);
                        // The ticket number comes back through this varchar(50) output; it is
                        // passed on only to the mail helper, which uses it in its error log.
                        _arrPara[7] = new SqlParameter("@REQNO", SqlDbType.VarChar, 50);
                        _arrPara[7].Direction = ParameterDirection.Output;
                        _arrPara[8] = new SqlParameter("@ident", SqlDbType.Int, 10);
                        _arrPara[8].Direction = ParameterDirection.Output;
                        // ExecuteDMLQuery must return before the output values are read, since
                        // they are filled only after the procedure has run.
                        DataAccess.ExecuteDMLQuery("[dbo].[HelpDesk_UsersDetails_Insert]", CommandType.StoredProcedure, _arrPara);
                        string REQNO = _arrPara[7].Value.ToString();
                        // A NULL @ident reads as an empty string, and Convert.ToInt32 throws on
                        // it; the catch at the end then reports the exception text.
                        int ReqID = Convert.ToInt32(_arrPara[8].Value.ToString());

                        // A positive ID means the insert took place. Zero or a negative value is
                        // reported as "Issue already submitted." and skips the file save, mail and
                        // notification.
                        if (ReqID > 0)
                        {
                            if (!string.IsNullOrEmpty(Req.FileExt))
                            {
                                // The physical path is the ProjectPhysicalPath setting followed
                                // directly by "Helpdesk/Attachment/" with no separator added, so
                                // the setting must end with one. A missing setting makes ToString
                                // throw, and the catch reports it after the ticket row already
                                // exists.
                                string SourcePath = ConfigurationManager.AppSettings["ProjectPhysicalPath"].ToString() + "Helpdesk/Attachment/";
                                // The file on disk is prefixed with the new request ID. For
                                // request 120, user 25 and ".pdf", the name is "120_25_" plus the
                                // 14 time digits and ".pdf", while the database keeps the name
                                // without "120_".
                                SaveFile(Req.FileInBase64, ReqID + "_" + tempFileName + Req.FileExt, SourcePath);
                            }

                            // SendMailto catches and logs its own exceptions, so a mail failure
                            // never changes this method's result.
                            SendMailto(ReqID,REQNO, Req.UserID);

                            SqlParameter[] _arrParaChk = new SqlParameter[1];
                            _arrParaChk[0] = new SqlParameter("@UserID", Req.UserID);
                            // Loads the submitter's record to find the RMDeviceID and RMID
                            // columns; a user with no row simply gets no notification.
                            DataTable dt = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, _arrParaChk);
                            if (dt.Rows.Count > 0)
                            {
                                // The push is sent and recorded only when the device ID column is
                                // non-empty; a NULL column reads as empty and is skipped.
                                if (!string.IsNullOrEmpty(dt.Rows[0]["RMDeviceID"].ToString()))
                                {
                                    string message = dt.Rows[0]["UserName"].ToString() + " raised issue.";
                                    FCMPushNotification.SendPushNotification(dt.Rows[0]["RMDeviceID"].ToString(), message);


                                    // The notification log row is stored under RMID, not under the
                                    // submitter, with the same message text that was pushed and
                                    // module "5".
                                    SqlParameter[] _arrPara2 = new SqlParameter[3];
                                    _arrPara2[0] = new SqlParameter("@UserID", dt.Rows[0]["RMID"].ToString());
                                    _arrPara2[1] = new SqlParameter("@Message", message);
                                    _arrPara2[2] = new SqlParameter("@ModuleID", "5");
                                    DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, _arrPara2);
                                }
                            }

                            result.Message = "Ticket submitted successfully.";
                            result.Status = true;
                        }
                        else
                        {
                            result.Message = "Issue already submitted.";
                            result.Status = false;
                        }
                    }
                }
                else
                {
                    result.Message = "Invalid Token No.";
                    result.Status = false;
                }
            }
            catch (Exception ex)
            {
                result.Message = ex.Message.ToString();
                result.Status = false;
            }
            return result;
        }


        /// <summary>
        /// Lists the tickets of one user, filtered by status and priority values passed straight to
        /// the procedure. Any exception becomes Status false with the exception text.
        /// </summary>
        public HelpDeskDetailsRes HelpDesk_GetDetails(HelpDeskDetailsReq Req, string TokenNo)
        {
            HelpDeskDetailsRes result = new HelpDeskDetailsRes();
            try
            {
                if (Req.TokenNo == TokenNo)
                {
                    SqlParameter[] _arrPara = new SqlParameter[3];
                    _arrPara[0] = new SqlParameter("@UserID", Req.UserID);
                    _arrPara[1] = new SqlParameter("@Status", Req.StatusID);
                    _arrPara[2] = new SqlParameter("@Priority", Req.Priority);
                    // @Status and @Priority take the request's strings unchanged; how blanks or
                    // wildcards are matched is decided inside the procedure.
                    DataTable dtHelpDeskRequestList = DataAccess.GetDataTable("[dbo].[HelpDesk_UsersDetails_Select]", CommandType.StoredProcedure, _arrPara);
                    if (dtHelpDeskRequestList.Rows.Count > 0)
                    {
                        List<HelpDeskDetailsList> helpdeskDetailsList = new List<HelpDeskDetailsList>();
                        for (int i = 0; i < dtHelpDeskRequestList.Rows.Count; i++)
                        {
                            // One entry is built per row in procedure order. Priority is always
                            // returned as an empty string, whatever the filter was.
                            helpdeskDetailsList.Add(new HelpDeskDetailsList()
                            {
                                ReqID = dtHelpDeskRequestList.Rows[i]["ReqID"].ToString(),
                                TicketNo = dtHelpDeskRequestList.Rows[i]["TicketNo"].ToString(),
                                Issue = dtHelpDeskRequestList.Rows[i]["Issue"].ToString(),
                                Department = dtHelpDeskRequestList.Rows[i]["DeptName"].ToString(),
                                Category = dtHelpDeskRequestList.Rows[i]["CategoryName"].ToString(),
                                SubCategory = dtHelpDeskRequestList.Rows[i]["SubCategoryName"].ToString(),
                                SubmissionDate = dtHelpDeskRequestList.Rows[i]["CreateDt"].ToString(),
                                Status = dtHelpDeskRequestList.Rows[i]["Status"].ToString(),
                                Priority = ""
                            });
                        }
                        result.HelpDeskDetailsList = helpdeskDetailsList;
                        result.Status = true;
                        result.Message = "Success";
                    }
                    else
                    {
                        result.Message = "Data Not Found";
                        result.Status = false;
                    }
                }
                else
                {
                    result.Message = "Invalid Token No.";
                    result.Status = false;
                }
            }
            catch (Exception ex)
            {
                result.Message = ex.Message.ToString();
                result.Status = false;
            }
            return result;
        }

        /// <summary>
        /// Builds the submitter's view of one ticket. It copies the ticket fields and sets
        /// visibility flags that tell the app which sections and controls to show. Inside the try
        /// block, any exception, such as a missing "Url" setting, becomes Status false with the
        /// exception text.
        /// </summary>
        public HelpDeskViewRes HelpDesk_ViewDetails(HelpDeskViewReq Req, string TokenNo)
        {
            HelpDeskViewRes result = new HelpDeskViewRes();
            try
            {
                if (Req.TokenNo == TokenNo)
                {
                    // An empty or null ReqID is rejected before any query runs, so the procedure
                    // never receives a blank request ID.
                    if (!string.IsNullOrEmpty(Req.ReqID))
                    {
                        SqlParameter[] _arrPara = new SqlParameter[1];
                        _arrPara[0] = new SqlParameter("@ReqId", Req.ReqID);
                        // The admin view in HelpDesk_AdminViewDetails calls the same procedure, so
                        // both views read the same columns and differ only in which flags they
                        // set.
                        DataTable dtHelpDeskDetails = DataAccess.GetDataTable("[dbo].[HelpDesk_GetTicketDetails_Select]", CommandType.StoredProcedure, _arrPara);
                        if (dtHelpDeskDetails.Rows.Count > 0)
                        {
                            // HostUrl comes from the "Url" setting and is used only to turn stored
                            // attachment names into links further down.
                            string HostUrl = ConfigurationManager.AppSettings["Url"].ToString();
                            result.TicketNo = dtHelpDeskDetails.Rows[0]["TicketNo"].ToString();
                            result.SubmittedOn = dtHelpDeskDetails.Rows[0]["SubmitDate"].ToString();
                            result.RaisedIssue = dtHelpDeskDetails.Rows[0]["Issue"].ToString();
                            result.AdminStatus = dtHelpDeskDetails.Rows[0]["Status"].ToString();
                            result.SubmittedBy = dtHelpDeskDetails.Rows[0]["Submittedby"].ToString();
                            result.Category = dtHelpDeskDetails.Rows[0]["CategoryName"].ToString();
                            result.SubCategory = dtHelpDeskDetails.Rows[0]["SubCategoryName"].ToString();
                            result.ContactNo = dtHelpDeskDetails.Rows[0]["MobileNo"].ToString();

                            //Admin
                            result.AdminRemarks = dtHelpDeskDetails.Rows[0]["Solution"].ToString();
                            result.AdminActionDate = dtHelpDeskDetails.Rows[0]["ApprovedDate"].ToString();
                            result.AdminActionBy = dtHelpDeskDetails.Rows[0]["Approvedby"].ToString();
                            // Both comparisons test for an empty string, so the condition holds
                            // exactly when ReAssignBy has text; a NULL column reads as empty and
                            // keeps the reassign section hidden.
                            if (dtHelpDeskDetails.Rows[0]["ReAssignBy"].ToString() != "" || dtHelpDeskDetails.Rows[0]["ReAssignBy"].ToString() != string.Empty)
                            {
                                result.IsReassignDetailsVisable = true;
                                result.ReAssignBy = dtHelpDeskDetails.Rows[0]["ReAssignBy"].ToString();
                                result.ReAssignRemarks = dtHelpDeskDetails.Rows[0]["ReAssignRemark"].ToString();
                            }

                            // The reference ticket is shown only when one was recorded; the app
                            // can then open it through HelpDesk_ViewRefTicketDetails.
                            if (dtHelpDeskDetails.Rows[0]["RefTicketNo"].ToString() != "" || dtHelpDeskDetails.Rows[0]["RefTicketNo"].ToString() != string.Empty)
                            {
                                result.RefTicketNo = dtHelpDeskDetails.Rows[0]["RefTicketNo"].ToString();
                                result.IsRefTicketVisable = true;
                            }


                            // The comparison is exact and case-sensitive on the Status text, so
                            // only "Closed" reveals the user's own status and remarks.
                            if (dtHelpDeskDetails.Rows[0]["Status"].ToString() == "Closed")
                            {
                                result.UserStatus = dtHelpDeskDetails.Rows[0]["Status"].ToString();
                                result.UserRemarks = dtHelpDeskDetails.Rows[0]["UserRemark"].ToString();
                                result.IsUserDetailsVisable = true;
                            }

                            // UserActionDate is copied whether or not the user section is visible.
                            result.UserActionDate = dtHelpDeskDetails.Rows[0]["UserDate"].ToString();

                            // EscalationStatus "1" is the code GetStatus calls Solved. Only then
                            // may the submitter accept or reject the solution through
                            // HelpDesk_SubmitStatus; every other code hides those controls.
                            if (dtHelpDeskDetails.Rows[0]["EscalationStatus"].ToString() == "1")
                            {
                                result.IsUserStatusControlVisable = true;
                                result.IsRemarksControlVisable = true;
                                result.IsSubmitButtonVisable = true;
                            }
                            else
                            {
                                result.IsUserStatusControlVisable = false;
                                result.IsRemarksControlVisable = false;
                                result.IsSubmitButtonVisable = false;
                            }

                            // The link is HostUrl, then "/Helpdesk/Attachment/", then the stored
                            // name. With HostUrl H and Attachment "25_x.pdf" the result is H +
                            // "/Helpdesk/Attachment/25_x.pdf", so HostUrl should carry no trailing
                            // slash.
                            if (dtHelpDeskDetails.Rows[0]["Attachment"].ToString() != "" || dtHelpDeskDetails.Rows[0]["Attachment"].ToString() != string.Empty)
                            {
                                result.AttachedDocumentPath = HostUrl + "/Helpdesk/Attachment/" + dtHelpDeskDetails.Rows[0]["Attachment"].ToString();
                                result.IsAttachedDocumentVisable = true;
                            }

                            // The admin's attachment from a solve or hold action uses the same
                            // folder and URL pattern as the submitter's attachment.
                            if (dtHelpDeskDetails.Rows[0]["AppoverAttachment"].ToString() != "" || dtHelpDeskDetails.Rows[0]["AppoverAttachment"].ToString() != string.Empty)
                            {
                                result.AdminAttachedDocumentPath = HostUrl + "/Helpdesk/Attachment/" + dtHelpDeskDetails.Rows[0]["AppoverAttachment"].ToString();
                                result.IsAdminAttachedDocumentVisable = true;
                            }

                            // The admin section needs a recorded ApprovedDate and a status other
                            // than "0" (Pending). A reopened ticket goes back to "0" and so hides
                            // the earlier admin details.
                            if ((dtHelpDeskDetails.Rows[0]["ApprovedDate"].ToString() != "" || dtHelpDeskDetails.Rows[0]["ApprovedDate"].ToString() != string.Empty) && dtHelpDeskDetails.Rows[0]["EscalationStatus"].ToString() != "0")
                            {
                                result.IsAdminDetailsVisable = true;
                            }

                            result.Status = true;
                            result.Message = "Success";
                        }
                        else
                        {
                            result.Message = "Data Not Found";
                            result.Status = false;
                        }
                    }
                    else
                    {
                        result.Message = "Invalid Req ID.";
                        result.Status = false;
                    }
                }
                else
                {
                    result.Message = "Invalid Token No.";
                    result.Status = false;
                }
            }
            catch (Exception ex)
            {
                result.Message = ex.Message.ToString();
                result.Status = false;
            }
            return result;
        }



        /// <summary>
        /// Shows a ticket looked up by ticket number rather than by request ID, for following a
        /// RefTicketNo link. This method has no try block, so a database or configuration exception
        /// reaches the caller instead of becoming a Status false response.
        /// </summary>
        public HelpDeskViewRefTicketRes HelpDesk_ViewRefTicketDetails(HelpDeskViewRefTicketReq Req, string TokenNo)
        {
            HelpDeskViewRefTicketRes result = new HelpDeskViewRefTicketRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.RefTicketNo))
                {
                    SqlParameter[] _arrPara = new SqlParameter[1];
                    _arrPara[0] = new SqlParameter("@TicketNo", Req.RefTicketNo);
                    // Only the first row is read; if several rows share the ticket number, the
                    // rest are ignored.
                    DataTable dtHelpDeskRefTicket = DataAccess.GetDataTable("[dbo].[HelpDesk_GetRefTicketDetails_Select]", CommandType.StoredProcedure, _arrPara);
                    if (dtHelpDeskRefTicket.Rows.Count > 0)
                    {

                        string HostUrl = ConfigurationManager.AppSettings["Url"].ToString();
                        result.RefTicketNo = dtHelpDeskRefTicket.Rows[0]["TicketNo"].ToString();
                        result.ReqDate = dtHelpDeskRefTicket.Rows[0]["SubmitDate"].ToString();
                        result.Issues = dtHelpDeskRefTicket.Rows[0]["Issue"].ToString();
                        result.SubmittedBy = dtHelpDeskRefTicket.Rows[0]["Submittedby"].ToString();
                        result.Category = dtHelpDeskRefTicket.Rows[0]["CategoryName"].ToString();
                        result.SubCategory = dtHelpDeskRefTicket.Rows[0]["SubCategoryName"].ToString();
                        result.MobileNo = dtHelpDeskRefTicket.Rows[0]["MobileNo"].ToString();

                        // The attachment link is built the same way as in the detail views:
                        // HostUrl, "/Helpdesk/Attachment/", then the stored name, and only when
                        // that name is non-empty.
                        if (dtHelpDeskRefTicket.Rows[0]["Attachment"].ToString() != "" || dtHelpDeskRefTicket.Rows[0]["Attachment"].ToString() != string.Empty)
                        {
                            result.AttachmentPath = HostUrl + "/Helpdesk/Attachment/" + dtHelpDeskRefTicket.Rows[0]["Attachment"].ToString();
                            result.IsAttachmentVisable = true;
                        }

                        result.Status = true;
                        result.Message = "Success";
                    }
                    else
                    {
                        result.Message = "Data Not Found";
                        result.Status = false;
                    }
                }
                else
                {
                    result.Message = "Invalid Ticket No";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }


            return result;
        }

        /// <summary>
        /// Tells the app whether a user acts as a help desk admin. Any row from the admin procedure
        /// grants it, and the user ID "1" is accepted even when the procedure returns nothing. An
        /// empty UserID is rejected before the query with the message "Invalid Ticket No".
        /// </summary>
        public HelpDeskCheckAdminRes HelpDesk_IsHelpDeskAdmin(HelpDeskCheckAdminReq Req, string TokenNo)
        {
            HelpDeskCheckAdminRes result = new HelpDeskCheckAdminRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[1];
                    _arrPara[0] = new SqlParameter("@Uid", Req.UserID);
                    DataTable dtHelpDeskCheckAdmin = DataAccess.GetDataTable("[dbo].[HelpDesk_AdminId_Show]", CommandType.StoredProcedure, _arrPara);
                    // The user ID comparison is an exact string match, so " 1" or "01" does not
                    // qualify through this shortcut.
                    if (dtHelpDeskCheckAdmin.Rows.Count > 0 || Req.UserID == "1")
                    {
                        result.Status = true;
                        result.Message = "Success";
                    }
                    else
                    {
                        result.Message = "Data Not Found";
                        result.Status = false;
                    }
                }
                else
                {
                    result.Message = "Invalid Ticket No";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }


            return result;
        }
        /// <summary>
        /// Lists the categories that appear on the admin side for one user; it reuses
        /// HelpDeskCategoryRes, so the app can share parsing with HelpDesk_CategoryList. A blank
        /// UserID is sent as it is.
        /// </summary>
        public HelpDeskCategoryRes HelpDesk_AdminCategoryList(HelpDeskCheckAdminReq Req, string TokenNo)
        {
            HelpDeskCategoryRes result = new HelpDeskCategoryRes();
            if (Req.TokenNo == TokenNo)
            {
                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@UserId", Req.UserID);
                DataTable dtHelpDeskCategory = DataAccess.GetDataTable("[dbo].[HelpDesk_AdminEndCategory_Select]", CommandType.StoredProcedure, _arrPara);
                if (dtHelpDeskCategory.Rows.Count > 0)
                {
                    List<HelpDeskCategoryList> helpdeskCategoryList = new List<HelpDeskCategoryList>();
                    for (int i = 0; i < dtHelpDeskCategory.Rows.Count; i++)
                    {
                        helpdeskCategoryList.Add(new HelpDeskCategoryList()
                        {
                            CategoryID = dtHelpDeskCategory.Rows[i]["CategoryID"].ToString(),
                            CategoryName = dtHelpDeskCategory.Rows[i]["CategoryName"].ToString(),
                        });
                    }
                    result.HelpDeskCategoryList = helpdeskCategoryList;
                    result.Status = true;
                    result.Message = "Success";
                }
                else
                {
                    result.Message = "Data Not Found";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }

        /// <summary>
        /// Lists the users whose tickets an admin may filter by. Each row becomes an ID/name pair
        /// whose ID goes back as SubmittedByID in HelpDesk_AdminRequestList.
        /// </summary>
        public SubmittedByRes HelpDesk_SubmittedByUsersList(HelpDeskCheckAdminReq Req, string TokenNo)
        {
            SubmittedByRes result = new SubmittedByRes();
            if (Req.TokenNo == TokenNo)
            {
                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@UserId", Req.UserID);
                DataTable dtHelpDeskSubmittedBy = DataAccess.GetDataTable("[dbo].[HelpDesk_AdminEndUsers_Select]", CommandType.StoredProcedure, _arrPara);
                if (dtHelpDeskSubmittedBy.Rows.Count > 0)
                {
                    List<SubmittedByList> SubmittedByList = new List<SubmittedByList>();
                    for (int i = 0; i < dtHelpDeskSubmittedBy.Rows.Count; i++)
                    {
                        SubmittedByList.Add(new SubmittedByList()
                        {
                            SubmittedByID = dtHelpDeskSubmittedBy.Rows[i]["UserID"].ToString(),
                            SubmittedByName = dtHelpDeskSubmittedBy.Rows[i]["SubmittedBy"].ToString(),
                        });
                    }
                    result.SubmittedByList = SubmittedByList;
                    result.Status = true;
                    result.Message = "Success";
                }
                else
                {
                    result.Message = "Data Not Found";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }

        /// <summary>
        /// Builds the admin's filtered ticket list. It checks UserID, FromDate and ToDate in that
        /// order and reports the first one that is empty. It then normalises the filters, queries
        /// the procedure and maps each row, turning the numeric escalation code into text through
        /// GetStatus.
        /// </summary>
        public HelpDeskAdminListRes HelpDesk_AdminRequestList(HelpDeskAdminListReq Req, string TokenNo)
        {
            HelpDeskAdminListRes result = new HelpDeskAdminListRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.FromDate))
                    {
                        if (!string.IsNullOrEmpty(Req.ToDate))
                        {
                           
                           
                            // "%" from the app means "all" for these three filters and is sent as
                            // an empty string. The Req object itself is changed, so the caller
                            // sees the blanked values afterwards.
                            if (Req.CategoryID == "%")
                            {
                                Req.CategoryID = "";
                            }
                            if (Req.SubCategoryID == "%")
                            {
                                Req.SubCategoryID = "";
                            }
                            if (Req.SubmittedByID == "%")
                            {
                                Req.SubmittedByID = "";
                            }

                            SqlParameter[] _arrPara = new SqlParameter[9];
                            _arrPara[0] = new SqlParameter("@UserId", Req.UserID);
                            _arrPara[1] = new SqlParameter("@CategoryID", Req.CategoryID);
                            _arrPara[2] = new SqlParameter("@SubCategoryID", Req.SubCategoryID);
                            _arrPara[3] = new SqlParameter("@SubmittedBy", Req.SubmittedByID);
                            // Strips JSON-style escaped slashes before conversion, so
                            // "dd\/MM\/yyyy" text becomes "dd/MM/yyyy". An unparseable date throws
                            // from DateConvert, and nothing in this method catches it.
                            _arrPara[4] = new SqlParameter("@FromDate", CommonFunction.DateConvert(Req.FromDate.Replace("\\/", "/")));
                            _arrPara[5] = new SqlParameter("@TODate", CommonFunction.DateConvert(Req.ToDate.Replace("\\/", "/")));
                            // Unlike the filters above, an empty ticket number becomes "%". A null
                            // TicketNo fails both comparisons and is passed through unchanged.
                            if (Req.TicketNo == "" || Req.TicketNo == string.Empty)
                                _arrPara[6] = new SqlParameter("@TicketNo", "%");
                            else
                                _arrPara[6] = new SqlParameter("@TicketNo", Req.TicketNo);
                            _arrPara[7] = new SqlParameter("@Status", Req.StatusID);
                            // @LocnID is always sent as the string "0", whatever the request
                            // holds.
                            _arrPara[8] = new SqlParameter("@LocnID", "0");

                            // The procedure receives nine parameters in a fixed order; adding or
                            // removing a filter means changing both the array size and the indexes
                            // above.
                            DataTable dtHelpDeskList = DataAccess.GetDataTable("[dbo].[HelpDesk_AdminEndDetails_Select]", CommandType.StoredProcedure, _arrPara);

                            if (dtHelpDeskList.Rows.Count > 0)
                            {
                                List<HelpDeskAdminList> helpdeskAdminList = new List<HelpDeskAdminList>();
                                for (int i = 0; i < dtHelpDeskList.Rows.Count; i++)
                                {
                                    // Status text comes from GetStatus. TicketHolder is filled
                                    // only for code "3" (OnHold) and is "NA" otherwise, so a
                                    // holder stored for another status is never shown.
                                    helpdeskAdminList.Add(new HelpDeskAdminList()
                                    {
                                        ReqID = dtHelpDeskList.Rows[i]["ReqID"].ToString(),
                                        TicketNo = dtHelpDeskList.Rows[i]["TicketNo"].ToString(),
                                        Query = dtHelpDeskList.Rows[i]["Issue"].ToString(),
                                        Category = dtHelpDeskList.Rows[i]["CategoryName"].ToString(),
                                        SubCategory = dtHelpDeskList.Rows[i]["SubCategoryName"].ToString(),
                                        SubmittedBy = dtHelpDeskList.Rows[i]["SubmittedBy"].ToString(),
                                        MobileNo = dtHelpDeskList.Rows[i]["MobileNo"].ToString(),
                                        SubmitDate = dtHelpDeskList.Rows[i]["CreateDt"].ToString(),
                                        ActionDate = dtHelpDeskList.Rows[i]["ApprovedDate"].ToString(),
                                        Status = GetStatus(dtHelpDeskList.Rows[i]["EscalationStatus"].ToString()),
                                        TicketHolder = (dtHelpDeskList.Rows[i]["EscalationStatus"].ToString() == "3" ? dtHelpDeskList.Rows[i]["TicketHolder"].ToString() : "NA")
                                    });
                                }
                                result.HelpDeskAdminList = helpdeskAdminList;
                                result.Status = true;
                                result.Message = "Success";
                            }
                            else
                            {
                                result.Message = "Data Not Found";
                                result.Status = false;
                            }
                        }
                        else
                        {
                            result.Message = "Invalid to date";
                            result.Status = false;
                        }
                    }
                    else
                    {
                        result.Message = "Invalid from date";
                        result.Status = false;
                    }
                }
                else
                {
                    result.Message = "Invalid User ID";
                    result.Status = false;
                }



            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }

        /// <summary>
        /// Maps the escalation code to display text: "0" Pending, "1" Solved, "2" Closed, "3"
        /// OnHold, "4" Re_Assigned. Any other input, including an empty string from a NULL column,
        /// gives "NA". For example, "4" returns "Re_Assigned".
        /// </summary>
        public string GetStatus(string Status)
        {
            if (Status == "1")
            {
                return "Solved";
            }
            else if (Status == "0")
            {
                return "Pending";
            }
            else if (Status == "2")
            {
                return "Closed";
            }
            else if (Status == "4")
            {
                return "Re_Assigned";
            }
            else if (Status == "3")
            {
                return "OnHold";
            }
            else
            {
                return "NA";
            }
        }

        /// <summary>
        /// Builds the admin's view of one ticket from the same procedure as the user view, adding
        /// action-control flags driven by EscalationStatus. There is no try block, so exceptions
        /// reach the caller.
        /// </summary>
        public HelpDeskAdminViewRes HelpDesk_AdminViewDetails(HelpDeskViewReq Req, string TokenNo)
        {
            HelpDeskAdminViewRes result = new HelpDeskAdminViewRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ReqID))
                {
                    SqlParameter[] _arrPara = new SqlParameter[1];
                    _arrPara[0] = new SqlParameter("@ReqId", Req.ReqID);
                    DataTable dtHelpDeskAdminDetails = DataAccess.GetDataTable("[dbo].[HelpDesk_GetTicketDetails_Select]", CommandType.StoredProcedure, _arrPara);
                    if (dtHelpDeskAdminDetails.Rows.Count > 0)
                    {
                        string HostUrl = ConfigurationManager.AppSettings["Url"].ToString();
                        result.TicketNo = dtHelpDeskAdminDetails.Rows[0]["TicketNo"].ToString();
                        result.ReqDate = dtHelpDeskAdminDetails.Rows[0]["SubmitDate"].ToString();
                        result.Issues = dtHelpDeskAdminDetails.Rows[0]["Issue"].ToString();
                        result.SubmittedBy = dtHelpDeskAdminDetails.Rows[0]["Submittedby"].ToString();
                        result.Category = dtHelpDeskAdminDetails.Rows[0]["CategoryName"].ToString();
                        result.SubCategory = dtHelpDeskAdminDetails.Rows[0]["SubCategoryName"].ToString();
                        result.MobileNo = dtHelpDeskAdminDetails.Rows[0]["MobileNo"].ToString();
                        result.AdminStatus = dtHelpDeskAdminDetails.Rows[0]["Status"].ToString();
                        result.AdminRemarks = dtHelpDeskAdminDetails.Rows[0]["Solution"].ToString();
                        result.AdminActionDate = dtHelpDeskAdminDetails.Rows[0]["ApprovedDate"].ToString();
                        result.AdminActionBy = dtHelpDeskAdminDetails.Rows[0]["Approvedby"].ToString();

                        // The reference ticket section is shown only when RefTicketNo has text;
                        // the two comparisons test the same empty-string condition.
                        if (dtHelpDeskAdminDetails.Rows[0]["RefTicketNo"].ToString() != "" || dtHelpDeskAdminDetails.Rows[0]["RefTicketNo"].ToString() != string.Empty)
                        {
                            result.RefTicketNo = dtHelpDeskAdminDetails.Rows[0]["RefTicketNo"].ToString();
                            result.IsRefTicketVisable = true;
                        }

                        // As in the user view, the user's status and remarks appear only when the
                        // Status text is exactly "Closed".
                        if (dtHelpDeskAdminDetails.Rows[0]["Status"].ToString() == "Closed")
                        {
                            result.UserStatus = dtHelpDeskAdminDetails.Rows[0]["Status"].ToString();
                            result.UserRemarks = dtHelpDeskAdminDetails.Rows[0]["UserRemark"].ToString();
                            result.IsUserDetailsVisable = true;
                        }

                        result.UserActionDate = dtHelpDeskAdminDetails.Rows[0]["UserDate"].ToString();



                        // Pending ("0") enables solve, reassign, hold, solution text and
                        // attachment. OnHold ("3") enables the same minus the hold button, so a
                        // held ticket cannot be held again. IsHoldButtonVisable is not assigned in
                        // that branch and keeps the response object's starting value. Every other
                        // code disables all actions.
                        if (dtHelpDeskAdminDetails.Rows[0]["EscalationStatus"].ToString() == "0")
                        {
                            result.IsSolutionTextBoxVisable = true;
                            result.IsSolvedButtonVisable = true;
                            result.IsReassignButtonVisable = true;
                            result.IsHoldButtonVisable = true;
                            result.IsAttachmentControlVisable = true;
                        }
                        else if (dtHelpDeskAdminDetails.Rows[0]["EscalationStatus"].ToString() == "3")
                        {
                            result.IsSolutionTextBoxVisable = true;
                            result.IsSolvedButtonVisable = true;
                            result.IsReassignButtonVisable = true;
                            result.IsAttachmentControlVisable = true;
                        }
                        else
                        {
                            result.IsSolutionTextBoxVisable = false;
                            result.IsSolvedButtonVisable = false;
                            result.IsReassignButtonVisable = false;
                            result.IsHoldButtonVisable = false;
                            result.IsAttachmentControlVisable = false;
                        }

                        // Attachment links are built as in the user view, with HostUrl followed by
                        // "/Helpdesk/Attachment/" and the stored name.
                        if (dtHelpDeskAdminDetails.Rows[0]["Attachment"].ToString() != "" || dtHelpDeskAdminDetails.Rows[0]["Attachment"].ToString() != string.Empty)
                        {
                            result.AttachedDocumentPath = HostUrl + "/Helpdesk/Attachment/" + dtHelpDeskAdminDetails.Rows[0]["Attachment"].ToString();
                            result.IsAttachedDocumentVisable = true;
                        }

                        if (dtHelpDeskAdminDetails.Rows[0]["AppoverAttachment"].ToString() != "" || dtHelpDeskAdminDetails.Rows[0]["AppoverAttachment"].ToString() != string.Empty)
                        {
                            result.AdminAttachedDocumentPath = HostUrl + "/Helpdesk/Attachment/" + dtHelpDeskAdminDetails.Rows[0]["AppoverAttachment"].ToString();
                            result.IsAdminAttachedDocumentVisable = true;
                        }

                        // Admin details need an ApprovedDate and a status other than Pending, so a
                        // reopened ticket shows the action controls instead of earlier admin
                        // details.
                        if ((dtHelpDeskAdminDetails.Rows[0]["ApprovedDate"].ToString() != "" || dtHelpDeskAdminDetails.Rows[0]["ApprovedDate"].ToString() != string.Empty) && dtHelpDeskAdminDetails.Rows[0]["EscalationStatus"].ToString() != "0")
                        {
                            result.IsAdminDetailsVisable = true;
                        }

                        result.Status = true;
                        result.Message = "Success";
                    }
                    else
                    {
                        result.Message = "Data Not Found";
                        result.Status = false;
                    }
                }
                else
                {
                    result.Message = "Invalid Req ID.";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }

        /// <summary>
        /// Marks a ticket as solved. In order, it validates the attachment name, writes status 1
        /// with the solution text, saves the file, mails the submitter and pushes a notification to
        /// the ticket owner's device. There is no try block, so a failure partway leaves the
        /// earlier steps in place and the exception reaches the caller.
        /// </summary>
        public HelpDeskCheckAdminRes HelpDesk_Solved(HelpDeskActionReq Req, string TokenNo)
        {
            HelpDeskCheckAdminRes result = new HelpDeskCheckAdminRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.ReqID))
                    {
                        string tempFileName = Req.UserID + "_" + System.DateTime.Now.ToString("MMddyyyyHHmmss");
                        // The request ID is already known here, so the full on-disk name including
                        // its prefix is validated, unlike in HelpDesk_SubmitRequest.
                        if (!string.IsNullOrEmpty(Req.FileExt) && !IsPlainFileName(Req.ReqID + "_" + tempFileName + Req.FileExt))
                        {
                            result.Message = "Invalid file name.";
                            result.Status = false;
                            return result;
                        }
                        SqlParameter[] _arrPara = new SqlParameter[5];
                        _arrPara[0] = new SqlParameter("@Reqid", Req.ReqID);
                        _arrPara[1] = new SqlParameter("@UserID", Req.UserID);
                        // The boxed integer selects SqlParameter's name/value constructor; 1 is
                        // the code GetStatus reports as Solved.
                        _arrPara[2] = new SqlParameter("@Status", (object)1);
                        _arrPara[3] = new SqlParameter("@Solution", Req.Solution);
                        // The database gets the name without the request-ID prefix, while SaveFile
                        // below writes the file with it.
                        if (!string.IsNullOrEmpty(Req.FileExt))
                            _arrPara[4] = new SqlParameter("@FilePath", tempFileName + Req.FileExt);
                        else
                            _arrPara[4] = new SqlParameter("@FilePath", System.DBNull.Value);
                        // HelpDesk_Hold uses the same procedure; only the @Status value
                        // distinguishes a solve from a hold.
                        DataAccess.ExecuteDMLQuery("[dbo].[HelpDesk_Status_SolvedHold_Reassign]", CommandType.StoredProcedure, _arrPara);

                        if (!string.IsNullOrEmpty(Req.FileExt))
                        {
                            string SourcePath = ConfigurationManager.AppSettings["ProjectPhysicalPath"].ToString() + "Helpdesk/Attachment/";
                            SaveFile(Req.FileInBase64, Req.ReqID + "_" + tempFileName + Req.FileExt, SourcePath);
                        }

                        // Convert.ToInt32 throws on a non-numeric ReqID. By then the status update
                        // and file save have already run, and the exception leaves this method.
                        SendMailToSolved(Convert.ToInt32(Req.ReqID), Req.UserID);
                        SqlParameter[] _arrParaReq = new SqlParameter[1];
                        _arrParaReq[0] = new SqlParameter("@ReqID", Req.ReqID);
                        // Looks up the ticket's owner, because the UserID on the request is the
                        // acting admin and not the person to notify.
                        DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM [dbo].[HelpDesk_UserDetails] WHERE ReqID=@ReqID", CommandType.Text, _arrParaReq);
                        if (dt.Rows.Count > 0)
                        {
                            string UserID = dt.Rows[0]["UserID"].ToString();
                            SqlParameter[] _arrPara1 = new SqlParameter[1];
                            _arrPara1[0] = new SqlParameter("@UserID", UserID);
                            DataTable dt1 = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, _arrPara1);
                            if (dt1.Rows.Count > 0)
                            {
                                // Here the owner's own UserDeviceID is used, whereas a new
                                // submission notifies through RMDeviceID. An empty device ID skips
                                // both the push and its log row.
                                if (!string.IsNullOrEmpty(dt1.Rows[0]["UserDeviceID"].ToString()))
                                {
                                    string message = "Ticket Solved successfully.";
                                    FCMPushNotification.SendPushNotification(dt1.Rows[0]["UserDeviceID"].ToString(), message);
                                    SqlParameter[] _arrPara2 = new SqlParameter[3];
                                    _arrPara2[0] = new SqlParameter("@UserID", UserID);
                                    _arrPara2[1] = new SqlParameter("@Message", message);
                                    _arrPara2[2] = new SqlParameter("@ModuleID", "5");
                                    DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, _arrPara2);
                                }
                            }
                        }

                        result.Message = "Ticket Solved successfully.";
                        result.Status = true;
                    }
                    else
                    {
                        result.Message = "Invalid Req. ID";
                        result.Status = false;
                    }
                }
                else
                {
                    result.Message = "Invalid User ID";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }
        /// <summary>
        /// Puts a ticket on hold, following the same steps and failure behaviour as HelpDesk_Solved
        /// but with status 3 (OnHold), hold-specific mail and a different push message.
        /// </summary>
        public HelpDeskCheckAdminRes HelpDesk_Hold(HelpDeskActionReq Req, string TokenNo)
        {
            HelpDeskCheckAdminRes result = new HelpDeskCheckAdminRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.UserID))
                {
                    if (!string.IsNullOrEmpty(Req.ReqID))
                    {
                        string tempFileName = Req.UserID + "_" + System.DateTime.Now.ToString("MMddyyyyHHmmss");
                        // As in HelpDesk_Solved, the name checked includes the request-ID prefix,
                        // so it matches the file SaveFile will write.
                        if (!string.IsNullOrEmpty(Req.FileExt) && !IsPlainFileName(Req.ReqID + "_" + tempFileName + Req.FileExt))
                        {
                            result.Message = "Invalid file name.";
                            result.Status = false;
                            return result;
                        }
                        SqlParameter[] _arrPara = new SqlParameter[5];
                        _arrPara[0] = new SqlParameter("@Reqid", Req.ReqID);
                        _arrPara[1] = new SqlParameter("@UserID", Req.UserID);
                        // 3 is the code GetStatus reports as OnHold. On the admin view this state
                        // still allows solving or reassigning, but not holding again.
                        _arrPara[2] = new SqlParameter("@Status", (object)3);
                        _arrPara[3] = new SqlParameter("@Solution", Req.Solution);
                        if (!string.IsNullOrEmpty(Req.FileExt))
                            _arrPara[4] = new SqlParameter("@FilePath", tempFileName + Req.FileExt);
                        else
                            _arrPara[4] = new SqlParameter("@FilePath", System.DBNull.Value);
                        DataAccess.ExecuteDMLQuery("[dbo].[HelpDesk_Status_SolvedHold_Reassign]", CommandType.StoredProcedure, _arrPara);

                        if (!string.IsNullOrEmpty(Req.FileExt))
                        {
                            string SourcePath = ConfigurationManager.AppSettings["ProjectPhysicalPath"].ToString() + "Helpdesk/Attachment/";
                            SaveFile(Req.FileInBase64, Req.ReqID + "_" + tempFileName + Req.FileExt, SourcePath);
                        }

                        // SendMailToHold mails both the ticket owner and every listed admin, while
                        // the solve mail goes only to the owner.
                        SendMailToHold(Convert.ToInt32(Req.ReqID), Req.UserID);
                        SqlParameter[] _arrParaReq = new SqlParameter[1];
                        _arrParaReq[0] = new SqlParameter("@ReqID", Req.ReqID);
                        DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM  [dbo].[HelpDesk_UserDetails] WHERE ReqID=@ReqID", CommandType.Text, _arrParaReq);
                        if (dt.Rows.Count > 0)
                        {
                            string UserID = dt.Rows[0]["UserID"].ToString();
                            SqlParameter[] _arrPara1 = new SqlParameter[1];
                            _arrPara1[0] = new SqlParameter("@UserID", UserID);
                            DataTable dt1 = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, _arrPara1);
                            if (dt1.Rows.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(dt1.Rows[0]["UserDeviceID"].ToString()))
                                {
                                    string message = "Ticket Onhold.";
                                    FCMPushNotification.SendPushNotification(dt1.Rows[0]["UserDeviceID"].ToString(), message);
                                    SqlParameter[] _arrPara2 = new SqlParameter[3];
                                    _arrPara2[0] = new SqlParameter("@UserID", UserID);
                                    _arrPara2[1] = new SqlParameter("@Message", message);
                                    _arrPara2[2] = new SqlParameter("@ModuleID", "5");
                                    DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, _arrPara2);
                                }
                            }
                        }
                        result.Message = "Ticket Onholded.";
                        result.Status = true;
                    }
                    else
                    {
                        result.Message = "Invalid Req. ID";
                        result.Status = false;
                    }
                }
                else
                {
                    result.Message = "Invalid User ID";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }

        /// <summary>
        /// Same lookup as IssuesId, except that the plant comes from GeneralFunction.GetPlantID for
        /// the given user instead of from the request. It returns 0 when no issue row matches.
        /// </summary>
        private int AdminIssuesID(string DepartmentID, string CategoryID, string SubCategoryID, string UserID)
        {
            int Result = 0;
            SqlParameter[] _arrPara = new SqlParameter[4];
            _arrPara[0] = new SqlParameter("@DeptId", DepartmentID);
            _arrPara[1] = new SqlParameter("@CategoryID", CategoryID);
            _arrPara[2] = new SqlParameter("@SubCategoryID", SubCategoryID);
            _arrPara[3] = new SqlParameter("@PlantId", GeneralFunction.GetPlantID(UserPlantType.PlantID, UserID));
            DataTable dtIssues = DataAccess.GetDataTable("[dbo].[HelpDesk_Details_Select]", CommandType.StoredProcedure, _arrPara);
            if (dtIssues.Rows.Count > 0)
            {
                Result = Convert.ToInt32(dtIssues.Rows[0]["IssueID"].ToString());
            }
            return Result;
        }


        /// <summary>
        /// Reassigns a ticket to another department, category and subcategory. It resolves the
        /// issue ID for the acting user's plant, inserts the reassignment, mails the escalation
        /// user and admins, and notifies the ticket owner. There is no try block, so failures reach
        /// the caller.
        /// </summary>
        public HelpDeskValidateTicketRes HelpDesk_ReassignSubmitRequest(HelpDeskReassignSubmitReq Req, string TokenNo)
        {
            HelpDeskValidateTicketRes result = new HelpDeskValidateTicketRes();
            if (Req.TokenNo == TokenNo)
            {
                int IssueID = AdminIssuesID(Req.DepartmentID, Req.CategoryID, Req.SubCategoryID, Req.UserID);
                // A zero issue ID stops the reassignment before anything is written, with the same
                // message a new submission gets.
                if (IssueID == 0)
                {
                    result.Message = "Admin is not set for your location and department.";
                    result.Status = false;
                    return result;
                }
                SqlParameter[] _arrPara = new SqlParameter[7];
                _arrPara[0] = new SqlParameter("@UserID", Req.UserID);
                _arrPara[1] = new SqlParameter("@IssueID", IssueID);
                // The free text from Req.Issues is stored as the reassignment remark.
                _arrPara[2] = new SqlParameter("@ReMark", Req.Issues);
                _arrPara[3] = new SqlParameter("@DeptId", Req.DepartmentID);
                _arrPara[4] = new SqlParameter("@REQNO", SqlDbType.VarChar, 50);
                _arrPara[4].Direction = ParameterDirection.Output;
                // The existing request ID goes in as @ReqId. The ID used for mail and notification
                // is the one the procedure returns in @ident.
                _arrPara[5] = new SqlParameter("@ReqId", Req.ReqID);
                _arrPara[6] = new SqlParameter("@ident", SqlDbType.Int, 10);
                _arrPara[6].Direction = ParameterDirection.Output;
                DataAccess.ExecuteDMLQuery("[dbo].[HelpDesk_ReAssign_Insert]", CommandType.StoredProcedure, _arrPara);

                string REQNO = _arrPara[4].Value.ToString();
                // A NULL @ident reads as an empty string, and Convert.ToInt32 then throws; nothing
                // here catches it, although the insert has already run.
                int ReqID = Convert.ToInt32(_arrPara[6].Value.ToString());

                SendmailReAssign(ReqID, REQNO, Req.UserID);
                SqlParameter[] _arrParaReq = new SqlParameter[1];
                _arrParaReq[0] = new SqlParameter("@ReqID", ReqID);
                // The ticket owner is found through the returned request ID. If no row exists for
                // it, the push is skipped but the result is still Success.
                DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM  [dbo].[HelpDesk_UserDetails] WHERE ReqID=@ReqID", CommandType.Text, _arrParaReq);
                if (dt.Rows.Count > 0)
                {
                    string UserID = dt.Rows[0]["UserID"].ToString();
                    SqlParameter[] _arrPara1 = new SqlParameter[1];
                    _arrPara1[0] = new SqlParameter("@UserID", UserID);
                    DataTable dt1 = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, _arrPara1);
                    if (dt1.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(dt1.Rows[0]["UserDeviceID"].ToString()))
                        {
                            string message = "Ticket Reassign.";
                            FCMPushNotification.SendPushNotification(dt1.Rows[0]["UserDeviceID"].ToString(), message);
                            SqlParameter[] _arrPara2 = new SqlParameter[3];
                            _arrPara2[0] = new SqlParameter("@UserID", UserID);
                            _arrPara2[1] = new SqlParameter("@Message", message);
                            _arrPara2[2] = new SqlParameter("@ModuleID", "5");
                            DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, _arrPara2);
                        }
                    }
                }
                result.Message = "Success";
                result.Status = true;
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }



        /// <summary>
        /// Records the submitter's response to a solved ticket. IsSatisfied "0" closes it with
        /// status "2" (Closed). Any other non-empty value reopens it with status "0" (Pending),
        /// requires remarks and may carry an attachment. ReqID, UserID and IsSatisfied are checked
        /// for emptiness in that order before anything else.
        /// </summary>
        public HelpDeskValidateTicketRes HelpDesk_SubmitStatus(HelpDeskSubmitStatusReq Req, string TokenNo)
        {
            HelpDeskValidateTicketRes result = new HelpDeskValidateTicketRes();
            if (Req.TokenNo == TokenNo)
            {
                if (!string.IsNullOrEmpty(Req.ReqID))
                {
                    if (!string.IsNullOrEmpty(Req.UserID))
                    {
                        if (!string.IsNullOrEmpty(Req.IsSatisfied))
                        {
                            // The close path never saves an attachment: @FilPath is always DBNull,
                            // and Remarks may be empty.
                            if (Req.IsSatisfied == "0")
                            {
                                SqlParameter[] _arrPara = new SqlParameter[6];
                                _arrPara[0] = new SqlParameter("@Reqid", Req.ReqID);
                                _arrPara[1] = new SqlParameter("@UserID", Req.UserID);
                                _arrPara[2] = new SqlParameter("@Status", "2");
                                _arrPara[3] = new SqlParameter("@Remark", Req.Remarks);
                                _arrPara[4] = new SqlParameter("@FilPath", System.DBNull.Value);
                                _arrPara[5] = new SqlParameter("@Is_Satisfied", Req.IsSatisfied);
                                DataAccess.ExecuteDMLQuery("[dbo].[HelpDesk_UsersStatus_Update]", CommandType.StoredProcedure, _arrPara);
                                // Convert.ToInt32 throws on a non-numeric ReqID after the status
                                // update has run; the closing mail goes only to the ticket's
                                // ApproverId.
                                sendmailtoClose(Convert.ToInt32(Req.ReqID), Req.UserID);
                                SqlParameter[] _arrParaReq = new SqlParameter[1];
                                _arrParaReq[0] = new SqlParameter("@ReqID", Req.ReqID);
                                DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM  [dbo].[HelpDesk_UserDetails] WHERE ReqID=@ReqID", CommandType.Text, _arrParaReq);
                                if (dt.Rows.Count > 0)
                                {
                                    string UserID = dt.Rows[0]["UserID"].ToString();
                                    SqlParameter[] _arrPara1 = new SqlParameter[1];
                                    _arrPara1[0] = new SqlParameter("@UserID", UserID);
                                    DataTable dt1 = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, _arrPara1);
                                    if (dt1.Rows.Count > 0)
                                    {
                                        if (!string.IsNullOrEmpty(dt1.Rows[0]["UserDeviceID"].ToString()))
                                        {
                                            string message = "Ticket closed successfully.";
                                            FCMPushNotification.SendPushNotification(dt1.Rows[0]["UserDeviceID"].ToString(), message);
                                            SqlParameter[] _arrPara2 = new SqlParameter[3];
                                            _arrPara2[0] = new SqlParameter("@UserID", UserID);
                                            _arrPara2[1] = new SqlParameter("@Message", message);
                                            _arrPara2[2] = new SqlParameter("@ModuleID", "5");
                                            DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, _arrPara2);
                                        }
                                    }
                                }
                                result.Status = true;
                                result.Message = "Ticket closed successfully.";
                            }
                            else
                            {
                                // Remarks are required only when reopening; without them nothing
                                // is written and "Enter Remark." is returned.
                                if (!string.IsNullOrEmpty(Req.Remarks))
                                {
                                    string tempFileName = Req.UserID + "_" + System.DateTime.Now.ToString("MMddyyyyHHmmss");
                                    // As in the admin actions, the name checked carries the
                                    // request-ID prefix that SaveFile will use.
                                    if (!string.IsNullOrEmpty(Req.FileExt) && !IsPlainFileName(Req.ReqID + "_" + tempFileName + Req.FileExt))
                                    {
                                        result.Status = false;
                                        result.Message = "Invalid file name.";
                                        return result;
                                    }
                                    SqlParameter[] _arrPara = new SqlParameter[6];
                                    _arrPara[0] = new SqlParameter("@Reqid", Req.ReqID);
                                    _arrPara[1] = new SqlParameter("@UserID", Req.UserID);
                                    // Sending "0" returns the ticket to Pending, which brings back
                                    // the admin's action controls and hides the earlier admin
                                    // details in both views.
                                    _arrPara[2] = new SqlParameter("@Status", "0");
                                    _arrPara[3] = new SqlParameter("@Remark", Req.Remarks); // Remarks
                                    if (!string.IsNullOrEmpty(Req.FileExt))
                                    {
                                        _arrPara[4] = new SqlParameter("@FilPath", tempFileName + Req.FileExt);
                                    }
                                    else
                                    {
                                        _arrPara[4] = new SqlParameter("@FilPath", System.DBNull.Value);
                                    }
                                    _arrPara[5] = new SqlParameter("@Is_Satisfied", Req.IsSatisfied);
                                    // The status update runs before the file is saved. A failed
                                    // save therefore leaves a reopened ticket whose stored
                                    // attachment name has no file behind it.
                                    DataAccess.ExecuteDMLQuery("[dbo].[HelpDesk_UsersStatus_Update]", CommandType.StoredProcedure, _arrPara);

                                    if (!string.IsNullOrEmpty(Req.FileExt))
                                    {
                                        string SourcePath = ConfigurationManager.AppSettings["ProjectPhysicalPath"].ToString() + "Helpdesk/Attachment/";
                                        SaveFile(Req.FileInBase64, Req.ReqID + "_" + tempFileName + Req.FileExt, SourcePath);
                                    }

                                    // The unsatisfied mail goes to the escalation user and to
                                    // every admin listed on the ticket.
                                    sendmailtoUnsatisfied(Convert.ToInt32(Req.ReqID), Req.UserID);
                                    SqlParameter[] _arrParaReq = new SqlParameter[1];
                                    _arrParaReq[0] = new SqlParameter("@ReqID", Req.ReqID);
                                    DataTable dt = DataAccess.GetDataTable("SELECT UserID FROM  [dbo].[HelpDesk_UserDetails] WHERE ReqID=@ReqID", CommandType.Text, _arrParaReq);
                                    if (dt.Rows.Count > 0)
                                    {
                                        string UserID = dt.Rows[0]["UserID"].ToString();
                                        SqlParameter[] _arrPara1 = new SqlParameter[1];
                                        _arrPara1[0] = new SqlParameter("@UserID", UserID);
                                        DataTable dt1 = DataAccess.GetDataTable("[dbo].[MobApp_GetUsersDetails]", CommandType.StoredProcedure, _arrPara1);
                                        if (dt1.Rows.Count > 0)
                                        {
                                            if (!string.IsNullOrEmpty(dt1.Rows[0]["UserDeviceID"].ToString()))
                                            {
                                                string message = "Ticket Reopened.";
                                                FCMPushNotification.SendPushNotification(dt1.Rows[0]["UserDeviceID"].ToString(), message);
                                                SqlParameter[] _arrPara2 = new SqlParameter[3];
                                                _arrPara2[0] = new SqlParameter("@UserID", UserID);
                                                _arrPara2[1] = new SqlParameter("@Message", message);
                                                _arrPara2[2] = new SqlParameter("@ModuleID", "5");
                                                DataAccess.ExecuteDMLQuery("[dbo].[MobAPP_SavePushNotificatio]", CommandType.StoredProcedure, _arrPara2);
                                            }
                                        }
                                    }

                                    result.Status = true;
                                    result.Message = "Ticket Reopened.";
                                }
                                else
                                {
                                    result.Status = false;
                                    result.Message = "Enter Remark.";
                                }
                            }


                        }
                        else
                        {
                            result.Message = "Please enter IsSatisfied";
                            result.Status = false;
                        }

                    }
                    else
                    {
                        result.Message = "Invalid User ID.";
                        result.Status = false;
                    }
                }
                else
                {
                    result.Message = "Invalid Request ID.";
                    result.Status = false;
                }
            }
            else
            {
                result.Message = "Invalid Token No.";
                result.Status = false;
            }
            return result;
        }

        #region Common Methods
        /// <summary>
        /// Accepts a name only when all four checks pass: it is not empty, it has no character that
        /// Path.GetInvalidFileNameChars lists, Path.GetFileName returns it unchanged (no directory
        /// part), and its lower-cased extension appears in AttachmentTypes. For example, "a.PDF" is
        /// checked as ".pdf", while "sub/a.pdf" fails the directory test.
        /// </summary>
        private static bool IsPlainFileName(string fileName)
        {
            return !string.IsNullOrEmpty(fileName)
                && fileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0
                && fileName == System.IO.Path.GetFileName(fileName)
                && Array.IndexOf(AttachmentTypes, System.IO.Path.GetExtension(fileName).ToLowerInvariant()) >= 0;
        }

        /// <summary>
        /// Sends the reassignment mail. It builds the body from the "ReAssign" template, loads the
        /// ticket, mails the escalation user once, then mails each admin listed in Admin_UserID.
        /// Every exception, including an empty ticket result, is caught and logged with the ticket
        /// number, so the calling action still succeeds.
        /// </summary>
        private void SendmailReAssign(int ReqID, string ReqNo, string UserID)
        {
            try
            {
                string Type = "ReAssign";
                MailBodyDetails objMBD = new MailBodyDetails();
                Mail_HelpDesk objMHD = new Mail_HelpDesk();

                // The mail body is produced once and reused for every recipient; the 0 passed to
                // GetMailFormat is used the same way by all the mail helpers.
                string mailstr = objMBD.GetMailFormat(objMHD.GetMailBody(ReqID, Type), 0);
                SqlParameter[] _arrPara1 = new SqlParameter[1];
                _arrPara1[0] = new SqlParameter("@ReqId", ReqID);
                DataTable dtemail = DataAccess.GetDataTable("[dbo].[HelpDesk_GetTicketDetails_Select]", CommandType.StoredProcedure, _arrPara1);

                string fromname = GeneralFunction.GetEmailID(UserEmailType.EmailID, UserID);
                // Rows[0] throws when the procedure returns no rows; the catch below turns that
                // into a logged error instead of a failed request.
                string toname = GeneralFunction.GetEmailID(UserEmailType.EmailID, dtemail.Rows[0]["Escalation_UserId"].ToString());
                // Mail is sent only when both addresses resolved to non-empty text; otherwise the
                // escalation mail is skipped without any error.
                if (fromname != "" && toname != "")
                {
                    GeneralFunction.SendMailWithService("Re-Assign Ticket", mailstr, fromname, toname, "Ticket Reassigned by " + GeneralFunction.GetUserName(UserNameType.FullName, UserID), string.Empty, "");
                }
                // Admin_UserID holds comma-separated user IDs. An empty value skips the admin
                // mails entirely.
                string toadmin = dtemail.Rows[0]["Admin_UserID"].ToString();
                if (toadmin != "")
                {
                    string[] Tonames;
                    // Split keeps the text between commas as it is: "12,34" gives "12" and "34",
                    // while "12, 34" passes " 34" with its leading space to GetEmailID.
                    Tonames = toadmin.Split(',');
                    if (Tonames.Length > 0)
                    {
                        for (int i = 0; i < Tonames.Length; i++)
                        {
                            string adminmail = GeneralFunction.GetEmailID(UserEmailType.EmailID, Tonames[i]);
                            // Each admin's address is resolved separately, and an admin with no
                            // address is skipped without stopping the loop.
                            if (adminmail != "" && fromname != "")
                                GeneralFunction.SendMailWithService("Ticket Status Reassigned - Mobile APP", mailstr, fromname, adminmail, "Ticket Reassigned by " + GeneralFunction.GetUserName(UserNameType.FullName, UserID), string.Empty, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Help Desk Form Reassign - Mobile APP", ex.Message.ToString(), ReqNo);
            }
        }

        /// <summary>
        /// Sends the new-ticket mail from the submitter to the escalation user and to each listed
        /// admin, using the "User" template. It logs any exception with the ticket number from
        /// HelpDesk_SubmitRequest.
        /// </summary>
        private void SendMailto(int ReqID,  string ReqNo, string UserID)
        {
            try
            {
                string Type = "User";
                MailBodyDetails objMBD = new MailBodyDetails();
                Mail_HelpDesk objMHD = new Mail_HelpDesk();

                string mailstr = objMBD.GetMailFormat(objMHD.GetMailBody(ReqID, Type), 0);
                string fromname = GeneralFunction.GetEmailID(UserEmailType.EmailID, UserID);
                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@ReqId", ReqID);
                DataTable dt = DataAccess.GetDataTable("[dbo].[HelpDesk_GetTicketDetails_Select]", CommandType.StoredProcedure, _arrPara);
                string fromnames = GeneralFunction.GetEmailID(UserEmailType.EmailID, UserID);
                string toname = GeneralFunction.GetEmailID(UserEmailType.EmailID, dt.Rows[0]["Escalation_UserId"].ToString());
                if (fromnames != "" && toname != "")
                {
                    // The display text for the escalation user's mail uses the ticket's
                    // Submittedby column, while the admin mails below use the submitter's full
                    // name from GetUserName.
                    GeneralFunction.SendMailWithService("Raised Ticket", mailstr, fromnames, toname, "Ticket Submitted by " + dt.Rows[0]["Submittedby"].ToString(), string.Empty, "");
                }
                // The admin recipients come from the same comma-separated Admin_UserID column as
                // in the other helpers, split and resolved one by one.
                string toadmin = dt.Rows[0]["Admin_UserID"].ToString();
                if (toadmin != "")
                {
                    string[] Tonames;
                    Tonames = toadmin.Split(',');
                    if (Tonames.Length > 0)
                    {
                        for (int i = 0; i < Tonames.Length; i++)
                        {
                            string adminmail = GeneralFunction.GetEmailID(UserEmailType.EmailID, Tonames[i]);
                            if (adminmail != "" && fromnames != "")
                                GeneralFunction.SendMailWithService("Raised Ticket - Mobile APP", mailstr, fromnames, adminmail, "Ticket Submitted by" + GeneralFunction.GetUserName(UserNameType.FullName, UserID), string.Empty, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Help Desk Form Submission - Mobile APP", ex.Message.ToString(), ReqNo);
            }
        }

        /// <summary>
        /// Mails the ticket's owner (the UserID column) that an admin solved it. No admin copies
        /// are sent, and errors are logged without a ticket number.
        /// </summary>
        private void SendMailToSolved(int ReqID, string UserID)
        {
            try
            {
                string Type = "Solved";
                MailBodyDetails objMBD = new MailBodyDetails();
                Mail_HelpDesk objMHD = new Mail_HelpDesk();

                string mailstr = objMBD.GetMailFormat(objMHD.GetMailBody(ReqID, Type), 0);
                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@ReqId", ReqID);
                DataTable dt = DataAccess.GetDataTable("[dbo].[HelpDesk_GetTicketDetails_Select]", CommandType.StoredProcedure, _arrPara);
                string fromname = GeneralFunction.GetEmailID(UserEmailType.EmailID, UserID);
                // The recipient is the ticket owner read from the database, while the sender is
                // the acting admin passed in.
                string toname = GeneralFunction.GetEmailID(UserEmailType.EmailID, dt.Rows[0]["UserID"].ToString());
                if (fromname != "" && toname != "")
                {
                    GeneralFunction.SendMailWithService("Ticket Status Solved - Mobile APP", mailstr, fromname, toname, "Ticket Solved by " + GeneralFunction.GetUserName(UserNameType.FullName, UserID), string.Empty, "");
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Help Desk Ticket Solved - Mobile APP", ex.Message.ToString(), "");
            }
        }
        /// <summary>
        /// Mails the ticket owner and every listed admin that the ticket is on hold. Both groups
        /// get the same subject and body, and errors are logged without a ticket number.
        /// </summary>
        private void SendMailToHold(int ReqID, string UserID)
        {
            try
            {
                string Type = "Hold";
                MailBodyDetails objMBD = new MailBodyDetails();
                Mail_HelpDesk objMHD = new Mail_HelpDesk();

                string mailstr = objMBD.GetMailFormat(objMHD.GetMailBody(ReqID, Type), 0);
                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@ReqId", ReqID);
                DataTable dt = DataAccess.GetDataTable("[dbo].[HelpDesk_GetTicketDetails_Select]", CommandType.StoredProcedure, _arrPara);
                string fromname = GeneralFunction.GetEmailID(UserEmailType.EmailID, UserID);
                string toname = GeneralFunction.GetEmailID(UserEmailType.EmailID, dt.Rows[0]["UserID"].ToString());
                if (fromname != "" && toname != "")
                {
                    GeneralFunction.SendMailWithService("Ticket Status onhold - Mobile APP", mailstr, fromname, toname, "Ticket OnHolded by " + GeneralFunction.GetUserName(UserNameType.FullName, UserID), string.Empty, "");
                }
                // The admin loop works exactly as in SendmailReAssign: the comma list is split and
                // each ID is resolved to an address.
                string toadmin = dt.Rows[0]["Admin_UserID"].ToString();
                if (toadmin != "")
                {
                    string[] Tonames;
                    Tonames = toadmin.Split(',');
                    if (Tonames.Length > 0)
                    {
                        for (int i = 0; i < Tonames.Length; i++)
                        {
                            string adminmail = GeneralFunction.GetEmailID(UserEmailType.EmailID, Tonames[i]);
                            if (adminmail != "" && fromname != "")
                                GeneralFunction.SendMailWithService("Ticket Status onhold - Mobile APP", mailstr, fromname, adminmail, "Ticket OnHolded by " + GeneralFunction.GetUserName(UserNameType.FullName, UserID), string.Empty, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Help Desk Ticket On Hold - Mobile APP", ex.Message.ToString(), "");
            }
        }
        /// <summary>
        /// Mails only the ticket's ApproverId when the submitter closes the ticket. The owner and
        /// admins get no copy, and errors are logged without a ticket number.
        /// </summary>
        private void sendmailtoClose(int ReqID, string UserID)
        {
            try
            {
                string Type = "Closed";
                MailBodyDetails objMBD = new MailBodyDetails();
                Mail_HelpDesk objMHD = new Mail_HelpDesk();

                string mailstr = objMBD.GetMailFormat(objMHD.GetMailBody(ReqID, Type), 0);
                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@ReqId", ReqID);
                DataTable dt = DataAccess.GetDataTable("[dbo].[HelpDesk_GetTicketDetails_Select]", CommandType.StoredProcedure, _arrPara);
                string fromname = GeneralFunction.GetEmailID(UserEmailType.EmailID, UserID);
                // ApproverId is read from the first row; an empty or unknown approver resolves to
                // no address, and the mail is skipped.
                string toname = GeneralFunction.GetEmailID(UserEmailType.EmailID, dt.Rows[0]["ApproverId"].ToString());
                if (fromname != "" && toname != "")
                {
                    GeneralFunction.SendMailWithService("Ticket Status Closed - Mobile APP", mailstr, fromname, toname, "Ticket Closed by " + GeneralFunction.GetUserName(UserNameType.FullName, UserID), string.Empty, "");
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Help Desk Ticket Closed  - Mobile APP", ex.Message.ToString(), "");
            }

        }

        /// <summary>
        /// Mails the escalation user and every listed admin when the submitter rejects a solution,
        /// using the "Unsatisfied" template, and logs any error without a ticket number.
        /// </summary>
        private void sendmailtoUnsatisfied(int ReqID, string UserID)
        {
            try
            {
                string Type = "Unsatisfied";
                MailBodyDetails objMBD = new MailBodyDetails();
                Mail_HelpDesk objMHD = new Mail_HelpDesk();

                string mailstr = objMBD.GetMailFormat(objMHD.GetMailBody(ReqID, Type), 0);
                SqlParameter[] _arrPara = new SqlParameter[1];
                _arrPara[0] = new SqlParameter("@ReqId", ReqID);
                DataTable dt = DataAccess.GetDataTable("[dbo].[HelpDesk_GetTicketDetails_Select]", CommandType.StoredProcedure, _arrPara);
                string fromname = GeneralFunction.GetEmailID(UserEmailType.EmailID, UserID);
                // The escalation user from the ticket is the first recipient, the same person who
                // receives the new-ticket and reassignment mails.
                string toname = GeneralFunction.GetEmailID(UserEmailType.EmailID, dt.Rows[0]["Escalation_UserId"].ToString());
                if (fromname != "" && toname != "")
                {
                    GeneralFunction.SendMailWithService("Ticket Status Unsatisfied - Mobile APP", mailstr, fromname, toname, "Ticket Status Unsatisfied by " + GeneralFunction.GetUserName(UserNameType.FullName, UserID), string.Empty, "");
                }
                string toadmin = dt.Rows[0]["Admin_UserID"].ToString();
                if (toadmin != "")
                {
                    string[] Tonames;
                    Tonames = toadmin.Split(',');
                    if (Tonames.Length > 0)
                    {
                        for (int i = 0; i < Tonames.Length; i++)
                        {
                            string adminmail = GeneralFunction.GetEmailID(UserEmailType.EmailID, Tonames[i]);
                            if (adminmail != "" && fromname != "")
                                GeneralFunction.SendMailWithService("Ticket Status Unsatisfied - Mobile APP", mailstr, fromname, adminmail, "Ticket Status Unsatisfied by " + GeneralFunction.GetUserName(UserNameType.FullName, UserID), string.Empty, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralFunction.SendMail_ErrorLog("Help Desk Ticket Unsatisfied - Mobile APP", ex.Message.ToString(), "");
            }

        }

        #endregion
    }
}
