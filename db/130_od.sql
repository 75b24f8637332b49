-- Attendance regularisation (OD): regularisation types, the policy, the requests with their RM (level 1) and HOD (level 2)
-- decisions, user cancellation and the cancellation request of an approved OD.
-- Callers: AttendanceRegularization.cs, ConAttendanceRegularization.cs, Mail_ARegularisation.cs,
-- ConLeaveModules.cs (LeaveModule.Cancel_AttReg). Contract: contract-attendance-leave.md 4.2.
-- Dates arrive as MM/dd/yyyy text (after CommonFunction.DateConvert); times as 'H:M' text.

DROP VIEW IF EXISTS AR_Regularisation_View;
DROP TABLE IF EXISTS AR_Regularisation;
DROP TABLE IF EXISTS AR_RegularisationType;
DROP TABLE IF EXISTS AR_Regularisation_Policy;
DROP FUNCTION IF EXISTS AR_TimeToMin;
DROP PROCEDURE IF EXISTS AR_Regularisation_Exists;
DROP PROCEDURE IF EXISTS Attendance_Roster_IsNightShift;
DROP PROCEDURE IF EXISTS AR_Regularisation_Insert;
DROP PROCEDURE IF EXISTS AR_RegularisationDetails_Select;
DROP PROCEDURE IF EXISTS AR_Regularisation_Select;
DROP PROCEDURE IF EXISTS AR_RegularisationApprovalAction_Update;
DROP PROCEDURE IF EXISTS AR_Regularisation_CalOnTourHours;
DROP PROCEDURE IF EXISTS AttReg_UserDetails_EditCancelStatus;
DROP PROCEDURE IF EXISTS AR_Regularisation_EditCancelReq;
DROP PROCEDURE IF EXISTS AR_Regularisation_DisapproveCancelReq;

-- Kinds of regularisation. 1, 2, 6, 7 carry one time; 3, 4, 8 a from/to time; 5 is Out-Duty /
-- On-Tour (place and tour hours). AllowFutureDate: whether the kind may be applied for a date
-- after today.
CREATE TABLE AR_RegularisationType (
  RegularisationType INT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  AllowFutureDate TINYINT(1) NOT NULL DEFAULT 0,
  isActive TINYINT(1) NOT NULL DEFAULT 1,
  SortOrder INT NOT NULL DEFAULT 0
);

-- The OD policy of a plant (Plant_id NULL = every plant without a row of its own):
-- BackDateDays: how many days back an OD may be applied for;
-- TourBackDays: how many days back the on-tour hours may be calculated (1 = from yesterday).
CREATE TABLE AR_Regularisation_Policy (
  PolicyID INT AUTO_INCREMENT PRIMARY KEY,
  Plant_id INT NULL,
  BackDateDays INT NOT NULL,
  TourBackDays INT NOT NULL
);

