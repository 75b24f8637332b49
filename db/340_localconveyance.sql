-- Local conveyance claims (BAL/LocalConveyanceExpenses.cs, Mail_LocalConveyance.cs).
--
-- A claim (LOCAL_CONVEYANCE) holds travel lines (LOCAL_CONVEYANCE_DETAILS) and miscellaneous
-- lines (LOCAL_CONVEYANCE_MISC). It goes to the claimant's RM (level 1, APPROVER1_*) and, once the
-- RM approves, to the finance approvers of the claim's plant (level 2, APPROVER2_*, a pool:
-- whichever of them acts). Levels 3 and 4 are not used (their status stays NULL). Status 0
-- pending, 1 approved, 2 disapproved; cancel_status 1 = withdrawn by the claimant before the RM
-- acted. ApprovalMode tells the mail which stage the claim is at: 'User' submitted, 'Level1' the
-- RM acted, 'Level2' finance acted, 'Cancel' withdrawn.
--
-- Policy: LocalConvey_Policy rows apply to a company (Users.Company) and a grade (NULL = any
-- grade) and to a city class (TRAVEL_CITY.TypeID 1-4, shared with travel requisition; NULL = any
-- city, the fallback when the city class is not known). The best match is the one with a city
-- class, then with a grade. Each policy lists its modes (LocalConvPolicy_Mode) with the rate per
-- km and the km limit of one line (integer text, or 'OnActual' for no limit).
-- Localconvey_PolicyComp lists the companies that run a company policy (CheckPolicy PolicyType).

DROP PROCEDURE IF EXISTS LocalConveyPolicy_Exists;
DROP PROCEDURE IF EXISTS LocalConveyPolicy_PerKM;
DROP PROCEDURE IF EXISTS LocalConvey_Exists;
DROP PROCEDURE IF EXISTS LocalConveyanceDetails_Select;
DROP PROCEDURE IF EXISTS LocalConveyance_Insert;
DROP PROCEDURE IF EXISTS LocalConveyanceDetails_Insert;
DROP PROCEDURE IF EXISTS LocalConveyanceMisc_Insert;
DROP PROCEDURE IF EXISTS LOCAL_CONVEYANCE_DETAILS_SELECT;
DROP PROCEDURE IF EXISTS LocalConveyance_SelectLocalClaimDetails;
DROP PROCEDURE IF EXISTS LOCAL_CONVEYANCE_APPROV_DISAPP;
DROP FUNCTION IF EXISTS LC_Amount;
DROP FUNCTION IF EXISTS LC_StatusText;
DROP FUNCTION IF EXISTS LC_PolicyID;
DROP FUNCTION IF EXISTS LC_IsFinanceApprover;
DROP TABLE IF EXISTS LocalConvey_Mode;
DROP TABLE IF EXISTS LocalConvey_Policy;
DROP TABLE IF EXISTS LocalConvPolicy_Mode;
DROP TABLE IF EXISTS Localconvey_PolicyComp;
DROP TABLE IF EXISTS LocalConvey_FinanceApprover;
DROP TABLE IF EXISTS LOCAL_CONVEYANCE;
DROP TABLE IF EXISTS LOCAL_CONVEYANCE_DETAILS;
DROP TABLE IF EXISTS LOCAL_CONVEYANCE_MISC;

-- CheckPolicy reads USERS.grade and USERS.department; they are the core Grade_id and Dept_id.
ALTER TABLE Users ADD COLUMN IF NOT EXISTS grade INT AS (Grade_id) VIRTUAL;
ALTER TABLE Users ADD COLUMN IF NOT EXISTS department INT AS (Dept_id) VIRTUAL;

-- ---------------------------------------------------------------- policy masters

CREATE TABLE LocalConvey_Mode (
  ModeID INT PRIMARY KEY,
  ModeName VARCHAR(50) NOT NULL
);

