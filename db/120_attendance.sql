-- Attendance: shifts and roster, the daily time register (TBLTIMEREGISTER), the app punch log,
-- geo-fence points, the status legend; punch in/out, punch status, my attendance and the
-- attendance calendar (BAL.Attendance, BAL.AttendanceCalendar).
--
-- Tables other modules may read:
--   Shift_Master        ShiftID, Shift_Code, Shift_Name, InTime/OutTime (TIME), IsNight,
--                       FullDayMinutes / HalfDayMinutes (worked minutes for P / HD), IsDefault.
--   Users_Shift         a user's standing shift and weekly-off days (DAYOFWEEK numbers, 1 = Sunday).
--   Attendance_Roster   day-wise overrides: UserID, RosterDate, ShiftID (NULL = standing shift),
--                       IsWeekOff.
--   TBLTIMEREGISTER     one row a user and working day: PAYCODE (= Users.EMP_CODE), UserID,
--                       DATEOFFICE, ShiftID, SHIFTSTARTTIME/SHIFTENDTIME, IN1 (first in), OUT2
--                       (last out) as DATETIME, WorkedMinutes, LateMinutes, STATUS (legend code).
--   Attendance_GeoFence points where app punches are accepted, per location (Locn_code) or per
--                       user (UserID): Latitude, Longitude, Distance (radius in metres).
-- Functions: Attendance_ShiftID(uid, date), Attendance_IsWeekOff(uid, date),
--   Attendance_HolidayName(uid, date), Attendance_WorkDate(uid, now): the register day a punch
--   at `now` belongs to (yesterday while a night shift begun yesterday is still open).
-- Procedure Attendance_PushNotificationSets(uid): result sets 1-3 of MobApp_GetPushNotification in
--   the layout that serves both of its callers (contract-core 8.1): RS1 geo-fence points with
--   Attendance_Input; RS2 the user's status row (IsValidUsr, ChangePwdDate, InTime, OutTime as
--   DATETIME, Attendance_Input) joined to each geo-fence point (one row without points); RS3
--   InStatus/OutStatus (int 0/1: the in / out button is shown). MobApp_GetPushNotification itself
--   (RS0 = the user's notifications, then those three) is defined here too; db/050_home.sql
--   leaves it to this file.
-- The calendar also reads the leave module's finally approved leaves (db/210_leave.sql:
--   Leave_User_Details, LEAVE_TYPE_MASTER, Leave_IsFinal, Leave_DayValue) when it runs.

DROP PROCEDURE IF EXISTS MobApp_Save_Punch_In_Out_Time;
DROP PROCEDURE IF EXISTS TBLTIMEREGISTER_CheckAppInOut;
DROP PROCEDURE IF EXISTS MONTHLY_Attendance_CALENDAR;
DROP PROCEDURE IF EXISTS Attendance_Calendar_GetAbbreviation;
DROP PROCEDURE IF EXISTS Attendance_BuildMonth;
DROP PROCEDURE IF EXISTS Attendance_PushNotificationSets;
DROP PROCEDURE IF EXISTS MobApp_GetPushNotification;
DROP FUNCTION IF EXISTS Attendance_ParseDate;
DROP FUNCTION IF EXISTS Attendance_ShiftID;
DROP FUNCTION IF EXISTS Attendance_IsWeekOff;
DROP FUNCTION IF EXISTS Attendance_HolidayName;
DROP FUNCTION IF EXISTS Attendance_WorkDate;
DROP FUNCTION IF EXISTS Attendance_DayStatus;
DROP FUNCTION IF EXISTS Attendance_DistanceM;
DROP TABLE IF EXISTS MobApp_PunchInOut_Log;
DROP TABLE IF EXISTS TBLTIMEREGISTER;
DROP TABLE IF EXISTS Attendance_Roster;
DROP TABLE IF EXISTS Users_Shift;
DROP TABLE IF EXISTS Shift_Master;
DROP TABLE IF EXISTS Attendance_GeoFence;
DROP TABLE IF EXISTS Attendance_Status_Master;

CREATE TABLE Shift_Master (
  ShiftID INT AUTO_INCREMENT PRIMARY KEY,
  Shift_Code VARCHAR(10) NOT NULL,
  Shift_Name VARCHAR(50) NOT NULL,
  InTime TIME NOT NULL,
  OutTime TIME NOT NULL,
  IsNight TINYINT(1) NOT NULL DEFAULT 0,
  FullDayMinutes INT NOT NULL DEFAULT 480,
  HalfDayMinutes INT NOT NULL DEFAULT 240,
  IsDefault TINYINT(1) NOT NULL DEFAULT 0,
  UNIQUE KEY ux_shift_code (Shift_Code)
);