-- One OD request. Approver1 = the RM, Approver2 = the HOD (only when ApprovalLevel = 2), both
-- taken when the request is made. Status 0 pending, 1 approved, 2 disapproved.
-- isCancel: the request is cancelled (by the user while pending, or by the RM granting a
-- cancellation request). CanReqStatus: the user's cancellation request of an approved OD,
-- 0 none, 1 awaiting the RM, 2 disapproved by the RM, 3 granted.
CREATE TABLE AR_Regularisation (
  RegularisationID INT AUTO_INCREMENT PRIMARY KEY,
  ReqNo VARCHAR(50) NULL,
  UserID INT NOT NULL,
  RegularisationType INT NOT NULL,
  FromDate DATE NOT NULL,
  ToDate DATE NOT NULL,
  FromTime VARCHAR(10) NOT NULL,
  ToTime VARCHAR(10) NOT NULL,
  ContactNo VARCHAR(50) NULL,
  Place VARCHAR(200) NULL,
  Reason VARCHAR(1000) NULL,
  ApprovalLevel INT NOT NULL DEFAULT 1,
  Is_Onbehalf TINYINT(1) NOT NULL DEFAULT 0,
  OnBehalfId INT NULL,
  ReqDate DATETIME NOT NULL,
  Approver1_ID INT NULL,
  Approver1_Status INT NOT NULL DEFAULT 0,
  Approver1_Date DATETIME NULL,
  Approver1_Remarks VARCHAR(1000) NULL,
  Approver2_ID INT NULL,
  Approver2_Status INT NOT NULL DEFAULT 0,
  Approver2_Date DATETIME NULL,
  Approver2_Remarks VARCHAR(1000) NULL,
  isCancel TINYINT(1) NOT NULL DEFAULT 0,
  CancelBy INT NULL,
  CancelDate DATETIME NULL,
  CancelRemarks VARCHAR(1000) NULL,
  CanReqStatus INT NOT NULL DEFAULT 0,
  UsrCancelReqDate DATETIME NULL,
  UsrCancelReqRmrks VARCHAR(1000) NULL,
  CanReqActionBy INT NULL,
  CanReqActionDate DATETIME NULL,
  CanReqActionRmrks VARCHAR(1000) NULL,
  UNIQUE KEY ux_ar_reqno (ReqNo),
  KEY ix_ar_user_date (UserID, FromDate)
);

DELIMITER //

-- 'H:M' text -> minutes after midnight (NULL when not a time).
CREATE FUNCTION AR_TimeToMin(p_t VARCHAR(20)) RETURNS INT DETERMINISTIC
  RETURN TIME_TO_SEC(STR_TO_DATE(NULLIF(TRIM(p_t), ''), '%H:%i')) DIV 60//

DELIMITER ;

-- Every request with the texts the lists, the view and the mails show.
CREATE VIEW AR_Regularisation_View AS
SELECT r.RegularisationID, r.ReqNo, r.UserID, u.EMP_CODE, getusername(r.UserID) AS EmpName,
       r.RegularisationType AS RegularisationTypeID, IFNULL(t.Name, '') AS RegularisationType,
       r.FromDate AS FromDateValue, DATE_FORMAT(r.FromDate, '%d/%m/%Y') AS FromDate,
       DATE_FORMAT(r.ToDate, '%d/%m/%Y') AS ToDate,
       r.ReqDate AS ReqDateValue, DATE_FORMAT(r.ReqDate, '%d/%m/%Y') AS ReqDate,
       r.FromTime, r.ToTime, IFNULL(r.ContactNo, '') AS ContactNo, IFNULL(r.Place, '') AS Place,
       IFNULL(r.Reason, '') AS Reason, r.ApprovalLevel,
       r.Approver1_ID, r.Approver2_ID,
       IFNULL(getusername(r.Approver1_ID), '') AS RM_Name, IFNULL(getusername(r.Approver2_ID), '') AS HOD_Name,
       IFNULL(getusername(r.OnBehalfId), '') AS OnBehalfCreator,
       r.Approver1_Status,
       CASE r.Approver1_Status WHEN 1 THEN 'Approved' WHEN 2 THEN 'Disapproved'
            ELSE CASE WHEN r.isCancel = 1 THEN 'NA' ELSE 'Pending' END END AS RMStatus,
       IFNULL(DATE_FORMAT(r.Approver1_Date, '%d/%m/%Y'), '') AS Approver1_Date,
       IFNULL(r.Approver1_Remarks, '') AS Approver1_Remarks,
       r.Approver2_Status,
       CASE WHEN r.ApprovalLevel < 2 THEN ''
            WHEN r.Approver2_Status = 1 THEN 'Approved' WHEN r.Approver2_Status = 2 THEN 'Disapproved'
            WHEN r.isCancel = 1 OR r.Approver1_Status = 2 THEN 'NA' ELSE 'Pending' END AS HODStatus,
       IFNULL(DATE_FORMAT(r.Approver2_Date, '%d/%m/%Y'), '') AS Approver2_Date,
       IFNULL(r.Approver2_Remarks, '') AS Approver2_Remarks,
       r.isCancel,
       CASE WHEN r.isCancel = 1 THEN 'Cancelled' WHEN r.CanReqStatus = 1 THEN 'Cancellation Requested'
            WHEN r.CanReqStatus = 2 THEN 'Cancellation Disapproved' ELSE '' END AS CancelStatus,
       IFNULL(DATE_FORMAT(CASE WHEN r.isCancel = 1 THEN r.CancelDate WHEN r.CanReqStatus = 1 THEN r.UsrCancelReqDate
                               WHEN r.CanReqStatus = 2 THEN r.CanReqActionDate END, '%d/%m/%Y'), '') AS CancelDate,
       IFNULL(CASE WHEN r.isCancel = 1 THEN r.CancelRemarks WHEN r.CanReqStatus = 1 THEN r.UsrCancelReqRmrks
                   WHEN r.CanReqStatus = 2 THEN r.CanReqActionRmrks END, '') AS CancelRmrk,
       CASE WHEN r.isCancel = 0 AND r.Approver1_Status = 0 THEN 1 ELSE 0 END AS UsrCanStatus,
       r.CanReqStatus,
       IFNULL(DATE_FORMAT(r.UsrCancelReqDate, '%d/%m/%Y'), '') AS UsrCancelReqDate,
       IFNULL(r.UsrCancelReqRmrks, '') AS UsrCancelReqRmrks,
       CASE WHEN r.isCancel = 0 AND r.Approver1_Status = 1 AND (r.ApprovalLevel < 2 OR r.Approver2_Status = 1)
            THEN 1 ELSE 0 END AS IsFinalApproved,
       CASE WHEN r.isCancel = 1 THEN 'Cancelled'
            WHEN r.Approver1_Status = 2 OR r.Approver2_Status = 2 THEN 'Disapproved'
            WHEN r.Approver1_Status = 1 AND (r.ApprovalLevel < 2 OR r.Approver2_Status = 1)
              THEN CASE WHEN r.CanReqStatus = 1 THEN 'Cancellation Requested' ELSE 'Approved' END
            WHEN r.Approver1_Status = 0 THEN 'Pending with RM'
            ELSE 'Pending with HOD' END AS CommonStatus
