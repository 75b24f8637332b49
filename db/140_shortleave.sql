-- Short leave: BAL.ShortLeave and Mail_ShortLeave (contract-attendance-leave 4.3).
--
-- A short leave is a part of one working day, inside the user's shift: a from-time and a to-time
-- taken from slots of ShortLeave_Policy.SlotMinutes, at least MinMinutes and at most MaxMinutes
-- long. The shift, week offs and holidays are the attendance module's (db/120_attendance.sql:
-- Shift_Master, Users_Shift, Attendance_Roster through Attendance_ShiftID / Attendance_IsWeekOff /
-- Attendance_HolidayName); the punches shown on date selection come from its TBLTIMEREGISTER.
--
-- ShortLeave_Details states: Approver1_Status / Approver2_Status 0 pending, 1 approved,
-- 2 disapproved; isCancel 1 = cancelled by the requester. Approver1_ID / Approver2_ID are the
-- RM / HOD at submission (GetLeaveApprover1/2); Approver2 only when ApprovalLevel = 2.
-- A request is "live" (counts for overlap and the monthly limit) while not cancelled and not
-- disapproved. It waits for its RM (Level1) while Approver1_Status = 0, then for its HOD (Level2)
-- while ApprovalLevel = 2, Approver1_Status = 1 and Approver2_Status = 0.
-- Times are the text the lists give (HH:mm); FromDT / ToDT place them on the calendar (a night
-- shift's early-morning times fall on the next day).

DROP PROCEDURE IF EXISTS ShortLeave_Policies_Select;
DROP PROCEDURE IF EXISTS ShortLeave_Policies_SelectOutTime;
DROP PROCEDURE IF EXISTS ShortLeave_SelectToTime;
DROP PROCEDURE IF EXISTS ShortLeave_Exists;
DROP PROCEDURE IF EXISTS ShortLeave_Insert;
DROP PROCEDURE IF EXISTS ShortLeave_Select;
DROP PROCEDURE IF EXISTS ShortLeave_SelectById;
DROP PROCEDURE IF EXISTS ShortLeave_Update;
DROP PROCEDURE IF EXISTS ShLeave_UserDetails_EditCancelStatus;
DROP PROCEDURE IF EXISTS ShortLeave_CheckDate;
DROP PROCEDURE IF EXISTS ShortLeave_FillToTimes;
DROP FUNCTION IF EXISTS ShortLeave_ParseTime;
DROP FUNCTION IF EXISTS ShortLeave_PolicyID;
DROP FUNCTION IF EXISTS ShortLeave_ShiftStart;
DROP FUNCTION IF EXISTS ShortLeave_ShiftEnd;
DROP FUNCTION IF EXISTS ShortLeave_At;
DROP FUNCTION IF EXISTS ShortLeave_StatusText;
DROP TABLE IF EXISTS ShortLeave_Details;
DROP TABLE IF EXISTS ShortLeave_Policy;

-- The short-leave policy, per plant (Plant_id NULL = every plant without its own row).
CREATE TABLE ShortLeave_Policy (
  PolicyID INT AUTO_INCREMENT PRIMARY KEY,
  Plant_id INT NULL,
  MaxPerMonth INT NOT NULL,           -- live short leaves allowed in one calendar month
  MinMinutes INT NOT NULL,            -- shortest short leave
  MaxMinutes INT NOT NULL,            -- longest short leave
  DefaultMinutes INT NOT NULL,        -- length proposed when a from-time is picked
  SlotMinutes INT NOT NULL,           -- step of the from/to time lists, from the shift start
  BackDays INT NOT NULL,              -- a date may be up to this many days past
  FutureDays INT NOT NULL,            -- ... and up to this many days ahead
  AllowWeekOff TINYINT(1) NOT NULL DEFAULT 0,
  AllowHoliday TINYINT(1) NOT NULL DEFAULT 0,
  IsActive TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE ShortLeave_Details (
  SLeaveID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  ReqNo VARCHAR(50) NOT NULL DEFAULT '',
  ReqDate DATETIME NOT NULL,
  LeaveDate DATE NOT NULL,
  FromTime TIME NULL,
  ToTime TIME NULL,
  FromDT DATETIME NULL,
  ToDT DATETIME NULL,
  ContactNo VARCHAR(20) NULL,
  Purpose VARCHAR(500) NULL,
  Is_Onbehalf TINYINT(1) NOT NULL DEFAULT 0,
  OnBehalfId INT NULL,
  ApprovalLevel INT NOT NULL DEFAULT 2,
  Approver1_ID INT NULL,
  Approver1_Status TINYINT NOT NULL DEFAULT 0,
  Approver1_Date DATETIME NULL,
  Approver1_Remarks VARCHAR(500) NULL,
  Approver1_By INT NULL,
  Approver2_ID INT NULL,
  Approver2_Status TINYINT NOT NULL DEFAULT 0,
  Approver2_Date DATETIME NULL,
  Approver2_Remarks VARCHAR(500) NULL,
  Approver2_By INT NULL,
  isCancel TINYINT(1) NOT NULL DEFAULT 0,
  CancelDate DATETIME NULL,
  CancelRmrk VARCHAR(500) NULL,
  CancelBy INT NULL,
  KEY ix_sl_user_date (UserID, LeaveDate),
  KEY ix_sl_appr1 (Approver1_ID),
  KEY ix_sl_appr2 (Approver2_ID)
);

DELIMITER //

-- A time of day as H:mm / HH:mm (seconds allowed); NULL for anything else.
CREATE FUNCTION ShortLeave_ParseTime(p_text VARCHAR(20)) RETURNS TIME DETERMINISTIC
BEGIN
  DECLARE t VARCHAR(20) DEFAULT TRIM(IFNULL(p_text, ''));
  IF t REGEXP '^([01]?[0-9]|2[0-3]):[0-5][0-9](:[0-5][0-9])?$' THEN
    RETURN CAST(t AS TIME);
  END IF;
  RETURN NULL;
END//

-- The active policy of the user's plant, else the general one; NULL when none.
CREATE FUNCTION ShortLeave_PolicyID(p_uid INT) RETURNS INT READS SQL DATA
  RETURN (SELECT p.PolicyID FROM ShortLeave_Policy p
          LEFT JOIN Users u ON u.UID = p_uid
          WHERE p.IsActive = 1 AND (p.Plant_id = u.Plant_id OR p.Plant_id IS NULL)
          ORDER BY p.Plant_id IS NULL, p.PolicyID LIMIT 1)//

-- Start and end of the user's shift on a date (the end is on the next day when the shift crosses
-- midnight).
CREATE FUNCTION ShortLeave_ShiftStart(p_uid INT, p_d DATE) RETURNS DATETIME READS SQL DATA
  RETURN (SELECT TIMESTAMP(p_d, s.InTime) FROM Shift_Master s WHERE s.ShiftID = Attendance_ShiftID(p_uid, p_d))//

CREATE FUNCTION ShortLeave_ShiftEnd(p_uid INT, p_d DATE) RETURNS DATETIME READS SQL DATA
  RETURN (SELECT TIMESTAMP(p_d, s.OutTime) + INTERVAL (s.OutTime <= s.InTime) DAY
          FROM Shift_Master s WHERE s.ShiftID = Attendance_ShiftID(p_uid, p_d))//

-- A time of day within the user's shift of p_d, as a date and time: the shift date, or the next
-- day for a time before the start of a shift that crosses midnight.
CREATE FUNCTION ShortLeave_At(p_uid INT, p_d DATE, p_t TIME) RETURNS DATETIME READS SQL DATA
  RETURN (SELECT TIMESTAMP(p_d, p_t) + INTERVAL (s.OutTime <= s.InTime AND p_t < s.InTime) DAY
          FROM Shift_Master s WHERE s.ShiftID = Attendance_ShiftID(p_uid, p_d))//

CREATE FUNCTION ShortLeave_StatusText(p_status INT) RETURNS VARCHAR(20) DETERMINISTIC
  RETURN CASE p_status WHEN 1 THEN 'Approved' WHEN 2 THEN 'Disapproved' ELSE 'Pending' END//

-- The date rules of the policy for user p_uid on p_d: '' when a short leave may be taken that
-- day, else the message. Checked on date selection and again on submission.
CREATE PROCEDURE ShortLeave_CheckDate(p_uid INT, p_d DATE, OUT p_flag VARCHAR(100))
BEGIN
  DECLARE v_pol INT;
  DECLARE v_max, v_back, v_future, v_used INT;
  DECLARE v_wo, v_hol TINYINT;
  DECLARE v_holiday VARCHAR(100);
  SET p_flag = '';
  SET v_pol = ShortLeave_PolicyID(p_uid);
  IF p_d IS NULL THEN
    SET p_flag = 'Please select a valid date.';
  ELSEIF NOT EXISTS (SELECT 1 FROM Users WHERE UID = p_uid) THEN
    SET p_flag = 'Invalid User Id';
  ELSEIF v_pol IS NULL THEN
    SET p_flag = 'Short leave policy is not set.';
  ELSE
    SELECT MaxPerMonth, BackDays, FutureDays, AllowWeekOff, AllowHoliday
      INTO v_max, v_back, v_future, v_wo, v_hol
    FROM ShortLeave_Policy WHERE PolicyID = v_pol;
    SET v_holiday = Attendance_HolidayName(p_uid, p_d);
    SELECT COUNT(*) INTO v_used FROM ShortLeave_Details
    WHERE UserID = p_uid AND isCancel = 0 AND Approver1_Status <> 2 AND Approver2_Status <> 2
      AND LeaveDate BETWEEN p_d - INTERVAL (DAY(p_d) - 1) DAY AND LAST_DAY(p_d);
    IF p_d < CURDATE() - INTERVAL v_back DAY THEN
      SET p_flag = CONCAT('Short leave can be applied for at most ', v_back, ' days back.');
    ELSEIF p_d > CURDATE() + INTERVAL v_future DAY THEN
      SET p_flag = CONCAT('Short leave can be applied at most ', v_future, ' days in advance.');
    ELSEIF ShortLeave_ShiftStart(p_uid, p_d) IS NULL THEN
      SET p_flag = 'Your shift is not set.';
    ELSEIF v_wo = 0 AND Attendance_IsWeekOff(p_uid, p_d) = 1 THEN
      SET p_flag = 'Short leave cannot be applied on a week off.';
    ELSEIF v_hol = 0 AND v_holiday IS NOT NULL THEN
      SET p_flag = LEFT(CONCAT('Short leave cannot be applied on a holiday (', v_holiday, ').'), 100);
    ELSEIF v_used >= v_max THEN
      SET p_flag = CONCAT('You have already applied ', v_used, ' short leaves in this month (limit ', v_max, ').');
    END IF;
  END IF;
END//

-- Fills tmp_SLToTimes with the to-times allowed after from-time p_t on the user's shift of p_d:
-- from MinMinutes to MaxMinutes after it in SlotMinutes steps, not past the shift end and (when
-- p_live = 1) not into a later live short leave of that day. Empty when p_t is not a from-time
-- the shift allows. IsDefault marks the proposed one: the longest not over DefaultMinutes.
CREATE PROCEDURE ShortLeave_FillToTimes(p_uid INT, p_d DATE, p_t TIME, p_live TINYINT)
BEGIN
  DECLARE v_pol INT DEFAULT ShortLeave_PolicyID(p_uid);
  DECLARE v_min, v_max, v_def, v_slot INT;
  DECLARE v_start, v_end, v_from, v_limit DATETIME;
  DROP TEMPORARY TABLE IF EXISTS tmp_SLToTimes;
  CREATE TEMPORARY TABLE tmp_SLToTimes (ID INT PRIMARY KEY, ToDT DATETIME NOT NULL, IsDefault TINYINT NOT NULL DEFAULT 0);
  SELECT MinMinutes, MaxMinutes, DefaultMinutes, SlotMinutes INTO v_min, v_max, v_def, v_slot
  FROM ShortLeave_Policy WHERE PolicyID = v_pol;
  SET v_start = ShortLeave_ShiftStart(p_uid, p_d);
  SET v_end = ShortLeave_ShiftEnd(p_uid, p_d);
  SET v_from = ShortLeave_At(p_uid, p_d, p_t);
  IF v_pol IS NOT NULL AND v_from IS NOT NULL AND v_from >= v_start AND v_from + INTERVAL v_min MINUTE <= v_end THEN
    SET v_limit = LEAST(v_end, v_from + INTERVAL v_max MINUTE);
    IF p_live = 1 THEN
      SET v_limit = LEAST(v_limit, IFNULL((SELECT MIN(FromDT) FROM ShortLeave_Details
                                           WHERE UserID = p_uid AND LeaveDate = p_d AND isCancel = 0
                                             AND Approver1_Status <> 2 AND Approver2_Status <> 2
                                             AND FromDT > v_from), v_limit));
    END IF;
    INSERT INTO tmp_SLToTimes (ID, ToDT)
    WITH RECURSIVE k (n) AS (
      SELECT 0 FROM DUAL WHERE v_from + INTERVAL v_min MINUTE <= v_limit
      UNION ALL
      SELECT n + 1 FROM k WHERE v_from + INTERVAL (v_min + (n + 1) * v_slot) MINUTE <= v_limit
    )
    SELECT n + 1, v_from + INTERVAL (v_min + n * v_slot) MINUTE FROM k;
    UPDATE tmp_SLToTimes SET IsDefault = 1
    WHERE ID = IFNULL((SELECT MAX(ID) FROM tmp_SLToTimes WHERE ToDT <= v_from + INTERVAL v_def MINUTE), 1);
  END IF;
END//

-- Date selection. @Flag '' and two result sets when a short leave may be taken that day:
--   0: the shift (ShiftInTime, ShiftOutTime) and the day's punches (AttFrDate, AttToDate, NULL
--      when none), all DATETIME;
--   1: the from-times: ShToTime (the value the client sends back) and ShFrTime (the text), every
--      SlotMinutes from the shift start while MinMinutes still fit before its end, leaving out
--      times inside the user's live short leaves of the day.
CREATE PROCEDURE ShortLeave_Policies_Select(p_ShLvDate VARCHAR(50), p_UserID VARCHAR(20), OUT p_Flag VARCHAR(100))
BEGIN
  DECLARE v_uid INT;
  DECLARE v_d DATE DEFAULT ParseDateMDY(p_ShLvDate);
  DECLARE v_min, v_slot INT;
  DECLARE v_start, v_end DATETIME;
  DECLARE v_flag VARCHAR(100);
  SELECT UID INTO v_uid FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);
  CALL ShortLeave_CheckDate(v_uid, v_d, v_flag);
  SET p_Flag = v_flag;
  IF v_flag = '' THEN
    SELECT MinMinutes, SlotMinutes INTO v_min, v_slot FROM ShortLeave_Policy WHERE PolicyID = ShortLeave_PolicyID(v_uid);
    SET v_start = ShortLeave_ShiftStart(v_uid, v_d);
    SET v_end = ShortLeave_ShiftEnd(v_uid, v_d);

    SELECT v_start AS ShiftInTime, v_end AS ShiftOutTime,
           (SELECT IN1 FROM TBLTIMEREGISTER WHERE UserID = v_uid AND DATEOFFICE = v_d) AS AttFrDate,
           (SELECT OUT2 FROM TBLTIMEREGISTER WHERE UserID = v_uid AND DATEOFFICE = v_d) AS AttToDate;

    WITH RECURSIVE k (n) AS (
      SELECT 0 FROM DUAL WHERE v_start + INTERVAL v_min MINUTE <= v_end
      UNION ALL
      SELECT n + 1 FROM k WHERE v_start + INTERVAL ((n + 1) * v_slot + v_min) MINUTE <= v_end
    )
    SELECT DATE_FORMAT(t.dt, '%H:%i') AS ShToTime, DATE_FORMAT(t.dt, '%H:%i') AS ShFrTime
    FROM (SELECT n, v_start + INTERVAL (n * v_slot) MINUTE AS dt FROM k) t
    WHERE NOT EXISTS (SELECT 1 FROM ShortLeave_Details s
                      WHERE s.UserID = v_uid AND s.LeaveDate = v_d AND s.isCancel = 0
                        AND s.Approver1_Status <> 2 AND s.Approver2_Status <> 2
                        AND t.dt >= s.FromDT AND t.dt < IFNULL(s.ToDT, s.FromDT + INTERVAL 1 MINUTE))
    ORDER BY t.n;
  END IF;