CREATE TABLE Users_Shift (
  UserID INT PRIMARY KEY,
  ShiftID INT NOT NULL,
  WeeklyOff1 TINYINT NULL,
  WeeklyOff2 TINYINT NULL
);

CREATE TABLE Attendance_Roster (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  RosterDate DATE NOT NULL,
  ShiftID INT NULL,
  IsWeekOff TINYINT(1) NOT NULL DEFAULT 0,
  UNIQUE KEY ux_roster (UserID, RosterDate)
);

CREATE TABLE TBLTIMEREGISTER (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  PAYCODE VARCHAR(50) NOT NULL,
  UserID INT NOT NULL,
  DATEOFFICE DATE NOT NULL,
  ShiftID INT NULL,
  SHIFTSTARTTIME DATETIME NULL,
  SHIFTENDTIME DATETIME NULL,
  IN1 DATETIME NULL,
  OUT2 DATETIME NULL,
  WorkedMinutes INT NULL,
  LateMinutes INT NULL,
  STATUS VARCHAR(10) NULL,
  Source VARCHAR(10) NOT NULL DEFAULT 'APP',
  UpdatedOn DATETIME NULL,
  UNIQUE KEY ux_register (UserID, DATEOFFICE),
  KEY ix_register_paycode (PAYCODE, DATEOFFICE)
);

-- Every punch the app sent (accepted or refused) with its place, photo and the client's own text.
CREATE TABLE MobApp_PunchInOut_Log (
  LogID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  EMP_CODE VARCHAR(50) NOT NULL,
  RequestType VARCHAR(20) NULL,
  PunchType VARCHAR(5) NOT NULL,
  PunchTime DATETIME NOT NULL,
  WorkDate DATE NOT NULL,
  Latitude VARCHAR(30) NULL,
  Longitude VARCHAR(30) NULL,
  Address VARCHAR(500) NULL,
  FilePath VARCHAR(260) NULL,
  DistanceM INT NULL,
  ClientDateTime VARCHAR(50) NULL,
  AttendanceType VARCHAR(20) NULL,
  ClientInTime VARCHAR(50) NULL,
  ClientOutTime VARCHAR(50) NULL,
  Accepted TINYINT(1) NOT NULL,
  Message VARCHAR(500) NOT NULL,
  KEY ix_punchlog_user (UserID, WorkDate)
);

CREATE TABLE Attendance_GeoFence (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Locn_code VARCHAR(20) NULL,
  UserID INT NULL,
  Place VARCHAR(100) NOT NULL,
  Latitude DECIMAL(10,7) NOT NULL,
  Longitude DECIMAL(10,7) NOT NULL,
  Distance INT NOT NULL DEFAULT 100,
  Status TINYINT(1) NOT NULL DEFAULT 1
);

-- The day statuses of the calendar: code, description, colour, legend order.
CREATE TABLE Attendance_Status_Master (
  Short_Desc VARCHAR(10) PRIMARY KEY,
  Calender_Status VARCHAR(50) NOT NULL,
  Colour VARCHAR(20) NOT NULL,
  SortOrder INT NOT NULL
);

DELIMITER //

-- A date as the app sends it: dd/MM/yyyy (also yyyy-MM-dd, or MM/yyyy for a month).
CREATE FUNCTION Attendance_ParseDate(p_text VARCHAR(50)) RETURNS DATE DETERMINISTIC
  RETURN IF(TRIM(p_text) REGEXP '^[0-9]{1,2}/[0-9]{4}$', ParseDateDMY(CONCAT('01/', TRIM(p_text))), ParseDateDMY(p_text))//

-- The shift of a user on a date: the roster's, else the standing one, else the default shift.
CREATE FUNCTION Attendance_ShiftID(p_uid INT, p_d DATE) RETURNS INT READS SQL DATA
BEGIN
  DECLARE v INT DEFAULT NULL;
  SELECT ShiftID INTO v FROM Attendance_Roster WHERE UserID = p_uid AND RosterDate = p_d;
  IF v IS NULL THEN
    SELECT ShiftID INTO v FROM Users_Shift WHERE UserID = p_uid;
  END IF;
  IF v IS NULL THEN
    SELECT ShiftID INTO v FROM Shift_Master ORDER BY IsDefault DESC, ShiftID LIMIT 1;
  END IF;
  RETURN v;
END//

