-- Guest house booking (BAL.GuestHouseBooking, Mail_GuestHouse), travel requisition
-- (BAL.TravelRequisition) and taxi requisition (BAL.TaxiRequisition).
--
-- Guest house: each location's guest house (GHB_GuestHouse) has a number of rooms. A booking
-- (GHB_RoomDetails) holds a room from fromdate + CheckInTime to todate + CheckOutTime while it is
-- pending or approved and not cancelled. A booking is refused (RETURN -1) when every room of the
-- location is held for some part of the stay, or when the requester already holds an overlapping
-- booking for the same occupant (themselves, or the same guest). The location's guest-house
-- admins (ADMIN_LOCATION_EMPDETAILS, IS_GuestHouseLocation = 1) get the booking mail and decide
-- on it (Approval1_*), outside this service.
--
-- Travel: a requisition header (TRAVEL_TR) is saved as a draft (SAVE_STATUS 0), gets its legs
-- (TRAVEL_TR_DETAILS) and hotel stays (TRAVEL_TR_ACCOMODATION), then is submitted (SAVE_STATUS 1,
-- REQNO). It then waits for the requester's RM (RM_*), and after the RM's approval for the finance
-- approver of the requester's plant (TRAVEL_FINANCE_APPROVER, FINANCE_*); status 0 pending,
-- 1 approved, 2 disapproved. The class a grade may travel in, by mode and tour type
-- (1 domestic, 2 international), is TRAVEL_ELIGIBILITY. TRAVEL_CITY is shared with local
-- conveyance (TypeID = the city class used by its policy).
--
-- Taxi: the car types a grade may ask for are the active rows (Taxi_ConsoleList.STATUS = 1) of the
-- consoles (MASTERID) that list the grade (Taxi_ConsoleGradeList). A request (Taxi_Details) goes to
-- the requester's HOD (Sup_id).

DROP PROCEDURE IF EXISTS GHB_RoomDetails_Insert;
DROP PROCEDURE IF EXISTS GHB_BookingDetail_ByID;
DROP PROCEDURE IF EXISTS GET_TR_ELIGBLITY;
DROP PROCEDURE IF EXISTS TR_REQUISITION_INSERTUPDATE;
DROP PROCEDURE IF EXISTS TRAVEL_TR_INSERT_DETAILS;
DROP PROCEDURE IF EXISTS TRAVEL_TR_INSERT_ACCOMODATION;
DROP PROCEDURE IF EXISTS Travel_TR_Details_Select;
DROP PROCEDURE IF EXISTS Taxi_Details_Insert;
DROP FUNCTION IF EXISTS Taxi_GetGradeId;
DROP FUNCTION IF EXISTS TR_DateTime;
DROP FUNCTION IF EXISTS TR_StatusText;
DROP TABLE IF EXISTS ADMIN_LOCATION_EMPDETAILS;
DROP TABLE IF EXISTS GHB_GuestHouse;
DROP TABLE IF EXISTS GHB_RoomDetails;
DROP TABLE IF EXISTS TRAVEL_CITY;
DROP TABLE IF EXISTS TRAVEL_MODE;
DROP TABLE IF EXISTS travel_class;
DROP TABLE IF EXISTS TRAVEL_ELIGIBILITY;
DROP TABLE IF EXISTS TRAVEL_FINANCE_APPROVER;
DROP TABLE IF EXISTS TRAVEL_TR;
DROP TABLE IF EXISTS TRAVEL_TR_DETAILS;
DROP TABLE IF EXISTS TRAVEL_TR_ACCOMODATION;
DROP TABLE IF EXISTS Taxi_MasterTable;
DROP TABLE IF EXISTS Taxi_ConsoleList;
DROP TABLE IF EXISTS Taxi_ConsoleGradeList;
DROP TABLE IF EXISTS Taxi_Details;

-- ---------------------------------------------------------------- guest house

-- Who administers the guest house of a location (IS_GuestHouseLocation = 1).
CREATE TABLE ADMIN_LOCATION_EMPDETAILS (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  User_ID INT NOT NULL,
  Locn_ID VARCHAR(20) NOT NULL,            -- Users_Locations.Locn_code
  IS_GuestHouseLocation INT NOT NULL DEFAULT 0
);