END//

-- From-time picked (with the date): the allowed to-times of that day, ID 1..n in order, ShToTime
-- the time; DefaultTime (on every row) is the proposed one. No rows when the from-time is not
-- allowed.
CREATE PROCEDURE ShortLeave_Policies_SelectOutTime(p_SelDate VARCHAR(50), p_UserID VARCHAR(20), p_InTime VARCHAR(20))
BEGIN
  DECLARE v_uid INT;
  DECLARE v_d DATE DEFAULT ParseDateMDY(p_SelDate);
  DECLARE v_flag VARCHAR(100) DEFAULT NULL;
  SELECT UID INTO v_uid FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);
  CALL ShortLeave_CheckDate(v_uid, v_d, v_flag);
  CALL ShortLeave_FillToTimes(v_uid, v_d, ShortLeave_ParseTime(p_InTime), 1);
  SELECT DATE_FORMAT((SELECT d.ToDT FROM tmp_SLToTimes d WHERE d.IsDefault = 1), '%H:%i') AS DefaultTime,
         DATE_FORMAT(t.ToDT, '%H:%i') AS ShToTime, t.ID
  FROM tmp_SLToTimes t
  WHERE v_flag = ''
  ORDER BY t.ID;
  DROP TEMPORARY TABLE IF EXISTS tmp_SLToTimes;