-- 1 when the date is a week off for the user: the roster says so, or (without a roster row) it
-- is one of the standing weekly-off days (Sunday when the user has none set).
CREATE FUNCTION Attendance_IsWeekOff(p_uid INT, p_d DATE) RETURNS TINYINT READS SQL DATA
BEGIN
  DECLARE v TINYINT DEFAULT NULL;
  DECLARE o1 TINYINT DEFAULT 1;
  DECLARE o2 TINYINT DEFAULT NULL;
  DECLARE found_shift INT DEFAULT 0;
  SELECT IsWeekOff INTO v FROM Attendance_Roster WHERE UserID = p_uid AND RosterDate = p_d;
  IF v IS NOT NULL THEN
    RETURN v;
  END IF;
  SELECT COUNT(*) INTO found_shift FROM Users_Shift WHERE UserID = p_uid;
  IF found_shift > 0 THEN
    SELECT WeeklyOff1, WeeklyOff2 INTO o1, o2 FROM Users_Shift WHERE UserID = p_uid;
  END IF;
  RETURN CASE WHEN DAYOFWEEK(p_d) = o1 OR DAYOFWEEK(p_d) = o2 THEN 1 ELSE 0 END;
END//

-- The name of the holiday of the user's plant on that date, or NULL.
CREATE FUNCTION Attendance_HolidayName(p_uid INT, p_d DATE) RETURNS VARCHAR(100) READS SQL DATA
  RETURN (SELECT MIN(h.Holiday_name) FROM Holiday_Plant_Wise h JOIN Users u ON u.Plant_id = h.Plant_id
          WHERE u.UID = p_uid AND h.Holiday_Date = p_d)//

-- The register day that a punch at p_now belongs to: yesterday while yesterday's shift crossed
-- midnight, was punched in, is not punched out, and ended less than 4 hours ago; else today.
CREATE FUNCTION Attendance_WorkDate(p_uid INT, p_now DATETIME) RETURNS DATE READS SQL DATA
BEGIN
  DECLARE y DATE DEFAULT DATE(p_now) - INTERVAL 1 DAY;
  IF EXISTS (SELECT 1 FROM TBLTIMEREGISTER r
             WHERE r.UserID = p_uid AND r.DATEOFFICE = y AND r.IN1 IS NOT NULL AND r.OUT2 IS NULL
               AND DATE(r.SHIFTENDTIME) > y AND p_now < r.SHIFTENDTIME + INTERVAL 4 HOUR) THEN
    RETURN y;
  END IF;
  RETURN DATE(p_now);
END//

-- The status code of one day (see Attendance_Status_Master), by precedence: before joining or
-- not yet over without anything to show -> ''; approved leave -> LV; punched on a week off or
-- holiday -> WOP; punched in and out -> P / HD / A by worked minutes against the shift; punched
-- in only -> MIS once the day is past, P today; holiday -> HLD; week off -> WO; else A when past.
CREATE FUNCTION Attendance_DayStatus(p_d DATE, p_in DATETIME, p_out DATETIME, p_weekoff TINYINT,
    p_holiday VARCHAR(100), p_leave VARCHAR(100), p_fullmin INT, p_halfmin INT, p_doj DATE, p_today DATE)
  RETURNS VARCHAR(10) DETERMINISTIC
BEGIN
  DECLARE worked INT;
  IF p_doj IS NOT NULL AND p_d < p_doj THEN RETURN ''; END IF;
  IF p_leave IS NOT NULL THEN RETURN 'LV'; END IF;
  IF p_in IS NOT NULL THEN
    IF p_weekoff = 1 OR p_holiday IS NOT NULL THEN RETURN 'WOP'; END IF;
    IF p_out IS NULL THEN
      RETURN CASE WHEN p_d < p_today THEN 'MIS' ELSE 'P' END;
    END IF;
    SET worked = TIMESTAMPDIFF(MINUTE, p_in, p_out);
    RETURN CASE WHEN worked >= p_fullmin THEN 'P' WHEN worked >= p_halfmin THEN 'HD' ELSE 'A' END;
  END IF;
  IF p_holiday IS NOT NULL THEN RETURN 'HLD'; END IF;
  IF p_weekoff = 1 THEN RETURN 'WO'; END IF;
  RETURN CASE WHEN p_d < p_today THEN 'A' ELSE '' END;
END//

-- Great-circle distance in metres between two points given in degrees.
CREATE FUNCTION Attendance_DistanceM(lat1 DOUBLE, lon1 DOUBLE, lat2 DOUBLE, lon2 DOUBLE) RETURNS DOUBLE DETERMINISTIC
  RETURN 6371000 * 2 * ASIN(SQRT(POW(SIN(RADIANS(lat2 - lat1) / 2), 2)
         + COS(RADIANS(lat1)) * COS(RADIANS(lat2)) * POW(SIN(RADIANS(lon2 - lon1) / 2), 2)))//

