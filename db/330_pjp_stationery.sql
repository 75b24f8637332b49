-- PJP (journey plans: BAL/PJP.cs, src/Mail_PJP.cs, operations PJP_*) and stationery requisition
-- (BAL/StationeryRequisition.cs, operations StationeryReq_*).
-- Contract: contract-requisitions.md 1, 2.6, 2.7, 4, 5, 7.
--
-- PJP: a user listed in PJP_Eligibility keeps one open draft plan (PJP_REQUISITION, is_Submit 0)
-- and adds its lines (PJP_REQUISITION_DETAILS: date, from, to, market, distributor, location,
-- travel mode, amount). A line repeating a date and route the user already has in the draft or in
-- a live plan (pending or approved, not cancelled) is not added. Submitting (a draft with lines)
-- gives the plan its ReqNo and the approver: the user's RM (the HOD when no RM is set). The RM
-- approves (Approver1_Status 1) or disapproves (2); the requester may cancel while it is pending.
--
-- Stationery: categories (Stationary_Category) are offered by location (NULL = every location);
-- items (Stationary_Items) belong to a category and carry their unit; the store's stock of an item
-- (Stationary_Stock, no row = not counted) less what pending requisitions ask for is what is
-- available. CheckEligibility's draft call carries no user (see 7.3 of the contract), so it opens
-- a new ownerless draft (Stationary_Requisition); the first line added claims it for the user, and
-- lines of the user's earlier open draft move into it, so a user has one open draft. Submitting
-- gives it a reqno and the approver: the user's HOD. Decisions (Approval1_*, ApprovedQuantity) and
-- cancellation are taken in the admin portal.

DROP PROCEDURE IF EXISTS Pjp_REQUISITION_Insert_Details;
DROP PROCEDURE IF EXISTS PJP_Details_Insert;
DROP PROCEDURE IF EXISTS PJP_Select;
DROP PROCEDURE IF EXISTS PJP_requisition_Insert;
DROP PROCEDURE IF EXISTS PJP_Details_Select;
DROP PROCEDURE IF EXISTS PJP_ViewDetail_ByID;
DROP PROCEDURE IF EXISTS PJP_ApproveDis_Update;
DROP PROCEDURE IF EXISTS stationary_BindCategory;
DROP PROCEDURE IF EXISTS Stationary_InsertDetails;
DROP PROCEDURE IF EXISTS STATIONARY_ITEM_AVAILABILITY;
DROP PROCEDURE IF EXISTS stationary_RequisitionDetails_Insert;
DROP PROCEDURE IF EXISTS stationary_Requisition_Insert;
DROP PROCEDURE IF EXISTS stationary_RequisitionDetails_Select;
DROP PROCEDURE IF EXISTS stationary_RequisitionDetailByID;
DROP FUNCTION IF EXISTS PS_StatusText;
DROP FUNCTION IF EXISTS Stationary_Available;
DROP TABLE IF EXISTS PJP_Eligibility;
DROP TABLE IF EXISTS PJP_REQUISITION;
DROP TABLE IF EXISTS PJP_REQUISITION_DETAILS;
DROP TABLE IF EXISTS Stationary_Category;
DROP TABLE IF EXISTS Stationary_Items;
DROP TABLE IF EXISTS Stationary_Stock;
DROP TABLE IF EXISTS Stationary_Requisition;
DROP TABLE IF EXISTS Stationary_RequisitionDetails;

-- ---------------------------------------------------------------- PJP