CREATE TABLE LocalConvey_Policy (
  PolicyID INT AUTO_INCREMENT PRIMARY KEY,
  PolicyName VARCHAR(100) NOT NULL,
  CmpnyID VARCHAR(50) NOT NULL,            -- Users.Company
  Grade_id INT NULL,                       -- NULL: every grade
  CityTypeID INT NULL,                     -- TRAVEL_CITY.TypeID; NULL: any city
  Status INT NOT NULL DEFAULT 1
);

CREATE TABLE LocalConvPolicy_Mode (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  policyID INT NOT NULL,
  ModeId INT NOT NULL,
  Rate_PerKM DECIMAL(10,2) NULL,
  Max_Limit VARCHAR(20) NULL,              -- km limit of one line: integer text or 'OnActual'
  UNIQUE KEY ux_lc_policy_mode (policyID, ModeId)
);

CREATE TABLE Localconvey_PolicyComp (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  CmpnyID VARCHAR(50) NOT NULL,
  status INT NOT NULL DEFAULT 1
);

-- Finance approvers (level 2) of a plant.
CREATE TABLE LocalConvey_FinanceApprover (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Plant_id INT NOT NULL,
  UID INT NOT NULL,
  Status INT NOT NULL DEFAULT 1
);

-- ---------------------------------------------------------------- claims

CREATE TABLE LOCAL_CONVEYANCE (
  id INT AUTO_INCREMENT PRIMARY KEY,
  reqno VARCHAR(50) NULL,
  UserID INT NOT NULL,
  plant_id INT NULL,
  level1 INT NULL,
  LocalConveyance_Total DECIMAL(18,2) NOT NULL DEFAULT 0,
  Misc_Total DECIMAL(18,2) NOT NULL DEFAULT 0,
  Total_amount DECIMAL(18,2) NOT NULL DEFAULT 0,
  IS_Updated INT NULL,
  LocalConvType VARCHAR(20) NULL,
  LimitExceed INT NOT NULL DEFAULT 0,
  `Month` INT NULL,
  `Year` INT NULL,
  SubmitDate DATETIME NOT NULL,
  ApprovalMode VARCHAR(10) NOT NULL DEFAULT 'User',
  APPROVER1_ID INT NULL,
  APPROVER1_STATUS INT NULL DEFAULT 0,
  APPROVER1_AMOUNT DECIMAL(18,2) NULL,
  APPROVER1_DATE DATETIME NULL,
  Approver1_Remarks VARCHAR(1000) NULL,
  APPROVER2_ID INT NULL,
  APPROVER2_STATUS INT NULL DEFAULT 0,
  APPROVER2_AMOUNT DECIMAL(18,2) NULL,
  APPROVER2_DATE DATETIME NULL,
  Approver2_Remarks VARCHAR(1000) NULL,
  APPROVER3_ID INT NULL,
  APPROVER3_STATUS INT NULL,
  APPROVER3_AMOUNT DECIMAL(18,2) NULL,
  APPROVER3_DATE DATETIME NULL,
  Approver3_Remarks VARCHAR(1000) NULL,
  APPROVER4_ID INT NULL,
  APPROVER4_STATUS INT NULL,
  APPROVER4_AMOUNT DECIMAL(18,2) NULL,
  APPROVER4_DATE DATETIME NULL,
  Approver4_Remarks VARCHAR(1000) NULL,
  cancel_status INT NOT NULL DEFAULT 0,
  cancel_datetime DATETIME NULL,
  cancel_remarks VARCHAR(1000) NULL,
  KEY ix_lc_user (UserID)
);

CREATE TABLE LOCAL_CONVEYANCE_DETAILS (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  LC_ID INT NOT NULL,
  date DATE NULL,
  mode VARCHAR(50) NULL,
  from_place VARCHAR(200) NULL,
  to_place VARCHAR(200) NULL,
  amount DECIMAL(18,2) NOT NULL DEFAULT 0,
  km DECIMAL(10,2) NULL,
  rate_km DECIMAL(10,2) NULL,
  purpose VARCHAR(500) NULL,
  Vehicle_No VARCHAR(20) NULL,
  file_path VARCHAR(260) NULL,
  sdoc VARCHAR(100) NULL,
  Arranged_by VARCHAR(50) NULL,
  CITYNAME VARCHAR(100) NULL,
  KEY ix_lcd_claim (LC_ID)
);

