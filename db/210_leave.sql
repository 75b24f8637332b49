-- Leave: leave types and their rules, leave cycles (years), credits and the ledger, leave requests
-- with their RM (level 1) and HOD (level 2) decisions, cancellation, no-clubbing rules, week-off
-- credits, and the links of a leave to the comp-offs / week-offs it uses.
-- Callers: BAL/Leave.cs, BAL/ConLeave.cs, Welleto/LeaveModule/LeaveModules.cs, ConLeaveModules.cs
-- (class LeaveModule), ConLeaveModule.cs, Mail.aspx.cs (Mail_LeaveApplication).
-- Contract: contract-attendance-leave.md 2, 3, 4.1, 4.6, 5, 6, 10.
--
-- Leave cycle: LEAVE_CALCULATION_TYPE without a 'F' row = calendar years (LvCycleYear 2027 runs
-- 01/01/2027-31/12/2027); the C# compares the cycle year with the calendar year of the from date
-- (Leave.ValidateLeaves), which only lines up in calendar mode. A 'F' row makes YearBeg/YearEnd
-- fiscal (year y = 01/04/(y-1)-31/03/y); Leave_CycleMaster rows must then be fiscal too.
--
-- Leave_User_Details.LEAVE_STATUS: 0 pending with the RM; 1 approved by the RM (final when
-- ApprovalLevel = 1, else waiting for the HOD until APPROVER2_STATUS = 1); 2 disapproved;
-- 3 cancelled. "Live" leaves are 0 and 1 (C# filter "0,1"). APPROVER1 / APPROVER2 are the RM / HOD
-- at submission (GetLeaveApprover1/2); when they are the same person the RM's approval settles
-- both levels. APPROVERn_STATUS: 0 pending, 1 approved, 2 disapproved.
-- Ledger (LEAVE_GET_LEAVE_LEDGER), per type and cycle: CARRYFORWARDED and CREDITED from
-- Leave_Ledger_Credit; AVAILED = days of finally approved leaves; PENDING = days of leaves still
-- waiting for a decision; BALANCE = CARRYFORWARDED + CREDITED - AVAILED - PENDING (what may still
-- be applied for). COMP OFF (type 5) and Week Off (type 11) are pooled from their credits instead:
-- CREDITED = days of the usable credits, BALANCE = what is left of them (a leave reserves its days
-- on the credits it uses when submitted and gives them back when disapproved or cancelled).
-- Credits no balance is kept for (CREDIT_TYPE 'NA': LWP, ML, PTL) answer BALANCE 0.
--
-- Days: CALDAYS counts the days of a range for a type: working days 1; a week off
-- (Attendance_IsWeekOff, db/120_attendance.sql: roster, else the standing weekly offs, Sunday by
-- default) or a holiday of the user's plant (Holiday_Plant_Wise; a half-day holiday 0.5) counts
-- only when the type's WOFF_* / HOLIDAY_* flag for the user's category is 1 (sandwich rule).
-- Category: grade name starting with 'M' = management, 'E' = staff, else worker.
-- Half days: SECOND_HALF_STATUS 2 = the leave starts in the second half of FROM_DATE,
-- FIRST_HALF_STATUS 1 = it ends after the first half of TO_DATE; on one day either half alone is
-- half a day.
-- Dates: MM/dd/yyyy where the C# runs CommonFunction.DateConvert (CALDAYS, CheckClubbing,
-- CheckLvExistWkOffHol), dd/MM/yyyy elsewhere (LEAVE_GETDETAILS, AddEdit, the approval list, whose
-- text may still hold "\/").
-- Other modules' tables read here: LEAVE_COMPOFF_DATA (db/160_compoff.sql; this module raises
-- AvailedDays / sets LeaveApplyDate), ShortLeave_Details (db/140_shortleave.sql) and
-- AR_Regularisation (db/130_od.sql) for the overlap checks.
-- For the dashboard: Leave_PendingForApprover(uid) = the leaves waiting for that approver.

DROP PROCEDURE IF EXISTS Leave_CycleMaster_SelectForLeave;
DROP PROCEDURE IF EXISTS LEAVE_GETELIGIBLE_LEAVES;
DROP PROCEDURE IF EXISTS LEAVE_GET_LEAVE_LEDGER;
DROP PROCEDURE IF EXISTS Leave_Get_CompOff_Data;
DROP PROCEDURE IF EXISTS Leave_Get_WeekOff_Data;
DROP PROCEDURE IF EXISTS LEAVE_GETDETAILS;
DROP PROCEDURE IF EXISTS LEAVE_GETDETAILS_DAYWISE;
DROP PROCEDURE IF EXISTS LEAVE_GETLEAVES_FOR_APPROVAL;
DROP PROCEDURE IF EXISTS Leave_NoClubbingMaster_CheckClubbing;
DROP PROCEDURE IF EXISTS Leave_UserDetails_CheckLvExistWkOffHol;
DROP PROCEDURE IF EXISTS Leave_UserDetails_AddEdit;
DROP PROCEDURE IF EXISTS Leave_UserDetails_GetLvHfStatus;
DROP PROCEDURE IF EXISTS Leave_UserDetails_EditApprovalStatus;
DROP PROCEDURE IF EXISTS Leave_UserDetails_EditCancelStatus;
DROP PROCEDURE IF EXISTS Leave_CompOff_IsExpiryViolation;
DROP PROCEDURE IF EXISTS leave_requisitionBy_ID;
DROP PROCEDURE IF EXISTS Leave_ReleaseCredits;
DROP PROCEDURE IF EXISTS Leave_UseCredits;
DROP FUNCTION IF EXISTS CALDAYS;
DROP FUNCTION IF EXISTS Leave_UserCategory;
DROP FUNCTION IF EXISTS Leave_DayValue;
DROP FUNCTION IF EXISTS Leave_IsOffDay;
DROP FUNCTION IF EXISTS Leave_NetDays;
DROP FUNCTION IF EXISTS Leave_SlotStart;
DROP FUNCTION IF EXISTS Leave_SlotEnd;
DROP FUNCTION IF EXISTS Leave_Conflict;
DROP FUNCTION IF EXISTS Leave_CycleYear;
DROP FUNCTION IF EXISTS Leave_IsEligible;
DROP FUNCTION IF EXISTS Leave_IsFinal;
DROP FUNCTION IF EXISTS Leave_IsPendingWith;
DROP FUNCTION IF EXISTS Leave_PendingForApprover;
DROP FUNCTION IF EXISTS Leave_LevelText;
DROP FUNCTION IF EXISTS Leave_FinalStatusText;
DROP FUNCTION IF EXISTS Leave_HalfLabel;
DROP TABLE IF EXISTS Leave_CompOff_Link;
DROP TABLE IF EXISTS Leave_WeekOff_Link;
DROP TABLE IF EXISTS Leave_WeekOff_Data;
DROP TABLE IF EXISTS Leave_User_Details;
DROP TABLE IF EXISTS Leave_Ledger_Credit;
DROP TABLE IF EXISTS Leave_NoClubbingMaster;
DROP TABLE IF EXISTS LEAVE_TYPE_MASTER;
DROP TABLE IF EXISTS Leave_CycleMaster;
DROP TABLE IF EXISTS LEAVE_CALCULATION_TYPE;

-- 'F' = fiscal leave years; no 'F' row (the seed has 'C') = calendar years.
CREATE TABLE LEAVE_CALCULATION_TYPE (
  CAL_TYPE CHAR(1) NOT NULL
);

-- The leave years.
CREATE TABLE Leave_CycleMaster (
  LvCycleYear INT PRIMARY KEY,
  LvCycleName VARCHAR(50) NOT NULL,
  StartDate DATE NOT NULL,
  EndDate DATE NOT NULL,
  IsActive TINYINT(1) NOT NULL DEFAULT 1
);

-- Leave types and their rules. 5 = COMP OFF and 11 = Week Off are fixed by the C#.
--   LEAVE_LOCNID: plant the type belongs to (0 = every plant).
--   CREDIT_TYPE: 'Yearly' (credited per cycle), 'Earned' (comp-off credits), 'WeekOff' (week-off
--     credits), 'NA' (no balance kept).
--   MAXIMUM_FREQUENCY: requests a year (0 = no limit); MAXIMUM_TAKEN: days over all live leaves
--     of the type (0 = no limit); MINIMUM_TAKEN: least days a request; AT_ATIME_TAKEN: most days a
--     request (0 = no limit); BACKDATE_/FUTUREDATE_GRACEPERIOD: days back allowed / days of notice.
--   WOFF_* / HOLIDAY_*: 1 = week offs / holidays inside the range count as leave days, for
--     management / staff / worker grades.
--   PROBATION: 1 = may be taken in the first 180 days after joining; DAYSFORNEWEMP: days after
--     joining before the type may be taken; ALLOWMARRIED: 1 = married employees only (Users.DOA
--     set); ALLOWED_GENDER: 'M', 'F' or '' (all).
--   CERTIFICATE: a document is asked for above this many days (-1 = never).
--   COMPOFFEXPIRE (COMP OFF): 1 = comp-offs are taken one by one before each one's expiry
--     date (the app lists them and the request names them); 0 = they are a pooled balance.
--   STATUS: 'Y' active.
CREATE TABLE LEAVE_TYPE_MASTER (
  LEAVE_TYPE INT PRIMARY KEY,
  LEAVE_LOCNID INT NOT NULL DEFAULT 0,
  LEAVE_NAME VARCHAR(100) NOT NULL,
  LEAVE_NAME_SYSTEM VARCHAR(20) NOT NULL,
  CREDIT_TYPE VARCHAR(20) NOT NULL DEFAULT 'Yearly',
  MAXIMUM_FREQUENCY INT NOT NULL DEFAULT 0,
  MAXIMUM_TAKEN DECIMAL(6,1) NOT NULL DEFAULT 0,
  MINIMUM_TAKEN DECIMAL(6,1) NOT NULL DEFAULT 0,
  AT_ATIME_TAKEN INT NOT NULL DEFAULT 0,
  BACKDATE_GRACEPERIOD INT NOT NULL DEFAULT 0,
  FUTUREDATE_GRACEPERIOD INT NOT NULL DEFAULT 0,
  WOFF_MANAGEMENT TINYINT NOT NULL DEFAULT 0,
  WOFF_STAFF TINYINT NOT NULL DEFAULT 0,
  WOFF_WORKER TINYINT NOT NULL DEFAULT 0,
  HOLIDAY_MANAGEMENT TINYINT NOT NULL DEFAULT 0,
  HOLIDAY_STAFF TINYINT NOT NULL DEFAULT 0,
  HOLIDAY_WORKER TINYINT NOT NULL DEFAULT 0,
  ALLOW_HALFDAY TINYINT(1) NOT NULL DEFAULT 0,
  PROBATION TINYINT NOT NULL DEFAULT 1,
  DAYSFORNEWEMP INT NOT NULL DEFAULT 0,
  ALLOWMARRIED TINYINT NOT NULL DEFAULT 0,
  ALLOWED_GENDER CHAR(1) NOT NULL DEFAULT '',
  PRIORITY INT NOT NULL DEFAULT 0,
  CERTIFICATE INT NOT NULL DEFAULT -1,
  COMPOFFEXPIRE TINYINT NOT NULL DEFAULT 0,
  STATUS CHAR(1) NOT NULL DEFAULT 'Y',
  COMPOFFALLOWFLAG TINYINT NOT NULL DEFAULT 0
);