-- A row with Status 1 = the user may make journey plans.
CREATE TABLE PJP_Eligibility (
  UserID INT PRIMARY KEY,
  Status TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE PJP_REQUISITION (
  Pjp_ID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  ReqNo VARCHAR(50) NULL,
  CreationDate DATETIME NOT NULL,          -- draft opened; the submission time once submitted
  Remark VARCHAR(1000) NULL,
  is_Submit INT NOT NULL DEFAULT 0,        -- 0 draft, 1 submitted
  Approver1_ID INT NULL,
  Approver1_Status INT NOT NULL DEFAULT 0, -- 0 pending, 1 approved, 2 disapproved
  Approver1_Date DATETIME NULL,
  Approver1_Remarks VARCHAR(1000) NULL,
  Cancel_Status INT NOT NULL DEFAULT 0,    -- 1 cancelled by the requester
  Cancel_Remarks VARCHAR(1000) NULL,
  Cancel_Date DATETIME NULL,
  CancelBy INT NULL,
  KEY ix_pjp_user (UserID, is_Submit)
);

CREATE TABLE PJP_REQUISITION_DETAILS (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Pjp_ID INT NOT NULL,
  Pjp_Date DATE NOT NULL,
  Pjp_From VARCHAR(100) NULL,
  Pjp_To VARCHAR(100) NULL,
  MarketName VARCHAR(100) NULL,
  Distributor VARCHAR(100) NULL,
  LocId VARCHAR(20) NULL,                  -- Users_Locations.Locn_code
  Travel_Mode VARCHAR(50) NULL,
  Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
  KEY ix_pjpd_pjp (Pjp_ID)
);

-- ---------------------------------------------------------------- stationery

CREATE TABLE Stationary_Category (
  Cat_ID INT PRIMARY KEY,
  Category VARCHAR(100) NOT NULL,
  Locn_code VARCHAR(20) NULL,              -- NULL = offered at every location
  Status TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE Stationary_Items (
  Item_ID INT PRIMARY KEY,
  Item VARCHAR(100) NOT NULL,
  Cat_Id INT NOT NULL,
  UNIT VARCHAR(30) NOT NULL
);

-- The store's stock of an item; an item without a row is not counted (always available).
CREATE TABLE Stationary_Stock (
  Item_ID INT PRIMARY KEY,
  Stock_Qty INT NOT NULL DEFAULT 0
);

CREATE TABLE Stationary_Requisition (
  StationaryID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NULL,                         -- NULL until the first line claims the draft
  reqno VARCHAR(50) NULL,                  -- NULL while a draft
  ReqDate DATETIME NULL,                   -- submitted on
  Remarks VARCHAR(1000) NULL,
  Approval1_ID INT NULL,                   -- the requester's HOD
  Approval1_Status INT NOT NULL DEFAULT 0, -- 0 pending, 1 approved, 2 disapproved
  Approval1_Dates DATETIME NULL,
  Approval1_Remarks VARCHAR(1000) NULL,
  cancel_status TINYINT(1) NOT NULL DEFAULT 0,
  Cancel_Dates DATETIME NULL,
  CancelBy INT NULL,
  CreatedOn DATETIME NOT NULL,
  KEY ix_str_user (UserID)
);

CREATE TABLE Stationary_RequisitionDetails (
  id INT AUTO_INCREMENT PRIMARY KEY,
  StationaryID INT NOT NULL,
  CategoryID INT NOT NULL,
  ItemID INT NOT NULL,
  UnitID INT NULL,                         -- the caller sends the Item_ID as the unit
  Quantity INT NOT NULL,
  UserID INT NOT NULL,
  ApprovedQuantity INT NULL,               -- issued, set by the store
  KEY ix_strd_req (StationaryID)
);

DELIMITER //

CREATE FUNCTION PS_StatusText(p_status INT, p_cancelled INT) RETURNS VARCHAR(20) DETERMINISTIC
  RETURN CASE WHEN p_cancelled = 1 THEN 'Cancelled'
              WHEN p_status = 1 THEN 'Approved' WHEN p_status = 2 THEN 'Disapproved' ELSE 'Pending' END//

-- What is left of an item's stock after the requisitions still pending; NULL when not counted.
CREATE FUNCTION Stationary_Available(p_item INT) RETURNS INT READS SQL DATA
  RETURN (SELECT s.Stock_Qty - IFNULL((SELECT SUM(d.Quantity)
                                        FROM Stationary_RequisitionDetails d
                                        JOIN Stationary_Requisition r ON r.StationaryID = d.StationaryID
                                        WHERE d.ItemID = p_item AND r.reqno IS NOT NULL
                                          AND r.Approval1_Status = 0 AND r.cancel_status = 0), 0)
          FROM Stationary_Stock s WHERE s.Item_ID = p_item)//

-- ---------------------------------------------------------------- PJP procedures

-- Pjp_ID of the user's open draft plan, opened when there is none; no row when the user is not
-- eligible.
CREATE PROCEDURE Pjp_REQUISITION_Insert_Details(p_UserID VARCHAR(50))
BEGIN
  DECLARE v_id INT;
  IF EXISTS (SELECT 1 FROM PJP_Eligibility e JOIN Users u ON u.UID = e.UserID
             WHERE e.UserID = p_UserID AND e.Status = 1) THEN
    SET v_id = (SELECT MAX(Pjp_ID) FROM PJP_REQUISITION WHERE UserID = p_UserID AND is_Submit = 0);
    IF v_id IS NULL THEN
      INSERT INTO PJP_REQUISITION (UserID, CreationDate) VALUES (p_UserID, NOW());
      SET v_id = LAST_INSERT_ID();
    END IF;
  END IF;
  SELECT Pjp_ID FROM PJP_REQUISITION WHERE Pjp_ID = v_id;
END//

-- Add a line to draft plan @Pjp_ID. RETURN 1 when added; 0, with nothing stored, when the plan is
-- not a draft or the user already has that date and route in this draft or in a live plan. A date
-- that is not a date or an amount that is not a number raise an error.
CREATE PROCEDURE PJP_Details_Insert(p_Pjp_ID VARCHAR(20), p_Pjp_Date VARCHAR(50), p_Pjp_From VARCHAR(100),
  p_Pjp_To VARCHAR(100), p_MarketName VARCHAR(100), p_Distributor VARCHAR(100), p_LocId VARCHAR(20),
  p_Travel_Mode VARCHAR(50), p_Amount VARCHAR(30))
BEGIN
  DECLARE v_user INT DEFAULT (SELECT UserID FROM PJP_REQUISITION WHERE Pjp_ID = p_Pjp_ID AND is_Submit = 0);
  DECLARE v_date DATE DEFAULT ParseDateMDY(p_Pjp_Date);
  DECLARE v_amount VARCHAR(30) DEFAULT IFNULL(NULLIF(TRIM(p_Amount), ''), '0');

  SET @ReturnValue = 0;
  IF v_date IS NULL THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Invalid PJP date.';
  END IF;
  IF v_amount NOT REGEXP '^[0-9]+([.][0-9]{1,2})?$' THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Invalid amount.';
  END IF;
  IF v_user IS NOT NULL
     AND NOT EXISTS (SELECT 1 FROM PJP_REQUISITION_DETAILS d JOIN PJP_REQUISITION p ON p.Pjp_ID = d.Pjp_ID
                     WHERE p.UserID = v_user AND d.Pjp_Date = v_date
                       AND IFNULL(TRIM(d.Pjp_From), '') = IFNULL(TRIM(p_Pjp_From), '')
                       AND IFNULL(TRIM(d.Pjp_To), '') = IFNULL(TRIM(p_Pjp_To), '')
                       AND (p.Pjp_ID = p_Pjp_ID
                            OR (p.is_Submit = 1 AND p.Cancel_Status = 0 AND p.Approver1_Status IN (0, 1)))) THEN
    INSERT INTO PJP_REQUISITION_DETAILS (Pjp_ID, Pjp_Date, Pjp_From, Pjp_To, MarketName, Distributor, LocId, Travel_Mode, Amount)
    VALUES (p_Pjp_ID, v_date, TRIM(p_Pjp_From), TRIM(p_Pjp_To), p_MarketName, p_Distributor, p_LocId, p_Travel_Mode,
            CAST(v_amount AS DECIMAL(18,2)));
    SET @ReturnValue = 1;
  END IF;
END//

-- The lines of the user's open draft: first their ids (the count), then the lines to show.
CREATE PROCEDURE PJP_Select(p_UserID VARCHAR(50))
BEGIN
  DECLARE v_id INT DEFAULT (SELECT MAX(Pjp_ID) FROM PJP_REQUISITION WHERE UserID = p_UserID AND is_Submit = 0);
  SELECT ID FROM PJP_REQUISITION_DETAILS WHERE Pjp_ID = v_id;
  SELECT d.ID, DATE_FORMAT(d.Pjp_Date, '%d/%m/%Y') AS Pjp_Date, d.Pjp_From, d.Pjp_To, d.MarketName, d.Distributor,
         IFNULL(l.Locn_desc, d.LocId) AS location, d.Travel_Mode, d.Amount
  FROM PJP_REQUISITION_DETAILS d
  LEFT JOIN Users_Locations l ON l.Locn_code = d.LocId
  WHERE d.Pjp_ID = v_id
  ORDER BY d.Pjp_Date, d.ID;
END//

-- Submit draft plan @PJPID (it must have lines and the user an RM or HOD): its ReqNo, remarks, the
-- submission time and the approver. RETURN = Pjp_ID and @ReqNo its number; 0 and '' when
-- nothing was submitted.
CREATE PROCEDURE PJP_requisition_Insert(p_PJPID VARCHAR(20), OUT p_ReqNo VARCHAR(50), p_is_Submit VARCHAR(10),
  p_Remarks VARCHAR(1000))
BEGIN
  DECLARE v_approver INT;
  DECLARE v_id INT DEFAULT (SELECT p.Pjp_ID FROM PJP_REQUISITION p
                            WHERE p.Pjp_ID = p_PJPID AND p.is_Submit = 0
                              AND EXISTS (SELECT 1 FROM PJP_REQUISITION_DETAILS d WHERE d.Pjp_ID = p.Pjp_ID));
  SET p_ReqNo = '';
  SET @ReturnValue = 0;
  SET v_approver = (SELECT COALESCE(u.RM_ID, u.HOD_ID) FROM PJP_REQUISITION p JOIN Users u ON u.UID = p.UserID
                    WHERE p.Pjp_ID = v_id);
  IF v_id IS NOT NULL AND v_approver IS NOT NULL AND IFNULL(p_is_Submit, '1') = '1' THEN
    SET p_ReqNo = CONCAT('PJP/', YEAR(NOW()), '/', LPAD(v_id, 5, '0'));
    UPDATE PJP_REQUISITION
    SET is_Submit = 1, ReqNo = p_ReqNo, Remark = p_Remarks, CreationDate = NOW(),
        Approver1_ID = v_approver, Approver1_Status = 0
    WHERE Pjp_ID = v_id;
    SET @ReturnValue = v_id;
  END IF;
END//

-- Plan lists. @Type 'UserView' = the user's plans still pending; 'Archived' = the user's closed
-- plans (approved, disapproved, cancelled) and those the user decided on as approver; 'Pending' =
-- plans waiting for the user's decision (Type 'Level1'). @FromDate/@ToDate (MM/dd/yyyy, blank =
-- open) bound the plan's line dates when @DateType = '2', else the submission date; @ReqNo is a
-- LIKE pattern.
CREATE PROCEDURE PJP_Details_Select(p_DateType VARCHAR(10), p_FromDate VARCHAR(50), p_ToDate VARCHAR(50),
  p_UserID VARCHAR(50), p_ReqNo VARCHAR(50), p_Type VARCHAR(20))
BEGIN
  DECLARE v_from DATE DEFAULT ParseDateMDY(p_FromDate);
  DECLARE v_to DATE DEFAULT ParseDateMDY(p_ToDate);
  DECLARE v_req VARCHAR(50) DEFAULT IFNULL(NULLIF(TRIM(p_ReqNo), ''), '%');

  SELECT p.Pjp_ID AS PJP_ID, p.ReqNo, u.EMP_CODE, getusername(p.UserID) AS Name,
         DATE_FORMAT(p.CreationDate, '%d/%m/%Y') AS CreationDate,
         PS_StatusText(p.Approver1_Status, p.Cancel_Status) AS Status,
         IFNULL(DATE_FORMAT(IF(p.Cancel_Status = 1, p.Cancel_Date, p.Approver1_Date), '%d/%m/%Y'), '') AS Approver1_Dates,
         'Level1' AS Type
  FROM PJP_REQUISITION p
  JOIN Users u ON u.UID = p.UserID
  WHERE p.is_Submit = 1
    AND p.ReqNo LIKE v_req
    AND (IF(p_DateType = '2',
            EXISTS (SELECT 1 FROM PJP_REQUISITION_DETAILS d WHERE d.Pjp_ID = p.Pjp_ID
                      AND (v_from IS NULL OR d.Pjp_Date >= v_from) AND (v_to IS NULL OR d.Pjp_Date <= v_to)),
            (v_from IS NULL OR DATE(p.CreationDate) >= v_from) AND (v_to IS NULL OR DATE(p.CreationDate) <= v_to)))
    AND CASE UPPER(p_Type)
          WHEN 'USERVIEW' THEN p.UserID = p_UserID AND p.Cancel_Status = 0 AND p.Approver1_Status = 0
          WHEN 'ARCHIVED' THEN (p.UserID = p_UserID AND (p.Cancel_Status = 1 OR p.Approver1_Status <> 0))
                               OR (p.Approver1_ID = p_UserID AND p.Approver1_Status <> 0)
          WHEN 'PENDING' THEN p.Approver1_ID = p_UserID AND p.Approver1_Status = 0 AND p.Cancel_Status = 0
          ELSE FALSE
        END
  ORDER BY p.Pjp_ID DESC;
END//

-- One submitted plan: the header (decision and cancellation), then its lines.
CREATE PROCEDURE PJP_ViewDetail_ByID(p_ReqID VARCHAR(20))
BEGIN
  SELECT p.UserID, p.ReqNo, DATE_FORMAT(p.CreationDate, '%d/%m/%Y') AS CreationDate, IFNULL(p.Remark, '') AS Remark,
         p.Cancel_Status, IFNULL(getusername(p.CancelBy), '') AS CancelBy, IFNULL(p.Cancel_Remarks, '') AS Cancel_Remarks,
         IFNULL(DATE_FORMAT(p.Cancel_Date, '%d/%m/%Y'), '') AS Cancel_Dates,
         p.Approver1_Status, PS_StatusText(p.Approver1_Status, 0) AS [RM Status],
         IFNULL(DATE_FORMAT(p.Approver1_Date, '%d/%m/%Y'), '') AS Approver1_Date,
         IFNULL(p.Approver1_Remarks, '') AS Approver1_Remarks
  FROM PJP_REQUISITION p
  WHERE p.Pjp_ID = p_ReqID AND p.is_Submit = 1;

  -- CreationDate of a line is the day it plans.
  SELECT d.Pjp_ID, getusername(p.UserID) AS Name, DATE_FORMAT(d.Pjp_Date, '%d/%m/%Y') AS CreationDate,
         d.Pjp_From, d.Pjp_To, d.MarketName, d.Distributor, IFNULL(l.Locn_desc, d.LocId) AS Location,
         d.Travel_Mode, d.Amount
  FROM PJP_REQUISITION_DETAILS d
  JOIN PJP_REQUISITION p ON p.Pjp_ID = d.Pjp_ID
  LEFT JOIN Users_Locations l ON l.Locn_code = d.LocId
  WHERE d.Pjp_ID = p_ReqID AND p.is_Submit = 1
  ORDER BY d.Pjp_Date, d.ID;
END//

-- @Type 'UserView': the requester (@ActionBy) cancels a pending plan. 'Level1'/'Level2': the
-- plan's approver records @ActionStatus (1 approved, 2 disapproved) on a pending plan. Anything
-- else changes nothing. RETURN = rows changed.
CREATE PROCEDURE PJP_ApproveDis_Update(p_ReqID VARCHAR(20), p_ActionBy VARCHAR(50), p_Remarks VARCHAR(1000),
  p_Type VARCHAR(20), p_ActionStatus VARCHAR(10))
BEGIN
  SET @ReturnValue = 0;
  IF UPPER(p_Type) = 'USERVIEW' THEN
    UPDATE PJP_REQUISITION
    SET Cancel_Status = 1, CancelBy = p_ActionBy, Cancel_Date = NOW(), Cancel_Remarks = p_Remarks
    WHERE Pjp_ID = p_ReqID AND UserID = p_ActionBy AND is_Submit = 1 AND Cancel_Status = 0 AND Approver1_Status = 0;
    SET @ReturnValue = ROW_COUNT();
  ELSEIF UPPER(p_Type) IN ('LEVEL1', 'LEVEL2') AND p_ActionStatus IN ('1', '2') THEN
    UPDATE PJP_REQUISITION
    SET Approver1_Status = p_ActionStatus, Approver1_Date = NOW(), Approver1_Remarks = p_Remarks
    WHERE Pjp_ID = p_ReqID AND Approver1_ID = p_ActionBy AND is_Submit = 1 AND Cancel_Status = 0 AND Approver1_Status = 0;
    SET @ReturnValue = ROW_COUNT();
  END IF;
END//

-- ---------------------------------------------------------------- stationery procedures

-- The categories offered at the location of the user whose UID arrives as @LocnID.
CREATE PROCEDURE stationary_BindCategory(p_LocnID VARCHAR(50))
BEGIN
  SELECT c.Cat_ID, c.Category
  FROM Stationary_Category c
  JOIN Users u ON u.UID = p_LocnID
  WHERE c.Status = 1 AND (c.Locn_code IS NULL OR c.Locn_code = u.Locn_code)
  ORDER BY c.Category;
END//

-- With a user (@UserID of an existing user): the lines of the user's open draft (id, Category,
-- Item, Unit, Quantity; StatinaryID is the draft). With no user (0 / NULL, as CheckEligibility
-- sends): a new ownerless draft, StatinaryID its id. Ownerless drafts left empty for a day go.
CREATE PROCEDURE Stationary_InsertDetails(p_UserID VARCHAR(50))
BEGIN
  IF EXISTS (SELECT 1 FROM Users WHERE UID = p_UserID) THEN
    SELECT d.id, c.Category, i.Item, i.UNIT AS Unit, d.Quantity, d.StationaryID AS StatinaryID
    FROM Stationary_RequisitionDetails d
    JOIN Stationary_Requisition r ON r.StationaryID = d.StationaryID
    LEFT JOIN Stationary_Items i ON i.Item_ID = d.ItemID
    LEFT JOIN Stationary_Category c ON c.Cat_ID = d.CategoryID
    WHERE r.UserID = p_UserID AND r.reqno IS NULL
    ORDER BY d.id;
  ELSE
    DELETE FROM Stationary_Requisition
    WHERE UserID IS NULL AND reqno IS NULL AND CreatedOn < NOW() - INTERVAL 1 DAY
      AND NOT EXISTS (SELECT 1 FROM Stationary_RequisitionDetails d WHERE d.StationaryID = Stationary_Requisition.StationaryID);
    INSERT INTO Stationary_Requisition (CreatedOn) VALUES (NOW());
    SELECT LAST_INSERT_ID() AS StatinaryID;
  END IF;