-- Fills the temporary table tmp_AttMonth with one row a day of the month of p_d for user p_uid:
-- punches from the register, week off, holiday, approved leave and OD, and the computed status.
-- LvRegName (the tooltip) is the leave's name, else the OD type's, else the holiday's.
CREATE PROCEDURE Attendance_BuildMonth(p_uid INT, p_d DATE)
BEGIN
  DECLARE v_first DATE DEFAULT p_d - INTERVAL (DAY(p_d) - 1) DAY;
  DECLARE v_last DATE DEFAULT LAST_DAY(p_d);
  DECLARE v_day DATE;
  DECLARE v_doj DATE;
  DROP TEMPORARY TABLE IF EXISTS tmp_AttMonth;
  CREATE TEMPORARY TABLE tmp_AttMonth (
    d DATE PRIMARY KEY,
    ShiftID INT NULL,
    IN1 DATETIME NULL,
    OUT2 DATETIME NULL,
    WeekOff TINYINT NOT NULL DEFAULT 0,
    Holiday VARCHAR(100) NULL,
    LeaveName VARCHAR(100) NULL,
    RegName VARCHAR(100) NULL,
    RegPresent TINYINT NOT NULL DEFAULT 0,
    Status VARCHAR(10) NOT NULL DEFAULT ''
  );
  SELECT DOJ INTO v_doj FROM Users WHERE UID = p_uid;
  SET v_day = v_first;
  WHILE v_day <= v_last DO
    INSERT INTO tmp_AttMonth (d, ShiftID, WeekOff, Holiday)
    VALUES (v_day, Attendance_ShiftID(p_uid, v_day), Attendance_IsWeekOff(p_uid, v_day), Attendance_HolidayName(p_uid, v_day));
    SET v_day = v_day + INTERVAL 1 DAY;
  END WHILE;
  UPDATE tmp_AttMonth m JOIN TBLTIMEREGISTER r ON r.UserID = p_uid AND r.DATEOFFICE = m.d
  SET m.IN1 = r.IN1, m.OUT2 = r.OUT2, m.ShiftID = IFNULL(r.ShiftID, m.ShiftID);
  -- Finally approved, not cancelled ODs (db/130_od.sql) fill the punches the register lacks: type 2
  -- (missed in punch) and 3 give the in time, 1 (missed out punch) and 3 the out time; the kinds
  -- without a missed punch (4 to 8) make an absent, half or missed day present. An OD covers the
  -- days from its FromDate to its ToDate, save the last when its to time is before its from time
  -- (a night span: its out time falls on the morning after the day it covers).
  UPDATE tmp_AttMonth m
  JOIN AR_Regularisation r ON r.UserID = p_uid AND r.RegularisationType IN (2, 3) AND m.d BETWEEN r.FromDate
       AND GREATEST(r.FromDate, r.ToDate - INTERVAL (AR_TimeToMin(r.ToTime) < AR_TimeToMin(r.FromTime)) DAY)
  JOIN AR_Regularisation_View v ON v.RegularisationID = r.RegularisationID AND v.IsFinalApproved = 1
  SET m.IN1 = IFNULL(m.IN1, m.d + INTERVAL AR_TimeToMin(r.FromTime) MINUTE);
  UPDATE tmp_AttMonth m
  JOIN AR_Regularisation r ON r.UserID = p_uid AND r.RegularisationType IN (1, 3) AND m.d BETWEEN r.FromDate
       AND GREATEST(r.FromDate, r.ToDate - INTERVAL (AR_TimeToMin(r.ToTime) < AR_TimeToMin(r.FromTime)) DAY)
  JOIN AR_Regularisation_View v ON v.RegularisationID = r.RegularisationID AND v.IsFinalApproved = 1
  SET m.OUT2 = IFNULL(m.OUT2, m.d + INTERVAL AR_TimeToMin(r.ToTime)
                                  + IF(AR_TimeToMin(r.ToTime) < AR_TimeToMin(r.FromTime), 1440, 0) MINUTE);
  UPDATE tmp_AttMonth m
  JOIN AR_Regularisation r ON r.UserID = p_uid AND m.d BETWEEN r.FromDate
       AND GREATEST(r.FromDate, r.ToDate - INTERVAL (AR_TimeToMin(r.ToTime) < AR_TimeToMin(r.FromTime)) DAY)
  JOIN AR_Regularisation_View v ON v.RegularisationID = r.RegularisationID AND v.IsFinalApproved = 1
  SET m.RegName = v.RegularisationType, m.RegPresent = IF(r.RegularisationType IN (1, 2, 3), 0, 1);
  -- Finally approved leaves of the leave module (db/210_leave.sql) on the days they charge (a week
  -- off or holiday inside the range that the type does not count keeps its own status); the
  -- half-day marks: SECOND_HALF_STATUS 2 = from the second half of FROM_DATE, FIRST_HALF_STATUS 1
  -- = up to the first half of TO_DATE.
  UPDATE tmp_AttMonth m
  JOIN Leave_User_Details l ON l.UID = p_uid AND m.d BETWEEN l.FROM_DATE AND l.TO_DATE
  JOIN LEAVE_TYPE_MASTER t ON t.LEAVE_TYPE = l.LEAVE_TYPE
  SET m.LeaveName = CONCAT(t.LEAVE_NAME,
        CASE WHEN l.FROM_DATE = l.TO_DATE AND l.SECOND_HALF_STATUS = 2 AND l.FIRST_HALF_STATUS = 1 THEN ''
             WHEN m.d = l.FROM_DATE AND l.SECOND_HALF_STATUS = 2 THEN ' (Second Half)'
             WHEN m.d = l.TO_DATE AND l.FIRST_HALF_STATUS = 1 THEN ' (First Half)'
             ELSE '' END)
  WHERE Leave_IsFinal(l.LEAVE_STATUS, l.ApprovalLevel, l.APPROVER2_STATUS) = 1
    AND Leave_DayValue(p_uid, l.LEAVE_TYPE, m.d) > 0;
  UPDATE tmp_AttMonth m LEFT JOIN Shift_Master s ON s.ShiftID = m.ShiftID
  SET m.Status = Attendance_DayStatus(m.d, m.IN1, m.OUT2, m.WeekOff, m.Holiday, m.LeaveName,
                                      IFNULL(s.FullDayMinutes, 480), IFNULL(s.HalfDayMinutes, 240), v_doj, CURDATE());
  UPDATE tmp_AttMonth SET Status = 'P' WHERE RegPresent = 1 AND Status IN ('A', 'HD', 'MIS');
