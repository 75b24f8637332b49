-- Gate pass: an employee's permission to leave the premises for a few hours on a day. The RM
-- decides it (level 1), then the plant's HR (level 2); once it is approved, the plant's gate
-- keeper records the time the employee came back (level 3).
-- Caller: BAL/GatePass.cs (operations GP_*). Contract: contract-attendance-leave.md 4.4.
-- Dates arrive as MM/dd/yyyy text (after CommonFunction.DateConvert); times as 'H:M' text.
-- No mail and no push in this module.

DROP VIEW IF EXISTS GatePass_View;
DROP TABLE IF EXISTS GatePass_Details;
DROP TABLE IF EXISTS GatePass_Policy;
DROP FUNCTION IF EXISTS GatePass_ToTime;
DROP PROCEDURE IF EXISTS GatePass_BindDetails;
DROP PROCEDURE IF EXISTS GatePass_Insert;
DROP PROCEDURE IF EXISTS GatePass_Select;
DROP PROCEDURE IF EXISTS GatePass_Select_By_ID;
DROP PROCEDURE IF EXISTS GatePass_ApprovalAction_Update;

-- The gate-pass policy of a plant (Plant_id NULL = every plant without a row of its own):
-- HR_ID: the HR approver (level 2; NULL = no second level); Security_ID: who records the return
-- time (level 3); MaxHours: the longest time out one gate pass may cover; BackDays: how many days
-- back a gate pass may be dated (0 = from today on).
CREATE TABLE GatePass_Policy (
  PolicyID INT AUTO_INCREMENT PRIMARY KEY,
  Plant_id INT NULL,
  HR_ID INT NULL,
  Security_ID INT NULL,
  MaxHours DECIMAL(4,1) NOT NULL,
  BackDays INT NOT NULL DEFAULT 0
);

-- One gate pass. Approver1 = the RM (NULL when the user has none: no level 1), Approver2 = HR,
-- ReturnEntry_ID = the gate keeper, all taken from Users / the policy when the pass is made.
-- Status 0 pending, 1 approved, 2 disapproved. isCancel / isReturned are INT 0/1: the C# compares
-- them with "1"/"0", which a bit (answered True/False) would never match.
CREATE TABLE GatePass_Details (
  GatePassID INT AUTO_INCREMENT PRIMARY KEY,
  ReqNo VARCHAR(50) NULL,
  UserID INT NOT NULL,
  ReqDate DATETIME NOT NULL,
  GatePassDate DATE NOT NULL,
  Designation VARCHAR(100) NULL,
  Reason VARCHAR(1000) NULL,
  FromTime TIME NOT NULL,
  ToTime TIME NOT NULL,
  Approver1_ID INT NULL,
  Approver1_Status INT NOT NULL DEFAULT 0,
  Approver1_Date DATETIME NULL,
  Approver1_Remarks VARCHAR(1000) NULL,
  Approver2_ID INT NULL,
  Approver2_Status INT NOT NULL DEFAULT 0,
  Approver2_Date DATETIME NULL,
  Approver2_Remarks VARCHAR(1000) NULL,
  ReturnEntry_ID INT NULL,
  isCancel INT NOT NULL DEFAULT 0,
  Cancel_Date DATETIME NULL,
  CancelBy INT NULL,
  CancelRemarks VARCHAR(1000) NULL,
  isReturned INT NOT NULL DEFAULT 0,
  ReturnIntime TIME NULL,
  ReturnBy INT NULL,
  ReturnDate DATETIME NULL,
  ReturnRemarks VARCHAR(1000) NULL,
  UNIQUE KEY ux_gp_reqno (ReqNo),
  KEY ix_gp_user_date (UserID, GatePassDate)
);

DELIMITER //

-- 'H:M' text -> TIME (NULL when not a time of day, e.g. ':' when no time was given).
CREATE FUNCTION GatePass_ToTime(p_t VARCHAR(20)) RETURNS TIME DETERMINISTIC
  RETURN CASE WHEN TRIM(p_t) REGEXP '^[0-9]{1,2}:[0-9]{1,2}$'
               AND CAST(SUBSTRING_INDEX(TRIM(p_t), ':', 1) AS UNSIGNED) < 24
               AND CAST(SUBSTRING_INDEX(TRIM(p_t), ':', -1) AS UNSIGNED) < 60
              THEN MAKETIME(CAST(SUBSTRING_INDEX(TRIM(p_t), ':', 1) AS UNSIGNED),
                            CAST(SUBSTRING_INDEX(TRIM(p_t), ':', -1) AS UNSIGNED), 0) END//

DELIMITER ;