-- LEAVE_TYPE may not be taken next to (before or after, week offs and holidays between not
-- counting) a live leave of NOCLUB_LEAVE_TYPE.
CREATE TABLE Leave_NoClubbingMaster (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  LEAVE_TYPE INT NOT NULL,
  NOCLUB_LEAVE_TYPE INT NOT NULL,
  UNIQUE KEY ux_noclub (LEAVE_TYPE, NOCLUB_LEAVE_TYPE)
);

-- Opening balance (carried forward) and credit of a user, cycle and type.
CREATE TABLE Leave_Ledger_Credit (
  UID INT NOT NULL,
  LvCycleYear INT NOT NULL,
  LEAVE_TYPE INT NOT NULL,
  CARRYFORWARDED DECIMAL(6,1) NOT NULL DEFAULT 0,
  CREDITED DECIMAL(6,1) NOT NULL DEFAULT 0,
  PRIMARY KEY (UID, LvCycleYear, LEAVE_TYPE)
);

CREATE TABLE Leave_User_Details (
  Leave_ID INT AUTO_INCREMENT PRIMARY KEY,
  Req_No VARCHAR(50) NULL,
  UID INT NOT NULL,
  LEAVE_TYPE INT NOT NULL,
  FROM_DATE DATE NOT NULL,
  TO_DATE DATE NOT NULL,
  NO_OF_DAYS DECIMAL(5,1) NOT NULL,
  REASON VARCHAR(500) NULL,
  ADDRESS VARCHAR(500) NULL,
  CONTACT_NO VARCHAR(50) NULL,
  FIRST_HALF_STATUS TINYINT NOT NULL DEFAULT 0,
  SECOND_HALF_STATUS TINYINT NOT NULL DEFAULT 0,
  DELIVERY_DATE DATE NULL,
  FILE_NAME VARCHAR(200) NULL,
  LEAVE_STATUS TINYINT NOT NULL DEFAULT 0,
  LEAVE_YEAR INT NOT NULL,
  REQ_DATE DATETIME NOT NULL,
  OnBehalfId INT NULL,
  ApprovalLevel INT NOT NULL DEFAULT 1,
  APPROVER1 INT NULL,
  APPROVER1_STATUS TINYINT NOT NULL DEFAULT 0,
  APPROVER1_DATE DATETIME NULL,
  APPROVER1_REMARKS VARCHAR(500) NULL,
  APPROVER2 INT NULL,
  APPROVER2_STATUS TINYINT NOT NULL DEFAULT 0,
  APPROVER2_DATE DATETIME NULL,
  APPROVER2_REMARKS VARCHAR(500) NULL,
  CancelledBy INT NULL,
  CancelledOn DATETIME NULL,
  CancelRmrks VARCHAR(500) NULL,
  UNIQUE KEY ux_leave_reqno (Req_No),
  KEY ix_leave_user (UID, FROM_DATE),
  KEY ix_leave_appr1 (APPROVER1),
  KEY ix_leave_appr2 (APPROVER2)
);

-- Week offs worked / not given that may be taken later as leave type 11.
CREATE TABLE Leave_WeekOff_Data (
  WeekOffID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  WeekOffDate DATE NOT NULL,
  NoOfDays DECIMAL(3,1) NOT NULL DEFAULT 1,
  Remarks VARCHAR(200) NULL,
  AvailedDays DECIMAL(3,1) NOT NULL DEFAULT 0,
  ExpiryDate DATE NULL,
  IsActive TINYINT(1) NOT NULL DEFAULT 1,
  KEY ix_wo_user (UserID, WeekOffDate)
);

-- The days a leave took from each comp-off / week-off credit.
CREATE TABLE Leave_CompOff_Link (
  Leave_ID INT NOT NULL,
  CompOffID INT NOT NULL,
  Days DECIMAL(3,1) NOT NULL,
  PRIMARY KEY (Leave_ID, CompOffID)
);

CREATE TABLE Leave_WeekOff_Link (
  Leave_ID INT NOT NULL,
  WeekOffID INT NOT NULL,
  Days DECIMAL(3,1) NOT NULL,
  PRIMARY KEY (Leave_ID, WeekOffID)
);

DELIMITER //

-- 'M' management, 'S' staff, 'W' worker, from the grade name.
CREATE FUNCTION Leave_UserCategory(p_uid INT) RETURNS CHAR(1) READS SQL DATA
  RETURN (SELECT CASE WHEN g.grade_name LIKE 'M%' THEN 'M' WHEN g.grade_name LIKE 'E%' THEN 'S' ELSE 'W' END
          FROM Users u LEFT JOIN Grade_Master g ON g.Grade_id = u.Grade_id WHERE u.UID = p_uid)//

-- 1 when the date is a week off or a full holiday of the user's plant.
CREATE FUNCTION Leave_IsOffDay(p_uid INT, p_d DATE) RETURNS TINYINT READS SQL DATA
BEGIN
  IF Attendance_IsWeekOff(p_uid, p_d) = 1 THEN RETURN 1; END IF;
  RETURN EXISTS (SELECT 1 FROM Holiday_Plant_Wise h JOIN Users u ON u.Plant_id = h.Plant_id
                 WHERE u.UID = p_uid AND h.Holiday_Date = p_d AND h.HalfDay = 0);
END//

-- What one date counts as for a leave of a type (see the header).
CREATE FUNCTION Leave_DayValue(p_uid INT, p_type INT, p_d DATE) RETURNS DECIMAL(3,1) READS SQL DATA
BEGIN
  DECLARE v_cat CHAR(1) DEFAULT Leave_UserCategory(p_uid);
  DECLARE v_woff, v_hol TINYINT DEFAULT 0;
  DECLARE v_half TINYINT DEFAULT NULL;
  SELECT CASE v_cat WHEN 'M' THEN WOFF_MANAGEMENT WHEN 'S' THEN WOFF_STAFF ELSE WOFF_WORKER END,
         CASE v_cat WHEN 'M' THEN HOLIDAY_MANAGEMENT WHEN 'S' THEN HOLIDAY_STAFF ELSE HOLIDAY_WORKER END
    INTO v_woff, v_hol
  FROM LEAVE_TYPE_MASTER WHERE LEAVE_TYPE = p_type;
  IF Attendance_IsWeekOff(p_uid, p_d) = 1 THEN
    RETURN IF(v_woff = 1, 1, 0);
  END IF;
  SET v_half = (SELECT MIN(h.HalfDay) FROM Holiday_Plant_Wise h JOIN Users u ON u.Plant_id = h.Plant_id
                WHERE u.UID = p_uid AND h.Holiday_Date = p_d);
  IF v_half IS NOT NULL THEN
    RETURN IF(v_hol = 1, 1, IF(v_half = 1, 0.5, 0));
  END IF;
  RETURN 1;
END//

-- Chargeable days of the inclusive range (dates MM/dd/yyyy) for the user and type; 0, never
-- NULL, when the range is empty or a date is unreadable. The C# applies the half days.
CREATE FUNCTION CALDAYS(p_FROMDATE VARCHAR(50), p_TODATE VARCHAR(50), p_UID INT, p_LEAVETYPE INT)
  RETURNS DECIMAL(5,1) READS SQL DATA
BEGIN
  DECLARE d DATE DEFAULT ParseDateMDY(p_FROMDATE);
  DECLARE e DATE DEFAULT ParseDateMDY(p_TODATE);
  DECLARE n DECIMAL(5,1) DEFAULT 0;
  IF d IS NULL OR e IS NULL OR DATEDIFF(e, d) > 400 THEN RETURN 0; END IF;
  WHILE d <= e DO
    SET n = n + Leave_DayValue(p_UID, p_LEAVETYPE, d);
    SET d = d + INTERVAL 1 DAY;
  END WHILE;
  RETURN n;
END//

-- Days of a request with its half days, as Leave.CalDays computes them
-- (p_sh = starts in the second half of the from date, p_fh = ends after the first half of the to date).
CREATE FUNCTION Leave_NetDays(p_uid INT, p_type INT, p_from DATE, p_to DATE, p_sh TINYINT, p_fh TINYINT)
  RETURNS DECIMAL(5,1) READS SQL DATA
BEGIN
  DECLARE n DECIMAL(5,1) DEFAULT CALDAYS(DATE_FORMAT(p_from, '%m/%d/%Y'), DATE_FORMAT(p_to, '%m/%d/%Y'), p_uid, p_type);
  IF p_from = p_to THEN
    IF p_sh = 1 AND p_fh = 1 THEN RETURN 1; END IF;
    IF p_sh = 1 OR p_fh = 1 THEN RETURN 0.5; END IF;
    RETURN n;
  END IF;
  RETURN n - 0.5 * p_sh - 0.5 * p_fh;
END//

-- A request as half-day slots (2 a day): first and last slot covered.
CREATE FUNCTION Leave_SlotStart(p_from DATE, p_to DATE, p_sh TINYINT, p_fh TINYINT) RETURNS INT DETERMINISTIC
  RETURN TO_DAYS(p_from) * 2 + CASE WHEN p_from = p_to THEN IF(p_sh = 1 AND p_fh = 0, 1, 0) ELSE IF(p_sh = 1, 1, 0) END//

CREATE FUNCTION Leave_SlotEnd(p_from DATE, p_to DATE, p_sh TINYINT, p_fh TINYINT) RETURNS INT DETERMINISTIC
  RETURN TO_DAYS(p_to) * 2 + CASE WHEN p_from = p_to THEN IF(p_fh = 1 AND p_sh = 0, 0, 1) ELSE IF(p_fh = 1, 0, 1) END//