FROM AR_Regularisation r
JOIN Users u ON u.UID = r.UserID
LEFT JOIN AR_RegularisationType t ON t.RegularisationType = r.RegularisationType;

DELIMITER //

-- Validates a new OD. One scalar: the error text, or NULL when the request may be made.
-- Checks: user, type, date and time; not before joining; not in the future unless the type
-- allows it; not further back than the policy's BackDateDays; no live request (not cancelled,
-- not disapproved) of the same type on the date; no live request whose span, from its from date
-- and time to its to date and time, meets this one's (@todate blank = @fromdate; a to time before
-- the from time on the same date runs past midnight).
CREATE PROCEDURE AR_Regularisation_Exists(p_fromdate VARCHAR(30), p_todate VARCHAR(30), p_time VARCHAR(20),
  p_ttime VARCHAR(20), p_uid VARCHAR(20), p_RegularisationType VARCHAR(10), p_IsOnbehalf VARCHAR(5))
BEGIN
  DECLARE v_date DATE DEFAULT ParseDateMDY(p_fromdate);
  DECLARE v_to DATE DEFAULT IFNULL(ParseDateMDY(p_todate), ParseDateMDY(p_fromdate));
  DECLARE v_s INT DEFAULT AR_TimeToMin(p_time);
  DECLARE v_e INT DEFAULT IFNULL(AR_TimeToMin(p_ttime), AR_TimeToMin(p_time));
  DECLARE v_doj DATE;
  DECLARE v_plant INT;
  DECLARE v_back INT;
  DECLARE v_typename VARCHAR(100);
  DECLARE v_future TINYINT DEFAULT 0;
  DECLARE v_msg VARCHAR(300) DEFAULT NULL;
  DECLARE v_other VARCHAR(50);

  SELECT DOJ, Plant_id INTO v_doj, v_plant FROM Users WHERE UID = p_uid;
  SELECT Name, AllowFutureDate INTO v_typename, v_future
    FROM AR_RegularisationType WHERE RegularisationType = p_RegularisationType AND isActive = 1;
  SELECT BackDateDays INTO v_back FROM AR_Regularisation_Policy
    WHERE Plant_id = v_plant OR Plant_id IS NULL ORDER BY Plant_id IS NULL LIMIT 1;
  IF v_e < v_s AND v_to = v_date THEN SET v_e = v_e + 1440; END IF;   -- a span that runs past midnight
  SET v_e = v_e + 1440 * DATEDIFF(v_to, v_date);   -- minutes after v_date's midnight

  IF NOT EXISTS (SELECT 1 FROM Users WHERE UID = p_uid) THEN
    SET v_msg = 'Invalid User.';
  ELSEIF v_typename IS NULL THEN
    SET v_msg = 'Invalid regularisation type.';
  ELSEIF v_date IS NULL THEN
    SET v_msg = 'Invalid date.';
  ELSEIF v_s IS NULL THEN
    SET v_msg = 'Invalid time.';
  ELSEIF v_doj IS NOT NULL AND v_date < v_doj THEN
    SET v_msg = 'You can not apply for OD before your date of joining.';
  ELSEIF v_date > CURDATE() AND v_future = 0 THEN
    SET v_msg = CONCAT(v_typename, ' can not be applied for a future date.');
  ELSEIF v_back IS NOT NULL AND v_date < CURDATE() - INTERVAL v_back DAY THEN
    SET v_msg = CONCAT('OD can not be applied for a date more than ', v_back, ' days back.');
  ELSEIF EXISTS (SELECT 1 FROM AR_Regularisation r
                 WHERE r.UserID = p_uid AND r.FromDate = v_date AND r.RegularisationType = p_RegularisationType
                   AND r.isCancel = 0 AND r.Approver1_Status <> 2 AND r.Approver2_Status <> 2) THEN
    SET v_msg = CONCAT('You have already applied for ', v_typename, ' on ', DATE_FORMAT(v_date, '%d/%m/%Y'), '.');
  ELSE
    SELECT r.ReqNo INTO v_other FROM AR_Regularisation r
    WHERE r.UserID = p_uid AND r.FromDate <= v_to + INTERVAL 1 DAY AND r.ToDate >= v_date - INTERVAL 1 DAY
      AND r.isCancel = 0 AND r.Approver1_Status <> 2 AND r.Approver2_Status <> 2
      AND 1440 * DATEDIFF(r.FromDate, v_date) + AR_TimeToMin(r.FromTime) <= v_e
      AND v_s <= 1440 * DATEDIFF(r.ToDate, v_date) + AR_TimeToMin(r.ToTime)
                 + CASE WHEN r.ToDate = r.FromDate AND AR_TimeToMin(r.ToTime) < AR_TimeToMin(r.FromTime) THEN 1440 ELSE 0 END
    ORDER BY r.RegularisationID LIMIT 1;
    IF v_other IS NOT NULL THEN
      SET v_msg = CONCAT('Your request ', v_other, ' already covers this time on ', DATE_FORMAT(v_date, '%d/%m/%Y'), '.');
    END IF;
  END IF;
  SELECT v_msg AS Message;