END//

-- One row a day of the month that contains @DATEOFFICE, for user @UID.
CREATE PROCEDURE MONTHLY_Attendance_CALENDAR(p_DATEOFFICE VARCHAR(50), p_UID VARCHAR(20))
BEGIN
  DECLARE v_uid INT DEFAULT NULL;
  DECLARE v_d DATE DEFAULT IFNULL(Attendance_ParseDate(p_DATEOFFICE), CURDATE());
  SELECT UID INTO v_uid FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UID);
  IF v_uid IS NULL THEN
    SELECT EMP_CODE AS PAY_CODE, '' AS DATE_OFFICE, '' AS DATEOFFICE2, NULL AS IN_TIME, NULL AS OUT_TIME,
           '' AS Day_Status, '' AS COLOUR, '' AS LvRegName
    FROM Users WHERE 1 = 0;
  ELSE
    CALL Attendance_BuildMonth(v_uid, v_d);
    SELECT u.EMP_CODE AS PAY_CODE,
           DATE_FORMAT(m.d, '%d/%m/%Y') AS DATE_OFFICE,
           DATE_FORMAT(m.d, '%m/%d/%Y') AS DATEOFFICE2,
           m.IN1 AS IN_TIME,
           m.OUT2 AS OUT_TIME,
           m.Status AS Day_Status,
           IFNULL(a.Colour, '') AS COLOUR,
           COALESCE(m.LeaveName, m.RegName, m.Holiday, '') AS LvRegName
    FROM tmp_AttMonth m
    JOIN Users u ON u.UID = v_uid
    LEFT JOIN Attendance_Status_Master a ON a.Short_Desc = m.Status
    ORDER BY m.d;
  END IF;
END//

-- The legend: every status with its colour and the user's number of days in it that month.
CREATE PROCEDURE Attendance_Calendar_GetAbbreviation(p_UserID VARCHAR(20), p_DateOffice VARCHAR(50))
BEGIN
  DECLARE v_uid INT DEFAULT NULL;
  DECLARE v_d DATE DEFAULT IFNULL(Attendance_ParseDate(p_DateOffice), CURDATE());
  SELECT UID INTO v_uid FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);
  DROP TEMPORARY TABLE IF EXISTS tmp_AttMonth;
  CREATE TEMPORARY TABLE tmp_AttMonth (d DATE PRIMARY KEY, Status VARCHAR(10) NOT NULL DEFAULT '');
  IF v_uid IS NOT NULL THEN
    CALL Attendance_BuildMonth(v_uid, v_d);
  END IF;
  SELECT a.Colour, a.Calender_Status, a.Short_Desc,
         CAST((SELECT COUNT(*) FROM tmp_AttMonth m WHERE m.Status = a.Short_Desc) AS CHAR) AS AbbrDayCnt
  FROM Attendance_Status_Master a
  ORDER BY a.SortOrder;
