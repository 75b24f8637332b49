-- Help desk: an employee raises a ticket (department > category > subcategory of their plant);
-- the routing row of that subcategory at that plant names the handler, and the department's
-- help-desk admins at that plant are kept informed. The handler (or an admin) solves the ticket,
-- puts it on hold, or reassigns it to another subcategory; the requester then closes a solved
-- ticket (satisfied) or reopens it (unsatisfied).
-- Callers: BAL/HelpDesk.cs, Mail_HelpDesk.cs (operations HelpDesk_*).
-- Contract: contract-requisitions.md 1, 2.1, 2.2, 5, 6, 7.
-- EscalationStatus: 0 Pending, 1 Solved, 2 Closed, 3 OnHold, 4 Re_Assigned (the row was moved to a
-- new row of the same TicketNo, which carries the ticket on). UID 1 is a help-desk admin of
-- everything. Attachments: the C# saves "<ReqID>_" + the name it sends, so that is the name kept.

DROP VIEW IF EXISTS HelpDesk_Ticket_View;
DROP TABLE IF EXISTS HelpDesk_UserDetails;
DROP TABLE IF EXISTS HelpDesk_Admin;
DROP TABLE IF EXISTS HelpDesk_Details;
DROP TABLE IF EXISTS HelpDesk_SubCategory;
DROP TABLE IF EXISTS HelpDesk_Category;
DROP TABLE IF EXISTS HelpDesk_Department;
DROP FUNCTION IF EXISTS HelpDesk_StatusText;
DROP FUNCTION IF EXISTS HelpDesk_IsAdminOf;
DROP PROCEDURE IF EXISTS HelpDesk_Department_Select;
DROP PROCEDURE IF EXISTS HelpDesk_Category_Select;
DROP PROCEDURE IF EXISTS HelpDesk_SubCategoryByPlant_Select;
DROP PROCEDURE IF EXISTS HelpDesk_UserTicketNo_Match;
DROP PROCEDURE IF EXISTS HelpDesk_Details_Select;
DROP PROCEDURE IF EXISTS HelpDesk_UsersDetails_Insert;
DROP PROCEDURE IF EXISTS HelpDesk_UsersDetails_Select;
DROP PROCEDURE IF EXISTS HelpDesk_GetTicketDetails_Select;
DROP PROCEDURE IF EXISTS HelpDesk_GetRefTicketDetails_Select;
DROP PROCEDURE IF EXISTS HelpDesk_AdminId_Show;
DROP PROCEDURE IF EXISTS HelpDesk_AdminEndCategory_Select;
DROP PROCEDURE IF EXISTS HelpDesk_AdminEndUsers_Select;
DROP PROCEDURE IF EXISTS HelpDesk_AdminEndDetails_Select;
DROP PROCEDURE IF EXISTS HelpDesk_Status_SolvedHold_Reassign;
DROP PROCEDURE IF EXISTS HelpDesk_ReAssign_Insert;
DROP PROCEDURE IF EXISTS HelpDesk_UsersStatus_Update;

