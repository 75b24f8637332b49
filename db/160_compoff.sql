-- Comp-off (compensatory off) requests: BAL.CompOff_Requisition and Mail_CompOff.
--
-- LEAVE_COMPOFF_DATA is the request table AND the comp-off balance the leave module reads
-- (Leave_Get_CompOff_Data, Leave_UserDetails_AddEdit @CFDayIDs, Leave_CompOff_IsExpiryViolation).
-- For the leave module:
--   * a comp-off is creditable when IsApproved = 1 AND isCancel = 0; IsApproved is set by the
--     final approval (RM when ApprovalLevel = 1, HOD when 2);
--   * NoOfDays is the credit (1.0 or 0.5), AvailedDays what leave has used of it (the leave module
--     raises it, and sets LeaveApplyDate = the date of the leave that used it); balance =
--     NoOfDays - AvailedDays;
--   * ExpiryDate (set at the final approval: CompOffDate + CompOff_Policy.ExpiryDays) is the last
--     day the comp-off may be taken as leave.
-- Worked-day rule: the date must be a holiday of the user's plant (Holiday_Plant_Wise) or the
-- user's week-off (Attendance_IsWeekOff of db/120_attendance.sql: roster, else the standing weekly
-- offs), and the attendance register (TBLTIMEREGISTER, same file) must hold the day's in and out
-- punches; the minutes between them decide a full or a half day (CompOff_Policy).

DROP PROCEDURE IF EXISTS CompOff_Policies_Select;
DROP PROCEDURE IF EXISTS CompOff_Insert;
DROP PROCEDURE IF EXISTS CompOff_Select;
DROP PROCEDURE IF EXISTS CompoffDetails_Select;
DROP PROCEDURE IF EXISTS CompOff_Update;
DROP FUNCTION IF EXISTS CompOff_PolicyID;
DROP FUNCTION IF EXISTS CompOff_DayType;
DROP FUNCTION IF EXISTS CompOff_StatusText;
DROP TABLE IF EXISTS LEAVE_COMPOFF_DATA;
DROP TABLE IF EXISTS CompOff_Policy;