-- '' when the range is free, else why not: a live leave of the user covering any of the same
-- half days, a live short leave on one of the dates, or a live OD touching the range.
CREATE FUNCTION Leave_Conflict(p_uid INT, p_from DATE, p_to DATE, p_sh TINYINT, p_fh TINYINT) RETURNS VARCHAR(300) READS SQL DATA
BEGIN
  DECLARE v_msg VARCHAR(300) DEFAULT NULL;
  DECLARE s INT DEFAULT Leave_SlotStart(p_from, p_to, p_sh, p_fh);
  DECLARE e INT DEFAULT Leave_SlotEnd(p_from, p_to, p_sh, p_fh);
  SET v_msg = (SELECT CONCAT('You have already applied ', t.LEAVE_NAME, ' (', l.Req_No, ') from ',
                             DATE_FORMAT(l.FROM_DATE, '%d/%m/%Y'), ' to ', DATE_FORMAT(l.TO_DATE, '%d/%m/%Y'), '.')
               FROM Leave_User_Details l JOIN LEAVE_TYPE_MASTER t ON t.LEAVE_TYPE = l.LEAVE_TYPE
               WHERE l.UID = p_uid AND l.LEAVE_STATUS IN (0, 1)
                 AND l.FROM_DATE <= p_to AND l.TO_DATE >= p_from
                 AND Leave_SlotStart(l.FROM_DATE, l.TO_DATE, IF(l.SECOND_HALF_STATUS = 2, 1, 0), IF(l.FIRST_HALF_STATUS = 1, 1, 0)) <= e
                 AND Leave_SlotEnd(l.FROM_DATE, l.TO_DATE, IF(l.SECOND_HALF_STATUS = 2, 1, 0), IF(l.FIRST_HALF_STATUS = 1, 1, 0)) >= s
               ORDER BY l.FROM_DATE LIMIT 1);
  IF v_msg IS NOT NULL THEN RETURN v_msg; END IF;
  SET v_msg = (SELECT CONCAT('You have already applied short leave (', s.ReqNo, ') on ', DATE_FORMAT(s.LeaveDate, '%d/%m/%Y'), '.')
               FROM ShortLeave_Details s
               WHERE s.UserID = p_uid AND s.LeaveDate BETWEEN p_from AND p_to
                 AND s.isCancel = 0 AND s.Approver1_Status <> 2 AND s.Approver2_Status <> 2
               ORDER BY s.LeaveDate LIMIT 1);
  IF v_msg IS NOT NULL THEN RETURN v_msg; END IF;
  SET v_msg = (SELECT CONCAT('You have already applied OD (', a.ReqNo, ') on ', DATE_FORMAT(a.FromDate, '%d/%m/%Y'), '.')
               FROM AR_Regularisation a
               WHERE a.UserID = p_uid AND a.FromDate <= p_to AND a.ToDate >= p_from
                 AND a.isCancel = 0 AND a.Approver1_Status <> 2 AND a.Approver2_Status <> 2
               ORDER BY a.FromDate LIMIT 1);
  RETURN IFNULL(v_msg, '');
END//

-- The leave cycle a date falls in (NULL when none).
CREATE FUNCTION Leave_CycleYear(p_d DATE) RETURNS INT READS SQL DATA
  RETURN (SELECT LvCycleYear FROM Leave_CycleMaster WHERE IsActive = 1 AND p_d BETWEEN StartDate AND EndDate
          ORDER BY LvCycleYear LIMIT 1)//

-- 1 when the user may take the type: active, of the user's plant, gender, marital status, days
-- since joining and probation.
CREATE FUNCTION Leave_IsEligible(p_uid INT, p_type INT) RETURNS TINYINT READS SQL DATA
  RETURN EXISTS (
    SELECT 1 FROM LEAVE_TYPE_MASTER t JOIN Users u ON u.UID = p_uid
    WHERE t.LEAVE_TYPE = p_type AND t.STATUS = 'Y'
      AND (t.LEAVE_LOCNID = 0 OR t.LEAVE_LOCNID = u.Plant_id)
      AND (t.ALLOWED_GENDER = '' OR (t.ALLOWED_GENDER = 'M' AND u.Gender = 1) OR (t.ALLOWED_GENDER = 'F' AND u.Gender = 2))
      AND (t.ALLOWMARRIED = 0 OR u.DOA IS NOT NULL)
      AND (u.DOJ IS NULL OR DATEDIFF(CURDATE(), u.DOJ) >= t.DAYSFORNEWEMP)
      AND (t.PROBATION = 1 OR u.DOJ IS NULL OR DATEDIFF(CURDATE(), u.DOJ) >= 180))//

-- 1 when a leave is finally approved.
CREATE FUNCTION Leave_IsFinal(p_status INT, p_level INT, p_a2 INT) RETURNS TINYINT DETERMINISTIC
  RETURN p_status = 1 AND (p_level < 2 OR p_a2 = 1)//

-- 1 when the leave waits for p_uid: as RM (status 0) or as HOD (RM approved, HOD pending).
CREATE FUNCTION Leave_IsPendingWith(p_uid INT, p_status INT, p_level INT, p_a1 INT, p_a2id INT, p_a2 INT) RETURNS TINYINT DETERMINISTIC
  RETURN (p_status = 0 AND p_a1 = p_uid) OR (p_status = 1 AND p_level = 2 AND p_a2 = 0 AND p_a2id = p_uid)//

CREATE FUNCTION Leave_PendingForApprover(p_uid INT) RETURNS INT READS SQL DATA
  RETURN (SELECT COUNT(*) FROM Leave_User_Details
          WHERE Leave_IsPendingWith(p_uid, LEAVE_STATUS, ApprovalLevel, APPROVER1, APPROVER2, APPROVER2_STATUS) = 1)//

-- Text of one approval level: 0 pending (or cancelled / not reached), 1 approved, 2 disapproved.
CREATE FUNCTION Leave_LevelText(p_levelstatus INT, p_leavestatus INT) RETURNS VARCHAR(20) DETERMINISTIC
  RETURN CASE p_levelstatus WHEN 1 THEN 'Approved' WHEN 2 THEN 'Disapproved'
              ELSE CASE p_leavestatus WHEN 3 THEN 'Cancelled' WHEN 2 THEN 'NA' ELSE 'Pending' END END//

CREATE FUNCTION Leave_FinalStatusText(p_status INT, p_level INT, p_a2 INT) RETURNS VARCHAR(30) DETERMINISTIC
  RETURN CASE p_status WHEN 0 THEN 'Pending' WHEN 2 THEN 'Disapproved' WHEN 3 THEN 'Cancelled'
              ELSE IF(Leave_IsFinal(p_status, p_level, p_a2) = 1, 'Approved', 'Pending with HOD') END//

-- Label of the from date ('S') or to date ('F') of a leave.
CREATE FUNCTION Leave_HalfLabel(p_which CHAR(1), p_from DATE, p_to DATE, p_sh INT, p_fh INT) RETURNS VARCHAR(20) DETERMINISTIC
  RETURN CASE
           WHEN p_from = p_to AND p_sh = 2 AND p_fh = 1 THEN 'Full Day'
           WHEN p_from = p_to AND p_fh = 1 THEN 'First Half'
           WHEN p_from = p_to AND p_sh = 2 THEN 'Second Half'
           WHEN p_which = 'S' AND p_sh = 2 THEN 'Second Half'
           WHEN p_which = 'F' AND p_fh = 1 THEN 'First Half'
           ELSE 'Full Day' END//

-- The leave years from the user's joining onwards; SelYear 1 = the year today is in.
CREATE PROCEDURE Leave_CycleMaster_SelectForLeave(p_UserID VARCHAR(20))
BEGIN
  SELECT c.LvCycleYear, c.LvCycleName,
         CASE WHEN CURDATE() BETWEEN c.StartDate AND c.EndDate THEN 1 ELSE 0 END AS SelYear
  FROM Leave_CycleMaster c JOIN Users u ON CAST(u.UID AS CHAR) = TRIM(p_UserID)
  WHERE c.IsActive = 1 AND c.EndDate >= IFNULL(u.DOJ, '1900-01-01')
  ORDER BY c.LvCycleYear;
END//

-- @LEAVE_TYPE 0: the types the user may take (LEAVE_TYPE, LEAVE_NAME); else that type's rules
-- (no row when the user may not take it). No minimum / maximum is answered as NULL (the C# takes
-- any text but '' and '0' as a limit, and a decimal 0 reads "0.0").
CREATE PROCEDURE LEAVE_GETELIGIBLE_LEAVES(p_UID VARCHAR(20), p_LEAVE_TYPE INT)
BEGIN
  DECLARE v_uid INT DEFAULT (SELECT UID FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UID));
  IF IFNULL(p_LEAVE_TYPE, 0) = 0 THEN
    SELECT t.LEAVE_TYPE, t.LEAVE_NAME
    FROM LEAVE_TYPE_MASTER t
    WHERE Leave_IsEligible(v_uid, t.LEAVE_TYPE) = 1
    ORDER BY t.PRIORITY, t.LEAVE_TYPE;
  ELSE
    SELECT t.LEAVE_TYPE, t.LEAVE_NAME, t.LEAVE_NAME_SYSTEM, t.CREDIT_TYPE, t.AT_ATIME_TAKEN,
           t.CERTIFICATE AS AttachDocAfterDays, t.FUTUREDATE_GRACEPERIOD, t.BACKDATE_GRACEPERIOD,
           t.MAXIMUM_FREQUENCY, t.ALLOW_HALFDAY,
           NULLIF(t.MINIMUM_TAKEN, 0) AS MINIMUM_TAKEN, NULLIF(t.MAXIMUM_TAKEN, 0) AS MAXIMUM_TAKEN, t.ALLOWED_GENDER
    FROM LEAVE_TYPE_MASTER t
    WHERE t.LEAVE_TYPE = p_LEAVE_TYPE AND Leave_IsEligible(v_uid, t.LEAVE_TYPE) = 1;
  END IF;
END//