END//

-- Whether the user's shift on the date (MM/dd/yyyy; the attendance module's roster) is a night shift.
CREATE PROCEDURE Attendance_Roster_IsNightShift(p_UserID VARCHAR(20), p_RosterDate VARCHAR(30))
BEGIN
  SELECT IFNULL((SELECT s.IsNight FROM Shift_Master s
                 WHERE s.ShiftID = Attendance_ShiftID(p_UserID, ParseDateMDY(p_RosterDate))), 0) AS IsNightShift;
END//

-- A new pending OD: the RM (and with two levels the HOD) of the user become its approvers.
-- OUTPUT @ReqNo; RETURN the new RegularisationID, or 0 when the user, the date or the RM is missing.
CREATE PROCEDURE AR_Regularisation_Insert(p_UserID VARCHAR(20), p_Is_Onbehalf TINYINT, p_OnBehalfId VARCHAR(20),
  p_RegularisationType VARCHAR(10), p_FromDate VARCHAR(30), p_ToDate VARCHAR(30), p_FromTime VARCHAR(20),
  p_ToTime VARCHAR(20), p_ContactNo VARCHAR(50), p_Place VARCHAR(200), p_Reason VARCHAR(1000),
  p_ApprovalLevel VARCHAR(5), OUT p_ReqNo VARCHAR(50))