END//

-- From-time picked (no date): the to-times on the user's shift as it stands today, ShToTime the
-- value, ShFrTime the text.
CREATE PROCEDURE ShortLeave_SelectToTime(p_UserID VARCHAR(20), p_ShFrTime VARCHAR(20))
BEGIN
  DECLARE v_uid INT;
  SELECT UID INTO v_uid FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);
  CALL ShortLeave_FillToTimes(v_uid, CURDATE(), ShortLeave_ParseTime(p_ShFrTime), 0);
  SELECT DATE_FORMAT(ToDT, '%H:%i') AS ShToTime, DATE_FORMAT(ToDT, '%H:%i') AS ShFrTime
  FROM tmp_SLToTimes ORDER BY ID;
  DROP TEMPORARY TABLE IF EXISTS tmp_SLToTimes;
END//

-- Submission check (no to-time is sent): the date rules, a valid from-time inside the shift, and
-- no live short leave of the user already covering that from-time. @Flag '' = go on.
CREATE PROCEDURE ShortLeave_Exists(p_ShLvDate VARCHAR(50), p_UserID VARCHAR(20), p_FromTime VARCHAR(20), OUT p_Flag VARCHAR(100))
BEGIN
  DECLARE v_uid INT;
  DECLARE v_d DATE DEFAULT ParseDateMDY(p_ShLvDate);
  DECLARE v_t TIME DEFAULT ShortLeave_ParseTime(p_FromTime);
  DECLARE v_from, v_start, v_end DATETIME;
  DECLARE v_min INT;
  DECLARE v_flag VARCHAR(100);
  SELECT UID INTO v_uid FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);
  CALL ShortLeave_CheckDate(v_uid, v_d, v_flag);
  IF v_flag = '' THEN
    SELECT MinMinutes INTO v_min FROM ShortLeave_Policy WHERE PolicyID = ShortLeave_PolicyID(v_uid);
    SET v_start = ShortLeave_ShiftStart(v_uid, v_d);
    SET v_end = ShortLeave_ShiftEnd(v_uid, v_d);
    SET v_from = ShortLeave_At(v_uid, v_d, v_t);
    IF v_t IS NULL THEN
      SET v_flag = 'Please select a valid from time.';
    ELSEIF v_from < v_start OR v_from + INTERVAL v_min MINUTE > v_end THEN
      SET v_flag = CONCAT('From time must be within your shift (', DATE_FORMAT(v_start, '%H:%i'), ' - ',
                          DATE_FORMAT(v_end, '%H:%i'), ').');
    ELSEIF EXISTS (SELECT 1 FROM ShortLeave_Details
                   WHERE UserID = v_uid AND LeaveDate = v_d AND isCancel = 0
                     AND Approver1_Status <> 2 AND Approver2_Status <> 2
                     AND v_from >= FromDT AND v_from < IFNULL(ToDT, FromDT + INTERVAL 1 MINUTE)) THEN
      SET v_flag = 'Short leave is already applied for this date and time.';
    END IF;
  END IF;
  SET p_Flag = v_flag;