-- The ledger of a user for a cycle (@YEAR; 0/NULL = the current one), one row a type (@LEAVE_TYPE
-- 0 = every active type of the user's plant, @EXCLUDELEAVETYPE a comma list to leave out).
-- @FROMDATE / @ASONDATE (dd/MM/yyyy, '' = none) limit the leaves counted to those from / up to
-- that date. @IsUserView 1 leaves out the types no balance is kept for. @PlantID is not used.
CREATE PROCEDURE LEAVE_GET_LEAVE_LEDGER(p_YEAR INT, p_UID INT, p_LEAVE_TYPE INT, p_FROMDATE VARCHAR(30),
  p_ASONDATE VARCHAR(30), p_EXCLUDELEAVETYPE VARCHAR(200), p_IsUserView TINYINT, p_PlantID INT)
BEGIN
  DECLARE v_year INT DEFAULT IFNULL(NULLIF(p_YEAR, 0), Leave_CycleYear(CURDATE()));
  DECLARE v_from DATE DEFAULT ParseDateDMY(p_FROMDATE);
  DECLARE v_ason DATE DEFAULT ParseDateDMY(p_ASONDATE);
  DECLARE v_plant INT DEFAULT (SELECT Plant_id FROM Users WHERE UID = p_UID);

  SELECT x.LEAVE_TYPE, x.LEAVE_NAME, x.LEAVE_NAME_SYSTEM, x.ALLOWED_GENDER, x.CARRYFORWARDED, x.CREDITED,
         x.AVAILED, x.PENDING,
         CASE WHEN x.CREDIT_TYPE = 'NA' THEN 0
              WHEN x.LEAVE_TYPE IN (5, 11) THEN x.POOL
              ELSE x.CARRYFORWARDED + x.CREDITED - x.AVAILED - x.PENDING END AS BALANCE
  FROM (
    SELECT t.LEAVE_TYPE, t.LEAVE_NAME, t.LEAVE_NAME_SYSTEM, t.ALLOWED_GENDER, t.CREDIT_TYPE, t.PRIORITY,
           CAST(IFNULL(c.CARRYFORWARDED, 0) AS DECIMAL(6,1)) AS CARRYFORWARDED,
           CAST(CASE t.LEAVE_TYPE
                  WHEN 5 THEN (SELECT IFNULL(SUM(o.NoOfDays), 0) FROM LEAVE_COMPOFF_DATA o
                               WHERE o.UserID = p_UID AND o.IsApproved = 1 AND o.isCancel = 0
                                 AND (o.ExpiryDate IS NULL OR o.ExpiryDate >= CURDATE()))
                  WHEN 11 THEN (SELECT IFNULL(SUM(w.NoOfDays), 0) FROM Leave_WeekOff_Data w
                                WHERE w.UserID = p_UID AND w.IsActive = 1 AND (w.ExpiryDate IS NULL OR w.ExpiryDate >= CURDATE()))
                  ELSE IFNULL(c.CREDITED, 0) END AS DECIMAL(6,1)) AS CREDITED,
           CAST((SELECT IFNULL(SUM(l.NO_OF_DAYS), 0) FROM Leave_User_Details l
                 WHERE l.UID = p_UID AND l.LEAVE_TYPE = t.LEAVE_TYPE AND l.LEAVE_YEAR = v_year
                   AND Leave_IsFinal(l.LEAVE_STATUS, l.ApprovalLevel, l.APPROVER2_STATUS) = 1
                   AND (v_from IS NULL OR l.FROM_DATE >= v_from) AND (v_ason IS NULL OR l.FROM_DATE <= v_ason)) AS DECIMAL(6,1)) AS AVAILED,
           CAST((SELECT IFNULL(SUM(l.NO_OF_DAYS), 0) FROM Leave_User_Details l
                 WHERE l.UID = p_UID AND l.LEAVE_TYPE = t.LEAVE_TYPE AND l.LEAVE_YEAR = v_year
                   AND l.LEAVE_STATUS IN (0, 1) AND Leave_IsFinal(l.LEAVE_STATUS, l.ApprovalLevel, l.APPROVER2_STATUS) = 0
                   AND (v_from IS NULL OR l.FROM_DATE >= v_from) AND (v_ason IS NULL OR l.FROM_DATE <= v_ason)) AS DECIMAL(6,1)) AS PENDING,
           CAST(CASE t.LEAVE_TYPE
                  WHEN 5 THEN (SELECT IFNULL(SUM(o.NoOfDays - o.AvailedDays), 0) FROM LEAVE_COMPOFF_DATA o
                               WHERE o.UserID = p_UID AND o.IsApproved = 1 AND o.isCancel = 0
                                 AND (o.ExpiryDate IS NULL OR o.ExpiryDate >= CURDATE()))
                  WHEN 11 THEN (SELECT IFNULL(SUM(w.NoOfDays - w.AvailedDays), 0) FROM Leave_WeekOff_Data w
                                WHERE w.UserID = p_UID AND w.IsActive = 1 AND (w.ExpiryDate IS NULL OR w.ExpiryDate >= CURDATE()))
                  ELSE 0 END AS DECIMAL(6,1)) AS POOL
    FROM LEAVE_TYPE_MASTER t
    LEFT JOIN Leave_Ledger_Credit c ON c.UID = p_UID AND c.LvCycleYear = v_year AND c.LEAVE_TYPE = t.LEAVE_TYPE
    WHERE t.STATUS = 'Y' AND (t.LEAVE_LOCNID = 0 OR t.LEAVE_LOCNID = v_plant)
      AND (IFNULL(p_LEAVE_TYPE, 0) = 0 OR t.LEAVE_TYPE = p_LEAVE_TYPE)
      AND (IFNULL(p_EXCLUDELEAVETYPE, '') = '' OR FIND_IN_SET(t.LEAVE_TYPE, REPLACE(p_EXCLUDELEAVETYPE, ' ', '')) = 0)
      AND (IFNULL(p_IsUserView, 0) = 0 OR t.CREDIT_TYPE <> 'NA')
      AND EXISTS (SELECT 1 FROM Users WHERE UID = p_UID)
  ) x
  ORDER BY x.PRIORITY, x.LEAVE_TYPE;
END//

-- The user's approved, unexpired comp-offs with something left.
CREATE PROCEDURE Leave_Get_CompOff_Data(p_UserID VARCHAR(20))
BEGIN
  SELECT o.CompOffID, DATE_FORMAT(o.CompOffDate, '%d/%m/%Y') AS COMPOFFDATE, o.NoOfDays AS NOOFDAYS,
         DATE_FORMAT(o.ReqDate, '%d/%m/%Y') AS REQDATE, o.AvailedDays AS AVAILEDDAYS,
         CAST(o.NoOfDays - o.AvailedDays AS DECIMAL(3,1)) AS BALANCE,
         IFNULL(DATE_FORMAT(o.ExpiryDate, '%d/%m/%Y'), '') AS EXPIRYDATE
  FROM LEAVE_COMPOFF_DATA o
  WHERE CAST(o.UserID AS CHAR) = TRIM(p_UserID) AND o.IsApproved = 1 AND o.isCancel = 0
    AND o.NoOfDays > o.AvailedDays AND (o.ExpiryDate IS NULL OR o.ExpiryDate >= CURDATE())
  ORDER BY o.CompOffDate;
END//

-- The user's week-off credits with something left.
CREATE PROCEDURE Leave_Get_WeekOff_Data(p_UserID VARCHAR(20))
BEGIN
  SELECT w.WeekOffID, DATE_FORMAT(w.WeekOffDate, '%d/%m/%Y') AS WeekOffDate, w.NoOfDays AS NOOFDAYS,
         IFNULL(w.Remarks, '') AS Remarks, w.AvailedDays AS AVAILEDDAYS,
         CAST(w.NoOfDays - w.AvailedDays AS DECIMAL(3,1)) AS BALANCE
  FROM Leave_WeekOff_Data w
  WHERE CAST(w.UserID AS CHAR) = TRIM(p_UserID) AND w.IsActive = 1 AND w.NoOfDays > w.AvailedDays
    AND (w.ExpiryDate IS NULL OR w.ExpiryDate >= CURDATE())
  ORDER BY w.WeekOffDate;
END//

-- Leave requests by any of the filters ('' / NULL / 0 = no filter). Dates dd/MM/yyyy.
--   @LEAVE_STATUS comma list; leave dates: the leave touches the range; @RM_UID / @HOD_UID: the
--   approvers; @RM_HOD_UID: leaves that user has acted on as RM or HOD; @CANCELLATIONELIGIBLEDATES:
--   leaves not yet begun on that date; @ORDERBY 'REQNO' = newest request first, else by from date.
CREATE PROCEDURE LEAVE_GETDETAILS(p_UID VARCHAR(20), p_LEAVE_STATUS VARCHAR(50),
  p_FROM_LEAVE_DATE VARCHAR(30), p_TO_LEAVE_DATE VARCHAR(30), p_FROM_SUBMISSION_DATE VARCHAR(30), p_TO_SUBMISSION_DATE VARCHAR(30),
  p_FROM_RM_APPROVED_DATE VARCHAR(30), p_TO_RM_APPROVED_DATE VARCHAR(30), p_FROM_HOD_APPROVED_DATE VARCHAR(30), p_TO_HOD_APPROVED_DATE VARCHAR(30),
  p_REQ_NO VARCHAR(50), p_RM_UID VARCHAR(20), p_HOD_UID VARCHAR(20), p_RM_HOD_UID VARCHAR(20),
  p_CANCELLATIONELIGIBLEDATES VARCHAR(30), p_ORDERBY VARCHAR(20), p_LEAVE_TYPE INT)
BEGIN
  DECLARE v_fl DATE DEFAULT ParseDateDMY(p_FROM_LEAVE_DATE);
  DECLARE v_tl DATE DEFAULT ParseDateDMY(p_TO_LEAVE_DATE);
  DECLARE v_fs DATE DEFAULT ParseDateDMY(p_FROM_SUBMISSION_DATE);
  DECLARE v_ts DATE DEFAULT ParseDateDMY(p_TO_SUBMISSION_DATE);
  DECLARE v_fr DATE DEFAULT ParseDateDMY(p_FROM_RM_APPROVED_DATE);
  DECLARE v_tr DATE DEFAULT ParseDateDMY(p_TO_RM_APPROVED_DATE);
  DECLARE v_fh DATE DEFAULT ParseDateDMY(p_FROM_HOD_APPROVED_DATE);
  DECLARE v_th DATE DEFAULT ParseDateDMY(p_TO_HOD_APPROVED_DATE);
  DECLARE v_ce DATE DEFAULT ParseDateDMY(p_CANCELLATIONELIGIBLEDATES);
  DECLARE v_uid VARCHAR(20) DEFAULT NULLIF(TRIM(IFNULL(p_UID, '')), '');
  DECLARE v_st VARCHAR(50) DEFAULT NULLIF(REPLACE(IFNULL(p_LEAVE_STATUS, ''), ' ', ''), '');
  DECLARE v_req VARCHAR(50) DEFAULT NULLIF(TRIM(IFNULL(p_REQ_NO, '')), '');
  DECLARE v_rm VARCHAR(20) DEFAULT NULLIF(TRIM(IFNULL(p_RM_UID, '')), '');
  DECLARE v_hod VARCHAR(20) DEFAULT NULLIF(TRIM(IFNULL(p_HOD_UID, '')), '');
  DECLARE v_acted VARCHAR(20) DEFAULT NULLIF(TRIM(IFNULL(p_RM_HOD_UID, '')), '');

  SELECT l.Leave_ID AS LEAVE_ID, l.UID, l.LEAVE_STATUS, l.Req_No AS REQ_NO,
         DATE_FORMAT(l.REQ_DATE, '%d/%m/%Y') AS REQ_DATE, t.LEAVE_NAME, l.LEAVE_TYPE,
         DATE_FORMAT(l.FROM_DATE, '%d/%m/%Y') AS FROM_DATE, DATE_FORMAT(l.TO_DATE, '%d/%m/%Y') AS TO_DATE,
         l.NO_OF_DAYS, IFNULL(l.CONTACT_NO, '') AS CONTACT_NO, IFNULL(l.REASON, '') AS REASON,
         IFNULL(l.ADDRESS, '') AS ADDRESS,
         IFNULL(getusername(l.OnBehalfId), '') AS OnBehalfCreator,
         IFNULL(getusername(l.APPROVER1), '') AS RMName,
         Leave_LevelText(l.APPROVER1_STATUS, l.LEAVE_STATUS) AS RM_STATUS,
         IFNULL(DATE_FORMAT(l.APPROVER1_DATE, '%d/%m/%Y'), '') AS APPROVER1_DATE,
         IFNULL(l.APPROVER1_REMARKS, '') AS APPROVER1_REMARKS,
         IF(l.ApprovalLevel = 2, IFNULL(getusername(l.APPROVER2), ''), '') AS HODName,
         IF(l.ApprovalLevel = 2, IF(l.APPROVER1_STATUS = 2, 'NA', Leave_LevelText(l.APPROVER2_STATUS, l.LEAVE_STATUS)), '') AS HOD_STATUS,
         IFNULL(DATE_FORMAT(l.APPROVER2_DATE, '%d/%m/%Y'), '') AS APPROVER2_DATE,
         IFNULL(l.APPROVER2_REMARKS, '') AS APPROVER2_REMARKS,
         IFNULL(DATE_FORMAT(l.CancelledOn, '%d/%m/%Y'), '') AS CancelledOn,
         IFNULL(getusername(l.CancelledBy), '') AS CancelledBy,
         IFNULL(l.CancelRmrks, '') AS CancelRmrks,
         IFNULL(DATE_FORMAT(l.DELIVERY_DATE, '%d/%m/%Y'), '') AS DELIVERY_DATE,
         IF(IFNULL(l.FILE_NAME, '') = '', '', CONCAT(l.LEAVE_YEAR, '/', l.Req_No, '-', l.FILE_NAME)) AS FILE_NAME,
         Leave_FinalStatusText(l.LEAVE_STATUS, l.ApprovalLevel, l.APPROVER2_STATUS) AS LEAVE_FINAL_STATUS,
         IF(l.LEAVE_STATUS = 3, 'Cancelled', 'Applied') AS USER_STATUS,
         l.ApprovalLevel, u.EMP_CODE, getusername(u.UID) AS EMP_FULL_NAME
  FROM Leave_User_Details l
  JOIN LEAVE_TYPE_MASTER t ON t.LEAVE_TYPE = l.LEAVE_TYPE
  JOIN Users u ON u.UID = l.UID
  WHERE (v_uid IS NULL OR CAST(l.UID AS CHAR) = v_uid)
    AND (v_st IS NULL OR FIND_IN_SET(l.LEAVE_STATUS, v_st) > 0)
    AND (v_fl IS NULL OR l.TO_DATE >= v_fl) AND (v_tl IS NULL OR l.FROM_DATE <= v_tl)
    AND (v_fs IS NULL OR DATE(l.REQ_DATE) >= v_fs) AND (v_ts IS NULL OR DATE(l.REQ_DATE) <= v_ts)
    AND (v_fr IS NULL OR DATE(l.APPROVER1_DATE) >= v_fr) AND (v_tr IS NULL OR DATE(l.APPROVER1_DATE) <= v_tr)
    AND (v_fh IS NULL OR DATE(l.APPROVER2_DATE) >= v_fh) AND (v_th IS NULL OR DATE(l.APPROVER2_DATE) <= v_th)
    AND (v_req IS NULL OR l.Req_No = v_req)
    AND (v_rm IS NULL OR CAST(l.APPROVER1 AS CHAR) = v_rm)
    AND (v_hod IS NULL OR CAST(l.APPROVER2 AS CHAR) = v_hod)
    AND (v_acted IS NULL OR (CAST(l.APPROVER1 AS CHAR) = v_acted AND l.APPROVER1_STATUS <> 0)
                         OR (l.ApprovalLevel = 2 AND CAST(l.APPROVER2 AS CHAR) = v_acted AND l.APPROVER2_STATUS <> 0))
    AND (v_ce IS NULL OR l.FROM_DATE >= v_ce)
    AND (IFNULL(p_LEAVE_TYPE, 0) = 0 OR l.LEAVE_TYPE = p_LEAVE_TYPE)
  ORDER BY CASE WHEN p_ORDERBY = 'REQNO' THEN -l.Leave_ID ELSE 0 END, l.FROM_DATE, l.Leave_ID;
END//

-- One row a day of the user's leaves (@LEAVE_STATUS comma list, @LEAVE_TYPE 0 = all, leave dates
-- dd/MM/yyyy or ''), DAYS = what the day counted (half days at the ends).
CREATE PROCEDURE LEAVE_GETDETAILS_DAYWISE(p_UID VARCHAR(20), p_LEAVE_STATUS VARCHAR(50),
  p_FROM_LEAVE_DATE VARCHAR(30), p_TO_LEAVE_DATE VARCHAR(30), p_LEAVE_TYPE INT)