END//

-- Today's punch state of employee @EmpCode: InStatus 1 = may punch in (nothing punched yet);
-- OutStatus 1 = punched in, not out; 2 = punched out (a later out replaces it). Both 0 when the
-- employee is unknown or does not mark attendance through the app (Attendance_Input not A/R/M).
CREATE PROCEDURE TBLTIMEREGISTER_CheckAppInOut(p_EmpCode VARCHAR(50))
BEGIN
  DECLARE v_uid INT DEFAULT NULL;
  DECLARE v_mode VARCHAR(5) DEFAULT NULL;
  DECLARE v_in DATETIME DEFAULT NULL;
  DECLARE v_out DATETIME DEFAULT NULL;
  SELECT UID, Attendance_Input INTO v_uid, v_mode FROM Users WHERE EMP_CODE = TRIM(p_EmpCode);
  IF v_uid IS NULL OR IFNULL(v_mode, '') NOT IN ('A', 'R', 'M') THEN
    SELECT '0' AS InStatus, '0' AS OutStatus;
  ELSE
    SELECT IN1, OUT2 INTO v_in, v_out FROM TBLTIMEREGISTER
    WHERE UserID = v_uid AND DATEOFFICE = Attendance_WorkDate(v_uid, NOW());
    SELECT CASE WHEN v_in IS NULL THEN '1' ELSE '0' END AS InStatus,
           CASE WHEN v_in IS NULL THEN '0' WHEN v_out IS NULL THEN '1' ELSE '2' END AS OutStatus;
  END IF;
END//

-- An app punch. @Type IN or OUT (PUNCH or anything else: in when not yet punched in, else out);
-- the time is the server's. Refused, with the reason in @Message: unknown user, app attendance
-- not enabled, no usable location or outside every geo-fence radius (modes A and M), a second
-- punch in, a punch out before any punch in. A later punch out replaces the earlier out time.
-- Every call by a known user is logged in MobApp_PunchInOut_Log.
CREATE PROCEDURE MobApp_Save_Punch_In_Out_Time(p_UserID VARCHAR(20), p_Latitude VARCHAR(30), p_Longitude VARCHAR(30),
  p_Address VARCHAR(500), p_Type VARCHAR(20), p_FilePath VARCHAR(260), p_DateTime VARCHAR(50),
  p_AttendanceType VARCHAR(20), p_InTime VARCHAR(50), p_OutTime VARCHAR(50), OUT p_Message VARCHAR(500))