-- Every gate pass with the texts the lists and the view show. IsFinalApproved: every level it
-- has is approved and it is not cancelled.
CREATE VIEW GatePass_View AS
SELECT g.GatePassID, g.ReqNo, g.UserID, getusername(g.UserID) AS EmpName,
       g.ReqDate AS ReqDateValue, DATE_FORMAT(g.ReqDate, '%d/%m/%Y') AS ReqDate,
       g.GatePassDate AS GatePassDateValue, DATE_FORMAT(g.GatePassDate, '%d/%m/%Y') AS GatePassDate,
       IFNULL(g.Designation, '') AS Designation, IFNULL(g.Reason, '') AS Reason,
       TIME_FORMAT(g.FromTime, '%H:%i') AS FromTime, TIME_FORMAT(g.ToTime, '%H:%i') AS ToTime,
       g.Approver1_ID, g.Approver2_ID, g.ReturnEntry_ID, g.ReturnBy,
       g.Approver1_Status,
       CASE g.Approver1_Status WHEN 1 THEN 'Approved' WHEN 2 THEN 'Disapproved'
            ELSE CASE WHEN g.isCancel = 1 OR g.Approver1_ID IS NULL THEN 'NA' ELSE 'Pending' END END AS RMStatus,
       IFNULL(DATE_FORMAT(g.Approver1_Date, '%d/%m/%Y'), '') AS Approver1_Date,
       IFNULL(g.Approver1_Remarks, '') AS Approver1_Remarks,
       g.Approver2_Status,
       CASE g.Approver2_Status WHEN 1 THEN 'Approved' WHEN 2 THEN 'Disapproved'
            ELSE CASE WHEN g.isCancel = 1 OR g.Approver2_ID IS NULL OR g.Approver1_Status = 2 THEN 'NA'
                      ELSE 'Pending' END END AS HRStatus,
       IFNULL(DATE_FORMAT(g.Approver2_Date, '%d/%m/%Y'), '') AS Approver2_Date,
       IFNULL(g.Approver2_Remarks, '') AS Approver2_Remarks,
       g.isCancel,
       CASE WHEN g.isCancel = 1 THEN 'Cancelled' ELSE '' END AS CancelStatus,
       IFNULL(DATE_FORMAT(g.Cancel_Date, '%d/%m/%Y'), '') AS Cancel_Date,
       IFNULL(g.CancelRemarks, '') AS CancelRemarks,
       g.isReturned,
       IFNULL(TIME_FORMAT(g.ReturnIntime, '%H:%i'), '') AS ReturnIntime,
       CASE WHEN g.isCancel = 0 AND (g.Approver1_ID IS NULL OR g.Approver1_Status = 1)
                 AND (g.Approver2_ID IS NULL OR g.Approver2_Status = 1) THEN 1 ELSE 0 END AS IsFinalApproved,
       CASE WHEN g.isCancel = 1 THEN 'Cancelled'
            WHEN g.Approver1_Status = 2 THEN 'Disapproved by RM'
            WHEN g.Approver2_Status = 2 THEN 'Disapproved by HR'
            WHEN g.Approver1_ID IS NOT NULL AND g.Approver1_Status = 0 THEN 'Pending with RM'
            WHEN g.Approver2_ID IS NOT NULL AND g.Approver2_Status = 0 THEN 'Pending with HR'
            WHEN g.isReturned = 1 THEN 'Returned'
            ELSE 'Approved' END AS CommonStatus
FROM GatePass_Details g;

DELIMITER //

-- The requester's name and designation for the gate-pass form; no row for an unknown user.
CREATE PROCEDURE GatePass_BindDetails(p_UserId VARCHAR(20))
BEGIN
  SELECT u.UID, getusername(u.UID) AS Name, IFNULL(d.Desg_Desc, '') AS Desg_Desc
  FROM Users u LEFT JOIN Designation_Master d ON d.Desg_code = u.Desg_code
  WHERE u.UID = p_UserId;
END//

-- A new pending gate pass for @GatePassDate (MM/dd/yyyy) from @FromTime to @ToTime ('H:M').
-- The RM, the plant's HR and gate keeper (GatePass_Policy) become its approvers. OUTPUT @ReqNo
-- ('' when nothing was inserted); RETURN the new GatePassID, or: -1 the user already has a live
-- gate pass (not cancelled, not disapproved) overlapping that time; -2 unknown user or a date /
-- time that is not valid or a to-time not after the from-time; -3 longer than the policy's
-- MaxHours; -4 dated further back than the policy's BackDays.
CREATE PROCEDURE GatePass_Insert(p_UserId VARCHAR(20), p_GatePassDate VARCHAR(30), p_Designation VARCHAR(100),
  p_Reason VARCHAR(1000), p_FromTime VARCHAR(20), p_ToTime VARCHAR(20), OUT p_ReqNo VARCHAR(50))