BEGIN
  DECLARE v_fl DATE DEFAULT ParseDateDMY(p_FROM_LEAVE_DATE);
  DECLARE v_tl DATE DEFAULT ParseDateDMY(p_TO_LEAVE_DATE);
  DECLARE v_st VARCHAR(50) DEFAULT NULLIF(REPLACE(IFNULL(p_LEAVE_STATUS, ''), ' ', ''), '');
  WITH RECURSIVE d (Leave_ID, UID, LEAVE_TYPE, DT, FROM_DATE, TO_DATE, SH, FH) AS (
    SELECT l.Leave_ID, l.UID, l.LEAVE_TYPE, l.FROM_DATE, l.FROM_DATE, l.TO_DATE,
           IF(l.SECOND_HALF_STATUS = 2, 1, 0), IF(l.FIRST_HALF_STATUS = 1, 1, 0)
    FROM Leave_User_Details l
    WHERE CAST(l.UID AS CHAR) = TRIM(p_UID)
      AND (v_st IS NULL OR FIND_IN_SET(l.LEAVE_STATUS, v_st) > 0)
      AND (IFNULL(p_LEAVE_TYPE, 0) = 0 OR l.LEAVE_TYPE = p_LEAVE_TYPE)
      AND DATEDIFF(l.TO_DATE, l.FROM_DATE) <= 400
    UNION ALL
    SELECT Leave_ID, UID, LEAVE_TYPE, DT + INTERVAL 1 DAY, FROM_DATE, TO_DATE, SH, FH FROM d WHERE DT < TO_DATE
  )
  SELECT d.Leave_ID AS LEAVE_ID, DATE_FORMAT(d.DT, '%d/%m/%Y') AS LEAVE_DATE,
         CAST(CASE WHEN d.FROM_DATE = d.TO_DATE THEN Leave_NetDays(d.UID, d.LEAVE_TYPE, d.DT, d.DT, d.SH, d.FH)
                   WHEN d.DT = d.FROM_DATE AND d.SH = 1 THEN LEAST(Leave_DayValue(d.UID, d.LEAVE_TYPE, d.DT), 0.5)
                   WHEN d.DT = d.TO_DATE AND d.FH = 1 THEN LEAST(Leave_DayValue(d.UID, d.LEAVE_TYPE, d.DT), 0.5)
                   ELSE Leave_DayValue(d.UID, d.LEAVE_TYPE, d.DT) END AS DECIMAL(3,1)) AS DAYS
  FROM d
  WHERE (v_fl IS NULL OR d.DT >= v_fl) AND (v_tl IS NULL OR d.DT <= v_tl)
  ORDER BY d.DT, d.Leave_ID;
END//

-- Leaves waiting for @RM_HOD_ID: as RM (status 0) or as HOD (RM approved). Dates dd/MM/yyyy as the
-- app sent them ("\/" allowed), '' = no filter; @ReqNo '' = all.
CREATE PROCEDURE LEAVE_GETLEAVES_FOR_APPROVAL(p_FROM_LEAVE_DATE VARCHAR(30), p_TO_LEAVE_DATE VARCHAR(30),
  p_FROM_SUBMISSION_DATE VARCHAR(30), p_TO_SUBMISSION_DATE VARCHAR(30), p_RM_HOD_ID INT, p_ORDERBY VARCHAR(20), p_ReqNo VARCHAR(50))
BEGIN
  DECLARE v_fl DATE DEFAULT ParseDateDMY(p_FROM_LEAVE_DATE);
  DECLARE v_tl DATE DEFAULT ParseDateDMY(p_TO_LEAVE_DATE);
  DECLARE v_fs DATE DEFAULT ParseDateDMY(p_FROM_SUBMISSION_DATE);
  DECLARE v_ts DATE DEFAULT ParseDateDMY(p_TO_SUBMISSION_DATE);
  SELECT l.Leave_ID AS LEAVE_ID, l.UID, u.EMP_CODE, getusername(u.UID) AS EMP_FULL_NAME, l.Req_No AS REQ_NO,
         DATE_FORMAT(l.FROM_DATE, '%d/%m/%Y') AS FROM_DATE, DATE_FORMAT(l.TO_DATE, '%d/%m/%Y') AS TO_DATE,
         DATE_FORMAT(l.REQ_DATE, '%d/%m/%Y') AS REQ_DATE, t.LEAVE_NAME, l.NO_OF_DAYS,
         IF(l.LEAVE_STATUS = 0, 'RM', 'HOD') AS RM_HOD_FLAG
  FROM Leave_User_Details l
  JOIN LEAVE_TYPE_MASTER t ON t.LEAVE_TYPE = l.LEAVE_TYPE
  JOIN Users u ON u.UID = l.UID
  WHERE Leave_IsPendingWith(p_RM_HOD_ID, l.LEAVE_STATUS, l.ApprovalLevel, l.APPROVER1, l.APPROVER2, l.APPROVER2_STATUS) = 1
    AND (v_fl IS NULL OR l.TO_DATE >= v_fl) AND (v_tl IS NULL OR l.FROM_DATE <= v_tl)
    AND (v_fs IS NULL OR DATE(l.REQ_DATE) >= v_fs) AND (v_ts IS NULL OR DATE(l.REQ_DATE) <= v_ts)
    AND (IFNULL(p_ReqNo, '') = '' OR l.Req_No = p_ReqNo)
  ORDER BY CASE WHEN p_ORDERBY = 'REQNO' THEN -l.Leave_ID ELSE 0 END, l.FROM_DATE, l.Leave_ID;
END//

-- One row (IsClubExist 1, NoClubLvNames) when the range (dates MM/dd/yyyy) sits next to a live
-- leave of a type @Leave_Type may not be clubbed with; no row otherwise. The half-day flags are
-- read by value ('2' = starts in the second half, '1' = ends after the first half).
CREATE PROCEDURE Leave_NoClubbingMaster_CheckClubbing(p_Leave_Type VARCHAR(10), p_FromDate VARCHAR(30), p_ToDate VARCHAR(30),
  p_SndHfLv VARCHAR(5), p_FstHfLv VARCHAR(5), p_UserID VARCHAR(20))