CREATE TABLE LOCAL_CONVEYANCE_MISC (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  LC_ID INT NOT NULL,
  Particular VARCHAR(200) NULL,
  amount DECIMAL(18,2) NOT NULL DEFAULT 0,
  sdoc VARCHAR(100) NULL,
  fileupload VARCHAR(260) NULL,
  KEY ix_lcm_claim (LC_ID)
);

DELIMITER //

-- Amount text -> DECIMAL; NULL when blank.
CREATE FUNCTION LC_Amount(p_text VARCHAR(50)) RETURNS DECIMAL(18,2) DETERMINISTIC
  RETURN CAST(NULLIF(TRIM(p_text), '') AS DECIMAL(18,2))//

CREATE FUNCTION LC_StatusText(p_status INT) RETURNS VARCHAR(20) DETERMINISTIC
  RETURN CASE p_status WHEN 0 THEN 'Pending' WHEN 1 THEN 'Approved' WHEN 2 THEN 'Disapproved' ELSE 'NA' END//

-- The policy that applies to a user (company given or the user's own) in a city class: the
-- active policy of the company for the user's grade or any grade, for that city class or any
-- city; a city-class policy before an any-city one, a grade policy before an any-grade one.
CREATE FUNCTION LC_PolicyID(p_uid VARCHAR(20), p_company VARCHAR(50), p_citytype INT) RETURNS INT READS SQL DATA
  RETURN (SELECT p.PolicyID
          FROM Users u
          JOIN LocalConvey_Policy p
            ON p.Status = 1
           AND p.CmpnyID = COALESCE(NULLIF(TRIM(p_company), ''), u.Company)
           AND (p.Grade_id IS NULL OR p.Grade_id = u.Grade_id)
           AND (p.CityTypeID IS NULL OR p.CityTypeID = p_citytype)
          WHERE u.UID = p_uid
          ORDER BY p.CityTypeID IS NULL, p.Grade_id IS NULL, p.PolicyID
          LIMIT 1)//

-- 1 when the user is an active finance approver of the plant.
CREATE FUNCTION LC_IsFinanceApprover(p_uid VARCHAR(20), p_plant INT) RETURNS INT READS SQL DATA
  RETURN EXISTS (SELECT 1 FROM LocalConvey_FinanceApprover f
                 WHERE f.Status = 1 AND f.Plant_id = p_plant AND CAST(f.UID AS CHAR) = TRIM(p_uid))//

-- 1 when a local-conveyance policy applies to the user in some city class.
CREATE PROCEDURE LocalConveyPolicy_Exists(p_UserID VARCHAR(20))
BEGIN
  SELECT CAST(EXISTS (SELECT 1 FROM Users u
                      JOIN LocalConvey_Policy p
                        ON p.Status = 1 AND p.CmpnyID = u.Company
                       AND (p.Grade_id IS NULL OR p.Grade_id = u.Grade_id)
                      WHERE u.UID = p_UserID) AS SIGNED) AS PolicyExists;
END//

-- The policy for the user, company and city class, one row a mode: rate per km and km limit.
-- No row when no policy applies.
CREATE PROCEDURE LocalConveyPolicy_PerKM(p_UID VARCHAR(20), p_Company VARCHAR(50), p_CityTypeID INT)
BEGIN
  DECLARE v_policy INT DEFAULT LC_PolicyID(p_UID, p_Company, IFNULL(p_CityTypeID, 0));
  SELECT p.PolicyID, p.PolicyName, m.ModeId, md.ModeName, m.Rate_PerKM, m.Max_Limit
  FROM LocalConvey_Policy p
  LEFT JOIN LocalConvPolicy_Mode m ON m.policyID = p.PolicyID
  LEFT JOIN LocalConvey_Mode md ON md.ModeID = m.ModeId
  WHERE p.PolicyID = v_policy
  ORDER BY m.ModeId;
END//

-- The user's travel lines on a date in claims still alive (not withdrawn, not disapproved).
CREATE PROCEDURE LocalConvey_Exists(p_uid VARCHAR(20), p_DATE VARCHAR(50))
BEGIN
  SELECT d.ID, d.LC_ID, h.reqno, DATE_FORMAT(d.date, '%d/%m/%Y') AS TRDATE
  FROM LOCAL_CONVEYANCE_DETAILS d
  JOIN LOCAL_CONVEYANCE h ON h.id = d.LC_ID
  WHERE CAST(h.UserID AS CHAR) = TRIM(p_uid)
    AND d.date = ParseDateMDY(p_DATE)
    AND h.cancel_status = 0
    AND IFNULL(h.APPROVER1_STATUS, 0) <> 2
    AND IFNULL(h.APPROVER2_STATUS, 0) <> 2;
END//

-- The user's earlier lines, latest first, from claims still alive: travel lines, then
-- miscellaneous lines. (The travel set also carries an empty Particular.)
CREATE PROCEDURE LocalConveyanceDetails_Select(p_UserID VARCHAR(20))
BEGIN
  SELECT d.ID, DATE_FORMAT(d.date, '%d/%m/%Y') AS Date, IFNULL(d.CITYNAME, '') AS CityName,
         d.from_place, d.to_place, d.purpose, d.Arranged_by, d.mode AS Mode, d.km AS KM, d.rate_km,
         d.amount AS Amount, d.Vehicle_No, d.sdoc, IFNULL(d.file_path, '') AS fileupload, '' AS Particular
  FROM LOCAL_CONVEYANCE_DETAILS d
  JOIN LOCAL_CONVEYANCE h ON h.id = d.LC_ID
  WHERE CAST(h.UserID AS CHAR) = TRIM(p_UserID) AND h.cancel_status = 0
    AND IFNULL(h.APPROVER1_STATUS, 0) <> 2 AND IFNULL(h.APPROVER2_STATUS, 0) <> 2
  ORDER BY d.date DESC, d.ID DESC;

  SELECT m.ID, m.Particular, m.amount AS Amount, m.sdoc, IFNULL(m.fileupload, '') AS Fileupload
  FROM LOCAL_CONVEYANCE_MISC m
  JOIN LOCAL_CONVEYANCE h ON h.id = m.LC_ID
  WHERE CAST(h.UserID AS CHAR) = TRIM(p_UserID) AND h.cancel_status = 0
    AND IFNULL(h.APPROVER1_STATUS, 0) <> 2 AND IFNULL(h.APPROVER2_STATUS, 0) <> 2
  ORDER BY h.id DESC, m.ID;
END//

-- A new claim of the user, pending with the RM (@level1, else the user's RM, else the HOD);
-- plant: @plant_id or the user's. RETURN the claim id (0 for an unknown user), @reqno its number.
CREATE PROCEDURE LocalConveyance_Insert(p_uid VARCHAR(20), p_level1 VARCHAR(20), p_LocalTotal VARCHAR(30),
  p_MisTotal VARCHAR(30), p_Total VARCHAR(30), p_plant_id VARCHAR(20), OUT p_reqno VARCHAR(50),
  p_IS_Updated VARCHAR(5), p_LocalConvType VARCHAR(20), p_LimitExceed VARCHAR(5), p_Month VARCHAR(5), p_Year VARCHAR(5))
proc: BEGIN
  DECLARE v_id, v_rm, v_plant INT;
  SET p_reqno = NULL;
  IF NOT EXISTS (SELECT 1 FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_uid)) THEN
    SET @ReturnValue = 0;
    LEAVE proc;
  END IF;
  SELECT COALESCE(CAST(NULLIF(TRIM(p_level1), '') AS SIGNED), RM_ID, HOD_ID),
         COALESCE(CAST(NULLIF(TRIM(p_plant_id), '') AS SIGNED), Plant_id)
    INTO v_rm, v_plant
  FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_uid);
  INSERT INTO LOCAL_CONVEYANCE (UserID, plant_id, level1, LocalConveyance_Total, Misc_Total, Total_amount,
    IS_Updated, LocalConvType, LimitExceed, `Month`, `Year`, SubmitDate, ApprovalMode, APPROVER1_ID,
    APPROVER1_STATUS, APPROVER2_STATUS)
  VALUES (TRIM(p_uid), v_plant, CAST(NULLIF(TRIM(p_level1), '') AS SIGNED), IFNULL(LC_Amount(p_LocalTotal), 0),
    IFNULL(LC_Amount(p_MisTotal), 0), IFNULL(LC_Amount(p_Total), 0), CAST(NULLIF(TRIM(p_IS_Updated), '') AS SIGNED),
    NULLIF(TRIM(p_LocalConvType), ''), IFNULL(CAST(NULLIF(TRIM(p_LimitExceed), '') AS SIGNED), 0),
    CAST(NULLIF(TRIM(p_Month), '') AS SIGNED), CAST(NULLIF(TRIM(p_Year), '') AS SIGNED), NOW(), 'User', v_rm, 0, 0);
  SET v_id = LAST_INSERT_ID();
  SET p_reqno = CONCAT('LC/', YEAR(CURDATE()), '/', LPAD(v_id, 5, '0'));
  UPDATE LOCAL_CONVEYANCE SET reqno = p_reqno WHERE id = v_id;
  SET @ReturnValue = v_id;