BEGIN
  DECLARE v_date DATE DEFAULT STR_TO_DATE(NULLIF(TRIM(p_GatePassDate), ''), '%m/%d/%Y');
  DECLARE v_from TIME DEFAULT GatePass_ToTime(p_FromTime);
  DECLARE v_to TIME DEFAULT GatePass_ToTime(p_ToTime);
  DECLARE v_uid INT;
  DECLARE v_plant INT;
  DECLARE v_hr INT;
  DECLARE v_sec INT;
  DECLARE v_max DECIMAL(4,1);
  DECLARE v_back INT;
  DECLARE v_id INT;
  SET p_ReqNo = '';
  SELECT UID, Plant_id INTO v_uid, v_plant FROM Users WHERE UID = p_UserId;
  SELECT p.HR_ID, p.Security_ID, p.MaxHours, p.BackDays INTO v_hr, v_sec, v_max, v_back
    FROM GatePass_Policy p WHERE p.Plant_id = v_plant OR p.Plant_id IS NULL
    ORDER BY p.Plant_id IS NULL LIMIT 1;
  IF v_uid IS NULL OR v_date IS NULL OR v_from IS NULL OR v_to IS NULL OR v_to <= v_from THEN
    SET @ReturnValue = -2;
  ELSEIF v_max IS NOT NULL AND TIME_TO_SEC(TIMEDIFF(v_to, v_from)) > v_max * 3600 THEN
    SET @ReturnValue = -3;
  ELSEIF v_date < CURDATE() - INTERVAL IFNULL(v_back, 0) DAY THEN
    SET @ReturnValue = -4;
  ELSEIF EXISTS (SELECT 1 FROM GatePass_Details g
                 WHERE g.UserID = v_uid AND g.GatePassDate = v_date AND g.isCancel = 0
                   AND g.Approver1_Status <> 2 AND g.Approver2_Status <> 2
                   AND g.FromTime < v_to AND v_from < g.ToTime) THEN
    SET @ReturnValue = -1;
  ELSE
    INSERT INTO GatePass_Details (UserID, ReqDate, GatePassDate, Designation, Reason, FromTime, ToTime,
      Approver1_ID, Approver2_ID, ReturnEntry_ID)
    VALUES (v_uid, NOW(), v_date, p_Designation, p_Reason, v_from, v_to, GetLeaveApprover1(v_uid), v_hr, v_sec);
    SET v_id = LAST_INSERT_ID();
    SET p_ReqNo = CONCAT('GP/', YEAR(CURDATE()), '/', LPAD(v_id, 5, '0'));
    UPDATE GatePass_Details SET ReqNo = p_ReqNo WHERE GatePassID = v_id;
    SET @ReturnValue = v_id;
  END IF;
END//

-- Lists by @Type: UserView (the user's own), Pending (awaiting the user: Type Level1 as RM,
-- Level2 as HR, Level3 as gate keeper of an approved pass not yet returned), any other value =
-- archive (those the user decided as RM or HR, or whose return time the user recorded).
-- @DateType '1' filters @FromDate..@ToDate (MM/dd/yyyy, blank = open) on the request date, any
-- other value on the gate-pass date. @ReqNo is matched with LIKE ('%' = all). Newest first.
CREATE PROCEDURE GatePass_Select(p_DateType VARCHAR(10), p_FromDate VARCHAR(30), p_ToDate VARCHAR(30),
  p_UserID VARCHAR(20), p_ReqNo VARCHAR(50), p_Type VARCHAR(20))
BEGIN
  DECLARE v_from DATE DEFAULT STR_TO_DATE(NULLIF(TRIM(p_FromDate), ''), '%m/%d/%Y');
  DECLARE v_to DATE DEFAULT STR_TO_DATE(NULLIF(TRIM(p_ToDate), ''), '%m/%d/%Y');
  DECLARE v_bydate TINYINT DEFAULT IFNULL(TRIM(p_DateType) = '1', 0);
  DECLARE v_uid INT DEFAULT p_UserID;
  SELECT v.GatePassID, v.ReqNo, v.ReqDate, v.GatePassDate, v.FromTime, v.ToTime, v.Reason, v.EmpName,
         v.RMStatus, v.HRStatus, v.CommonStatus,
         CASE WHEN v.Approver1_ID = v_uid AND v.Approver1_Status = 0 AND v.isCancel = 0 THEN 'Level1'
              WHEN v.Approver2_ID = v_uid AND v.Approver2_Status = 0 AND v.isCancel = 0 THEN 'Level2'
              ELSE 'Level3' END AS Type
  FROM GatePass_View v
  WHERE v.ReqNo LIKE IFNULL(NULLIF(p_ReqNo, ''), '%')
    AND (v_from IS NULL OR CASE WHEN v_bydate = 1 THEN DATE(v.ReqDateValue) ELSE v.GatePassDateValue END >= v_from)
    AND (v_to IS NULL OR CASE WHEN v_bydate = 1 THEN DATE(v.ReqDateValue) ELSE v.GatePassDateValue END <= v_to)
    AND CASE p_Type
          WHEN 'UserView' THEN v.UserID = v_uid
          WHEN 'Pending' THEN v.isCancel = 0 AND (
                 (v.Approver1_ID = v_uid AND v.Approver1_Status = 0)
              OR (v.Approver2_ID = v_uid AND v.Approver2_Status = 0
                  AND (v.Approver1_ID IS NULL OR v.Approver1_Status = 1))
              OR (v.ReturnEntry_ID = v_uid AND v.IsFinalApproved = 1 AND v.isReturned = 0))
          ELSE (v.Approver1_ID = v_uid AND v.Approver1_Status <> 0)
            OR (v.Approver2_ID = v_uid AND v.Approver2_Status <> 0)
            OR (v.ReturnBy = v_uid)
        END
  ORDER BY v.GatePassID DESC;