END//

-- A new pending short leave. @ReqNo = SL/<year>/<id, 5 digits>, @ShortLvID = its SLeaveID.
CREATE PROCEDURE ShortLeave_Insert(p_UserID VARCHAR(20), p_Is_Onbehalf TINYINT, p_OnBehalfId VARCHAR(20),
    p_LeaveDate VARCHAR(50), p_FromTime VARCHAR(20), p_ToTime VARCHAR(20), p_ContactNo VARCHAR(20),
    p_Purpose VARCHAR(500), p_ApprovalLevel VARCHAR(5), OUT p_ReqNo VARCHAR(50), OUT p_ShortLvID INT)
BEGIN
  DECLARE v_uid INT;
  DECLARE v_d DATE DEFAULT ParseDateMDY(p_LeaveDate);
  DECLARE v_level INT DEFAULT IF(TRIM(IFNULL(p_ApprovalLevel, '')) = '1', 1, 2);
  DECLARE v_from, v_to DATETIME;
  SELECT UID INTO v_uid FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);
  SET p_ReqNo = '';
  SET p_ShortLvID = 0;
  IF v_uid IS NOT NULL AND v_d IS NOT NULL THEN
    SET v_from = ShortLeave_At(v_uid, v_d, ShortLeave_ParseTime(p_FromTime));
    SET v_to = ShortLeave_At(v_uid, v_d, ShortLeave_ParseTime(p_ToTime));
    IF v_to IS NOT NULL AND v_from IS NOT NULL AND v_to <= v_from THEN
      SET v_to = v_to + INTERVAL 1 DAY;
    END IF;
    INSERT INTO ShortLeave_Details (UserID, ReqDate, LeaveDate, FromTime, ToTime, FromDT, ToDT, ContactNo, Purpose,
                                    Is_Onbehalf, OnBehalfId, ApprovalLevel, Approver1_ID, Approver2_ID)
    VALUES (v_uid, NOW(), v_d, ShortLeave_ParseTime(p_FromTime), ShortLeave_ParseTime(p_ToTime), v_from, v_to,
            p_ContactNo, p_Purpose, IFNULL(p_Is_Onbehalf, 0), NULLIF(TRIM(p_OnBehalfId), ''), v_level,
            GetLeaveApprover1(v_uid), IF(v_level = 2, GetLeaveApprover2(v_uid), NULL));
    SET p_ShortLvID = LAST_INSERT_ID();
    SET p_ReqNo = CONCAT('SL/', YEAR(NOW()), '/', LPAD(p_ShortLvID, 5, '0'));
    UPDATE ShortLeave_Details SET ReqNo = p_ReqNo WHERE SLeaveID = p_ShortLvID;
  END IF;