END//

-- AVAILABLE: the item's stock less what pending requisitions ask for; no row when not counted.
CREATE PROCEDURE STATIONARY_ITEM_AVAILABILITY(p_ITEM_ID VARCHAR(20))
BEGIN
  SELECT Stationary_Available(Item_ID) AS AVAILABLE FROM Stationary_Stock WHERE Item_ID = p_ITEM_ID;
END//

-- Add an item line to open draft @StationaryID for @UserID (claiming an ownerless draft, and moving
-- in the lines of the user's other open draft). RETURN the new line id; 0 when the draft is not
-- open or is another user's, or the item is already in it; -1 when the item is not of the
-- category, the quantity is not a whole number above 0, or it is more than the stock available.
CREATE PROCEDURE stationary_RequisitionDetails_Insert(p_StationaryID VARCHAR(20), p_CategoryID VARCHAR(20),
  p_ItemID VARCHAR(20), p_UnitID VARCHAR(20), p_Quantity VARCHAR(20), p_UserID VARCHAR(50))
BEGIN
  DECLARE v_owner INT;
  DECLARE v_open INT DEFAULT 0;
  DECLARE v_qty INT;
  DECLARE v_avail INT;

  SET @ReturnValue = 0;
  SELECT COUNT(*), MAX(UserID) INTO v_open, v_owner
  FROM Stationary_Requisition WHERE StationaryID = p_StationaryID AND reqno IS NULL;

  IF v_open = 1 AND IFNULL(v_owner, p_UserID) = p_UserID AND EXISTS (SELECT 1 FROM Users WHERE UID = p_UserID) THEN
    IF NOT EXISTS (SELECT 1 FROM Stationary_Items WHERE Item_ID = p_ItemID AND Cat_Id = p_CategoryID)
       OR IFNULL(TRIM(p_Quantity), '') NOT REGEXP '^[0-9]{1,6}$' OR CAST(TRIM(p_Quantity) AS SIGNED) < 1 THEN
      SET @ReturnValue = -1;
    ELSE
      SET v_qty = CAST(TRIM(p_Quantity) AS SIGNED);
      IF v_owner IS NULL THEN
        UPDATE Stationary_RequisitionDetails d
        JOIN Stationary_Requisition r ON r.StationaryID = d.StationaryID
        SET d.StationaryID = p_StationaryID
        WHERE r.UserID = p_UserID AND r.reqno IS NULL AND r.StationaryID <> p_StationaryID;
        DELETE FROM Stationary_Requisition WHERE UserID = p_UserID AND reqno IS NULL AND StationaryID <> p_StationaryID;
        UPDATE Stationary_Requisition SET UserID = p_UserID WHERE StationaryID = p_StationaryID;
      END IF;
      SET v_avail = Stationary_Available(p_ItemID);
      IF EXISTS (SELECT 1 FROM Stationary_RequisitionDetails WHERE StationaryID = p_StationaryID AND ItemID = p_ItemID) THEN
        SET @ReturnValue = 0;
      ELSEIF v_avail IS NOT NULL AND v_qty > v_avail THEN
        SET @ReturnValue = -1;
      ELSE
        INSERT INTO Stationary_RequisitionDetails (StationaryID, CategoryID, ItemID, UnitID, Quantity, UserID)
        VALUES (p_StationaryID, p_CategoryID, p_ItemID, NULLIF(TRIM(p_UnitID), ''), v_qty, p_UserID);
        SET @ReturnValue = LAST_INSERT_ID();
      END IF;
    END IF;
  END IF;
END//

-- Submit open draft @StationaryID (it must have lines and its owner a HOD): reqno, remarks, date
-- and the approver. The caller counts the rows affected, so the UPDATE is the last statement run;
-- @reqno is '' and nothing changes when the draft cannot be submitted.
CREATE PROCEDURE stationary_Requisition_Insert(p_Remarks VARCHAR(1000), OUT p_reqno VARCHAR(50), p_StationaryID VARCHAR(20))
BEGIN
  DECLARE v_hod INT DEFAULT (SELECT u.HOD_ID FROM Stationary_Requisition r JOIN Users u ON u.UID = r.UserID
                             WHERE r.StationaryID = p_StationaryID AND r.reqno IS NULL
                               AND EXISTS (SELECT 1 FROM Stationary_RequisitionDetails d WHERE d.StationaryID = r.StationaryID));
  SET p_reqno = '';
  IF v_hod IS NOT NULL THEN
    SET p_reqno = CONCAT('STN/', YEAR(NOW()), '/', LPAD(p_StationaryID, 5, '0'));
    UPDATE Stationary_Requisition
    SET reqno = p_reqno, Remarks = p_Remarks, ReqDate = NOW(), Approval1_ID = v_hod, Approval1_Status = 0
    WHERE StationaryID = p_StationaryID AND reqno IS NULL;
  END IF;
END//

-- Requisition lists. @Type 'UserView' = the user's requisitions still pending; 'Archived' = the
-- user's closed ones (decided or cancelled) and those the user decided on as approver; 'Pending' =
-- those waiting for the user's decision (Type 'Level1'). @FromDate/@ToDate (MM/dd/yyyy, blank =
-- open) bound the request date; @ReqNo is a LIKE pattern.
CREATE PROCEDURE stationary_RequisitionDetails_Select(p_FromDate VARCHAR(50), p_ToDate VARCHAR(50),
  p_UserID VARCHAR(50), p_ReqNo VARCHAR(50), p_Type VARCHAR(20))