END//

-- One travel line of a claim; RETURN its id (0 when the claim does not exist).
CREATE PROCEDURE LocalConveyanceDetails_Insert(p_Conveyance_id INT, p_date VARCHAR(50), p_mode VARCHAR(50),
  p_from_place VARCHAR(200), p_to_place VARCHAR(200), p_amount VARCHAR(30), p_km VARCHAR(30), p_rate_km VARCHAR(30),
  p_purpose VARCHAR(500), p_Vehicle VARCHAR(20), p_filepath VARCHAR(260), p_sdoc VARCHAR(100),
  p_arrenged VARCHAR(50), p_CITYNAME VARCHAR(100))
BEGIN
  IF EXISTS (SELECT 1 FROM LOCAL_CONVEYANCE WHERE id = p_Conveyance_id) THEN
    INSERT INTO LOCAL_CONVEYANCE_DETAILS (LC_ID, date, mode, from_place, to_place, amount, km, rate_km, purpose,
      Vehicle_No, file_path, sdoc, Arranged_by, CITYNAME)
    VALUES (p_Conveyance_id, ParseDateMDY(p_date), p_mode, p_from_place, p_to_place, IFNULL(LC_Amount(p_amount), 0),
      LC_Amount(p_km), LC_Amount(p_rate_km), p_purpose, p_Vehicle, NULLIF(TRIM(p_filepath), ''), p_sdoc, p_arrenged,
      p_CITYNAME);
    SET @ReturnValue = LAST_INSERT_ID();
  ELSE
    SET @ReturnValue = 0;
  END IF;