BEGIN
  DECLARE v_uid INT DEFAULT (SELECT UID FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID));
  DECLARE v_from DATE DEFAULT ParseDateMDY(p_FromDate);
  DECLARE v_to DATE DEFAULT ParseDateMDY(p_ToDate);
  DECLARE v_sh TINYINT DEFAULT IF(TRIM(p_SndHfLv) = '2' OR TRIM(p_FstHfLv) = '2', 1, 0);
  DECLARE v_fh TINYINT DEFAULT IF(TRIM(p_FstHfLv) = '1' OR TRIM(p_SndHfLv) = '1', 1, 0);
  DECLARE v_prev, v_next DATE;
  DECLARE v_names VARCHAR(500);
  DECLARE v_club TINYINT(1) DEFAULT 1;
  DECLARE k INT DEFAULT 0;
  IF v_uid IS NOT NULL AND v_from IS NOT NULL AND v_to IS NOT NULL THEN
    -- the working days just before and after the range
    SET v_prev = v_from - INTERVAL 1 DAY;
    WHILE k < 15 AND Leave_IsOffDay(v_uid, v_prev) = 1 DO SET v_prev = v_prev - INTERVAL 1 DAY; SET k = k + 1; END WHILE;
    SET k = 0, v_next = v_to + INTERVAL 1 DAY;
    WHILE k < 15 AND Leave_IsOffDay(v_uid, v_next) = 1 DO SET v_next = v_next + INTERVAL 1 DAY; SET k = k + 1; END WHILE;
    SELECT GROUP_CONCAT(DISTINCT t.LEAVE_NAME ORDER BY t.LEAVE_NAME SEPARATOR ', ') INTO v_names
    FROM Leave_User_Details l
    JOIN Leave_NoClubbingMaster n ON n.NOCLUB_LEAVE_TYPE = l.LEAVE_TYPE AND CAST(n.LEAVE_TYPE AS CHAR) = TRIM(p_Leave_Type)
    JOIN LEAVE_TYPE_MASTER t ON t.LEAVE_TYPE = l.LEAVE_TYPE
    WHERE l.UID = v_uid AND l.LEAVE_STATUS IN (0, 1)
      AND (   -- ends just before: the new leave takes the whole from date, the old one the whole to date
              (l.TO_DATE >= v_prev AND l.TO_DATE < v_from
               AND (v_sh = 0 OR (v_from = v_to AND v_fh = 1))
               AND (l.FIRST_HALF_STATUS <> 1 OR (l.FROM_DATE = l.TO_DATE AND l.SECOND_HALF_STATUS = 2)))
           OR -- starts just after
              (l.FROM_DATE <= v_next AND l.FROM_DATE > v_to
               AND (v_fh = 0 OR (v_from = v_to AND v_sh = 1))
               AND (l.SECOND_HALF_STATUS <> 2 OR (l.FROM_DATE = l.TO_DATE AND l.FIRST_HALF_STATUS = 1))));
    IF v_names IS NOT NULL THEN
      SELECT v_club AS IsClubExist, v_names AS NoClubLvNames;
    END IF;
  END IF;
END//

-- The checks of a range before it is offered: row 0 Flag = '' when fine, else the reason. Dates
-- MM/dd/yyyy. The half-day flags are read by value (the C# passes them crosswise). @Year: the
-- leave year chosen in the app ('' = not checked).
CREATE PROCEDURE Leave_UserDetails_CheckLvExistWkOffHol(p_UserID VARCHAR(20), p_FrDate VARCHAR(30), p_ToDate VARCHAR(30),
  p_LeaveType VARCHAR(10), p_CalLeaveDays DOUBLE, p_SndHfStatus VARCHAR(5), p_FstHfStatus VARCHAR(5),
  p_OnBehalf VARCHAR(5), p_Year VARCHAR(10))
BEGIN
  DECLARE v_uid INT DEFAULT (SELECT UID FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID));
  DECLARE v_from DATE DEFAULT ParseDateMDY(p_FrDate);
  DECLARE v_to DATE DEFAULT ParseDateMDY(p_ToDate);
  DECLARE v_type INT DEFAULT CAST(NULLIF(TRIM(p_LeaveType), '') AS SIGNED);
  DECLARE v_sh TINYINT DEFAULT IF(TRIM(p_SndHfStatus) = '2' OR TRIM(p_FstHfStatus) = '2', 1, 0);
  DECLARE v_fh TINYINT DEFAULT IF(TRIM(p_FstHfStatus) = '1' OR TRIM(p_SndHfStatus) = '1', 1, 0);
  DECLARE v_sys VARCHAR(20);
  DECLARE v_name VARCHAR(100);
  DECLARE v_half, v_count_off TINYINT DEFAULT 0;
  DECLARE v_flag VARCHAR(300) DEFAULT '';
  DECLARE v_cycle INT;

  SELECT LEAVE_NAME_SYSTEM, LEAVE_NAME, ALLOW_HALFDAY,
         IF(WOFF_MANAGEMENT + WOFF_STAFF + WOFF_WORKER + HOLIDAY_MANAGEMENT + HOLIDAY_STAFF + HOLIDAY_WORKER > 0, 1, 0)
    INTO v_sys, v_name, v_half, v_count_off
  FROM LEAVE_TYPE_MASTER WHERE LEAVE_TYPE = v_type;

  IF v_uid IS NULL THEN
    SET v_flag = 'Invalid user.';
  ELSEIF v_from IS NULL OR v_to IS NULL THEN
    SET v_flag = 'Invalid From Date or To Date.';
  ELSEIF v_to < v_from THEN
    SET v_flag = 'To date should not be before from date.';
  ELSEIF v_sys IS NULL OR Leave_IsEligible(v_uid, v_type) = 0 THEN
    SET v_flag = 'You are not eligible for this leave type.';
  ELSEIF (v_sh = 1 OR v_fh = 1) AND v_half = 0 THEN
    SET v_flag = CONCAT('Half day is not allowed for ', v_name, '.');
  END IF;
  IF v_flag = '' AND TRIM(IFNULL(p_Year, '')) <> '' THEN
    SET v_cycle = Leave_CycleYear(v_from);
    IF v_cycle IS NULL OR CAST(v_cycle AS CHAR) <> TRIM(p_Year) THEN
      SET v_flag = CONCAT('The from date is not in the leave year ', TRIM(p_Year), '.');
    ELSEIF v_sys NOT IN ('ML', 'LWP') AND IFNULL(Leave_CycleYear(v_to), -1) <> v_cycle THEN
      SET v_flag = CONCAT('The to date is not in the leave year ', TRIM(p_Year), '.');
    END IF;
  END IF;
  IF v_flag = '' THEN
    SET v_flag = Leave_Conflict(v_uid, v_from, v_to, v_sh, v_fh);
  END IF;
  IF v_flag = '' AND IFNULL(p_CalLeaveDays, 0) <= 0 THEN
    SET v_flag = 'The selected dates are week offs or holidays.';
  END IF;
  IF v_flag = '' AND v_count_off = 1 AND (Leave_IsOffDay(v_uid, v_from) = 1 OR Leave_IsOffDay(v_uid, v_to) = 1) THEN
    SET v_flag = CONCAT(v_name, ' can not start or end on a week off or holiday.');
  END IF;
  SELECT v_flag AS Flag;
END//

-- Take @p_days from the named credits (comma list; NULL = the oldest usable ones) of a COMP OFF
-- (5) or Week Off (11) leave and link them to the leave. p_msg: '' or the reason it could not.
CREATE PROCEDURE Leave_UseCredits(p_leave INT, p_uid INT, p_type INT, p_ids VARCHAR(1000), p_leavedate DATE,
  p_days DECIMAL(5,1), OUT p_msg VARCHAR(300))