-- The guest house of a location and its rooms.
CREATE TABLE GHB_GuestHouse (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Locn_code VARCHAR(20) NOT NULL,
  GuestHouse_Name VARCHAR(200) NOT NULL,
  Address VARCHAR(500) NULL,
  ContactPersonName VARCHAR(100) NULL,
  ContactPersonNo VARCHAR(20) NULL,
  Rooms INT NOT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE GHB_RoomDetails (
  ReqID INT AUTO_INCREMENT PRIMARY KEY,
  reqno VARCHAR(50) NOT NULL DEFAULT '',
  UID INT NOT NULL,                        -- the requester
  RequestBy INT NULL,                      -- who submitted it
  fromdate DATE NOT NULL,
  todate DATE NOT NULL,
  CheckInTime VARCHAR(20) NULL,
  CheckOutTime VARCHAR(20) NULL,
  Stay_From DATETIME NOT NULL,             -- fromdate + CheckInTime
  Stay_To DATETIME NOT NULL,               -- todate + CheckOutTime
  HotelCity VARCHAR(20) NOT NULL,          -- Users_Locations.Locn_code
  purpose VARCHAR(500) NULL,
  Remarks VARCHAR(1000) NULL,
  Phone VARCHAR(20) NULL,
  EmailId VARCHAR(100) NULL,
  Training_Address VARCHAR(500) NULL,
  otherReq VARCHAR(500) NULL,
  paymentType VARCHAR(50) NULL,
  Req_for VARCHAR(50) NULL,
  File_Name VARCHAR(260) NULL,
  GuestEmpName VARCHAR(100) NULL,
  GuestCompany VARCHAR(200) NULL,
  Visit_Type VARCHAR(20) NULL,
  IS_Family INT NOT NULL DEFAULT 0,
  No_Of_Family INT NULL,
  CreatedOn DATETIME NOT NULL,
  Approval1_ID INT NULL,
  Approval1_Status INT NOT NULL DEFAULT 0, -- 0 pending, 1 approved, 2 disapproved
  Approval1_Date DATETIME NULL,
  Approval1_Remarkas VARCHAR(1000) NULL,
  Hotel_Name VARCHAR(200) NULL,
  Hotel_Address VARCHAR(500) NULL,
  Hotel_ContactPersonName VARCHAR(100) NULL,
  Hotel_ContactPersonNo VARCHAR(20) NULL,
  cancel_status TINYINT(1) NOT NULL DEFAULT 0,
  CancelBy INT NULL,
  CancelDate DATETIME NULL,
  KEY ix_ghb_stay (HotelCity, Stay_From, Stay_To)
);

-- ---------------------------------------------------------------- travel

CREATE TABLE TRAVEL_CITY (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  CITY VARCHAR(100) NOT NULL,
  status INT NOT NULL DEFAULT 1,
  is_domestic INT NOT NULL DEFAULT 1,      -- 1 domestic, 2 international
  TypeID INT NULL                          -- city class 1-4 (local conveyance policy)
);

CREATE TABLE TRAVEL_MODE (
  ID INT PRIMARY KEY,
  MODE VARCHAR(50) NOT NULL
);

CREATE TABLE travel_class (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  TCLASS VARCHAR(50) NOT NULL,
  mode_id INT NOT NULL
);

-- A row = the grade may travel in that class of that mode on that tour type.
CREATE TABLE TRAVEL_ELIGIBILITY (
  Grade_id INT NOT NULL,
  Mode_id INT NOT NULL,
  Class_id INT NOT NULL,
  Tour_Type INT NOT NULL,                  -- 1 domestic, 2 international
  PRIMARY KEY (Grade_id, Mode_id, Class_id, Tour_Type)
);

-- The second approver of a plant's travel requisitions.
CREATE TABLE TRAVEL_FINANCE_APPROVER (
  Plant_id INT PRIMARY KEY,
  UID INT NOT NULL
);

CREATE TABLE TRAVEL_TR (
  TR_ID INT AUTO_INCREMENT PRIMARY KEY,
  REQNO VARCHAR(50) NULL,
  USERID INT NOT NULL,
  TOUR_TYPE VARCHAR(10) NULL,              -- '1' domestic, '2' international
  TK_BOOKED_BY VARCHAR(50) NULL,
  BOOKFOR VARCHAR(100) NULL,
  TOUR_FDATE DATE NULL,
  TOUR_TDATE DATE NULL,
  ACCOMMODATION TINYINT(1) NOT NULL DEFAULT 0,
  ADVANCE TINYINT(1) NOT NULL DEFAULT 0,
  ADVANCE_AMOUNT DECIMAL(18,2) NULL,
  CURRENCY VARCHAR(20) NULL,
  TEC_STATUS INT NOT NULL DEFAULT 0,
  PURPOSE VARCHAR(500) NULL,
  REMARK VARCHAR(1000) NULL,
  SAVE_STATUS INT NOT NULL DEFAULT 0,      -- 0 draft, 1 submitted
  CREATED_ON DATETIME NOT NULL,
  REQ_DATE DATETIME NULL,                  -- submitted on
  RM_ID INT NULL,
  RM_STATUS INT NOT NULL DEFAULT 0,
  RM_DATE DATETIME NULL,
  RM_REMARKS VARCHAR(500) NULL,
  FINANCE_ID INT NULL,
  FINANCE_STATUS INT NOT NULL DEFAULT 0,
  FINANCE_DATE DATETIME NULL,
  FINANCE_REMARKS VARCHAR(500) NULL,
  CANCEL_STATUS TINYINT(1) NOT NULL DEFAULT 0,
  CANCEL_DATE DATETIME NULL
);

-- One travel leg. CLASS holds the class name (the caller sends travel_class.ID).
CREATE TABLE TRAVEL_TR_DETAILS (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  TR_ID INT NOT NULL,
  NAME VARCHAR(100) NULL,
  DEP_DATE DATE NOT NULL,
  FROM_TIME VARCHAR(10) NULL,
  ARR_DATE DATE NOT NULL,
  TO_TIME VARCHAR(10) NULL,
  DEP_FROM VARCHAR(100) NULL,
  ARR_TO VARCHAR(100) NULL,
  MODE VARCHAR(50) NULL,
  CLASS VARCHAR(50) NULL,
  REMARKS VARCHAR(500) NULL,
  KEY ix_trd_tr (TR_ID)
);

-- One hotel stay. CITY holds the city name (the caller sends TRAVEL_CITY.ID).
CREATE TABLE TRAVEL_TR_ACCOMODATION (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  TR_ID INT NOT NULL,
  CITY VARCHAR(100) NULL,
  HOTEL VARCHAR(200) NULL,
  CINDATE DATE NOT NULL,
  CINTIME VARCHAR(10) NULL,
  COUTDATE DATE NOT NULL,
  COUTTIME VARCHAR(10) NULL,
  KEY ix_tra_tr (TR_ID)
);

-- ---------------------------------------------------------------- taxi

CREATE TABLE Taxi_MasterTable (
  ID INT PRIMARY KEY,
  Taxi VARCHAR(50) NOT NULL
);

-- The car types of a console; STATUS lives here only (the eligibility query names it unqualified).
CREATE TABLE Taxi_ConsoleList (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  MASTERID INT NOT NULL,
  TAXI_ID INT NOT NULL,
  STATUS INT NOT NULL DEFAULT 1
);

-- The grades a console applies to.
CREATE TABLE Taxi_ConsoleGradeList (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  MASTERID INT NOT NULL,
  GRADE_ID INT NOT NULL
);

CREATE TABLE Taxi_Details (
  id INT AUTO_INCREMENT PRIMARY KEY,
  reqno VARCHAR(50) NOT NULL DEFAULT '',
  uid INT NOT NULL,
  Sup_id INT NOT NULL,                     -- the HOD who decides
  location_type VARCHAR(50) NULL,
  travel_date DATE NOT NULL,
  taxiperson INT NULL,
  taxifrom VARCHAR(200) NULL,
  taxito VARCHAR(200) NULL,
  app_car INT NULL,                        -- Taxi_MasterTable.ID; NULL = Othercar
  Othercar VARCHAR(100) NULL,
  CHKTAXI INT NOT NULL DEFAULT 0,
  Purpose VARCHAR(500) NULL,
  status INT NOT NULL DEFAULT 0,           -- 0 pending, 1 approved, 2 disapproved, 3 cancelled
  CreatedOn DATETIME NOT NULL
);

DELIMITER //

-- A date with a clock time as the app writes it ('14:30', '2:30 PM'); the day's start when the
-- time is blank or unreadable.
CREATE FUNCTION TR_DateTime(p_date DATE, p_time VARCHAR(20)) RETURNS DATETIME DETERMINISTIC
  RETURN COALESCE(STR_TO_DATE(CONCAT(p_date, ' ', TRIM(p_time)),
                              IF(UPPER(TRIM(p_time)) LIKE '%M', '%Y-%m-%d %h:%i %p', '%Y-%m-%d %H:%i')),
                  CAST(p_date AS DATETIME))//

CREATE FUNCTION TR_StatusText(p_status INT) RETURNS VARCHAR(20) DETERMINISTIC
  RETURN CASE p_status WHEN 1 THEN 'Approved' WHEN 2 THEN 'Disapproved' ELSE 'Pending' END//

-- Book a room at the guest house of @HotelLoc. RETURN -1 when no room is free for the stay (a
-- location without a guest house has none) or the requester already holds an overlapping booking
-- for the same occupant; else the new ReqID, with @reqno its number. An unknown user, dates that
-- are not dates, or a check-out not after the check-in raise an error.
CREATE PROCEDURE GHB_RoomDetails_Insert(p_fromdate VARCHAR(50), p_todate VARCHAR(50), p_remarks VARCHAR(1000),
  OUT p_reqno VARCHAR(50), p_purpose VARCHAR(500), p_HotelLoc VARCHAR(20), p_mobileNo VARCHAR(20),
  p_Training_Address VARCHAR(500), p_Email VARCHAR(100), p_UID VARCHAR(50), p_otherReq VARCHAR(500),
  p_paymentType VARCHAR(50), p_RequestFor VARCHAR(50), p_File_Name VARCHAR(260), p_CheckInTime VARCHAR(20),
  p_CheckOutTime VARCHAR(20), p_guestName VARCHAR(100), p_guestCompany VARCHAR(200), p_RequestBy VARCHAR(50),
  p_Visit_Type VARCHAR(20), p_IS_Family VARCHAR(10), p_No_Of_Family VARCHAR(10))
BEGIN
  DECLARE v_from DATE DEFAULT ParseDateMDY(p_fromdate);
  DECLARE v_to DATE DEFAULT ParseDateMDY(p_todate);
  DECLARE v_in DATETIME;
  DECLARE v_out DATETIME;
  DECLARE v_rooms INT;
  DECLARE v_guest VARCHAR(100) DEFAULT NULLIF(TRIM(p_guestName), '');
  DECLARE v_id INT;

  SET p_reqno = '';
  IF NOT EXISTS (SELECT 1 FROM Users WHERE UID = p_UID) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Unknown user.';
  END IF;
  IF v_from IS NULL OR v_to IS NULL THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Invalid from or to date.';
  END IF;
  SET v_in = TR_DateTime(v_from, p_CheckInTime);
  SET v_out = TR_DateTime(v_to, p_CheckOutTime);
  IF v_out <= v_in THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Check out must be after check in.';
  END IF;
  SET v_rooms = IFNULL((SELECT SUM(Rooms) FROM GHB_GuestHouse WHERE Locn_code = p_HotelLoc AND Status = 1), 0);

  IF (SELECT COUNT(*) FROM GHB_RoomDetails
      WHERE HotelCity = p_HotelLoc AND cancel_status = 0 AND Approval1_Status IN (0, 1)
        AND Stay_From < v_out AND v_in < Stay_To) >= v_rooms
     OR EXISTS (SELECT 1 FROM GHB_RoomDetails
                WHERE UID = p_UID AND cancel_status = 0 AND Approval1_Status IN (0, 1)
                  AND IFNULL(GuestEmpName, '') = IFNULL(v_guest, '')
                  AND Stay_From < v_out AND v_in < Stay_To) THEN
    SET @ReturnValue = -1;
  ELSE
    INSERT INTO GHB_RoomDetails (UID, RequestBy, fromdate, todate, CheckInTime, CheckOutTime, Stay_From, Stay_To,
      HotelCity, purpose, Remarks, Phone, EmailId, Training_Address, otherReq, paymentType, Req_for, File_Name,
      GuestEmpName, GuestCompany, Visit_Type, IS_Family, No_Of_Family, CreatedOn)
    VALUES (p_UID, IFNULL(p_RequestBy, p_UID), v_from, v_to, p_CheckInTime, p_CheckOutTime, v_in, v_out,
      p_HotelLoc, p_purpose, p_remarks, p_mobileNo, p_Email, p_Training_Address, p_otherReq, p_paymentType,
      p_RequestFor, p_File_Name, v_guest, NULLIF(TRIM(p_guestCompany), ''), p_Visit_Type,
      IF(TRIM(p_IS_Family) = '1', 1, 0),
      IF(TRIM(p_IS_Family) = '1', CAST(NULLIF(TRIM(p_No_Of_Family), '') AS SIGNED), NULL), NOW());
    SET v_id = LAST_INSERT_ID();
    SET p_reqno = CONCAT('GHB/', YEAR(NOW()), '/', LPAD(v_id, 5, '0'));
    UPDATE GHB_RoomDetails SET reqno = p_reqno WHERE ReqID = v_id;
    SET @ReturnValue = v_id;
  END IF;
END//

-- One booking with its location, decision and cancellation (the booking mail).
CREATE PROCEDURE GHB_BookingDetail_ByID(p_ReqID VARCHAR(50))
BEGIN
  SELECT b.ReqID, b.reqno, b.uid, b.HotelCity, IFNULL(l.Locn_desc, '') AS locn_desc,
         IFNULL(b.Req_for, '') AS Req_for,
         DATE_FORMAT(b.CreatedOn, '%d/%m/%Y %H:%i') AS CreatedOn,
         DATE_FORMAT(b.fromdate, '%d/%m/%Y') AS Fromdates, DATE_FORMAT(b.todate, '%d/%m/%Y') AS Todates,
         b.CheckInTime, b.CheckOutTime, b.Phone, b.EmailId, b.purpose, b.Visit_Type,
         b.IS_Family, b.No_Of_Family, b.Remarks, b.GuestEmpName, b.GuestCompany,
         b.Training_Address, b.otherReq, b.paymentType,
         b.Approval1_Status, TR_StatusText(b.Approval1_Status) AS AdminStatus,
         IFNULL(DATE_FORMAT(b.Approval1_Date, '%d/%m/%Y %H:%i'), '') AS Approval1_Date,
         b.Approval1_Remarkas,
         b.Hotel_Name, b.Hotel_Address, b.Hotel_ContactPersonName, b.Hotel_ContactPersonNo,
         b.cancel_status, IFNULL(getusername(b.CancelBy), '') AS CancelBy,
         IFNULL(DATE_FORMAT(b.CancelDate, '%d/%m/%Y'), '') AS CancelDate
  FROM GHB_RoomDetails b
  LEFT JOIN Users_Locations l ON l.Locn_code = b.HotelCity
  WHERE b.ReqID = p_ReqID;
END//

-- value (a bit, through Core_Bit of db/040_core_login.sql): whether the employee's grade may
-- travel in @CLASS of @MODE on @TOURTYPE; no row for an unknown employee.
CREATE PROCEDURE GET_TR_ELIGBLITY(p_EMPID VARCHAR(50), p_MODE VARCHAR(10), p_CLASS VARCHAR(10), p_TOURTYPE VARCHAR(10))
BEGIN
  SELECT Core_Bit(EXISTS (SELECT 1 FROM TRAVEL_ELIGIBILITY e
                          WHERE e.Grade_id = u.Grade_id AND e.Mode_id = p_MODE AND e.Class_id = p_CLASS
                            AND e.Tour_Type = p_TOURTYPE)) AS value
  FROM Users u WHERE u.UID = p_EMPID;
END//

-- Save (@STATEMENT 'SAVE') or submit ('INSERT') a requisition header. @TR_ID of a draft of the
-- user updates it; anything else ('0') starts a new draft. Submitting sets the request number, the
-- date and the approvers (RM, then the plant's finance approver). A submitted requisition is not
-- changed again. RETURN = TR_ID; @REQNO = its number ('' for a draft).
CREATE PROCEDURE TR_REQUISITION_INSERTUPDATE(p_USERID VARCHAR(50), p_TOUR_TYPE VARCHAR(10), p_TK_BOOKED_BY VARCHAR(50),
  p_BOOKFOR VARCHAR(100), p_TOUR_FDATE VARCHAR(50), p_TOUR_TDATE VARCHAR(50), p_ACCOMMODATION TINYINT,
  p_ADVANCE TINYINT, p_ADVANCE_AMOUNT VARCHAR(30), p_CURRENCY VARCHAR(20), p_TEC_STATUS VARCHAR(10),
  p_PURPOSE VARCHAR(500), p_REMARK VARCHAR(1000), p_TR_ID VARCHAR(20), p_SAVE_STATUS VARCHAR(10),
  p_STATEMENT VARCHAR(10), OUT p_REQNO VARCHAR(50))
BEGIN
  DECLARE v_id INT DEFAULT (SELECT TR_ID FROM TRAVEL_TR WHERE TR_ID = p_TR_ID AND USERID = p_USERID);
  DECLARE v_saved INT DEFAULT (SELECT SAVE_STATUS FROM TRAVEL_TR WHERE TR_ID = v_id);

  IF v_id IS NULL THEN
    INSERT INTO TRAVEL_TR (USERID, CREATED_ON) VALUES (p_USERID, NOW());
    SET v_id = LAST_INSERT_ID();
    SET v_saved = 0;
  END IF;
  IF v_saved = 0 THEN
    UPDATE TRAVEL_TR
    SET TOUR_TYPE = p_TOUR_TYPE, TK_BOOKED_BY = p_TK_BOOKED_BY, BOOKFOR = p_BOOKFOR,
        TOUR_FDATE = ParseDateMDY(p_TOUR_FDATE), TOUR_TDATE = ParseDateMDY(p_TOUR_TDATE),
        ACCOMMODATION = IFNULL(p_ACCOMMODATION, 0), ADVANCE = IFNULL(p_ADVANCE, 0),
        ADVANCE_AMOUNT = IF(p_ADVANCE = 1, CAST(NULLIF(TRIM(p_ADVANCE_AMOUNT), '') AS DECIMAL(18,2)), NULL),
        CURRENCY = IF(p_ADVANCE = 1, p_CURRENCY, NULL), TEC_STATUS = IFNULL(p_TEC_STATUS, 0),
        PURPOSE = p_PURPOSE, REMARK = p_REMARK
    WHERE TR_ID = v_id;
    IF p_STATEMENT = 'INSERT' THEN
      UPDATE TRAVEL_TR t
      JOIN Users u ON u.UID = t.USERID
      LEFT JOIN TRAVEL_FINANCE_APPROVER f ON f.Plant_id = u.Plant_id
      SET t.SAVE_STATUS = 1, t.REQ_DATE = NOW(), t.REQNO = CONCAT('TR/', YEAR(NOW()), '/', LPAD(t.TR_ID, 5, '0')),
          t.RM_ID = u.RM_ID, t.RM_STATUS = 0, t.FINANCE_ID = f.UID, t.FINANCE_STATUS = 0
      WHERE t.TR_ID = v_id;
    END IF;
  END IF;
  SET p_REQNO = IFNULL((SELECT REQNO FROM TRAVEL_TR WHERE TR_ID = v_id), '');
  SET @ReturnValue = v_id;
END//

-- Add a leg to requisition @TR_ID. RETURN 0 when it overlaps (in date and time) a leg of the same
-- requisition or, for the same traveller, a leg of the user's other live submitted requisitions;
-- else 1.
CREATE PROCEDURE TRAVEL_TR_INSERT_DETAILS(p_TR_ID VARCHAR(20), p_NAME VARCHAR(100), p_DEP_DATE VARCHAR(50),
  p_FROM_TIME VARCHAR(10), p_ARR_DATE VARCHAR(50), p_TO_TIME VARCHAR(10), p_DEP_FROM VARCHAR(100),
  p_ARR_TO VARCHAR(100), p_MODE VARCHAR(50), p_CLASS VARCHAR(50), p_REMARKS VARCHAR(500))
BEGIN
  DECLARE v_user INT DEFAULT (SELECT USERID FROM TRAVEL_TR WHERE TR_ID = p_TR_ID);
  DECLARE v_dep DATE DEFAULT ParseDateMDY(p_DEP_DATE);
  DECLARE v_arr DATE DEFAULT ParseDateMDY(p_ARR_DATE);
  DECLARE v_start DATETIME;
  DECLARE v_end DATETIME;

  IF v_user IS NULL THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Travel requisition not found.';
  END IF;
  IF v_dep IS NULL OR v_arr IS NULL THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Invalid departure or arrival date.';
  END IF;
  SET v_start = TR_DateTime(v_dep, p_FROM_TIME);
  SET v_end = TR_DateTime(v_arr, p_TO_TIME);

  IF EXISTS (SELECT 1 FROM TRAVEL_TR_DETAILS d JOIN TRAVEL_TR t ON t.TR_ID = d.TR_ID
             WHERE (d.TR_ID = p_TR_ID
                    OR (t.USERID = v_user AND t.SAVE_STATUS = 1 AND t.CANCEL_STATUS = 0 AND t.RM_STATUS <> 2
                        AND t.FINANCE_STATUS <> 2 AND IFNULL(d.NAME, '') = IFNULL(p_NAME, '')))
               AND TR_DateTime(d.DEP_DATE, d.FROM_TIME) <= v_end
               AND v_start <= TR_DateTime(d.ARR_DATE, d.TO_TIME)) THEN
    SET @ReturnValue = 0;
  ELSE
    INSERT INTO TRAVEL_TR_DETAILS (TR_ID, NAME, DEP_DATE, FROM_TIME, ARR_DATE, TO_TIME, DEP_FROM, ARR_TO, MODE, CLASS, REMARKS)
    VALUES (p_TR_ID, p_NAME, v_dep, p_FROM_TIME, v_arr, p_TO_TIME, p_DEP_FROM, p_ARR_TO, p_MODE,
            IFNULL((SELECT TCLASS FROM travel_class WHERE ID = p_CLASS), p_CLASS), p_REMARKS);
    SET @ReturnValue = 1;
  END IF;
END//

-- Add a hotel stay to requisition @TR_ID. RETURN 2 when it has no legs yet, 0 when the stay
-- overlaps another stay of it, else 1.
CREATE PROCEDURE TRAVEL_TR_INSERT_ACCOMODATION(p_TR_ID VARCHAR(20), p_CITY VARCHAR(100), p_CINDATE VARCHAR(50),
  p_CINTIME VARCHAR(10), p_COUTDATE VARCHAR(50), p_COUTTIME VARCHAR(10), p_HOTEL VARCHAR(200))
BEGIN
  DECLARE v_in DATE DEFAULT ParseDateMDY(p_CINDATE);
  DECLARE v_out DATE DEFAULT ParseDateMDY(p_COUTDATE);

  IF NOT EXISTS (SELECT 1 FROM TRAVEL_TR_DETAILS WHERE TR_ID = p_TR_ID) THEN
    SET @ReturnValue = 2;
  ELSEIF v_in IS NULL OR v_out IS NULL THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Invalid check in or check out date.';
  ELSEIF EXISTS (SELECT 1 FROM TRAVEL_TR_ACCOMODATION
                 WHERE TR_ID = p_TR_ID
                   AND TR_DateTime(CINDATE, CINTIME) < TR_DateTime(v_out, p_COUTTIME)
                   AND TR_DateTime(v_in, p_CINTIME) < TR_DateTime(COUTDATE, COUTTIME)) THEN
    SET @ReturnValue = 0;
  ELSE
    INSERT INTO TRAVEL_TR_ACCOMODATION (TR_ID, CITY, HOTEL, CINDATE, CINTIME, COUTDATE, COUTTIME)
    VALUES (p_TR_ID, IFNULL((SELECT CITY FROM TRAVEL_CITY WHERE ID = p_CITY), p_CITY), p_HOTEL,
            v_in, p_CINTIME, v_out, p_COUTTIME);
    SET @ReturnValue = 1;
  END IF;
END//

-- Requisition lists. @Type: 'UserView' = the user's submitted requisitions still in process;
-- 'ARCHIVED' = the user's closed ones (disapproved, cancelled or finance-approved) and those the
-- user has decided on as RM or finance approver; 'PENDING' = those waiting for the user's
-- decision. @FromDate/@ToDate (MM/dd/yyyy, blank = open) bound the tour start date when
-- @DateType = '2', else the request date; @ReqNo is a LIKE pattern.
CREATE PROCEDURE Travel_TR_Details_Select(p_UserID VARCHAR(50), p_DateType VARCHAR(10), p_FromDate VARCHAR(50),
  p_ToDate VARCHAR(50), p_ReqNo VARCHAR(50), p_Type VARCHAR(20))
BEGIN
  DECLARE v_from DATE DEFAULT ParseDateMDY(p_FromDate);
  DECLARE v_to DATE DEFAULT ParseDateMDY(p_ToDate);
  DECLARE v_req VARCHAR(50) DEFAULT IFNULL(NULLIF(p_ReqNo, ''), '%');

  SELECT t.TR_ID, t.REQNO,
         CASE t.TOUR_TYPE WHEN '1' THEN 'Domestic' WHEN '2' THEN 'International' ELSE IFNULL(t.TOUR_TYPE, '') END AS TOURTYPE,
         DATE_FORMAT(t.TOUR_FDATE, '%d/%m/%Y') AS FROMDATE, DATE_FORMAT(t.TOUR_TDATE, '%d/%m/%Y') AS TODATE,
         DATE_FORMAT(t.REQ_DATE, '%d/%m/%Y') AS REQDATE,
         CASE WHEN t.CANCEL_STATUS = 1 THEN 'Cancelled' ELSE TR_StatusText(t.RM_STATUS) END AS RMSTATUS,
         CASE WHEN t.CANCEL_STATUS = 1 OR t.RM_STATUS = 2 THEN '' ELSE TR_StatusText(t.FINANCE_STATUS) END AS FINANCESTATUS,
         getusername(t.USERID) AS EMPNAME
  FROM TRAVEL_TR t
  WHERE t.SAVE_STATUS = 1
    AND t.REQNO LIKE v_req
    AND (v_from IS NULL OR IF(p_DateType = '2', t.TOUR_FDATE, DATE(t.REQ_DATE)) >= v_from)
    AND (v_to IS NULL OR IF(p_DateType = '2', t.TOUR_FDATE, DATE(t.REQ_DATE)) <= v_to)
    AND CASE UPPER(p_Type)
          WHEN 'USERVIEW' THEN t.USERID = p_UserID AND t.CANCEL_STATUS = 0 AND t.RM_STATUS <> 2
                               AND t.FINANCE_STATUS = 0
          WHEN 'ARCHIVED' THEN (t.USERID = p_UserID AND (t.CANCEL_STATUS = 1 OR t.RM_STATUS = 2 OR t.FINANCE_STATUS <> 0))
                               OR (t.RM_ID = p_UserID AND t.RM_STATUS <> 0)
                               OR (t.FINANCE_ID = p_UserID AND t.FINANCE_STATUS <> 0)
          WHEN 'PENDING' THEN t.CANCEL_STATUS = 0
                              AND ((t.RM_ID = p_UserID AND t.RM_STATUS = 0)
                                   OR (t.FINANCE_ID = p_UserID AND t.RM_STATUS = 1 AND t.FINANCE_STATUS = 0))
          ELSE FALSE
        END
  ORDER BY t.TR_ID DESC;
END//

-- The user's grade (the taxi eligibility query compares it with Taxi_ConsoleGradeList.GRADE_ID).
CREATE FUNCTION Taxi_GetGradeId(p_UserID INT) RETURNS INT READS SQL DATA
  RETURN (SELECT Grade_id FROM Users WHERE UID = p_UserID)//

-- Raise a taxi requisition for the user's HOD (@Sup_id). RETURN the new id (@reqno its number),
-- or 0, with nothing stored, when the date is not a date, no HOD is set, the car type is not one
-- the user's grade may ask for (a blank / '0' car type needs @Othercar), or the user already has a
-- live request for the same date, from and to.
CREATE PROCEDURE Taxi_Details_Insert(p_location_type VARCHAR(50), p_travel_date VARCHAR(50), p_taxiperson VARCHAR(10),
  p_taxifrom VARCHAR(200), p_taxito VARCHAR(200), p_app_car VARCHAR(10), p_uid VARCHAR(50), p_Sup_id INT,
  OUT p_reqno VARCHAR(50), p_Othercar VARCHAR(100), p_CHKTAXI VARCHAR(10), p_Purpose VARCHAR(500))
BEGIN
  DECLARE v_date DATE DEFAULT ParseDateMDY(p_travel_date);
  DECLARE v_car INT DEFAULT NULLIF(CAST(NULLIF(TRIM(p_app_car), '') AS SIGNED), 0);
  DECLARE v_id INT;

  SET p_reqno = '';
  SET @ReturnValue = 0;
  IF v_date IS NOT NULL AND IFNULL(p_Sup_id, 0) > 0
     AND (IF(v_car IS NULL, NULLIF(TRIM(p_Othercar), '') IS NOT NULL,
             EXISTS (SELECT 1 FROM Taxi_ConsoleList a JOIN Taxi_ConsoleGradeList c ON c.MASTERID = a.MASTERID
                     WHERE a.TAXI_ID = v_car AND a.STATUS = 1 AND c.GRADE_ID = Taxi_GetGradeId(p_uid))))
     AND NOT EXISTS (SELECT 1 FROM Taxi_Details
                     WHERE uid = p_uid AND travel_date = v_date AND status IN (0, 1)
                       AND IFNULL(taxifrom, '') = IFNULL(p_taxifrom, '') AND IFNULL(taxito, '') = IFNULL(p_taxito, '')) THEN
    INSERT INTO Taxi_Details (uid, Sup_id, location_type, travel_date, taxiperson, taxifrom, taxito, app_car, Othercar,
                              CHKTAXI, Purpose, status, CreatedOn)
    VALUES (p_uid, p_Sup_id, p_location_type, v_date, CAST(NULLIF(TRIM(p_taxiperson), '') AS SIGNED), p_taxifrom, p_taxito,
            v_car, IF(v_car IS NULL, p_Othercar, NULL), IFNULL(p_CHKTAXI, 0), p_Purpose, 0, NOW());
    SET v_id = LAST_INSERT_ID();
    SET p_reqno = CONCAT('TAXI/', YEAR(NOW()), '/', LPAD(v_id, 5, '0'));
    UPDATE Taxi_Details SET reqno = p_reqno WHERE id = v_id;
    SET @ReturnValue = v_id;
  END IF;
END//

DELIMITER ;