BEGIN
  DECLARE v_from DATE DEFAULT ParseDateMDY(p_FromDate);
  DECLARE v_to DATE DEFAULT ParseDateMDY(p_ToDate);
  DECLARE v_req VARCHAR(50) DEFAULT IFNULL(NULLIF(TRIM(p_ReqNo), ''), '%');

  SELECT r.StationaryID, r.reqno, getusername(r.UserID) AS name, u.EMP_CODE AS Emp_Code,
         DATE_FORMAT(r.ReqDate, '%d/%m/%Y') AS ReqDate,
         PS_StatusText(r.Approval1_Status, r.cancel_status) AS Admin_Approval,
         PS_StatusText(r.Approval1_Status, r.cancel_status) AS CommonStatus,
         'Level1' AS Type
  FROM Stationary_Requisition r
  JOIN Users u ON u.UID = r.UserID
  WHERE r.reqno IS NOT NULL
    AND r.reqno LIKE v_req
    AND (v_from IS NULL OR DATE(r.ReqDate) >= v_from)
    AND (v_to IS NULL OR DATE(r.ReqDate) <= v_to)
    AND CASE UPPER(p_Type)
          WHEN 'USERVIEW' THEN r.UserID = p_UserID AND r.cancel_status = 0 AND r.Approval1_Status = 0
          WHEN 'ARCHIVED' THEN (r.UserID = p_UserID AND (r.cancel_status = 1 OR r.Approval1_Status <> 0))
                               OR (r.Approval1_ID = p_UserID AND r.Approval1_Status <> 0)
          WHEN 'PENDING' THEN r.Approval1_ID = p_UserID AND r.Approval1_Status = 0 AND r.cancel_status = 0
          ELSE FALSE
        END
  ORDER BY r.StationaryID DESC;