BEGIN
  DECLARE v_uid INT DEFAULT NULL;
  DECLARE v_emp VARCHAR(50);
  DECLARE v_mode VARCHAR(5);
  DECLARE v_locn VARCHAR(20);
  DECLARE v_active TINYINT DEFAULT 0;
  DECLARE v_now DATETIME DEFAULT NOW();
  DECLARE v_day DATE;
  DECLARE v_kind VARCHAR(5);
  DECLARE v_in DATETIME DEFAULT NULL;
  DECLARE v_out DATETIME DEFAULT NULL;
  DECLARE v_ok TINYINT DEFAULT 0;
  DECLARE v_points INT DEFAULT 0;
  DECLARE v_dist DOUBLE DEFAULT NULL;
  DECLARE v_radius INT DEFAULT NULL;
  DECLARE v_inside INT DEFAULT 0;
  DECLARE v_shift INT;
  DECLARE v_sstart DATETIME;
  DECLARE v_send DATETIME;
  DECLARE v_full INT DEFAULT 480;
  DECLARE v_half INT DEFAULT 240;
  DECLARE v_type VARCHAR(20) DEFAULT UPPER(TRIM(IFNULL(p_Type, '')));

  SELECT UID, EMP_CODE, Attendance_Input, Locn_code, IsValidUsr
    INTO v_uid, v_emp, v_mode, v_locn, v_active
  FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);

  IF v_uid IS NULL OR v_active = 0 THEN
    SET p_Message = 'Invalid user.';
  ELSE
    SET v_day = Attendance_WorkDate(v_uid, v_now);
    SELECT IN1, OUT2 INTO v_in, v_out FROM TBLTIMEREGISTER WHERE UserID = v_uid AND DATEOFFICE = v_day;
    SET v_kind = CASE WHEN v_type LIKE '%OUT%' THEN 'OUT' WHEN v_type LIKE '%IN%' THEN 'IN'
                      WHEN v_in IS NULL THEN 'IN' ELSE 'OUT' END;

    IF p_Latitude REGEXP '^-?[0-9]+(\\.[0-9]+)?$' AND p_Longitude REGEXP '^-?[0-9]+(\\.[0-9]+)?$' THEN
      SELECT COUNT(*),
             MIN(Attendance_DistanceM(CAST(p_Latitude AS DOUBLE), CAST(p_Longitude AS DOUBLE), g.Latitude, g.Longitude)),
             SUM(Attendance_DistanceM(CAST(p_Latitude AS DOUBLE), CAST(p_Longitude AS DOUBLE), g.Latitude, g.Longitude) <= g.Distance)
        INTO v_points, v_dist, v_inside
      FROM Attendance_GeoFence g
      WHERE g.Status = 1 AND (g.UserID = v_uid OR (g.UserID IS NULL AND g.Locn_code = v_locn));
    ELSE
      SELECT COUNT(*) INTO v_points FROM Attendance_GeoFence g
      WHERE g.Status = 1 AND (g.UserID = v_uid OR (g.UserID IS NULL AND g.Locn_code = v_locn));
      SET v_dist = NULL;
    END IF;

    IF IFNULL(v_mode, '') NOT IN ('A', 'R', 'M') THEN
      SET p_Message = 'Attendance through the app is not enabled for you.';
    ELSEIF v_mode IN ('A', 'M') AND v_points > 0 AND v_dist IS NULL THEN
      SET p_Message = 'Location not captured. Please switch on your location and try again.';
    ELSEIF v_mode IN ('A', 'M') AND v_points > 0 AND IFNULL(v_inside, 0) = 0 THEN
      SELECT MIN(g.Distance) INTO v_radius FROM Attendance_GeoFence g
      WHERE g.Status = 1 AND (g.UserID = v_uid OR (g.UserID IS NULL AND g.Locn_code = v_locn));
      SET p_Message = CONCAT('You are ', ROUND(v_dist), ' meter away from the office. When Outside the office, Unable to punch. ',
                             'Please locate yourself within radius of ', v_radius, ' meter');
    ELSEIF v_kind = 'IN' AND v_in IS NOT NULL THEN
      SET p_Message = CONCAT('You have already punched in today at ', DATE_FORMAT(v_in, '%h:%i %p'), '.');
    ELSEIF v_kind = 'OUT' AND v_in IS NULL THEN
      SET p_Message = 'Please punch in before you punch out.';
    ELSE
      SET v_ok = 1;
      SET v_shift = Attendance_ShiftID(v_uid, v_day);
      SELECT TIMESTAMP(v_day, InTime),
             TIMESTAMP(v_day + INTERVAL (CASE WHEN OutTime <= InTime THEN 1 ELSE 0 END) DAY, OutTime),
             FullDayMinutes, HalfDayMinutes
        INTO v_sstart, v_send, v_full, v_half
      FROM Shift_Master WHERE ShiftID = v_shift;
      IF v_kind = 'IN' THEN
        SET v_in = v_now;
        SET p_Message = CONCAT('Punch In Successfully at ', DATE_FORMAT(v_now, '%h:%i %p'), '.');
      ELSE
        SET p_Message = CONCAT(CASE WHEN v_out IS NULL THEN 'Punch Out Successfully at ' ELSE 'Punch Out time updated to ' END,
                               DATE_FORMAT(v_now, '%h:%i %p'), '.');
        SET v_out = v_now;
      END IF;
      INSERT INTO TBLTIMEREGISTER (PAYCODE, UserID, DATEOFFICE, ShiftID, SHIFTSTARTTIME, SHIFTENDTIME, IN1, OUT2,
                                   WorkedMinutes, LateMinutes, STATUS, Source, UpdatedOn)
      VALUES (v_emp, v_uid, v_day, v_shift, v_sstart, v_send, v_in, v_out,
              TIMESTAMPDIFF(MINUTE, v_in, v_out),
              GREATEST(TIMESTAMPDIFF(MINUTE, v_sstart, v_in), 0),
              Attendance_DayStatus(v_day, v_in, v_out, Attendance_IsWeekOff(v_uid, v_day), Attendance_HolidayName(v_uid, v_day),
                                   NULL, v_full, v_half, NULL, DATE(v_now)),
              'APP', v_now)
      ON DUPLICATE KEY UPDATE
        IN1 = VALUES(IN1), OUT2 = VALUES(OUT2), WorkedMinutes = VALUES(WorkedMinutes), LateMinutes = VALUES(LateMinutes),
        STATUS = VALUES(STATUS), UpdatedOn = VALUES(UpdatedOn),
        ShiftID = IFNULL(ShiftID, VALUES(ShiftID)), SHIFTSTARTTIME = IFNULL(SHIFTSTARTTIME, VALUES(SHIFTSTARTTIME)),
        SHIFTENDTIME = IFNULL(SHIFTENDTIME, VALUES(SHIFTENDTIME));
    END IF;

    INSERT INTO MobApp_PunchInOut_Log (UserID, EMP_CODE, RequestType, PunchType, PunchTime, WorkDate, Latitude, Longitude,
      Address, FilePath, DistanceM, ClientDateTime, AttendanceType, ClientInTime, ClientOutTime, Accepted, Message)
    VALUES (v_uid, v_emp, p_Type, v_kind, v_now, v_day, p_Latitude, p_Longitude, p_Address, p_FilePath, ROUND(v_dist),
            p_DateTime, p_AttendanceType, p_InTime, p_OutTime, v_ok, p_Message);
  END IF;