END//

-- One gate pass (@ReqID = GatePassID) with its RM and HR decisions, cancellation and return.
CREATE PROCEDURE GatePass_Select_By_ID(p_ReqID VARCHAR(20))
BEGIN
  SELECT v.GatePassID, v.UserID, v.EmpName, v.ReqNo, v.ReqDate, v.GatePassDate, v.Designation, v.Reason,
         v.FromTime, v.ToTime, v.Approver1_Status, v.RMStatus, v.Approver1_Date, v.Approver1_Remarks,
         v.Approver2_Status, v.HRStatus, v.Approver2_Date, v.Approver2_Remarks,
         v.isCancel, v.CancelStatus, v.Cancel_Date, v.CancelRemarks, v.isReturned, v.ReturnIntime, v.CommonStatus
  FROM GatePass_View v WHERE v.GatePassID = p_ReqID;
END//

-- What @ActionBy does to gate pass @ReqID:
--   Level1 + 1/2: the RM approves / disapproves while it waits at level 1;
--   Level2 + 1/2: HR approves / disapproves once level 1 is approved (or there is no RM);
--   UserView + 1: the requester cancels it while nobody has decided it yet;
--   3 (Level3): the gate keeper records the return time @InTime ('H:M') of an approved pass.
-- Anything else (another user, a decided or cancelled pass, no valid in-time) changes nothing.
CREATE PROCEDURE GatePass_ApprovalAction_Update(p_ReqID VARCHAR(20), p_ActionBy VARCHAR(20),
  p_Remarks VARCHAR(1000), p_Type VARCHAR(20), p_ActionStatus INT, p_InTime VARCHAR(20))
BEGIN
  DECLARE v_in TIME DEFAULT GatePass_ToTime(p_InTime);
  IF p_Type = 'Level1' AND p_ActionStatus IN (1, 2) THEN
    UPDATE GatePass_Details
       SET Approver1_Status = p_ActionStatus, Approver1_Date = NOW(), Approver1_Remarks = p_Remarks
     WHERE GatePassID = p_ReqID AND Approver1_ID = p_ActionBy AND Approver1_Status = 0 AND isCancel = 0;
  ELSEIF p_Type = 'Level2' AND p_ActionStatus IN (1, 2) THEN
    UPDATE GatePass_Details
       SET Approver2_Status = p_ActionStatus, Approver2_Date = NOW(), Approver2_Remarks = p_Remarks
     WHERE GatePassID = p_ReqID AND Approver2_ID = p_ActionBy AND Approver2_Status = 0 AND isCancel = 0
       AND (Approver1_ID IS NULL OR Approver1_Status = 1);
  ELSEIF p_Type = 'UserView' AND p_ActionStatus = 1 THEN
    UPDATE GatePass_Details
       SET isCancel = 1, Cancel_Date = NOW(), CancelBy = p_ActionBy, CancelRemarks = p_Remarks
     WHERE GatePassID = p_ReqID AND UserID = p_ActionBy AND isCancel = 0
       AND Approver1_Status = 0 AND Approver2_Status = 0;
  ELSEIF p_ActionStatus = 3 AND v_in IS NOT NULL THEN
    UPDATE GatePass_Details g
       SET g.isReturned = 1, g.ReturnIntime = v_in, g.ReturnBy = p_ActionBy, g.ReturnDate = NOW(),
           g.ReturnRemarks = p_Remarks
     WHERE g.GatePassID = p_ReqID AND g.ReturnEntry_ID = p_ActionBy AND g.isReturned = 0 AND g.isCancel = 0
       AND (g.Approver1_ID IS NULL OR g.Approver1_Status = 1) AND (g.Approver2_ID IS NULL OR g.Approver2_Status = 1);
  END IF;
END//

DELIMITER ;