-- The comp-off policy, per plant (Plant_id NULL = every plant without its own row).
CREATE TABLE CompOff_Policy (
  PolicyID INT AUTO_INCREMENT PRIMARY KEY,
  Plant_id INT NULL,
  ApplyWithinDays INT NOT NULL,            -- a worked date may be claimed up to this many days later
  AllowHoliday TINYINT(1) NOT NULL DEFAULT 1,
  AllowWeekOff TINYINT(1) NOT NULL DEFAULT 1,
  FullDayMinutes INT NOT NULL,             -- minutes worked (first in to last out) that earn a full day
  HalfDayMinutes INT NOT NULL,             -- minutes worked that earn a half day
  ExpiryDays INT NOT NULL,                 -- an approved comp-off is usable up to this many days after the worked date
  IsActive TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE LEAVE_COMPOFF_DATA (
  CompOffID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  ReqNo VARCHAR(50) NOT NULL DEFAULT '',
  ReqDate DATETIME NOT NULL,
  CompOffDate DATE NOT NULL,
  DayType VARCHAR(20) NOT NULL,            -- 'Holiday' / 'Week Off'
  InTime DATETIME NULL,                    -- the day's punches (TBLTIMEREGISTER IN1 / OUT2)
  OutTime DATETIME NULL,
  Is_HalfDay TINYINT(1) NOT NULL DEFAULT 0,
  NoOfDays DECIMAL(3,1) NOT NULL,
  Remarks VARCHAR(500) NULL,               -- the purpose
  ApprovalLevel INT NOT NULL,
  OnBehalfID INT NOT NULL DEFAULT 0,
  Approver1_ID INT NULL,
  Approver1_Status TINYINT NOT NULL DEFAULT 0,   -- 0 pending, 1 approved, 2 disapproved
  Approver1_Date DATETIME NULL,
  Approver1_Remarks VARCHAR(500) NULL,
  Approver1_By INT NULL,
  Approver2_ID INT NULL,
  Approver2_Status TINYINT NOT NULL DEFAULT 0,
  Approver2_Date DATETIME NULL,
  Approver2_Remarks VARCHAR(500) NULL,
  Approver2_By INT NULL,
  isCancel TINYINT(1) NOT NULL DEFAULT 0,
  Cancel_Date DATETIME NULL,
  CancelBy INT NULL,
  CancelRemarks VARCHAR(500) NULL,
  IsApproved TINYINT(1) NOT NULL DEFAULT 0,      -- finally approved: credited as leave balance
  ExpiryDate DATE NULL,
  AvailedDays DECIMAL(3,1) NOT NULL DEFAULT 0,   -- used by leave
  LeaveApplyDate DATE NULL,                      -- set by leave when availed
  KEY ix_compoff_user_date (UserID, CompOffDate),
  KEY ix_compoff_appr1 (Approver1_ID),
  KEY ix_compoff_appr2 (Approver2_ID)
);

DELIMITER //

-- The policy row that applies to a user: the user's plant's, else the all-plants row.
CREATE FUNCTION CompOff_PolicyID(p_uid INT) RETURNS INT READS SQL DATA
  RETURN (SELECT p.PolicyID FROM CompOff_Policy p JOIN Users u ON u.UID = p_uid
          WHERE p.IsActive = 1 AND (p.Plant_id = u.Plant_id OR p.Plant_id IS NULL)
          ORDER BY p.Plant_id IS NULL, p.PolicyID LIMIT 1)//

-- What kind of day a date is for a user: 'Holiday' (of the user's plant), 'Half Holiday',
-- 'Week Off', or '' for a working day. Only the kinds the user's policy allows are reported.
CREATE FUNCTION CompOff_DayType(p_uid INT, p_date DATE) RETURNS VARCHAR(20) READS SQL DATA
BEGIN
  DECLARE v_half INT DEFAULT NULL;
  DECLARE v_allowHol, v_allowWo INT DEFAULT 0;
  SELECT AllowHoliday, AllowWeekOff INTO v_allowHol, v_allowWo
  FROM CompOff_Policy WHERE PolicyID = CompOff_PolicyID(p_uid);
  SELECT MIN(h.HalfDay) INTO v_half
  FROM Holiday_Plant_Wise h JOIN Users u ON u.Plant_id = h.Plant_id
  WHERE u.UID = p_uid AND h.Holiday_Date = p_date;
  IF v_allowHol = 1 AND v_half IS NOT NULL THEN
    RETURN IF(v_half = 1, 'Half Holiday', 'Holiday');
  END IF;
  IF v_allowWo = 1 AND Attendance_IsWeekOff(p_uid, p_date) = 1 THEN
    RETURN 'Week Off';
  END IF;
  RETURN '';
END//

-- Display text of one approval level's state.
CREATE FUNCTION CompOff_StatusText(p_status INT) RETURNS VARCHAR(20) DETERMINISTIC
  RETURN CASE p_status WHEN 1 THEN 'Approved' WHEN 2 THEN 'Disapproved' ELSE 'Pending' END//

-- Validate a worked date for a comp-off claim. @Flag = '' and one row (InTime, OutTime: the
-- day's punches; DayStatus 'Full Day'/'Half Day' by the minutes worked) when it may be claimed;
-- else @Flag = why not, and no row.
CREATE PROCEDURE CompOff_Policies_Select(p_UserID VARCHAR(50), p_CompOffDate VARCHAR(50), OUT p_Flag VARCHAR(100))
BEGIN
  DECLARE v_uid INT DEFAULT NULL;
  DECLARE v_date DATE DEFAULT ParseDateMDY(p_CompOffDate);
  DECLARE v_pid INT DEFAULT NULL;
  DECLARE v_within, v_full, v_halfMin INT;
  DECLARE v_in, v_out DATETIME DEFAULT NULL;
  DECLARE v_day VARCHAR(20) DEFAULT '';
  DECLARE v_min INT DEFAULT 0;
  DECLARE v_status VARCHAR(20) DEFAULT '';

  SET p_Flag = '';
  SELECT UID INTO v_uid FROM Users WHERE UID = p_UserID AND IsValidUsr = 1;
  SET v_pid = CompOff_PolicyID(v_uid);
  SELECT ApplyWithinDays, FullDayMinutes, HalfDayMinutes INTO v_within, v_full, v_halfMin
  FROM CompOff_Policy WHERE PolicyID = v_pid;
  SELECT IN1, OUT2 INTO v_in, v_out FROM TBLTIMEREGISTER WHERE UserID = v_uid AND DATEOFFICE = v_date;

  IF v_uid IS NULL THEN
    SET p_Flag = 'Invalid User ID.';
  ELSEIF v_date IS NULL THEN
    SET p_Flag = 'Invalid Comp Off Date.';
  ELSEIF v_pid IS NULL THEN
    SET p_Flag = 'Comp off policy is not defined for your plant.';
  ELSEIF v_date >= CURDATE() THEN
    SET p_Flag = 'Comp off can be applied only for a past date.';
  ELSEIF v_date < CURDATE() - INTERVAL v_within DAY THEN
    SET p_Flag = CONCAT('Comp off can be applied only within ', v_within, ' days of the day worked.');
  ELSE
    SET v_day = CompOff_DayType(v_uid, v_date);
    IF v_day = '' THEN
      SET p_Flag = 'Comp off can be applied only for a holiday or week off worked.';
    ELSEIF EXISTS (SELECT 1 FROM LEAVE_COMPOFF_DATA
                   WHERE UserID = v_uid AND CompOffDate = v_date AND isCancel = 0
                     AND Approver1_Status <> 2 AND Approver2_Status <> 2) THEN
      SET p_Flag = 'You have already applied Comp off for this date.';
    ELSEIF v_in IS NULL OR v_out IS NULL THEN
      SET p_Flag = 'In and out punches are not found for the comp off date.';
    ELSE
      SET v_min = TIMESTAMPDIFF(MINUTE, v_in, v_out);
      IF v_min >= v_full AND v_day <> 'Half Holiday' THEN
        SET v_status = 'Full Day';
      ELSEIF v_min >= v_halfMin THEN
        SET v_status = 'Half Day';
      ELSE
        SET p_Flag = CONCAT('Hours worked are less than the comp off minimum of ', v_halfMin DIV 60, ' hours.');
      END IF;
    END IF;
  END IF;

  SELECT v_in AS InTime, v_out AS OutTime, v_status AS DayStatus, v_day AS DayType
  FROM DUAL WHERE p_Flag = '';
END//

-- Insert a pending comp-off claim. @CompOffID = the new id and @ReqNo its number, or
-- @CompOffID = -1 when a live claim for that date exists. @Is_HalfDay is the DayStatus that
-- CompOff_Policies_Select gave ('Half Day' = 0.5 day, else 1).
CREATE PROCEDURE CompOff_Insert(p_UserID VARCHAR(50), p_CompOffDate VARCHAR(50), p_Is_HalfDay VARCHAR(20),
  p_Purpose VARCHAR(500), p_ApprovalLevel VARCHAR(10), OUT p_ReqNo VARCHAR(50), OUT p_CompOffID INT,
  p_OnBehalfID VARCHAR(50))
BEGIN
  DECLARE v_date DATE DEFAULT ParseDateMDY(p_CompOffDate);
  DECLARE v_half INT DEFAULT IF(p_Is_HalfDay IN ('Half Day', '1', 'True'), 1, 0);
  DECLARE v_level INT DEFAULT IFNULL(NULLIF(p_ApprovalLevel, ''),
                                     (SELECT ApprovalLevel FROM Module_ApprovalLevel WHERE ModuleCode = 4));

  SET p_ReqNo = '';
  IF EXISTS (SELECT 1 FROM LEAVE_COMPOFF_DATA
             WHERE UserID = p_UserID AND CompOffDate = v_date AND isCancel = 0
               AND Approver1_Status <> 2 AND Approver2_Status <> 2) THEN
    SET p_CompOffID = -1;
  ELSE
    SET v_level = IFNULL(v_level, 1);
    INSERT INTO LEAVE_COMPOFF_DATA (UserID, ReqDate, CompOffDate, DayType, InTime, OutTime, Is_HalfDay, NoOfDays,
                                    Remarks, ApprovalLevel, OnBehalfID, Approver1_ID, Approver2_ID)
    SELECT u.UID, NOW(), v_date, CompOff_DayType(u.UID, v_date), r.IN1, r.OUT2,
           v_half, IF(v_half = 1, 0.5, 1.0), p_Purpose, v_level, IFNULL(NULLIF(p_OnBehalfID, ''), 0),
           GetLeaveApprover1(u.UID), IF(v_level = 2, GetLeaveApprover2(u.UID), NULL)
    FROM Users u LEFT JOIN TBLTIMEREGISTER r ON r.UserID = u.UID AND r.DATEOFFICE = v_date
    WHERE u.UID = p_UserID;
    SET p_CompOffID = LAST_INSERT_ID();
    SET p_ReqNo = CONCAT('CO/', YEAR(NOW()), '/', LPAD(p_CompOffID, 5, '0'));
    UPDATE LEAVE_COMPOFF_DATA SET ReqNo = p_ReqNo WHERE CompOffID = p_CompOffID;
  END IF;
END//

-- Comp-off lists. @Type: 'UserView' = the user's own claims still in process; 'Archived' = the
-- user's closed claims and the claims the user has acted on as approver; 'Pending' = claims
-- waiting for the user's decision (Type 'Level1' as RM, 'Level2' as HOD). @ReqNo is a LIKE
-- pattern, @EmpCode ('' / NULL = all) the requester's code, @FromDate/@ToDate (MM/dd/yyyy,
-- blank = open) bound the comp-off date when @DateType = '2', else the request date.
CREATE PROCEDURE CompOff_Select(p_DateType VARCHAR(10), p_FromDate VARCHAR(50), p_ToDate VARCHAR(50),
  p_UserID VARCHAR(50), p_ReqNo VARCHAR(50), p_Type VARCHAR(20), p_EmpCode VARCHAR(50))
BEGIN
  DECLARE v_from DATE DEFAULT ParseDateMDY(p_FromDate);
  DECLARE v_to DATE DEFAULT ParseDateMDY(p_ToDate);
  DECLARE v_req VARCHAR(50) DEFAULT IFNULL(NULLIF(p_ReqNo, ''), '%');
  DECLARE v_emp VARCHAR(50) DEFAULT IFNULL(p_EmpCode, '');

  SELECT c.CompOffID, c.ReqNo, DATE_FORMAT(c.ReqDate, '%d/%m/%Y') AS ReqDate,
         DATE_FORMAT(c.CompOffDate, '%d/%m/%Y') AS CompOffDate, c.NoOfDays,
         getusername(c.UserID) AS EmpName,
         CASE WHEN c.isCancel = 1 THEN 'Cancelled' ELSE CompOff_StatusText(c.Approver1_Status) END AS RMStatus,
         CASE WHEN c.ApprovalLevel < 2 OR c.Approver1_Status = 2 OR c.isCancel = 1 THEN ''
              ELSE CompOff_StatusText(c.Approver2_Status) END AS HODStatus,
         CASE WHEN c.isCancel = 1 THEN 'Cancelled'
              WHEN c.Approver1_Status = 2 THEN 'Disapproved by RM'
              WHEN c.Approver2_Status = 2 THEN 'Disapproved by HOD'
              WHEN c.IsApproved = 1 THEN 'Approved'
              WHEN c.Approver1_Status = 0 THEN 'Pending with RM'
              ELSE 'Pending with HOD' END AS CommonStatus,
         t.Type
  FROM LEAVE_COMPOFF_DATA c
  JOIN Users u ON u.UID = c.UserID
  JOIN (
    SELECT CompOffID, 'UserView' AS Type FROM LEAVE_COMPOFF_DATA
    WHERE p_Type = 'UserView' AND UserID = p_UserID AND isCancel = 0 AND IsApproved = 0
      AND Approver1_Status <> 2 AND Approver2_Status <> 2
    UNION ALL
    SELECT CompOffID, 'Archived' FROM LEAVE_COMPOFF_DATA
    WHERE p_Type = 'Archived'
      AND ((UserID = p_UserID AND (isCancel = 1 OR IsApproved = 1 OR Approver1_Status = 2 OR Approver2_Status = 2))
           OR (Approver1_ID = p_UserID AND Approver1_Status <> 0)
           OR (Approver2_ID = p_UserID AND Approver2_Status <> 0))
    UNION ALL
    SELECT CompOffID, 'Level1' FROM LEAVE_COMPOFF_DATA
    WHERE p_Type = 'Pending' AND Approver1_ID = p_UserID AND Approver1_Status = 0 AND isCancel = 0
    UNION ALL
    SELECT CompOffID, 'Level2' FROM LEAVE_COMPOFF_DATA
    WHERE p_Type = 'Pending' AND ApprovalLevel = 2 AND Approver2_ID = p_UserID AND Approver1_Status = 1
      AND Approver2_Status = 0 AND isCancel = 0
  ) t ON t.CompOffID = c.CompOffID
  WHERE c.ReqNo LIKE v_req
    AND (v_emp = '' OR u.EMP_CODE = v_emp)
    AND (v_from IS NULL OR IF(p_DateType = '2', c.CompOffDate, DATE(c.ReqDate)) >= v_from)
    AND (v_to IS NULL OR IF(p_DateType = '2', c.CompOffDate, DATE(c.ReqDate)) <= v_to)
  ORDER BY c.CompOffID DESC;
END//

-- One comp-off claim with its approvals and cancellation (view and mails).
CREATE PROCEDURE CompoffDetails_Select(p_ReqID VARCHAR(50))
BEGIN
  SELECT c.CompOffID, c.UserID, IFNULL(getusername(c.Approver1_ID), '') AS RMName,
         IFNULL(getusername(c.Approver2_ID), '') AS HODNmae,
         c.ReqNo, DATE_FORMAT(c.ReqDate, '%d/%m/%Y') AS ReqDate,
         DATE_FORMAT(c.CompOffDate, '%d/%m/%Y') AS CompOffDate, c.NoOfDays, c.Remarks, c.DayType,
         IFNULL(DATE_FORMAT(c.LeaveApplyDate, '%d/%m/%Y'), '') AS LeaveApplyDate,
         c.Approver1_Status, CompOff_StatusText(c.Approver1_Status) AS RMStatus,
         IFNULL(DATE_FORMAT(c.Approver1_Date, '%d/%m/%Y'), '') AS Approver1_Date,
         IFNULL(c.Approver1_Remarks, '') AS Approver1_Remarks,
         c.Approver2_Status, CompOff_StatusText(c.Approver2_Status) AS HODStatus,
         IFNULL(DATE_FORMAT(c.Approver2_Date, '%d/%m/%Y'), '') AS Approver2_Date,
         IFNULL(c.Approver2_Remarks, '') AS Approver2_Remarks,
         c.isCancel, IF(c.isCancel = 1, 'Cancelled', '') AS CancelStatus,
         IFNULL(DATE_FORMAT(c.Cancel_Date, '%d/%m/%Y'), '') AS CancelDate,
         c.ApprovalLevel
  FROM LEAVE_COMPOFF_DATA c WHERE c.CompOffID = p_ReqID;
END//

-- Record a decision. @Type 'Level1' (the RM) or 'Level2' (the HOD, after the RM approved) with
-- @ActionStatus 1 approve / 2 disapprove; 'UserView' with 1 = the requester cancels a claim no
-- approver has acted on. The last approval credits the comp-off (IsApproved, ExpiryDate). The
-- actor must be the assigned approver (or a super admin); anything else changes nothing and
-- raises an error.
CREATE PROCEDURE CompOff_Update(p_ReqID VARCHAR(50), p_ActionBy VARCHAR(50), p_Remarks VARCHAR(500),
  p_Type VARCHAR(20), p_ActionStatus INT)
BEGIN
  DECLARE v_admin INT DEFAULT IFNULL((SELECT ISRole FROM Users WHERE UID = p_ActionBy), 0);
  DECLARE v_rows INT DEFAULT 0;

  IF p_Type = 'Level1' AND p_ActionStatus IN (1, 2) THEN
    UPDATE LEAVE_COMPOFF_DATA c
    LEFT JOIN CompOff_Policy p ON p.PolicyID = CompOff_PolicyID(c.UserID)
    SET c.Approver1_Status = p_ActionStatus, c.Approver1_Date = NOW(), c.Approver1_Remarks = p_Remarks,
        c.Approver1_By = p_ActionBy,
        c.IsApproved = IF(p_ActionStatus = 1 AND c.ApprovalLevel < 2, 1, 0),
        c.ExpiryDate = IF(p_ActionStatus = 1 AND c.ApprovalLevel < 2,
                          c.CompOffDate + INTERVAL IFNULL(p.ExpiryDays, 0) DAY, NULL)
    WHERE c.CompOffID = p_ReqID AND c.Approver1_Status = 0 AND c.isCancel = 0
      AND (c.Approver1_ID = p_ActionBy OR v_admin = 1);
    SET v_rows = ROW_COUNT();
  ELSEIF p_Type = 'Level2' AND p_ActionStatus IN (1, 2) THEN
    UPDATE LEAVE_COMPOFF_DATA c
    LEFT JOIN CompOff_Policy p ON p.PolicyID = CompOff_PolicyID(c.UserID)
    SET c.Approver2_Status = p_ActionStatus, c.Approver2_Date = NOW(), c.Approver2_Remarks = p_Remarks,
        c.Approver2_By = p_ActionBy,
        c.IsApproved = IF(p_ActionStatus = 1, 1, 0),
        c.ExpiryDate = IF(p_ActionStatus = 1, c.CompOffDate + INTERVAL IFNULL(p.ExpiryDays, 0) DAY, NULL)
    WHERE c.CompOffID = p_ReqID AND c.ApprovalLevel = 2 AND c.Approver1_Status = 1 AND c.Approver2_Status = 0
      AND c.isCancel = 0 AND (c.Approver2_ID = p_ActionBy OR v_admin = 1);
    SET v_rows = ROW_COUNT();
  ELSEIF p_Type = 'UserView' AND p_ActionStatus = 1 THEN
    UPDATE LEAVE_COMPOFF_DATA
    SET isCancel = 1, Cancel_Date = NOW(), CancelBy = p_ActionBy, CancelRemarks = p_Remarks
    WHERE CompOffID = p_ReqID AND Approver1_Status = 0 AND isCancel = 0
      AND (UserID = p_ActionBy OR v_admin = 1);
    SET v_rows = ROW_COUNT();
  END IF;

  IF v_rows = 0 THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The comp off request is not open for this action.';
  END IF;
END//

DELIMITER ;
