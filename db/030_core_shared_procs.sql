-- Procedures behind the shared helpers (GeneralFunction / ConGeneralFunction, MailBodyDetails)
-- and the user lookups that every request module calls.
DELIMITER //

-- Queue an outgoing mail (sending is another program's job).
CREATE PROCEDURE Mails_Details_Insert(p_AlertType VARCHAR(200), p_Mail_body LONGTEXT, p_Mail_from VARCHAR(200),
  p_Mail_to VARCHAR(1000), p_mail_subject VARCHAR(500), p_CC VARCHAR(1000), p_BCC VARCHAR(1000))
BEGIN
  INSERT INTO Mails_Details (AlertType, Mail_body, Mail_from, Mail_to, mail_subject, CC, BCC, CreatedOn)
  VALUES (p_AlertType, p_Mail_body, p_Mail_from, p_Mail_to, p_mail_subject, p_CC, p_BCC, NOW());
END//

-- Address by UserEmailType: 0 the user's (by UID), 1 the user's RM's, 2 the user's (by employee code).
CREATE PROCEDURE Users_GetEmailID(p_param VARCHAR(50), p_type INT)
BEGIN
  IF p_type = 1 THEN
    SELECT r.Email_ID FROM Users u JOIN Users r ON r.UID = u.RM_ID WHERE u.UID = p_param;
  ELSEIF p_type = 2 THEN
    SELECT Email_ID FROM Users WHERE EMP_CODE = p_param;
  ELSE
    SELECT Email_ID FROM Users WHERE UID = p_param;
  END IF;
END//

-- Name by UserNameType: 0 full name, 1 first name, 2 the RM's full name, 3 the HOD's full name.
CREATE PROCEDURE Users_GetUserName(p_param VARCHAR(50), p_type INT)
BEGIN
  SELECT CASE p_type
           WHEN 1 THEN u.Emp_First_name
           WHEN 2 THEN getusername(u.RM_ID)
           WHEN 3 THEN getusername(u.HOD_ID)
           ELSE getusername(u.UID)
         END
  FROM Users u WHERE u.UID = p_param;
END//

-- UID by UserIDType: 0 the user's RM, 1 the user's HOD (0 when unset).
CREATE PROCEDURE Users_GetUserID(p_param VARCHAR(50), p_type INT)
BEGIN
  SELECT IFNULL(CASE p_type WHEN 1 THEN HOD_ID ELSE RM_ID END, 0) FROM Users WHERE UID = p_param;
END//

-- Employee code by UserEmpCodeType: 0, the parameter is an employee code (as stored).
CREATE PROCEDURE Users_GetEmpCode(p_param VARCHAR(50), p_type INT)
BEGIN
  SELECT EMP_CODE FROM Users WHERE EMP_CODE = p_param;
END//

-- Plant by UserPlantType: 0, the plant of the user whose UID is the parameter.
CREATE PROCEDURE Users_GetPlantID(p_param VARCHAR(50), p_type INT)
BEGIN
  SELECT Plant_id FROM Users WHERE UID = p_param;
END//

-- Number of approval levels (1 or 2) of a module (ModuleApprovalLevel number), as text.
CREATE PROCEDURE Users_GetApprovalLevel(p_ModuleCode INT)
BEGIN
  SELECT CAST(ApprovalLevel AS CHAR) FROM Module_ApprovalLevel WHERE ModuleCode = p_ModuleCode;
END//

CREATE PROCEDURE TrackingUserDetails_Insert(p_UserID INT, p_ModuleName VARCHAR(100), p_IPAddress VARCHAR(50), p_BrowserVersion VARCHAR(100))
BEGIN
  INSERT INTO TrackingUserDetails (UserID, ModuleName, IPAddress, BrowserVersion, CreatedOn)
  VALUES (p_UserID, p_ModuleName, p_IPAddress, p_BrowserVersion, NOW());
END//

-- The attribute text of a mail element (EmailFormatStyle number).
CREATE PROCEDURE EmailFormatStyleDetails(p_EmailStyleType INT)
BEGIN
  SELECT StyleText FROM Email_Format_Style WHERE StyleType = p_EmailStyleType;
END//

-- The user block that opens a mail: 0 the user's details, 1 the same with the user's password
-- (forgot password), 2 with the admin key.
CREATE PROCEDURE MailDetails_Select(p_UserID VARCHAR(50), p_type VARCHAR(5), p_Password VARCHAR(256))
BEGIN
  SELECT CONCAT('<p>Dear ', getusername(u.UID), ',</p>',
                CASE p_type
                  WHEN '1' THEN CONCAT('<p>Your login details for the ESS app:</p><p>Login ID: <b>', u.Login_ID,
                                       '</b><br/>Password: <b>', IFNULL(p_Password, ''), '</b></p>')
                  WHEN '2' THEN CONCAT('<p>Your admin key: <b>', IFNULL(p_Password, ''), '</b></p>')
                  ELSE CONCAT('<p>Employee Code: ', u.EMP_CODE, '<br/>Department: ', IFNULL(d.Dept_name, ''),
                              '<br/>Designation: ', IFNULL(g.Desg_Desc, ''), '</p>')
                END)
  FROM Users u
  LEFT JOIN Users_Dept d ON d.Dept_id = u.Dept_id
  LEFT JOIN Designation_Master g ON g.Desg_code = u.Desg_code
  WHERE u.UID = p_UserID;
END//

-- A user's RM and HOD names ('' when unset), mobile, gender code and marital status.
CREATE PROCEDURE SELECT_RM(p_UID VARCHAR(50))
BEGIN
  SELECT IFNULL(u.Mobile_no, '') AS Mobile_no,
         IFNULL(getusername(u.RM_ID), '') AS RM,
         IFNULL(getusername(u.HOD_ID), '') AS HOD,
         IFNULL(CAST(u.Gender AS CHAR), '') AS GENDER,
         CASE WHEN u.DOA IS NULL THEN 'Single' ELSE 'Married' END AS MARITAL_STATUS
  FROM Users u WHERE u.UID = p_UID;
END//

-- Push data for a user and the RM: names, UIDs and device ids.
CREATE PROCEDURE MobApp_GetUsersDetails(p_UserID VARCHAR(50))
BEGIN
  SELECT getusername(u.UID) AS UserName,
         IFNULL(ud.MobileDeviceID, '') AS UserDeviceID,
         u.RM_ID AS RMID,
         IFNULL(rd.MobileDeviceID, '') AS RMDeviceID
  FROM Users u
  LEFT JOIN Users_Details ud ON ud.UserID = u.UID
  LEFT JOIN Users_Details rd ON rd.UserID = u.RM_ID
  WHERE u.UID = p_UserID;
END//

-- Store an in-app notification for a user.
CREATE PROCEDURE MobAPP_SavePushNotificatio(p_UserID VARCHAR(50), p_Message VARCHAR(500), p_ModuleID VARCHAR(10))
BEGIN
  INSERT INTO MobApp_PushNotification (UserID, Message, ModuleID, IsRead, CreateDate)
  VALUES (p_UserID, p_Message, p_ModuleID, 0, NOW());
END//

-- The employee header of detail views.
CREATE PROCEDURE UserDetails_Select(p_UserID VARCHAR(50))
BEGIN
  SELECT u.EMP_CODE, getusername(u.UID) AS Name, IFNULL(d.Dept_name, '') AS DEPT_Name,
         IFNULL(g.Desg_Desc, '') AS Desg_Desc, IFNULL(l.Locn_desc, '') AS Locn_desc,
         DATE_FORMAT(u.DOJ, '%d/%m/%Y') AS DOJ
  FROM Users u
  LEFT JOIN Users_Dept d ON d.Dept_id = u.Dept_id
  LEFT JOIN Designation_Master g ON g.Desg_code = u.Desg_code
  LEFT JOIN Users_Locations l ON l.Locn_code = u.Locn_code
  WHERE u.UID = p_UserID;
END//

DELIMITER ;