END//

-- One miscellaneous line of a claim; RETURN its id (0 when the claim does not exist).
CREATE PROCEDURE LocalConveyanceMisc_Insert(p_Conveyance_id INT, p_Particular VARCHAR(200), p_amount VARCHAR(30),
  p_sdoc VARCHAR(100), p_filepath VARCHAR(260))
BEGIN
  IF EXISTS (SELECT 1 FROM LOCAL_CONVEYANCE WHERE id = p_Conveyance_id) THEN
    INSERT INTO LOCAL_CONVEYANCE_MISC (LC_ID, Particular, amount, sdoc, fileupload)
    VALUES (p_Conveyance_id, p_Particular, IFNULL(LC_Amount(p_amount), 0), p_sdoc, NULLIF(TRIM(p_filepath), ''));
    SET @ReturnValue = LAST_INSERT_ID();
  ELSE
    SET @ReturnValue = 0;
  END IF;
END//

-- Claim lists, latest first. @Type 'USERVIEW': the user's own claims; 'PENDING': claims waiting
-- for the user (as the claimant's RM at level 1, as a finance approver of the claim's plant at
-- level 2); 'ARCHIVED': claims the user has decided (as that RM, or level 2 as that finance
-- approver). @DateType '2' filters on the travel dates of the lines, anything else on the
-- submission date; @FromDate/@ToDate MM/dd/yyyy; @ReqNo a part of the claim number ('%' = all).
CREATE PROCEDURE LOCAL_CONVEYANCE_DETAILS_SELECT(p_UserID VARCHAR(20), p_DateType VARCHAR(5), p_FromDate VARCHAR(50),
  p_ToDate VARCHAR(50), p_ReqNo VARCHAR(50), p_Type VARCHAR(20))