END//

-- Lists, by @Type:
--   UserView  the user's own short leaves (every user's for a super admin);
--   Archived  the short leaves the user has approved or disapproved;
--   Pending   the short leaves waiting for the user: Type Level1 (as RM) or Level2 (as HOD).
-- @DateType '1' filters @FromDate..@ToDate (MM/dd/yyyy, blank = open) on the request date, any
-- other value on the leave date. @ReqNo is a LIKE pattern ('%' = all). Newest first.
CREATE PROCEDURE ShortLeave_Select(p_DateType VARCHAR(10), p_FromDate VARCHAR(50), p_ToDate VARCHAR(50),
    p_UserID VARCHAR(20), p_ReqNo VARCHAR(50), p_Type VARCHAR(20))
BEGIN
  DECLARE v_uid INT;
  DECLARE v_admin TINYINT DEFAULT 0;
  DECLARE v_fd DATE DEFAULT ParseDateMDY(p_FromDate);
  DECLARE v_td DATE DEFAULT ParseDateMDY(p_ToDate);
  SELECT UID, ISRole INTO v_uid, v_admin FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);
  SELECT s.SLeaveID, s.ReqNo,
         TIME_FORMAT(s.FromTime, '%H:%i') AS FromTime, TIME_FORMAT(s.ToTime, '%H:%i') AS ToTime,
         DATE_FORMAT(s.ReqDate, '%d/%m/%Y') AS ReqDate, DATE_FORMAT(s.LeaveDate, '%d/%m/%Y') AS LeaveDate,
         getusername(s.UserID) AS EmpName,
         CASE WHEN s.isCancel = 1 AND s.Approver1_Status = 0 THEN 'Cancelled' ELSE ShortLeave_StatusText(s.Approver1_Status) END AS RMStatus,
         CASE WHEN s.ApprovalLevel <> 2 THEN 'NA'
              WHEN s.isCancel = 1 AND s.Approver2_Status = 0 THEN 'Cancelled'
              WHEN s.Approver1_Status = 2 THEN 'NA'
              ELSE ShortLeave_StatusText(s.Approver2_Status) END AS HODStatus,
         IFNULL(getusername(s.Approver1_ID), '') AS RMName,
         IFNULL(getusername(s.Approver2_ID), '') AS HODName,
         CASE WHEN s.isCancel = 1 THEN 'Cancelled'
              WHEN s.Approver1_Status = 2 OR s.Approver2_Status = 2 THEN 'Disapproved'
              WHEN s.Approver1_Status = 1 AND (s.ApprovalLevel <> 2 OR s.Approver2_Status = 1) THEN 'Approved'
              WHEN s.Approver1_Status = 1 THEN 'Pending with HOD'
              ELSE 'Pending with RM' END AS CommonStatus,
         CASE WHEN s.Approver1_ID = v_uid AND s.Approver1_Status = 0 THEN 'Level1' ELSE 'Level2' END AS Type
  FROM ShortLeave_Details s
  WHERE v_uid IS NOT NULL
    AND s.ReqNo LIKE IFNULL(NULLIF(p_ReqNo, ''), '%')
    AND (v_fd IS NULL OR (CASE WHEN p_DateType = '1' THEN DATE(s.ReqDate) ELSE s.LeaveDate END) >= v_fd)
    AND (v_td IS NULL OR (CASE WHEN p_DateType = '1' THEN DATE(s.ReqDate) ELSE s.LeaveDate END) <= v_td)
    AND CASE p_Type
          WHEN 'UserView' THEN s.UserID = v_uid OR v_admin = 1
          WHEN 'Archived' THEN s.Approver1_By = v_uid OR s.Approver2_By = v_uid
          WHEN 'Pending' THEN s.isCancel = 0 AND (
                 (s.Approver1_ID = v_uid AND s.Approver1_Status = 0)
              OR (s.ApprovalLevel = 2 AND s.Approver2_ID = v_uid AND s.Approver1_Status = 1 AND s.Approver2_Status = 0))
          ELSE 0
        END
  ORDER BY s.SLeaveID DESC;