BEGIN
  DECLARE v_left DECIMAL(5,1) DEFAULT p_days;
  DECLARE v_id INT;
  DECLARE v_bal DECIMAL(3,1);
  DECLARE v_take DECIMAL(3,1);
  DECLARE v_ids VARCHAR(1000) DEFAULT NULLIF(REPLACE(IFNULL(p_ids, ''), ' ', ''), '');
  SET p_msg = '';
  IF p_type = 5 THEN
    -- named comp-offs must be the user's, approved, not cancelled, not used up, not expired by the leave date
    IF v_ids IS NOT NULL THEN
      SET p_msg = IFNULL((SELECT CONCAT('Comp off ', IFNULL(NULLIF(o.ReqNo, ''), o.CompOffID), ' of ', DATE_FORMAT(o.CompOffDate, '%d/%m/%Y'),
                                        IF(o.ExpiryDate IS NOT NULL AND o.ExpiryDate < p_leavedate,
                                           CONCAT(' expires on ', DATE_FORMAT(o.ExpiryDate, '%d/%m/%Y'), ', before the leave.'),
                                           ' can not be used.'))
                          FROM LEAVE_COMPOFF_DATA o
                          WHERE FIND_IN_SET(o.CompOffID, v_ids) > 0
                            AND (o.UserID <> p_uid OR o.IsApproved = 0 OR o.isCancel = 1 OR o.NoOfDays <= o.AvailedDays
                                 OR (o.ExpiryDate IS NOT NULL AND o.ExpiryDate < p_leavedate))
                          ORDER BY o.CompOffDate LIMIT 1), '');
      IF p_msg = '' AND (SELECT COUNT(*) FROM LEAVE_COMPOFF_DATA WHERE FIND_IN_SET(CompOffID, v_ids) > 0)
                        < (LENGTH(v_ids) - LENGTH(REPLACE(v_ids, ',', '')) + 1) THEN
        SET p_msg = 'A selected comp off does not exist.';
      END IF;
    END IF;
    WHILE p_msg = '' AND v_left > 0 DO
      SET v_id = NULL;
      SELECT o.CompOffID, o.NoOfDays - o.AvailedDays INTO v_id, v_bal
      FROM LEAVE_COMPOFF_DATA o
      WHERE o.UserID = p_uid AND o.IsApproved = 1 AND o.isCancel = 0 AND o.NoOfDays > o.AvailedDays
        AND (o.ExpiryDate IS NULL OR o.ExpiryDate >= GREATEST(CURDATE(), IF(v_ids IS NULL, CURDATE(), p_leavedate)))
        AND (v_ids IS NULL OR FIND_IN_SET(o.CompOffID, v_ids) > 0)
      ORDER BY o.ExpiryDate IS NULL, o.ExpiryDate, o.CompOffDate, o.CompOffID LIMIT 1;
      IF v_id IS NULL THEN
        SET p_msg = CONCAT('Your comp off balance is not enough for ', p_days, ' days.');
      ELSE
        SET v_take = LEAST(v_bal, v_left);
        UPDATE LEAVE_COMPOFF_DATA SET AvailedDays = AvailedDays + v_take, LeaveApplyDate = p_leavedate WHERE CompOffID = v_id;
        INSERT INTO Leave_CompOff_Link (Leave_ID, CompOffID, Days) VALUES (p_leave, v_id, v_take);
        SET v_left = v_left - v_take;
      END IF;
    END WHILE;
  ELSEIF p_type = 11 THEN
    IF v_ids IS NOT NULL THEN
      SET p_msg = IFNULL((SELECT CONCAT('Week off of ', DATE_FORMAT(w.WeekOffDate, '%d/%m/%Y'),
                                        IF(w.ExpiryDate IS NOT NULL AND w.ExpiryDate < p_leavedate,
                                           CONCAT(' expires on ', DATE_FORMAT(w.ExpiryDate, '%d/%m/%Y'), ', before the leave.'),
                                           ' can not be used.'))
                          FROM Leave_WeekOff_Data w
                          WHERE FIND_IN_SET(w.WeekOffID, v_ids) > 0
                            AND (w.UserID <> p_uid OR w.IsActive = 0 OR w.NoOfDays <= w.AvailedDays
                                 OR (w.ExpiryDate IS NOT NULL AND w.ExpiryDate < p_leavedate))
                          ORDER BY w.WeekOffDate LIMIT 1), '');
    END IF;
    WHILE p_msg = '' AND v_left > 0 DO
      SET v_id = NULL;
      SELECT w.WeekOffID, w.NoOfDays - w.AvailedDays INTO v_id, v_bal
      FROM Leave_WeekOff_Data w
      WHERE w.UserID = p_uid AND w.IsActive = 1 AND w.NoOfDays > w.AvailedDays
        AND (w.ExpiryDate IS NULL OR w.ExpiryDate >= GREATEST(CURDATE(), IF(v_ids IS NULL, CURDATE(), p_leavedate)))
        AND (v_ids IS NULL OR FIND_IN_SET(w.WeekOffID, v_ids) > 0)
      ORDER BY w.ExpiryDate IS NULL, w.ExpiryDate, w.WeekOffDate, w.WeekOffID LIMIT 1;
      IF v_id IS NULL THEN
        SET p_msg = CONCAT('Your week off balance is not enough for ', p_days, ' days.');
      ELSE
        SET v_take = LEAST(v_bal, v_left);
        UPDATE Leave_WeekOff_Data SET AvailedDays = AvailedDays + v_take WHERE WeekOffID = v_id;
        INSERT INTO Leave_WeekOff_Link (Leave_ID, WeekOffID, Days) VALUES (p_leave, v_id, v_take);
        SET v_left = v_left - v_take;
      END IF;
    END WHILE;
  END IF;
END//

-- Give back what a disapproved / cancelled leave took from comp-off / week-off credits.
CREATE PROCEDURE Leave_ReleaseCredits(p_leave INT)
BEGIN
  UPDATE LEAVE_COMPOFF_DATA o JOIN Leave_CompOff_Link k ON k.CompOffID = o.CompOffID AND k.Leave_ID = p_leave
  SET o.AvailedDays = GREATEST(o.AvailedDays - k.Days, 0),
      o.LeaveApplyDate = IF(o.AvailedDays - k.Days <= 0, NULL, o.LeaveApplyDate);
  DELETE FROM Leave_CompOff_Link WHERE Leave_ID = p_leave;
  UPDATE Leave_WeekOff_Data w JOIN Leave_WeekOff_Link k ON k.WeekOffID = w.WeekOffID AND k.Leave_ID = p_leave
  SET w.AvailedDays = GREATEST(w.AvailedDays - k.Days, 0);
  DELETE FROM Leave_WeekOff_Link WHERE Leave_ID = p_leave;
END//

-- Submit a leave (dates dd/MM/yyyy). @REQ_NO: the new request number, or 'Error : ...' with the
-- reason; @Year: its leave year. @CFDayIDs / @WKDayIDs: the comp-offs / week offs named for a
-- COMP OFF / Week Off leave (NULL = take the oldest usable ones).
CREATE PROCEDURE Leave_UserDetails_AddEdit(p_UID VARCHAR(20), p_OnBehalfId VARCHAR(20), p_LEAVE_TYPE INT,
  p_FROM_DATE VARCHAR(30), p_TO_DATE VARCHAR(30), p_NO_OF_DAYS VARCHAR(20), p_REASON VARCHAR(500),
  p_ADDRESS VARCHAR(500), p_CONTACTNO VARCHAR(50), p_SECOND_HALF_STATUS VARCHAR(5), p_FIRST_HALF_STATUS VARCHAR(5),
  p_DELIVERY_DATE VARCHAR(30), p_FILE_NAME VARCHAR(200), OUT p_REQ_NO VARCHAR(500), OUT p_Year VARCHAR(4),
  p_CFDayIDs VARCHAR(1000), p_WKDayIDs VARCHAR(1000))
main: BEGIN
  DECLARE v_uid INT DEFAULT (SELECT UID FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UID));
  DECLARE v_from DATE DEFAULT ParseDateDMY(p_FROM_DATE);
  DECLARE v_to DATE DEFAULT ParseDateDMY(p_TO_DATE);
  DECLARE v_sh TINYINT DEFAULT IF(TRIM(p_SECOND_HALF_STATUS) = '2', 1, 0);
  DECLARE v_fh TINYINT DEFAULT IF(TRIM(p_FIRST_HALF_STATUS) = '1', 1, 0);
  DECLARE v_sys, v_credit VARCHAR(20);
  DECLARE v_name VARCHAR(100);
  DECLARE v_half TINYINT DEFAULT 0;
  DECLARE v_days, v_sent DECIMAL(5,1);
  DECLARE v_cycle, v_level, v_rm, v_hod, v_id INT;
  DECLARE v_msg VARCHAR(300) DEFAULT '';
  DECLARE v_err VARCHAR(300);
  DECLARE EXIT HANDLER FOR SQLEXCEPTION
  BEGIN
    GET DIAGNOSTICS CONDITION 1 v_err = MESSAGE_TEXT;
    ROLLBACK;
    SET p_REQ_NO = CONCAT('Error : the leave could not be saved (', IFNULL(v_err, ''), ').'), p_Year = NULL;
  END;

  SET p_REQ_NO = NULL, p_Year = NULL;
  SELECT LEAVE_NAME_SYSTEM, LEAVE_NAME, ALLOW_HALFDAY, CREDIT_TYPE INTO v_sys, v_name, v_half, v_credit
  FROM LEAVE_TYPE_MASTER WHERE LEAVE_TYPE = p_LEAVE_TYPE;

  IF v_uid IS NULL THEN SET v_msg = 'Invalid user.';
  ELSEIF v_sys IS NULL OR Leave_IsEligible(v_uid, p_LEAVE_TYPE) = 0 THEN SET v_msg = 'You are not eligible for this leave type.';
  ELSEIF v_from IS NULL OR v_to IS NULL THEN SET v_msg = 'Invalid From Date or To Date.';
  ELSEIF v_to < v_from THEN SET v_msg = 'To date should not be before from date.';
  ELSEIF (v_sh = 1 OR v_fh = 1) AND v_half = 0 THEN SET v_msg = CONCAT('Half day is not allowed for ', v_name, '.');
  ELSEIF EXISTS (SELECT 1 FROM Users WHERE UID = v_uid AND DOJ > v_from) THEN SET v_msg = 'You can not apply for a leave before joining date.';
  END IF;
  IF v_msg = '' THEN
    SET v_cycle = Leave_CycleYear(v_from);
    IF v_cycle IS NULL THEN SET v_msg = 'No leave year is open for the from date.';
    ELSEIF v_sys NOT IN ('ML', 'LWP') AND IFNULL(Leave_CycleYear(v_to), -1) <> v_cycle THEN
      SET v_msg = 'The leave can not run into the next leave year.';
    END IF;
  END IF;
  IF v_msg = '' THEN
    SET v_days = Leave_NetDays(v_uid, p_LEAVE_TYPE, v_from, v_to, v_sh, v_fh);
    SET v_sent = CAST(NULLIF(TRIM(IFNULL(p_NO_OF_DAYS, '')), '') AS DECIMAL(5,1));
    IF v_days <= 0 THEN SET v_msg = 'The selected dates are week offs or holidays.';
    ELSEIF v_sent IS NULL OR v_sent <> v_days THEN
      SET v_msg = CONCAT('The number of days for these dates is ', v_days, '.');
    END IF;
  END IF;
  IF v_msg = '' THEN SET v_msg = Leave_Conflict(v_uid, v_from, v_to, v_sh, v_fh); END IF;
  IF v_msg = '' THEN
    SET v_level = IFNULL((SELECT ApprovalLevel FROM Module_ApprovalLevel WHERE ModuleCode = 1), 1);
    SET v_rm = GetLeaveApprover1(v_uid), v_hod = GetLeaveApprover2(v_uid);
    IF v_rm IS NULL THEN SET v_msg = 'Your RM is not set.';
    ELSEIF v_level = 2 AND v_hod IS NULL THEN SET v_level = 1;
    END IF;
  END IF;
  IF v_msg <> '' THEN
    SET p_REQ_NO = CONCAT('Error : ', v_msg);
    LEAVE main;
  END IF;

  START TRANSACTION;
  INSERT INTO Leave_User_Details (UID, LEAVE_TYPE, FROM_DATE, TO_DATE, NO_OF_DAYS, REASON, ADDRESS, CONTACT_NO,
    FIRST_HALF_STATUS, SECOND_HALF_STATUS, DELIVERY_DATE, FILE_NAME, LEAVE_STATUS, LEAVE_YEAR, REQ_DATE, OnBehalfId,
    ApprovalLevel, APPROVER1, APPROVER2)
  VALUES (v_uid, p_LEAVE_TYPE, v_from, v_to, v_days, p_REASON, p_ADDRESS, p_CONTACTNO,
    IF(v_fh = 1, 1, 0), IF(v_sh = 1, 2, 0), ParseDateDMY(p_DELIVERY_DATE), NULLIF(p_FILE_NAME, ''), 0, v_cycle, NOW(),
    CAST(NULLIF(TRIM(IFNULL(p_OnBehalfId, '')), '') AS SIGNED), v_level, v_rm, IF(v_level = 2, v_hod, NULL));
  SET v_id = LAST_INSERT_ID();
  IF p_LEAVE_TYPE IN (5, 11) THEN
    CALL Leave_UseCredits(v_id, v_uid, p_LEAVE_TYPE, IF(p_LEAVE_TYPE = 5, p_CFDayIDs, p_WKDayIDs), v_from, v_days, v_msg);
    IF v_msg <> '' THEN
      ROLLBACK;
      SET p_REQ_NO = CONCAT('Error : ', v_msg);
      LEAVE main;
    END IF;
  END IF;
  UPDATE Leave_User_Details SET Req_No = CONCAT('LV-', v_cycle, '-', LPAD(v_id, 5, '0')) WHERE Leave_ID = v_id;
  COMMIT;
  SET p_REQ_NO = CONCAT('LV-', v_cycle, '-', LPAD(v_id, 5, '0')), p_Year = CAST(v_cycle AS CHAR);