BEGIN
  DECLARE v_from DATE DEFAULT IFNULL(ParseDateMDY(p_FromDate), '1900-01-01');
  DECLARE v_to DATE DEFAULT IFNULL(ParseDateMDY(p_ToDate), '2100-01-01');
  DECLARE v_type VARCHAR(20) DEFAULT UPPER(IFNULL(TRIM(p_Type), 'USERVIEW'));
  SELECT h.id, h.reqno AS Reqno, DATE_FORMAT(h.SubmitDate, '%d/%m/%Y') AS SUBDATE, getusername(h.UserID) AS Name,
         h.LocalConveyance_Total, h.Misc_Total, h.Total_amount,
         CASE WHEN h.cancel_status = 1 THEN 'Cancelled' ELSE LC_StatusText(h.APPROVER1_STATUS) END AS rmStatus,
         CASE WHEN h.cancel_status = 1 OR h.APPROVER1_STATUS = 2 THEN 'NA' ELSE LC_StatusText(h.APPROVER2_STATUS) END AS Financestatus,
         CASE WHEN h.cancel_status = 1 OR h.APPROVER1_STATUS = 2 OR h.APPROVER2_STATUS = 2 THEN 0
              WHEN h.APPROVER2_STATUS = 1 THEN h.APPROVER2_AMOUNT
              WHEN h.APPROVER1_STATUS = 1 THEN h.APPROVER1_AMOUNT END AS approve_total
  FROM LOCAL_CONVEYANCE h
  WHERE h.reqno LIKE CONCAT('%', IFNULL(TRIM(p_ReqNo), ''), '%')
    AND (CASE WHEN TRIM(p_DateType) = '2'
              THEN EXISTS (SELECT 1 FROM LOCAL_CONVEYANCE_DETAILS d WHERE d.LC_ID = h.id AND d.date BETWEEN v_from AND v_to)
              ELSE DATE(h.SubmitDate) BETWEEN v_from AND v_to END)
    AND CASE v_type
          WHEN 'PENDING' THEN h.cancel_status = 0
               AND ((h.APPROVER1_STATUS = 0 AND CAST(h.APPROVER1_ID AS CHAR) = TRIM(p_UserID))
                 OR (h.APPROVER1_STATUS = 1 AND h.APPROVER2_STATUS = 0 AND LC_IsFinanceApprover(p_UserID, h.plant_id) = 1))
          WHEN 'ARCHIVED' THEN (h.APPROVER1_STATUS IN (1, 2) AND CAST(h.APPROVER1_ID AS CHAR) = TRIM(p_UserID))
                 OR (h.APPROVER2_STATUS IN (1, 2) AND LC_IsFinanceApprover(p_UserID, h.plant_id) = 1)
          ELSE CAST(h.UserID AS CHAR) = TRIM(p_UserID)
        END
  ORDER BY h.id DESC;