END//

-- One submitted requisition: the header, then its lines (BalQty = the item's available stock).
CREATE PROCEDURE stationary_RequisitionDetailByID(p_ReqID VARCHAR(20))
BEGIN
  SELECT r.UserID, r.reqno, DATE_FORMAT(r.ReqDate, '%d/%m/%Y') AS ReqDate, IFNULL(r.Remarks, '') AS Remarks,
         IFNULL(getusername(r.CancelBy), '') AS CancelBy, IFNULL(DATE_FORMAT(r.Cancel_Dates, '%d/%m/%Y'), '') AS Cancel_Dates,
         PS_StatusText(r.Approval1_Status, r.cancel_status) AS AdminStatus,
         IFNULL(DATE_FORMAT(r.Approval1_Dates, '%d/%m/%Y'), '') AS Approval1_Dates,
         IFNULL(r.Approval1_Remarks, '') AS Approval1_Remarks, r.Approval1_Status, r.Approval1_ID, r.cancel_status
  FROM Stationary_Requisition r
  WHERE r.StationaryID = p_ReqID AND r.reqno IS NOT NULL;

  SELECT d.id AS UniqueID, d.StationaryID AS RefID, c.Category, i.Item, d.Quantity,
         IFNULL(CAST(Stationary_Available(d.ItemID) AS CHAR), '') AS BalQty,
         IFNULL(CAST(d.ApprovedQuantity AS CHAR), '') AS ApprovedQuantity
  FROM Stationary_RequisitionDetails d
  JOIN Stationary_Requisition r ON r.StationaryID = d.StationaryID
  LEFT JOIN Stationary_Items i ON i.Item_ID = d.ItemID
  LEFT JOIN Stationary_Category c ON c.Cat_ID = d.CategoryID
  WHERE d.StationaryID = p_ReqID AND r.reqno IS NOT NULL
  ORDER BY d.id;
END//

DELIMITER ;