END//

-- Labels of the from date (LvSndHfStatus) and to date (LvFstHfStatus) of a leave.
CREATE PROCEDURE Leave_UserDetails_GetLvHfStatus(p_leaveID VARCHAR(20))
BEGIN
  SELECT Leave_HalfLabel('S', FROM_DATE, TO_DATE, SECOND_HALF_STATUS, FIRST_HALF_STATUS) AS LvSndHfStatus,
         Leave_HalfLabel('F', FROM_DATE, TO_DATE, SECOND_HALF_STATUS, FIRST_HALF_STATUS) AS LvFstHfStatus
  FROM Leave_User_Details WHERE CAST(Leave_ID AS CHAR) = TRIM(p_leaveID);
END//

-- The RM's (@RM_HOD_FLAG 'RM') or HOD's ('HOD') decision on a leave (@FLAG APPROVE / DISAPPROVE)
-- by @RM_HOD_ID, who must be the approver it is waiting for. Row 0 OUTMESSAGE.
CREATE PROCEDURE Leave_UserDetails_EditApprovalStatus(p_EMPID VARCHAR(20), p_REQ_NO VARCHAR(50), p_RM_HOD_ID VARCHAR(20),
  p_FLAG VARCHAR(20), p_RM_HOD_FLAG VARCHAR(10), p_REMARKS VARCHAR(500))
main: BEGIN
  DECLARE v_id, v_status, v_level, v_a1, v_a2, v_a2s INT;
  DECLARE v_actor INT DEFAULT (SELECT UID FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_RM_HOD_ID));
  DECLARE v_flag VARCHAR(20) DEFAULT UPPER(TRIM(IFNULL(p_FLAG, '')));
  DECLARE v_who VARCHAR(10) DEFAULT UPPER(TRIM(IFNULL(p_RM_HOD_FLAG, '')));
  DECLARE v_ok TINYINT DEFAULT 1;

  SELECT Leave_ID, LEAVE_STATUS, ApprovalLevel, APPROVER1, APPROVER2, APPROVER2_STATUS
    INTO v_id, v_status, v_level, v_a1, v_a2, v_a2s
  FROM Leave_User_Details
  WHERE Req_No = TRIM(p_REQ_NO) AND (IFNULL(TRIM(p_EMPID), '') = '' OR CAST(UID AS CHAR) = TRIM(p_EMPID));

  IF v_id IS NULL THEN
    SELECT 'Error : Leave request not found.' AS OUTMESSAGE; LEAVE main;
  END IF;
  IF v_flag NOT IN ('APPROVE', 'DISAPPROVE') OR v_who NOT IN ('RM', 'HOD') THEN
    SELECT 'Error : Unknown action.' AS OUTMESSAGE; LEAVE main;
  END IF;
  IF v_who = 'RM' AND NOT (v_status = 0 AND v_a1 = v_actor) THEN SET v_ok = 0; END IF;
  IF v_who = 'HOD' AND NOT (v_status = 1 AND v_level = 2 AND v_a2s = 0 AND v_a2 = v_actor) THEN SET v_ok = 0; END IF;
  IF v_ok = 0 THEN
    SELECT 'Error : This leave is not pending with you.' AS OUTMESSAGE; LEAVE main;
  END IF;

  IF v_who = 'RM' THEN
    UPDATE Leave_User_Details
    SET APPROVER1_STATUS = IF(v_flag = 'APPROVE', 1, 2), APPROVER1_DATE = NOW(), APPROVER1_REMARKS = p_REMARKS,
        LEAVE_STATUS = IF(v_flag = 'APPROVE', 1, 2),
        -- the RM is also the HOD: one decision settles both levels
        APPROVER2_STATUS = IF(v_flag = 'APPROVE' AND ApprovalLevel = 2 AND APPROVER2 = APPROVER1, 1, APPROVER2_STATUS),
        APPROVER2_DATE = IF(v_flag = 'APPROVE' AND ApprovalLevel = 2 AND APPROVER2 = APPROVER1, NOW(), APPROVER2_DATE),
        APPROVER2_REMARKS = IF(v_flag = 'APPROVE' AND ApprovalLevel = 2 AND APPROVER2 = APPROVER1, p_REMARKS, APPROVER2_REMARKS)
    WHERE Leave_ID = v_id;
  ELSE
    UPDATE Leave_User_Details
    SET APPROVER2_STATUS = IF(v_flag = 'APPROVE', 1, 2), APPROVER2_DATE = NOW(), APPROVER2_REMARKS = p_REMARKS,
        LEAVE_STATUS = IF(v_flag = 'APPROVE', 1, 2)
    WHERE Leave_ID = v_id;
  END IF;
  IF v_flag = 'DISAPPROVE' THEN CALL Leave_ReleaseCredits(v_id); END IF;
  SELECT IF(v_flag = 'APPROVE', 'Leave approved successfully.', 'Leave disapproved successfully.') AS OUTMESSAGE;
END//

-- Cancel a pending or approved leave that has not begun, by its owner (or a super admin).
-- @OutMessage: the answer shown to the user.
CREATE PROCEDURE Leave_UserDetails_EditCancelStatus(p_CancelBy VARCHAR(20), p_LeaveID VARCHAR(20), p_Remarks VARCHAR(500),
  OUT p_OutMessage VARCHAR(300))
main: BEGIN
  DECLARE v_id, v_uid, v_status INT;
  DECLARE v_from DATE;
  DECLARE v_actor INT DEFAULT (SELECT UID FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_CancelBy));
  SELECT Leave_ID, UID, LEAVE_STATUS, FROM_DATE INTO v_id, v_uid, v_status, v_from
  FROM Leave_User_Details WHERE CAST(Leave_ID AS CHAR) = TRIM(p_LeaveID);
  IF v_id IS NULL THEN SET p_OutMessage = 'Leave request not found.'; LEAVE main; END IF;
  IF v_status = 3 THEN SET p_OutMessage = 'This leave is already cancelled.'; LEAVE main; END IF;
  IF v_status = 2 THEN SET p_OutMessage = 'A disapproved leave can not be cancelled.'; LEAVE main; END IF;
  IF v_actor IS NULL OR (v_actor <> v_uid AND NOT EXISTS (SELECT 1 FROM Users WHERE UID = v_actor AND ISRole = 1)) THEN
    SET p_OutMessage = 'You can not cancel this leave.'; LEAVE main;
  END IF;
  IF v_from < CURDATE() THEN SET p_OutMessage = 'A leave that has begun can not be cancelled.'; LEAVE main; END IF;
  UPDATE Leave_User_Details SET LEAVE_STATUS = 3, CancelledBy = v_actor, CancelledOn = NOW(), CancelRmrks = p_Remarks
  WHERE Leave_ID = v_id;
  CALL Leave_ReleaseCredits(v_id);
  SET p_OutMessage = 'Leave cancelled successfully.';
END//

-- @Flag 1 when comp-offs are a pooled balance (COMP OFF type with COMPOFFEXPIRE 0): no comp-off is
-- named on the request and the type's ordinary rules apply; 0 when each comp-off is named and
-- taken before its own expiry date.
CREATE PROCEDURE Leave_CompOff_IsExpiryViolation(p_UserID VARCHAR(20), OUT p_Flag TINYINT(1))
BEGIN
  SET p_Flag = IFNULL((SELECT IF(COMPOFFEXPIRE = 1, 0, 1) FROM LEAVE_TYPE_MASTER WHERE LEAVE_TYPE = 5), 0);
END//

-- One leave by request number, for the mails.
CREATE PROCEDURE leave_requisitionBy_ID(p_ReqNo VARCHAR(50))
BEGIN
  SELECT l.UID, l.Req_No AS REQ_NO, l.Req_No AS ReqNo, l.Leave_ID,
         DATE_FORMAT(l.REQ_DATE, '%d/%m/%Y') AS REQDATE, t.LEAVE_NAME, l.NO_OF_DAYS,
         DATE_FORMAT(l.FROM_DATE, '%d/%m/%Y') AS FROMDATE, DATE_FORMAT(l.TO_DATE, '%d/%m/%Y') AS TODATE,
         IFNULL(l.CONTACT_NO, '') AS CONTACT_NO, IFNULL(l.REASON, '') AS REASON,
         l.FIRST_HALF_STATUS,
         IF(l.FIRST_HALF_STATUS = 1, CONCAT(DATE_FORMAT(l.TO_DATE, '%d/%m/%Y'), ' - First Half'), '') AS FirstHalf,
         l.SECOND_HALF_STATUS,
         IF(l.SECOND_HALF_STATUS = 2, CONCAT(DATE_FORMAT(l.FROM_DATE, '%d/%m/%Y'), ' - Second Half'), '') AS SecondHalf,
         l.LEAVE_STATUS,
         Leave_LevelText(l.APPROVER1_STATUS, l.LEAVE_STATUS) AS RMStatus,
         IFNULL(DATE_FORMAT(l.APPROVER1_DATE, '%d/%m/%Y'), '') AS APPROVER1_DATE,
         IFNULL(l.APPROVER1_REMARKS, '') AS APPROVER1_REMARKS,
         CAST(l.ApprovalLevel AS CHAR) AS ApprovalLevel,
         IFNULL(DATE_FORMAT(l.APPROVER2_DATE, '%d/%m/%Y'), '') AS APPROVER2_DATE,
         Leave_LevelText(l.APPROVER2_STATUS, l.LEAVE_STATUS) AS HODStatus,
         IFNULL(l.APPROVER2_REMARKS, '') AS APPROVER2_REMARKS,
         IF(l.LEAVE_STATUS = 3, 'Cancelled', '') AS CancelStatus,
         IFNULL(DATE_FORMAT(l.CancelledOn, '%d/%m/%Y'), '') AS Cancle_Date,
         IFNULL(DATE_FORMAT(l.CancelledOn, '%d/%m/%Y'), '') AS CancelDate,
         IFNULL(l.CancelRmrks, '') AS CancelRmrks
  FROM Leave_User_Details l JOIN LEAVE_TYPE_MASTER t ON t.LEAVE_TYPE = l.LEAVE_TYPE
  WHERE l.Req_No = TRIM(p_ReqNo);
END//

DELIMITER ;