END//

-- The whole claim: header, travel lines, miscellaneous lines, years and months of the lines,
-- the finance approvers of the claim's plant (UID, Email_id).
CREATE PROCEDURE LocalConveyance_SelectLocalClaimDetails(p_ReqID VARCHAR(20))
BEGIN
  SELECT h.UserID, h.reqno, DATE_FORMAT(h.SubmitDate, '%d/%m/%Y') AS RqDate,
         h.Total_amount AS TOTAL_AMOUNT, h.LocalConveyance_Total, h.Misc_Total AS Misc_total,
         (SELECT IFNULL(SUM(d.amount), 0) FROM LOCAL_CONVEYANCE_DETAILS d
           WHERE d.LC_ID = h.id AND IFNULL(d.Arranged_by, '') <> 'Company') + h.Misc_Total AS SELFTOTAL,
         (SELECT IFNULL(SUM(d.amount), 0) FROM LOCAL_CONVEYANCE_DETAILS d
           WHERE d.LC_ID = h.id AND d.Arranged_by = 'Company') AS COMPANYTOTAL,
         h.APPROVER1_STATUS, h.APPROVER2_STATUS, h.APPROVER3_STATUS, h.APPROVER4_STATUS,
         h.APPROVER1_AMOUNT, h.APPROVER2_AMOUNT, h.APPROVER3_AMOUNT, h.APPROVER4_AMOUNT,
         CASE WHEN h.cancel_status = 1 THEN 'Cancelled' ELSE LC_StatusText(h.APPROVER1_STATUS) END AS rmStatus,
         DATE_FORMAT(h.APPROVER1_DATE, '%d/%m/%Y') AS APPROVER1_DATE, h.Approver1_Remarks,
         CASE WHEN h.cancel_status = 1 OR h.APPROVER1_STATUS = 2 THEN 'NA' ELSE LC_StatusText(h.APPROVER2_STATUS) END AS FinanceStatus,
         DATE_FORMAT(h.APPROVER2_DATE, '%d/%m/%Y') AS APPROVER2_DATE, h.Approver2_Remarks,
         h.cancel_status, CASE WHEN h.cancel_status = 1 THEN 'Cancelled' ELSE '' END AS cancelstatus,
         DATE_FORMAT(h.cancel_datetime, '%d/%m/%Y') AS cancel_datetime, h.ApprovalMode
  FROM LOCAL_CONVEYANCE h WHERE CAST(h.id AS CHAR) = TRIM(p_ReqID);

  SELECT DATE_FORMAT(d.date, '%d/%m/%Y') AS TRDATE, IFNULL(d.CITYNAME, '') AS CITYNAME, d.from_place AS FROM_PLACE,
         d.to_place AS TO_PLACE, d.mode AS MODE, d.Arranged_by, d.km AS KM, d.amount AS Amount,
         d.Vehicle_No AS VEHICLE_NO, d.purpose AS PURPOSE, d.sdoc AS SDOC, IFNULL(d.file_path, '') AS file_path
  FROM LOCAL_CONVEYANCE_DETAILS d WHERE CAST(d.LC_ID AS CHAR) = TRIM(p_ReqID)
  ORDER BY d.date, d.ID;

  SELECT m.Particular, m.amount AS Amount, m.sdoc, IFNULL(m.fileupload, '') AS fileupload
  FROM LOCAL_CONVEYANCE_MISC m WHERE CAST(m.LC_ID AS CHAR) = TRIM(p_ReqID)
  ORDER BY m.ID;

  SELECT DISTINCT YEAR(d.date) AS `Year`
  FROM LOCAL_CONVEYANCE_DETAILS d WHERE CAST(d.LC_ID AS CHAR) = TRIM(p_ReqID) AND d.date IS NOT NULL
  ORDER BY 1;

  SELECT DISTINCT MONTH(d.date) AS MonthID, MONTHNAME(d.date) AS `Month`
  FROM LOCAL_CONVEYANCE_DETAILS d WHERE CAST(d.LC_ID AS CHAR) = TRIM(p_ReqID) AND d.date IS NOT NULL
  ORDER BY 1;

  SELECT u.UID, IFNULL(u.Email_ID, '') AS Email_id
  FROM LOCAL_CONVEYANCE h
  JOIN LocalConvey_FinanceApprover f ON f.Plant_id = h.plant_id AND f.Status = 1
  JOIN Users u ON u.UID = f.UID
  WHERE CAST(h.id AS CHAR) = TRIM(p_ReqID)
  ORDER BY u.UID;