END//

-- One short leave (view and mails). UsrCanStatus '1' while the requester may still cancel it
-- (not cancelled, not disapproved, the date not past).
CREATE PROCEDURE ShortLeave_SelectById(p_ReqID VARCHAR(20))
BEGIN
  SELECT s.UserID, s.ReqNo, DATE_FORMAT(s.ReqDate, '%d/%m/%Y') AS ReqDate,
         TIME_FORMAT(s.FromTime, '%H:%i') AS FromTime, TIME_FORMAT(s.ToTime, '%H:%i') AS ToTime,
         IFNULL(s.ContactNo, '') AS ContactNo, IFNULL(s.Purpose, '') AS Purpose,
         DATE_FORMAT(s.LeaveDate, '%d/%m/%Y') AS LeaveDate, s.SLeaveID,
         CASE WHEN s.Is_Onbehalf = 1 THEN IFNULL(getusername(s.OnBehalfId), '') ELSE '' END AS OnBehalfCreator,
         s.Approver1_Status, ShortLeave_StatusText(s.Approver1_Status) AS RMStatus,
         IFNULL(DATE_FORMAT(s.Approver1_Date, '%d/%m/%Y'), '') AS Approver1_Date,
         IFNULL(s.Approver1_Remarks, '') AS Approver1_Remarks,
         s.Approver2_Status, ShortLeave_StatusText(s.Approver2_Status) AS HODStatus,
         IFNULL(DATE_FORMAT(s.Approver2_Date, '%d/%m/%Y'), '') AS Approver2_Date,
         IFNULL(s.Approver2_Remarks, '') AS Approver2_Remarks,
         s.isCancel, CASE WHEN s.isCancel = 1 THEN 'Cancelled' ELSE '' END AS CancelStatus,
         IFNULL(DATE_FORMAT(s.CancelDate, '%d/%m/%Y'), '') AS CancelDate,
         IFNULL(s.CancelRmrk, '') AS CancelRmrk,
         CASE WHEN s.isCancel = 0 AND s.Approver1_Status <> 2 AND s.Approver2_Status <> 2 AND s.LeaveDate >= CURDATE()
              THEN '1' ELSE '0' END AS UsrCanStatus,
         CAST(s.ApprovalLevel AS CHAR) AS ApprovalLevel
  FROM ShortLeave_Details s
  WHERE CAST(s.SLeaveID AS CHAR) = TRIM(p_ReqID);