END//

-- Result sets 1-3 of MobApp_GetPushNotification for user p_UserID (see the header).
CREATE PROCEDURE Attendance_PushNotificationSets(p_UserID VARCHAR(20))
BEGIN
  DECLARE v_uid INT DEFAULT NULL;
  DECLARE v_mode VARCHAR(5) DEFAULT NULL;
  DECLARE v_locn VARCHAR(20) DEFAULT NULL;
  DECLARE v_day DATE DEFAULT NULL;
  DECLARE v_in DATETIME DEFAULT NULL;
  DECLARE v_out DATETIME DEFAULT NULL;
  SELECT UID, Attendance_Input, Locn_code INTO v_uid, v_mode, v_locn FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);
  IF v_uid IS NOT NULL THEN
    SET v_day = Attendance_WorkDate(v_uid, NOW());
    SELECT IN1, OUT2 INTO v_in, v_out FROM TBLTIMEREGISTER WHERE UserID = v_uid AND DATEOFFICE = v_day;
  END IF;
  -- RS1: the geo-fence points (user's own, then the location's).
  SELECT g.Latitude, g.Longitude, g.Distance, v_mode AS Attendance_Input
  FROM Attendance_GeoFence g
  WHERE v_uid IS NOT NULL AND g.Status = 1 AND (g.UserID = v_uid OR (g.UserID IS NULL AND g.Locn_code = v_locn))
  ORDER BY g.UserID IS NULL, g.ID;
  -- RS2: the status row, once a geo-fence point (once with empty point columns when none).
  SELECT g.Latitude, g.Longitude, g.Distance,
         u.IsValidUsr, IFNULL(DATE_FORMAT(u.ChangePwdDate, '%d/%m/%Y'), '') AS ChangePwdDate,
         v_in AS InTime, v_out AS OutTime, u.Attendance_Input
  FROM Users u
  LEFT JOIN Attendance_GeoFence g ON g.Status = 1 AND (g.UserID = u.UID OR (g.UserID IS NULL AND g.Locn_code = u.Locn_code))
  WHERE u.UID = v_uid
  ORDER BY g.UserID IS NULL, g.ID;
  -- RS3: which punch button the app shows.
  SELECT CASE WHEN IFNULL(v_mode, '') IN ('A', 'R', 'M') AND v_in IS NULL THEN 1 ELSE 0 END AS InStatus,
         CASE WHEN IFNULL(v_mode, '') IN ('A', 'R', 'M') AND v_in IS NOT NULL THEN 1 ELSE 0 END AS OutStatus
  FROM Users WHERE UID = v_uid;
END//

-- The user's notifications (RS0, newest first) and the attendance sets RS1-RS3 (see the header).
CREATE PROCEDURE MobApp_GetPushNotification(p_UserID VARCHAR(20))
BEGIN
  SELECT n.MsgID, n.Message, DATE_FORMAT(n.CreateDate, '%d/%m/%Y %h:%i %p') AS CreateDate,
         CAST(n.ModuleID AS CHAR) AS ModuleID, CAST(n.IsRead AS CHAR) AS IsRead
  FROM MobApp_PushNotification n
  WHERE CAST(n.UserID AS CHAR) = TRIM(p_UserID)
  ORDER BY n.CreateDate DESC, n.MsgID DESC;
  CALL Attendance_PushNotificationSets(p_UserID);
END//

DELIMITER ;