END//

-- A decision on a claim. @Type 'UserView': the claimant (@USERSID) withdraws a claim the RM has
-- not yet decided (@ACTION '1'). Any other @Type: the pending level decides, @ACTION '1' approve
-- or '2' disapprove, with @APPAMOUNT (approve: the amount approved, default the amount before;
-- disapprove: 0) and @REMARK; level 1 is the RM, level 2 (after the RM approved) finance.
-- RETURN 1 when something changed, else 0.
CREATE PROCEDURE LOCAL_CONVEYANCE_APPROV_DISAPP(p_ID VARCHAR(20), p_ACTION VARCHAR(5), p_REMARK VARCHAR(1000),
  p_USERSID VARCHAR(20), p_APPAMOUNT VARCHAR(30), p_Type VARCHAR(20))
proc: BEGIN
  DECLARE v_id, v_user, v_s1, v_s2, v_cancel INT;
  DECLARE v_total, v_a1 DECIMAL(18,2);
  DECLARE v_action INT DEFAULT CASE TRIM(p_ACTION) WHEN '1' THEN 1 WHEN '2' THEN 2 END;
  SET @ReturnValue = 0;
  SELECT id, UserID, APPROVER1_STATUS, APPROVER2_STATUS, cancel_status, Total_amount, APPROVER1_AMOUNT
    INTO v_id, v_user, v_s1, v_s2, v_cancel, v_total, v_a1
  FROM LOCAL_CONVEYANCE WHERE CAST(id AS CHAR) = TRIM(p_ID);
  IF v_id IS NULL OR v_cancel = 1 OR v_action IS NULL THEN LEAVE proc; END IF;

  IF UPPER(IFNULL(TRIM(p_Type), 'USERVIEW')) = 'USERVIEW' THEN
    IF v_action = 1 AND v_s1 = 0 AND CAST(v_user AS CHAR) = TRIM(p_USERSID) THEN
      UPDATE LOCAL_CONVEYANCE SET cancel_status = 1, cancel_datetime = NOW(), cancel_remarks = p_REMARK,
             ApprovalMode = 'Cancel'
      WHERE id = v_id;
      SET @ReturnValue = 1;
    END IF;
  ELSEIF v_s1 = 0 THEN
    UPDATE LOCAL_CONVEYANCE
       SET APPROVER1_STATUS = v_action,
           APPROVER1_AMOUNT = IF(v_action = 1, COALESCE(LC_Amount(p_APPAMOUNT), v_total), 0),
           APPROVER1_DATE = NOW(), Approver1_Remarks = p_REMARK, ApprovalMode = 'Level1'
     WHERE id = v_id;
    SET @ReturnValue = 1;
  ELSEIF v_s1 = 1 AND v_s2 = 0 THEN
    UPDATE LOCAL_CONVEYANCE
       SET APPROVER2_STATUS = v_action,
           APPROVER2_AMOUNT = IF(v_action = 1, COALESCE(LC_Amount(p_APPAMOUNT), v_a1), 0),
           APPROVER2_DATE = NOW(), Approver2_Remarks = p_REMARK, ApprovalMode = 'Level2'
     WHERE id = v_id;
    SET @ReturnValue = 1;
  END IF;
END//

DELIMITER ;