END//

-- Level1 (RM) / Level2 (HOD) decision, @ActionStatus 1 approve, 2 disapprove. Recorded only while
-- the request waits at that level, and only by its approver at that level or a super admin.
CREATE PROCEDURE ShortLeave_Update(p_ReqID VARCHAR(20), p_ActionBy VARCHAR(20), p_Remarks VARCHAR(500),
    p_Type VARCHAR(20), p_ActionStatus INT)
BEGIN
  DECLARE v_by INT;
  DECLARE v_admin TINYINT DEFAULT 0;
  SELECT UID, ISRole INTO v_by, v_admin FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_ActionBy);
  IF v_by IS NOT NULL AND p_ActionStatus IN (1, 2) THEN
    IF p_Type = 'Level1' THEN
      UPDATE ShortLeave_Details
      SET Approver1_Status = p_ActionStatus, Approver1_Date = NOW(), Approver1_Remarks = p_Remarks, Approver1_By = v_by
      WHERE CAST(SLeaveID AS CHAR) = TRIM(p_ReqID) AND isCancel = 0 AND Approver1_Status = 0
        AND (Approver1_ID = v_by OR v_admin = 1);
    ELSEIF p_Type = 'Level2' THEN
      UPDATE ShortLeave_Details
      SET Approver2_Status = p_ActionStatus, Approver2_Date = NOW(), Approver2_Remarks = p_Remarks, Approver2_By = v_by
      WHERE CAST(SLeaveID AS CHAR) = TRIM(p_ReqID) AND isCancel = 0 AND ApprovalLevel = 2
        AND Approver1_Status = 1 AND Approver2_Status = 0
        AND (Approver2_ID = v_by OR v_admin = 1);
    END IF;
  END IF;