CREATE TABLE HelpDesk_Department (
  DeptID INT AUTO_INCREMENT PRIMARY KEY,
  DeptName VARCHAR(100) NOT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE HelpDesk_Category (
  CategoryID INT AUTO_INCREMENT PRIMARY KEY,
  DeptID INT NOT NULL,
  CategoryName VARCHAR(100) NOT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1
);

-- A subcategory is set up for one plant (the same name may exist at several plants).
CREATE TABLE HelpDesk_SubCategory (
  SubCategoryID INT AUTO_INCREMENT PRIMARY KEY,
  CategoryID INT NOT NULL,
  PlantID INT NOT NULL,
  SubCategoryName VARCHAR(100) NOT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1
);

-- Issue routing: who handles tickets of a subcategory at a plant (Escalation_UserId).
CREATE TABLE HelpDesk_Details (
  IssueID INT AUTO_INCREMENT PRIMARY KEY,
  DeptID INT NOT NULL,
  CategoryID INT NOT NULL,
  SubCategoryID INT NOT NULL,
  PlantId INT NOT NULL,
  Escalation_UserId INT NOT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1,
  UNIQUE KEY ux_hd_route (SubCategoryID, PlantId)
);

-- Help-desk admins of a department at a plant: they see its tickets, may act on them, and get
-- the mails (the ticket's Admin_UserID list).
CREATE TABLE HelpDesk_Admin (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  DeptID INT NOT NULL,
  PlantID INT NOT NULL,
  UNIQUE KEY ux_hd_admin (UserID, DeptID, PlantID)
);

-- One ticket (or, after a reassignment, one leg of it: ParentReqID is the row it came from).
CREATE TABLE HelpDesk_UserDetails (
  ReqID INT AUTO_INCREMENT PRIMARY KEY,
  TicketNo VARCHAR(50) NULL,
  UserID INT NOT NULL,
  IssueID INT NOT NULL,
  DeptId INT NOT NULL,
  Issue TEXT NULL,
  Attachment VARCHAR(260) NULL,
  MobileNo VARCHAR(20) NULL,
  RefTicketNo VARCHAR(50) NULL,
  CreateDt DATETIME NOT NULL,
  EscalationStatus INT NOT NULL DEFAULT 0,
  Escalation_UserId INT NOT NULL,
  Solution TEXT NULL,
  ApproverId INT NULL,
  ApprovedDate DATETIME NULL,
  AppoverAttachment VARCHAR(260) NULL,
  ReAssignBy INT NULL,
  ReAssignRemark TEXT NULL,
  ReAssignDate DATETIME NULL,
  ParentReqID INT NULL,
  UserRemark TEXT NULL,
  UserDate DATETIME NULL,
  UserAttachment VARCHAR(260) NULL,
  Is_Satisfied VARCHAR(1) NULL,
  KEY ix_hd_ticket (TicketNo),
  KEY ix_hd_user (UserID)
);

DELIMITER //

CREATE FUNCTION HelpDesk_StatusText(p_s INT) RETURNS VARCHAR(20) DETERMINISTIC
  RETURN CASE p_s WHEN 0 THEN 'Pending' WHEN 1 THEN 'Solved' WHEN 2 THEN 'Closed'
                  WHEN 3 THEN 'OnHold' WHEN 4 THEN 'Re_Assigned' ELSE 'NA' END//

-- 1 when p_uid may see / act on a ticket of department p_dept at plant p_plant handled by
-- p_handler: UID 1, the handler, or a help-desk admin of that department at that plant.
CREATE FUNCTION HelpDesk_IsAdminOf(p_uid INT, p_dept INT, p_plant INT, p_handler INT) RETURNS TINYINT READS SQL DATA
  RETURN p_uid = 1 OR p_uid = p_handler
      OR EXISTS (SELECT 1 FROM HelpDesk_Admin a WHERE a.UserID = p_uid AND a.DeptID = p_dept AND a.PlantID = p_plant)//

DELIMITER ;

-- Every ticket row with the names and texts the lists, the views and the mails show.
CREATE VIEW HelpDesk_Ticket_View AS
SELECT t.ReqID, t.TicketNo, t.UserID, getusername(t.UserID) AS Submittedby,
       t.IssueID, t.DeptId, r.PlantId, r.CategoryID, r.SubCategoryID,
       IFNULL(d.DeptName, '') AS DeptName, IFNULL(c.CategoryName, '') AS CategoryName,
       IFNULL(s.SubCategoryName, '') AS SubCategoryName,
       IFNULL(t.Issue, '') AS Issue, IFNULL(t.MobileNo, '') AS MobileNo,
       t.CreateDt AS CreateDtValue, DATE_FORMAT(t.CreateDt, '%d/%m/%Y') AS CreateDt,
       t.EscalationStatus, HelpDesk_StatusText(t.EscalationStatus) AS Status,
       t.Escalation_UserId,
       IFNULL(t.Solution, '') AS Solution, t.ApproverId,
       IFNULL(DATE_FORMAT(t.ApprovedDate, '%d/%m/%Y'), '') AS ApprovedDate,
       IFNULL(getusername(t.ApproverId), '') AS Approvedby,
       IFNULL(t.AppoverAttachment, '') AS AppoverAttachment,
       IFNULL(getusername(t.ReAssignBy), '') AS ReAssignBy, IFNULL(t.ReAssignRemark, '') AS ReAssignRemark,
       IFNULL(t.RefTicketNo, '') AS RefTicketNo, IFNULL(t.Attachment, '') AS Attachment,
       IFNULL(t.UserRemark, '') AS UserRemark, IFNULL(DATE_FORMAT(t.UserDate, '%d/%m/%Y'), '') AS UserDate
FROM HelpDesk_UserDetails t
LEFT JOIN HelpDesk_Details r ON r.IssueID = t.IssueID
LEFT JOIN HelpDesk_Department d ON d.DeptID = t.DeptId
LEFT JOIN HelpDesk_Category c ON c.CategoryID = r.CategoryID
LEFT JOIN HelpDesk_SubCategory s ON s.SubCategoryID = r.SubCategoryID;

DELIMITER //

-- P1: the active departments.
CREATE PROCEDURE HelpDesk_Department_Select()
BEGIN
  SELECT DeptID, DeptName FROM HelpDesk_Department WHERE Status = 1 ORDER BY DeptName;
END//

-- P2: the active categories of a department.
CREATE PROCEDURE HelpDesk_Category_Select(p_DeptId VARCHAR(20))
BEGIN
  SELECT CategoryID, CategoryName FROM HelpDesk_Category
  WHERE Status = 1 AND DeptID = p_DeptId ORDER BY CategoryName;
END//

-- P3: the active subcategories of a category set up for a plant.
CREATE PROCEDURE HelpDesk_SubCategoryByPlant_Select(p_CategoryID VARCHAR(20), p_PlantID VARCHAR(20))
BEGIN
  SELECT SubCategoryID, SubCategoryName FROM HelpDesk_SubCategory
  WHERE Status = 1 AND CategoryID = p_CategoryID AND PlantID = p_PlantID ORDER BY SubCategoryName;
END//

-- P4: a row when @TicketNo is a ticket raised by @Uid.
CREATE PROCEDURE HelpDesk_UserTicketNo_Match(p_Uid VARCHAR(20), p_TicketNo VARCHAR(50))
BEGIN
  SELECT ReqID, TicketNo FROM HelpDesk_UserDetails
  WHERE UserID = p_Uid AND TicketNo = TRIM(p_TicketNo)
  ORDER BY ReqID DESC LIMIT 1;
END//

-- P5: the routing row (IssueID) of a department / category / subcategory at a plant; no row when
-- none is set up.
CREATE PROCEDURE HelpDesk_Details_Select(p_DeptID VARCHAR(20), p_CategoryID VARCHAR(20),
  p_SubCategoryID VARCHAR(20), p_PlantId VARCHAR(20))
BEGIN
  SELECT r.IssueID, r.Escalation_UserId
  FROM HelpDesk_Details r
  JOIN HelpDesk_SubCategory s ON s.SubCategoryID = r.SubCategoryID AND s.Status = 1
  WHERE r.Status = 1 AND r.DeptID = p_DeptID AND r.CategoryID = p_CategoryID
    AND r.SubCategoryID = p_SubCategoryID AND r.PlantId = p_PlantId
  ORDER BY r.IssueID LIMIT 1;
END//

-- P6: raise a ticket for routing row @IssueID. The same user may not raise the same issue (same
-- routing row and text) again while an earlier one is still open (pending, solved or on hold):
-- then @ident = 0. Else @ident = the new ReqID and @REQNO its TicketNo.
CREATE PROCEDURE HelpDesk_UsersDetails_Insert(p_UserID VARCHAR(20), p_IssueID VARCHAR(20), p_Issue TEXT,
  p_Attachment VARCHAR(200), p_MobileNo VARCHAR(20), p_DeptId VARCHAR(20), p_RefTicketNo VARCHAR(50),
  OUT p_REQNO VARCHAR(50), OUT p_ident INT)
BEGIN
  DECLARE v_uid INT;
  DECLARE v_dept INT;
  DECLARE v_handler INT;
  SET p_REQNO = '';
  SET p_ident = 0;
  SELECT UID INTO v_uid FROM Users WHERE UID = p_UserID;
  SELECT DeptID, Escalation_UserId INTO v_dept, v_handler FROM HelpDesk_Details WHERE IssueID = p_IssueID AND Status = 1;
  IF v_uid IS NOT NULL AND v_handler IS NOT NULL AND NULLIF(TRIM(p_Issue), '') IS NOT NULL
     AND NOT EXISTS (SELECT 1 FROM HelpDesk_UserDetails t
                     WHERE t.UserID = v_uid AND t.IssueID = p_IssueID AND t.EscalationStatus IN (0, 1, 3)
                       AND TRIM(t.Issue) = TRIM(p_Issue)) THEN
    INSERT INTO HelpDesk_UserDetails (UserID, IssueID, DeptId, Issue, MobileNo, RefTicketNo, CreateDt,
      EscalationStatus, Escalation_UserId)
    VALUES (v_uid, p_IssueID, v_dept, p_Issue, p_MobileNo, NULLIF(TRIM(p_RefTicketNo), ''), NOW(), 0, v_handler);
    SET p_ident = LAST_INSERT_ID();
    SET p_REQNO = CONCAT('HD', LPAD(p_ident, 6, '0'));
    UPDATE HelpDesk_UserDetails
    SET TicketNo = p_REQNO,
        Attachment = CASE WHEN NULLIF(p_Attachment, '') IS NULL THEN NULL ELSE CONCAT(p_ident, '_', p_Attachment) END
    WHERE ReqID = p_ident;
  END IF;
END//

-- P7: the requester's tickets (a reassigned leg is left out: its successor carries the ticket),
-- newest first. @Status = a status code, or ''/'%'/NULL for all. @Priority is not kept.
CREATE PROCEDURE HelpDesk_UsersDetails_Select(p_UserID VARCHAR(20), p_Status VARCHAR(10), p_Priority VARCHAR(20))
BEGIN
  DECLARE v_status VARCHAR(10) DEFAULT NULLIF(NULLIF(TRIM(p_Status), ''), '%');
  SELECT v.ReqID, v.TicketNo, v.Issue, v.DeptName, v.CategoryName, v.SubCategoryName, v.CreateDt, v.Status
  FROM HelpDesk_Ticket_View v
  WHERE v.UserID = p_UserID AND v.EscalationStatus <> 4
    AND (v_status IS NULL OR v.EscalationStatus = v_status)
  ORDER BY v.ReqID DESC;
END//

-- P8: one ticket row with names, state, action history and whom to notify (Admin_UserID: the
-- comma-separated help-desk admins of its department at its plant).
CREATE PROCEDURE HelpDesk_GetTicketDetails_Select(p_ReqId VARCHAR(20))
BEGIN
  SELECT v.ReqID, v.TicketNo, v.CreateDt AS SubmitDate, v.Issue, v.Submittedby, v.DeptName, v.CategoryName,
         v.SubCategoryName, v.MobileNo, v.Status, v.EscalationStatus, v.Solution, v.ApprovedDate, v.Approvedby,
         v.AppoverAttachment, v.ReAssignBy, v.ReAssignRemark, v.RefTicketNo, v.Attachment, v.UserRemark,
         v.UserDate, v.UserID, v.Escalation_UserId, v.ApproverId,
         (SELECT GROUP_CONCAT(a.UserID ORDER BY a.UserID SEPARATOR ',') FROM HelpDesk_Admin a
          WHERE a.DeptID = v.DeptId AND a.PlantID = v.PlantId) AS Admin_UserID
  FROM HelpDesk_Ticket_View v
  WHERE v.ReqID = p_ReqId;
END//

-- P9: the (current row of the) ticket a TicketNo names.
CREATE PROCEDURE HelpDesk_GetRefTicketDetails_Select(p_TicketNo VARCHAR(50))
BEGIN
  SELECT v.TicketNo, v.CreateDt AS SubmitDate, v.Issue, v.Submittedby, v.CategoryName, v.SubCategoryName,
         v.MobileNo, v.Attachment
  FROM HelpDesk_Ticket_View v
  WHERE v.TicketNo = TRIM(p_TicketNo)
  ORDER BY v.ReqID DESC LIMIT 1;
END//

-- P10: a row when the user handles a routing row or is a help-desk admin.
CREATE PROCEDURE HelpDesk_AdminId_Show(p_Uid VARCHAR(20))
BEGIN
  SELECT p_Uid AS UserID FROM DUAL
  WHERE EXISTS (SELECT 1 FROM HelpDesk_Details WHERE Status = 1 AND Escalation_UserId = p_Uid)
     OR EXISTS (SELECT 1 FROM HelpDesk_Admin WHERE UserID = p_Uid);
END//

-- P11: the categories the admin handles (routing rows they handle or whose department they
-- administer at its plant).
CREATE PROCEDURE HelpDesk_AdminEndCategory_Select(p_UserId VARCHAR(20))
BEGIN
  SELECT c.CategoryID, c.CategoryName
  FROM HelpDesk_Category c
  WHERE c.Status = 1 AND EXISTS (
    SELECT 1 FROM HelpDesk_Details r
    WHERE r.CategoryID = c.CategoryID AND r.Status = 1
      AND HelpDesk_IsAdminOf(p_UserId, r.DeptID, r.PlantId, r.Escalation_UserId))
  ORDER BY c.CategoryName;
END//

-- P12: the distinct requesters of the tickets the admin sees.
CREATE PROCEDURE HelpDesk_AdminEndUsers_Select(p_UserId VARCHAR(20))
BEGIN
  SELECT DISTINCT v.UserID, v.Submittedby AS SubmittedBy
  FROM HelpDesk_Ticket_View v
  WHERE HelpDesk_IsAdminOf(p_UserId, v.DeptId, v.PlantId, v.Escalation_UserId)
  ORDER BY SubmittedBy;
END//

-- P13: the tickets the admin sees, filtered. '' (or NULL) = all for category, subcategory,
-- requester and status ('%' too for status); @TicketNo is matched with LIKE; dates are
-- MM/dd/yyyy on the submit date (blank = open); @LocnID '0' = every location. Newest first.
-- TicketHolder: who put it on hold.
CREATE PROCEDURE HelpDesk_AdminEndDetails_Select(p_UserId VARCHAR(20), p_CategoryID VARCHAR(20),
  p_SubCategoryID VARCHAR(20), p_SubmittedBy VARCHAR(20), p_FromDate VARCHAR(30), p_TODate VARCHAR(30),
  p_TicketNo VARCHAR(50), p_Status VARCHAR(10), p_LocnID VARCHAR(20))
BEGIN
  DECLARE v_from DATE DEFAULT STR_TO_DATE(NULLIF(TRIM(p_FromDate), ''), '%m/%d/%Y');
  DECLARE v_to DATE DEFAULT STR_TO_DATE(NULLIF(TRIM(p_TODate), ''), '%m/%d/%Y');
  DECLARE v_cat VARCHAR(20) DEFAULT NULLIF(TRIM(p_CategoryID), '');
  DECLARE v_sub VARCHAR(20) DEFAULT NULLIF(TRIM(p_SubCategoryID), '');
  DECLARE v_by VARCHAR(20) DEFAULT NULLIF(TRIM(p_SubmittedBy), '');
  DECLARE v_status VARCHAR(10) DEFAULT NULLIF(NULLIF(TRIM(p_Status), ''), '%');
  DECLARE v_locn VARCHAR(20) DEFAULT NULLIF(NULLIF(TRIM(p_LocnID), ''), '0');
  SELECT v.ReqID, v.TicketNo, v.Issue, v.CategoryName, v.SubCategoryName, v.Submittedby AS SubmittedBy,
         v.MobileNo, v.CreateDt, v.ApprovedDate, v.EscalationStatus,
         CASE WHEN v.EscalationStatus = 3 THEN v.Approvedby ELSE '' END AS TicketHolder
  FROM HelpDesk_Ticket_View v
  WHERE HelpDesk_IsAdminOf(p_UserId, v.DeptId, v.PlantId, v.Escalation_UserId)
    AND (v_cat IS NULL OR v.CategoryID = v_cat)
    AND (v_sub IS NULL OR v.SubCategoryID = v_sub)
    AND (v_by IS NULL OR v.UserID = v_by)
    AND (v_status IS NULL OR v.EscalationStatus = v_status)
    AND (v_from IS NULL OR DATE(v.CreateDtValue) >= v_from)
    AND (v_to IS NULL OR DATE(v.CreateDtValue) <= v_to)
    AND v.TicketNo LIKE IFNULL(NULLIF(TRIM(p_TicketNo), ''), '%')
    AND (v_locn IS NULL OR EXISTS (SELECT 1 FROM Users u WHERE u.UID = v.UserID AND u.Locn_code = v_locn))
  ORDER BY v.ReqID DESC;
END//

-- P14: an admin solves (@Status 1) or holds (@Status 3) an open ticket (pending or on hold);
-- the solution, the admin, the time and the admin's file (saved as "<ReqID>_" + @FilePath) are
-- kept. A closed, solved or reassigned ticket is left as it is.
CREATE PROCEDURE HelpDesk_Status_SolvedHold_Reassign(p_Reqid VARCHAR(20), p_UserID VARCHAR(20), p_Status VARCHAR(10),
  p_Solution TEXT, p_FilePath VARCHAR(200))
BEGIN
  UPDATE HelpDesk_UserDetails
  SET EscalationStatus = p_Status, Solution = p_Solution, ApproverId = p_UserID, ApprovedDate = NOW(),
      AppoverAttachment = CASE WHEN NULLIF(p_FilePath, '') IS NULL THEN AppoverAttachment
                               ELSE CONCAT(ReqID, '_', p_FilePath) END
  WHERE ReqID = p_Reqid AND EscalationStatus IN (0, 3) AND p_Status IN ('1', '3');
END//

-- P15: an admin moves an open ticket (pending or on hold) to routing row @IssueID: the row gets
-- EscalationStatus 4, and a new pending row of the same TicketNo, handled by the new handler,
-- carries the ticket on with the reassigner and remark. @ident = the new row's ReqID (0 when the
-- ticket is not open or the routing row unknown), @REQNO = the TicketNo.
CREATE PROCEDURE HelpDesk_ReAssign_Insert(p_UserID VARCHAR(20), p_IssueID VARCHAR(20), p_ReMark TEXT,
  p_DeptId VARCHAR(20), p_ReqId VARCHAR(20), OUT p_REQNO VARCHAR(50), OUT p_ident INT)
BEGIN
  DECLARE v_dept INT;
  DECLARE v_handler INT;
  SET p_REQNO = '';
  SET p_ident = 0;
  SELECT DeptID, Escalation_UserId INTO v_dept, v_handler FROM HelpDesk_Details WHERE IssueID = p_IssueID AND Status = 1;
  IF v_handler IS NOT NULL AND EXISTS (SELECT 1 FROM HelpDesk_UserDetails WHERE ReqID = p_ReqId AND EscalationStatus IN (0, 3)) THEN
    UPDATE HelpDesk_UserDetails
    SET EscalationStatus = 4, ReAssignBy = p_UserID, ReAssignRemark = p_ReMark, ReAssignDate = NOW()
    WHERE ReqID = p_ReqId;
    INSERT INTO HelpDesk_UserDetails (TicketNo, UserID, IssueID, DeptId, Issue, Attachment, MobileNo, RefTicketNo,
      CreateDt, EscalationStatus, Escalation_UserId, ReAssignBy, ReAssignRemark, ReAssignDate, ParentReqID)
    SELECT TicketNo, UserID, p_IssueID, v_dept, Issue, Attachment, MobileNo, RefTicketNo,
      CreateDt, 0, v_handler, p_UserID, p_ReMark, NOW(), ReqID
    FROM HelpDesk_UserDetails WHERE ReqID = p_ReqId;
    SET p_ident = LAST_INSERT_ID();
    SELECT TicketNo INTO p_REQNO FROM HelpDesk_UserDetails WHERE ReqID = p_ident;
  END IF;
END//

-- P16: the requester answers a solved ticket: @Status '2' closes it, '0' reopens it (pending
-- again with the same handler); the remark, the satisfaction flag, the time and the requester's
-- file (saved as "<ReqID>_" + @FilPath) are kept. Only the requester, only a solved ticket.
CREATE PROCEDURE HelpDesk_UsersStatus_Update(p_Reqid VARCHAR(20), p_UserID VARCHAR(20), p_Status VARCHAR(10),
  p_Remark TEXT, p_FilPath VARCHAR(200), p_Is_Satisfied VARCHAR(5))
BEGIN
  UPDATE HelpDesk_UserDetails
  SET EscalationStatus = p_Status, UserRemark = p_Remark, UserDate = NOW(), Is_Satisfied = LEFT(p_Is_Satisfied, 1),
      UserAttachment = CASE WHEN NULLIF(p_FilPath, '') IS NULL THEN UserAttachment
                            ELSE CONCAT(ReqID, '_', p_FilPath) END
  WHERE ReqID = p_Reqid AND UserID = p_UserID AND EscalationStatus = 1 AND p_Status IN ('0', '2');
END//

DELIMITER ;