BEGIN
  DECLARE v_from DATE DEFAULT ParseDateMDY(p_FromDate);
  DECLARE v_to DATE DEFAULT IFNULL(ParseDateMDY(p_ToDate), ParseDateMDY(p_FromDate));
  DECLARE v_level INT DEFAULT IFNULL(NULLIF(TRIM(p_ApprovalLevel), ''),
                                     (SELECT ApprovalLevel FROM Module_ApprovalLevel WHERE ModuleCode = 2));
  DECLARE v_rm INT DEFAULT GetLeaveApprover1(p_UserID);
  DECLARE v_id INT;
  SET p_ReqNo = NULL;
  IF v_from IS NOT NULL AND v_rm IS NOT NULL AND EXISTS (SELECT 1 FROM Users WHERE UID = p_UserID) THEN
    INSERT INTO AR_Regularisation (UserID, RegularisationType, FromDate, ToDate, FromTime, ToTime, ContactNo, Place,
      Reason, ApprovalLevel, Is_Onbehalf, OnBehalfId, ReqDate, Approver1_ID, Approver2_ID)
    VALUES (p_UserID, p_RegularisationType, v_from, v_to, TRIM(p_FromTime), TRIM(IFNULL(NULLIF(p_ToTime, ''), p_FromTime)),
      p_ContactNo, p_Place, p_Reason, IFNULL(v_level, 1), IFNULL(p_Is_Onbehalf, 0), NULLIF(p_OnBehalfId, ''), NOW(),
      v_rm, CASE WHEN v_level = 2 THEN GetLeaveApprover2(p_UserID) END);
    SET v_id = LAST_INSERT_ID();
    SET p_ReqNo = CONCAT('OD/', YEAR(CURDATE()), '/', LPAD(v_id, 5, '0'));
    UPDATE AR_Regularisation SET ReqNo = p_ReqNo WHERE RegularisationID = v_id;
    SET @ReturnValue = v_id;
  END IF;
END//