END//

-- The requester (or a super admin) cancels a short leave that is not cancelled, not disapproved
-- and not past. @OutMessage contains "cancelled" only when it was cancelled (the caller then
-- sends the cancellation mail).
CREATE PROCEDURE ShLeave_UserDetails_EditCancelStatus(p_CancelBy VARCHAR(20), p_ShLeaveID VARCHAR(20),
    p_Remarks VARCHAR(500), OUT p_OutMessage VARCHAR(300))
BEGIN
  DECLARE v_by, v_owner, v_id INT;
  DECLARE v_admin TINYINT DEFAULT 0;
  DECLARE v_live TINYINT;
  DECLARE v_date DATE;
  SELECT UID, ISRole INTO v_by, v_admin FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_CancelBy);
  SELECT SLeaveID, UserID, LeaveDate, isCancel = 0 AND Approver1_Status <> 2 AND Approver2_Status <> 2
    INTO v_id, v_owner, v_date, v_live
  FROM ShortLeave_Details WHERE CAST(SLeaveID AS CHAR) = TRIM(p_ShLeaveID);
  IF v_id IS NULL THEN
    SET p_OutMessage = 'Short leave not found.';
  ELSEIF v_by IS NULL OR (v_by <> v_owner AND v_admin = 0) THEN
    SET p_OutMessage = 'Only the requester may cancel this short leave.';
  ELSEIF v_live = 0 THEN
    SET p_OutMessage = 'This short leave is already closed.';
  ELSEIF v_date < CURDATE() THEN
    SET p_OutMessage = 'A short leave of a past date cannot be withdrawn.';
  ELSE
    UPDATE ShortLeave_Details SET isCancel = 1, CancelDate = NOW(), CancelRmrk = p_Remarks, CancelBy = v_by
    WHERE SLeaveID = v_id;
    SET p_OutMessage = 'Short leave cancelled successfully.';
  END IF;
  SELECT p_OutMessage AS OutMessage;
END//

DELIMITER ;