-- Lists by @Type: UserView (the user's own), Archived (those the user decided as RM or HOD),
-- Pending (awaiting the user: Type Level1 as RM, Level2 as HOD), CancelReq (the user's approved
-- ODs that may be cancel-requested), CancelPen (cancellation requests awaiting the user as RM).
-- @DateType '1' filters @FromDate..@ToDate (MM/dd/yyyy, blank = open) on the request date, any
-- other value on the OD date. @ReqNo is matched with LIKE ('%' = all). @RegID (sent only with
-- CancelReq / CancelPen) adds nothing to @Type. Newest first.
CREATE PROCEDURE AR_RegularisationDetails_Select(p_DateType VARCHAR(10), p_FromDate VARCHAR(30), p_ToDate VARCHAR(30),
  p_UserID VARCHAR(20), p_ReqNo VARCHAR(50), p_Type VARCHAR(20), p_RegID VARCHAR(10))
BEGIN
  DECLARE v_from DATE DEFAULT ParseDateMDY(p_FromDate);
  DECLARE v_to DATE DEFAULT ParseDateMDY(p_ToDate);
  DECLARE v_bydate TINYINT DEFAULT IFNULL(TRIM(p_DateType) = '1', 0);
  DECLARE v_uid INT DEFAULT p_UserID;
  SELECT v.RegularisationID, v.ReqNo, v.EMP_CODE, v.EmpName, v.RegularisationType, v.FromDate, v.ToDate,
         v.ReqDate, v.RMStatus, v.HODStatus, v.CommonStatus, v.UsrCancelReqDate, v.UsrCancelReqRmrks,
         CASE WHEN v.Approver1_ID = v_uid AND v.Approver1_Status = 0 THEN 'Level1' ELSE 'Level2' END AS Type
  FROM AR_Regularisation_View v
  WHERE v.ReqNo LIKE IFNULL(NULLIF(p_ReqNo, ''), '%')
    AND (v_from IS NULL OR CASE WHEN v_bydate = 1 THEN DATE(v.ReqDateValue) ELSE v.FromDateValue END >= v_from)
    AND (v_to IS NULL OR CASE WHEN v_bydate = 1 THEN DATE(v.ReqDateValue) ELSE v.FromDateValue END <= v_to)
    AND CASE p_Type
          WHEN 'UserView' THEN v.UserID = v_uid
          WHEN 'Archived' THEN (v.Approver1_ID = v_uid AND v.Approver1_Status <> 0)
                            OR (v.Approver2_ID = v_uid AND v.Approver2_Status <> 0)
          WHEN 'Pending' THEN v.isCancel = 0
                          AND ((v.Approver1_ID = v_uid AND v.Approver1_Status = 0)
                            OR (v.ApprovalLevel = 2 AND v.Approver2_ID = v_uid AND v.Approver1_Status = 1 AND v.Approver2_Status = 0))
          WHEN 'CancelReq' THEN v.UserID = v_uid AND v.IsFinalApproved = 1 AND v.CanReqStatus <> 1
          WHEN 'CancelPen' THEN v.Approver1_ID = v_uid AND v.isCancel = 0 AND v.CanReqStatus = 1
          ELSE 0
        END
  ORDER BY v.RegularisationID DESC;
END//

-- One request (@ReqID = RegularisationID) with its type, approvers, decisions, cancellation and
-- whether its owner may still cancel it (UsrCanStatus 1: nothing decided yet).
CREATE PROCEDURE AR_Regularisation_Select(p_ReqID VARCHAR(20))
BEGIN
  SELECT v.UserID, v.ReqNo, v.ReqDate, v.FromDate, v.ToDate, v.FromTime, v.ToTime, v.ContactNo, v.Place, v.Reason,
         v.RegularisationType, v.RegularisationTypeID, v.RegularisationID, v.RM_Name, v.HOD_Name, v.OnBehalfCreator,
         v.Approver1_Status, v.RMStatus, v.Approver1_Date, v.Approver1_Remarks,
         v.Approver2_Status, v.HODStatus, v.Approver2_Date, v.Approver2_Remarks, v.ApprovalLevel,
         v.isCancel, v.CancelStatus, v.CancelDate, v.CancelRmrk, v.UsrCanStatus, v.CommonStatus
  FROM AR_Regularisation_View v WHERE v.RegularisationID = p_ReqID;
END//

-- An RM (Level1) or HOD (Level2) decision, @ActionStatus 1 approve / 2 disapprove, by the
-- request's approver at that level while the request waits there. When the RM approves a
-- two-level request whose HOD is the RM too (or that has no HOD), the HOD level is decided with it.
CREATE PROCEDURE AR_RegularisationApprovalAction_Update(p_ReqID VARCHAR(20), p_ActionBy VARCHAR(20),
  p_Remarks VARCHAR(1000), p_Type VARCHAR(20), p_ActionStatus INT)
BEGIN
  IF p_ActionStatus IN (1, 2) THEN
    IF p_Type = 'Level1' THEN
      UPDATE AR_Regularisation
         SET Approver1_Status = p_ActionStatus, Approver1_Date = NOW(), Approver1_Remarks = p_Remarks
       WHERE RegularisationID = p_ReqID AND Approver1_ID = p_ActionBy AND Approver1_Status = 0 AND isCancel = 0;
      IF ROW_COUNT() > 0 AND p_ActionStatus = 1 THEN
        UPDATE AR_Regularisation
           SET Approver2_ID = Approver1_ID, Approver2_Status = 1, Approver2_Date = NOW(), Approver2_Remarks = p_Remarks
         WHERE RegularisationID = p_ReqID AND ApprovalLevel = 2 AND (Approver2_ID IS NULL OR Approver2_ID = Approver1_ID);
      END IF;
    ELSEIF p_Type = 'Level2' THEN
      UPDATE AR_Regularisation
         SET Approver2_Status = p_ActionStatus, Approver2_Date = NOW(), Approver2_Remarks = p_Remarks
       WHERE RegularisationID = p_ReqID AND ApprovalLevel = 2 AND Approver2_ID = p_ActionBy
         AND Approver1_Status = 1 AND Approver2_Status = 0 AND isCancel = 0;
    END IF;
  END IF;
END//

-- On-tour hours between @FrDate and @ToDate ('MM/dd/yyyy H:M'), as 'HH:MM'. '-1' when the
-- start is further back than the policy's TourBackDays (1 = yesterday); '0' when the user has no
-- shift on the start date, a time is not valid, or the end is not after the start.
CREATE PROCEDURE AR_Regularisation_CalOnTourHours(p_UserID VARCHAR(20), p_FrDate VARCHAR(40), p_ToDate VARCHAR(40),
  p_IsOnbehalf VARCHAR(5), OUT p_TourHrs VARCHAR(20))
BEGIN
  DECLARE v_fr DATETIME DEFAULT STR_TO_DATE(NULLIF(TRIM(p_FrDate), ''), '%m/%d/%Y %H:%i');
  DECLARE v_to DATETIME DEFAULT STR_TO_DATE(NULLIF(TRIM(p_ToDate), ''), '%m/%d/%Y %H:%i');
  DECLARE v_back INT;
  DECLARE v_min INT;
  SELECT p.TourBackDays INTO v_back FROM AR_Regularisation_Policy p
    WHERE p.Plant_id = (SELECT Plant_id FROM Users WHERE UID = p_UserID) OR p.Plant_id IS NULL
    ORDER BY p.Plant_id IS NULL LIMIT 1;
  IF v_fr IS NULL OR v_to IS NULL THEN
    SET p_TourHrs = '0';
  ELSEIF DATE(v_fr) < CURDATE() - INTERVAL IFNULL(v_back, 1) DAY THEN
    SET p_TourHrs = '-1';
  ELSEIF v_to <= v_fr OR Attendance_ShiftID(p_UserID, DATE(v_fr)) IS NULL THEN
    SET p_TourHrs = '0';
  ELSE
    SET v_min = TIMESTAMPDIFF(MINUTE, v_fr, v_to);
    SET p_TourHrs = CONCAT(LPAD(v_min DIV 60, 2, '0'), ':', LPAD(v_min MOD 60, 2, '0'));
  END IF;
END//

-- Cancels an OD: by its owner while nothing is decided yet, or by its RM granting the owner's
-- cancellation request. @OutMessage says what happened (it contains 'cancelled' only on success).
CREATE PROCEDURE AttReg_UserDetails_EditCancelStatus(p_CancelBy VARCHAR(20), p_AttRegID VARCHAR(20),
  p_Remarks VARCHAR(1000), OUT p_OutMessage VARCHAR(300))
BEGIN
  DECLARE v_owner INT;
  DECLARE v_rm INT;
  DECLARE v_s1 INT;
  DECLARE v_cancel TINYINT;
  DECLARE v_canreq INT;
  SELECT UserID, Approver1_ID, Approver1_Status, isCancel, CanReqStatus
    INTO v_owner, v_rm, v_s1, v_cancel, v_canreq
    FROM AR_Regularisation WHERE RegularisationID = p_AttRegID;
  IF v_owner IS NULL THEN
    SET p_OutMessage = 'Request not found.';
  ELSEIF v_cancel = 1 THEN
    SET p_OutMessage = 'The request is no longer open: it was withdrawn before.';
  ELSEIF v_owner = p_CancelBy AND v_s1 = 0 THEN
    UPDATE AR_Regularisation SET isCancel = 1, CancelBy = p_CancelBy, CancelDate = NOW(), CancelRemarks = p_Remarks
     WHERE RegularisationID = p_AttRegID;
    SET p_OutMessage = 'Request cancelled successfully.';
  ELSEIF v_canreq = 1 AND v_rm = p_CancelBy THEN
    UPDATE AR_Regularisation SET isCancel = 1, CancelBy = p_CancelBy, CancelDate = NOW(), CancelRemarks = p_Remarks,
           CanReqStatus = 3, CanReqActionBy = p_CancelBy, CanReqActionDate = NOW(), CanReqActionRmrks = p_Remarks
     WHERE RegularisationID = p_AttRegID;
    SET p_OutMessage = 'Request cancelled successfully.';
  ELSE
    SET p_OutMessage = 'You are not allowed to cancel this request now.';
  END IF;
END//

-- The owner asks to cancel an approved OD; the RM then grants (AttReg_UserDetails_EditCancelStatus)
-- or refuses (AR_Regularisation_DisapproveCancelReq) it. 'successfully' in @OutMessage = done.
CREATE PROCEDURE AR_Regularisation_EditCancelReq(p_RegID VARCHAR(20), p_Remarks VARCHAR(1000), p_CancelBy VARCHAR(20),
  OUT p_OutMessage VARCHAR(200))
BEGIN
  DECLARE v_owner INT;
  DECLARE v_final INT;
  DECLARE v_canreq INT;
  SELECT UserID, IsFinalApproved, CanReqStatus INTO v_owner, v_final, v_canreq
    FROM AR_Regularisation_View WHERE RegularisationID = p_RegID;
  IF v_owner IS NULL OR v_owner <> p_CancelBy THEN
    SET p_OutMessage = 'Request not found.';
  ELSEIF v_final = 0 THEN
    SET p_OutMessage = 'Only an approved request can be sent for cancellation.';
  ELSEIF v_canreq = 1 THEN
    SET p_OutMessage = 'A cancellation request for this OD is already pending.';
  ELSE
    UPDATE AR_Regularisation SET CanReqStatus = 1, UsrCancelReqDate = NOW(), UsrCancelReqRmrks = p_Remarks,
           CanReqActionBy = NULL, CanReqActionDate = NULL, CanReqActionRmrks = NULL
     WHERE RegularisationID = p_RegID;
    SET p_OutMessage = 'Cancellation request sent successfully.';
  END IF;
END//

-- The RM (@CancelBy) refuses a pending cancellation request; the OD stays approved.
CREATE PROCEDURE AR_Regularisation_DisapproveCancelReq(p_RegID VARCHAR(20), p_Remarks VARCHAR(1000),
  p_CancelBy VARCHAR(20), OUT p_OutMessage VARCHAR(200))
BEGIN
  UPDATE AR_Regularisation SET CanReqStatus = 2, CanReqActionBy = p_CancelBy, CanReqActionDate = NOW(),
         CanReqActionRmrks = p_Remarks
   WHERE RegularisationID = p_RegID AND Approver1_ID = p_CancelBy AND CanReqStatus = 1 AND isCancel = 0;
  IF ROW_COUNT() > 0 THEN
    SET p_OutMessage = 'Cancellation request disapproved successfully.';
  ELSE
    SET p_OutMessage = 'No cancellation request of this OD awaits you.';
  END IF;
END//

DELIMITER ;
