-- Home screen, notifications, banners and the employee directory / employee master.
--   Users_Dashboard              pending approvals of a user, per module (BAL.Dashboard, UserLogin)
--   BannerImageDetails           the home-screen banner images
--   EmpDirectory_Masters_Select, EmpDirectory_Select, SAPEmpDirectory_Select, EmpMaster_AddUpdate
--                                (BAL.EmpDirectory)
-- MobApp_PushNotification and PAYROLL_EMPMASTER are core tables (010_core_tables.sql).
-- MobApp_GetPushNotification (the notification list, RS0, and the attendance sets RS1-RS3 that
-- serve both UserLogin and Attendance) is defined with the attendance tables in 120_attendance.sql.

DROP PROCEDURE IF EXISTS Users_Dashboard;
DROP PROCEDURE IF EXISTS BannerImageDetails;
DROP PROCEDURE IF EXISTS EmpDirectory_Masters_Select;
DROP PROCEDURE IF EXISTS EmpDirectory_Select;
DROP PROCEDURE IF EXISTS SAPEmpDirectory_Select;
DROP PROCEDURE IF EXISTS EmpMaster_AddUpdate;
DROP FUNCTION IF EXISTS Home_TableExists;
DROP TABLE IF EXISTS Dashboard_Module;
DROP TABLE IF EXISTS Banner_Images;
DROP TABLE IF EXISTS BloodGroup_Master;
DROP TABLE IF EXISTS Emp_Master_Details;

-- The modules of the dashboard. ModID is the number the app navigates by (the same ModuleID the
-- request modules give their pushes: 1 leave, 2 short leave, 3 attendance regularisation, 4 comp-off,
-- 5 help desk). Adding a module: a row here and a branch in Users_Dashboard.
CREATE TABLE Dashboard_Module (
  ModID INT PRIMARY KEY,
  ModName VARCHAR(100) NOT NULL,
  SortOrder INT NOT NULL,
  IsActive TINYINT(1) NOT NULL DEFAULT 1
);

-- Home-screen banners: files under {Url}images/Banner/.
CREATE TABLE Banner_Images (
  BannerID INT AUTO_INCREMENT PRIMARY KEY,
  BannerImage VARCHAR(200) NOT NULL,
  Title VARCHAR(200) NULL,
  SortOrder INT NOT NULL DEFAULT 0,
  IsActive TINYINT(1) NOT NULL DEFAULT 1,
  CreatedOn DATETIME NOT NULL
);

-- Blood groups of the directory filter (Users.BloodGroup holds the name).
CREATE TABLE BloodGroup_Master (
  BloodgrpID INT PRIMARY KEY,
  BloodgrpName VARCHAR(5) NOT NULL
);

-- The employee master as HR sends it (EmpMaster_AddUpdate), one row an employee code; the fields
-- the rest of the system reads are also kept in Users.
CREATE TABLE Emp_Master_Details (
  EMP_CODE VARCHAR(50) PRIMARY KEY,
  PersonalContactNo VARCHAR(20) NULL, FatherName VARCHAR(100) NULL, MaritalStatus VARCHAR(20) NULL,
  Nationality VARCHAR(50) NULL, CountryofBirth VARCHAR(50) NULL, Religion VARCHAR(50) NULL,
  StateofBirth VARCHAR(50) NULL, Birthplace VARCHAR(100) NULL,
  DateofReleving DATE NULL, DateofConfirmation DATE NULL, BranchCode VARCHAR(50) NULL,
  Add1Permanent VARCHAR(200) NULL, Add2Permanent VARCHAR(200) NULL, CityPermanent VARCHAR(100) NULL,
  PinPermanent VARCHAR(10) NULL, StatePermanent VARCHAR(100) NULL, DisttPermanent VARCHAR(100) NULL,
  Add1Correspondance VARCHAR(200) NULL, Add2Correspondance VARCHAR(200) NULL, CityCorrespondance VARCHAR(100) NULL,
  PinCorrespondance VARCHAR(10) NULL, StateCorrespondance VARCHAR(100) NULL, DisttCorrespondance VARCHAR(100) NULL,
  BusinessUnit VARCHAR(100) NULL, Region VARCHAR(100) NULL, Division VARCHAR(100) NULL,
  DepartmentIdSap VARCHAR(50) NULL, LineSectionSubDep VARCHAR(100) NULL, LineSectionSubDepIdSap VARCHAR(50) NULL,
  GradeIdSap VARCHAR(50) NULL, PersonalArea VARCHAR(100) NULL, SubArea VARCHAR(100) NULL,
  CostCenter VARCHAR(50) NULL, PositionCode VARCHAR(50) NULL, EmpTypeCategory VARCHAR(50) NULL,
  EmpTypeSubCategory VARCHAR(50) NULL, Panno VARCHAR(10) NULL, PassportNO VARCHAR(20) NULL,
  PersonTypeOnrollOffroll VARCHAR(20) NULL, AadharNo VARCHAR(20) NULL, DrivingLicence VARCHAR(30) NULL,
  UniformStatus VARCHAR(20) NULL, TypeofUniform VARCHAR(50) NULL, ExtraUniform VARCHAR(50) NULL,
  ESINo VARCHAR(30) NULL, UANNo VARCHAR(30) NULL, BankAccountNo VARCHAR(30) NULL, BankName VARCHAR(100) NULL,
  PFAccountNo VARCHAR(30) NULL, BankIFSC VARCHAR(20) NULL, BeneficiaryName VARCHAR(100) NULL,
  PFCeiling VARCHAR(20) NULL, PostingState VARCHAR(100) NULL, BioMetricEmpCode VARCHAR(50) NULL,
  OldEmpCode VARCHAR(50) NULL, SubCostCenter VARCHAR(50) NULL, EmailIDPersonal VARCHAR(100) NULL,
  ContactNoPersonal VARCHAR(20) NULL, ExtensionName VARCHAR(50) NULL, BusinessHead VARCHAR(100) NULL,
  PayMode VARCHAR(30) NULL, NewTaxRegime VARCHAR(10) NULL, HRA VARCHAR(20) NULL, BonusWagesType VARCHAR(30) NULL,
  PostingUnitType VARCHAR(50) NULL, ABRYApplicable VARCHAR(10) NULL, ExpenseTypeMaster VARCHAR(50) NULL,
  GRPDepartmentCode VARCHAR(50) NULL, AUCode VARCHAR(50) NULL, FunctionalDesignation VARCHAR(100) NULL,
  GlobalPosition VARCHAR(100) NULL, TransferDate DATE NULL, GratuityType VARCHAR(30) NULL,
  CityCategory VARCHAR(30) NULL, JobField VARCHAR(100) NULL,
  CreatedBy INT NULL, CreatedOn DATETIME NOT NULL,
  UpdatedBy INT NULL, UpdatedOn DATETIME NULL
);

DELIMITER //

-- 1 when table p_name exists in this database (a module's tables may come later).
CREATE FUNCTION Home_TableExists(p_name VARCHAR(64)) RETURNS INT READS SQL DATA
  RETURN EXISTS (SELECT 1 FROM information_schema.TABLES
                 WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = LOWER(p_name))//

-- Pending approvals of @UserID (as approver), per dashboard module.
-- With @IsMobileUsr (Dashboard, notification list): one row a module: ModID, ModName, PendingCnt.
-- Without it (GetPendingCount): one row LEAVE, SHORTLEAVE, OVERTIME (= attendance regularisation).
-- No row for an unknown user.
CREATE PROCEDURE Users_Dashboard(p_UserID VARCHAR(50), p_DomURI VARCHAR(500), p_IsMobileUsr VARCHAR(10))
BEGIN
  DECLARE v_uid INT;
  SELECT UID INTO v_uid FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);

  DROP TEMPORARY TABLE IF EXISTS tmp_Dashboard;
  CREATE TEMPORARY TABLE tmp_Dashboard (ModID INT PRIMARY KEY, ModName VARCHAR(100), SortOrder INT, PendingCnt INT NOT NULL DEFAULT 0);
  INSERT INTO tmp_Dashboard (ModID, ModName, SortOrder)
  SELECT ModID, ModName, SortOrder FROM Dashboard_Module WHERE IsActive = 1 AND v_uid IS NOT NULL;

  -- One branch a module: the requests waiting for v_uid's decision (as in the module's own
  -- 'Pending' list), counted only when the module's table exists (a module added later counts 0).
  -- Two-level modules: pending at level 1 with v_uid as Approver1, or approved at level 1 and
  -- pending at level 2 with v_uid as Approver2; cancelled requests are not pending.
  IF v_uid IS NOT NULL AND Home_TableExists('Leave_User_Details') THEN
    -- Leave: the leave module's own count of the leaves waiting for this approver.
    UPDATE tmp_Dashboard SET PendingCnt = Leave_PendingForApprover(v_uid) WHERE ModID = 1;
  END IF;
  IF v_uid IS NOT NULL AND Home_TableExists('ShortLeave_Details') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM ShortLeave_Details r WHERE r.isCancel = 0
        AND ((r.Approver1_ID = v_uid AND r.Approver1_Status = 0)
          OR (r.ApprovalLevel = 2 AND r.Approver2_ID = v_uid AND r.Approver1_Status = 1 AND r.Approver2_Status = 0)))
    WHERE ModID = 2;
  END IF;
  IF v_uid IS NOT NULL AND Home_TableExists('AR_Regularisation') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM AR_Regularisation r WHERE r.isCancel = 0
        AND ((r.Approver1_ID = v_uid AND r.Approver1_Status = 0)
          OR (r.ApprovalLevel = 2 AND r.Approver2_ID = v_uid AND r.Approver1_Status = 1 AND r.Approver2_Status = 0)))
    WHERE ModID = 3;
  END IF;
  IF v_uid IS NOT NULL AND Home_TableExists('LEAVE_COMPOFF_DATA') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM LEAVE_COMPOFF_DATA r WHERE r.isCancel = 0
        AND ((r.Approver1_ID = v_uid AND r.Approver1_Status = 0)
          OR (r.ApprovalLevel = 2 AND r.Approver2_ID = v_uid AND r.Approver1_Status = 1 AND r.Approver2_Status = 0)))
    WHERE ModID = 4;
  END IF;
  -- Help desk: the open tickets (pending or on hold) the user handles.
  IF v_uid IS NOT NULL AND Home_TableExists('HelpDesk_UserDetails') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM HelpDesk_UserDetails r
        WHERE r.Escalation_UserId = v_uid AND r.EscalationStatus IN (0, 3))
    WHERE ModID = 5;
  END IF;
  -- Gate pass: RM first when there is one, then HR.
  IF v_uid IS NOT NULL AND Home_TableExists('GatePass_Details') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM GatePass_Details r WHERE r.isCancel = 0
        AND ((r.Approver1_ID = v_uid AND r.Approver1_Status = 0)
          OR (r.Approver2_ID = v_uid AND r.Approver2_Status = 0 AND (r.Approver1_ID IS NULL OR r.Approver1_Status = 1))))
    WHERE ModID = 8;
  END IF;
  -- Local conveyance: claims at the claimant's RM, then at the finance approvers of the claim's plant.
  IF v_uid IS NOT NULL AND Home_TableExists('LOCAL_CONVEYANCE') AND Home_TableExists('LocalConvey_FinanceApprover') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM LOCAL_CONVEYANCE r WHERE r.cancel_status = 0
        AND ((r.APPROVER1_STATUS = 0 AND r.APPROVER1_ID = v_uid)
          OR (r.APPROVER1_STATUS = 1 AND r.APPROVER2_STATUS = 0
              AND EXISTS (SELECT 1 FROM LocalConvey_FinanceApprover f
                          WHERE f.Status = 1 AND f.Plant_id = r.plant_id AND f.UID = v_uid))))
    WHERE ModID = 6;
  END IF;
  -- PJP: submitted plans at the approver (the requester's RM).
  IF v_uid IS NOT NULL AND Home_TableExists('PJP_REQUISITION') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM PJP_REQUISITION r
        WHERE r.is_Submit = 1 AND r.Approver1_ID = v_uid AND r.Approver1_Status = 0 AND r.Cancel_Status = 0)
    WHERE ModID = 7;
  END IF;
  -- Stationery: submitted requisitions at the approver (the requester's HOD).
  IF v_uid IS NOT NULL AND Home_TableExists('Stationary_Requisition') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM Stationary_Requisition r
        WHERE r.reqno IS NOT NULL AND r.Approval1_ID = v_uid AND r.Approval1_Status = 0 AND r.cancel_status = 0)
    WHERE ModID = 9;
  END IF;
  -- Travel: submitted requisitions at the RM, then at the finance approver.
  IF v_uid IS NOT NULL AND Home_TableExists('TRAVEL_TR') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM TRAVEL_TR r WHERE r.SAVE_STATUS = 1 AND r.CANCEL_STATUS = 0
        AND ((r.RM_ID = v_uid AND r.RM_STATUS = 0) OR (r.FINANCE_ID = v_uid AND r.RM_STATUS = 1 AND r.FINANCE_STATUS = 0)))
    WHERE ModID = 10;
  END IF;
  -- Guest house: undecided bookings of a location whose guest house the user administers.
  IF v_uid IS NOT NULL AND Home_TableExists('GHB_RoomDetails') AND Home_TableExists('ADMIN_LOCATION_EMPDETAILS') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM GHB_RoomDetails r WHERE r.Approval1_Status = 0 AND r.cancel_status = 0
        AND EXISTS (SELECT 1 FROM ADMIN_LOCATION_EMPDETAILS a
                    WHERE a.User_ID = v_uid AND a.IS_GuestHouseLocation = 1 AND a.Locn_ID = r.HotelCity))
    WHERE ModID = 11;
  END IF;
  -- Taxi: requests waiting for the user as the requester's HOD.
  IF v_uid IS NOT NULL AND Home_TableExists('Taxi_Details') THEN
    UPDATE tmp_Dashboard SET PendingCnt = (SELECT COUNT(*) FROM Taxi_Details r WHERE r.Sup_id = v_uid AND r.status = 0)
    WHERE ModID = 12;
  END IF;

  IF p_IsMobileUsr IS NULL THEN
    SELECT IFNULL(SUM(CASE WHEN ModID = 1 THEN PendingCnt END), 0) AS [LEAVE],
           IFNULL(SUM(CASE WHEN ModID = 2 THEN PendingCnt END), 0) AS SHORTLEAVE,
           IFNULL(SUM(CASE WHEN ModID = 3 THEN PendingCnt END), 0) AS OVERTIME
    FROM tmp_Dashboard HAVING COUNT(*) > 0;
  ELSE
    SELECT ModID, ModName, PendingCnt FROM tmp_Dashboard ORDER BY SortOrder, ModID;
  END IF;
  DROP TEMPORARY TABLE IF EXISTS tmp_Dashboard;
END//

-- Banner file names; @Mode 1 = the active banners in display order (other modes: all banners).
CREATE PROCEDURE BannerImageDetails(p_Mode VARCHAR(10))
BEGIN
  SELECT BannerImage, Title FROM Banner_Images
  WHERE IsActive = 1 OR IFNULL(p_Mode, '1') <> '1'
  ORDER BY SortOrder, BannerID;
END//

-- The directory filters: locations, departments, designations, blood groups.
CREATE PROCEDURE EmpDirectory_Masters_Select(p_UserID VARCHAR(50))
BEGIN
  SELECT Locn_code AS LocID, Locn_desc AS LocName FROM Users_Locations WHERE Status = 1 ORDER BY Locn_desc;
  SELECT Dept_id AS DepID, Dept_name AS DepName FROM Users_Dept WHERE Status = 1 ORDER BY Dept_name;
  SELECT Desg_code AS DesgID, Desg_Desc AS DesgName FROM Designation_Master ORDER BY Desg_Desc;
  SELECT BloodgrpID, BloodgrpName FROM BloodGroup_Master ORDER BY BloodgrpID;
END//

-- The employee directory. Every filter is optional (NULL or '' = any): @Name part of the name,
-- @EmpCode exact, @LocationID / @DepartmentID / @DesignationID the master ids, @Status the
-- employee status (Active, Inactive...), @EmpBloodGroup the blood group id or name.
CREATE PROCEDURE EmpDirectory_Select(p_Name VARCHAR(100), p_EmpCode VARCHAR(50), p_LocationID VARCHAR(20),
  p_DepartmentID VARCHAR(20), p_DesignationID VARCHAR(20), p_Status VARCHAR(20), p_EmpBloodGroup VARCHAR(10))
BEGIN
  SELECT u.UID AS UserID, getusername(u.UID) AS EmpName, IFNULL(d.Dept_name, '') AS EmpDepartment,
         IFNULL(g.Desg_Desc, '') AS EmpDesignation, IFNULL(l.Locn_desc, '') AS EmpLocation,
         IFNULL(u.Email_ID, '') AS EmpEmailID, u.EMP_CODE AS EmpCode,
         IFNULL(getusername(u.RM_ID), '') AS EmpRM, IFNULL(getusername(u.HOD_ID), '') AS EmpHOD,
         IFNULL(u.Mobile_no, '') AS EmpMobileNo, IFNULL(u.BloodGroup, '') AS EmpBloodGroup,
         IFNULL(u.Emergency_Contact_Person, '') AS EmpEmergencyContactPerson,
         IFNULL(u.Emergency_Contact_No, '') AS EmpEmergencyContactNo, IFNULL(u.Emp_pic, '') AS Emp_pic
  FROM Users u
  LEFT JOIN Users_Dept d ON d.Dept_id = u.Dept_id
  LEFT JOIN Designation_Master g ON g.Desg_code = u.Desg_code
  LEFT JOIN Users_Locations l ON l.Locn_code = u.Locn_code
  WHERE u.EMP_CODE <> 'ADMIN'
    AND (IFNULL(p_Name, '') = '' OR getusername(u.UID) LIKE CONCAT('%', TRIM(p_Name), '%'))
    AND (IFNULL(p_EmpCode, '') = '' OR u.EMP_CODE = TRIM(p_EmpCode))
    AND (IFNULL(p_LocationID, '') = '' OR u.Locn_code = TRIM(p_LocationID))
    AND (IFNULL(p_DepartmentID, '') = '' OR CAST(u.Dept_id AS CHAR) = TRIM(p_DepartmentID))
    AND (IFNULL(p_DesignationID, '') = '' OR CAST(u.Desg_code AS CHAR) = TRIM(p_DesignationID))
    AND (IFNULL(p_Status, '') = '' OR u.EmpStatus = TRIM(p_Status))
    AND (IFNULL(p_EmpBloodGroup, '') = '' OR u.BloodGroup = TRIM(p_EmpBloodGroup)
         OR u.BloodGroup = (SELECT b.BloodgrpName FROM BloodGroup_Master b WHERE CAST(b.BloodgrpID AS CHAR) = TRIM(p_EmpBloodGroup)))
  ORDER BY EmpName;
END//

-- The same directory in the SAP employee-master layout (codes, dd/MM/yyyy dates, RM's code).
CREATE PROCEDURE SAPEmpDirectory_Select(p_Name VARCHAR(100), p_EmpCode VARCHAR(50), p_LocationID VARCHAR(20),
  p_DepartmentID VARCHAR(20), p_DesignationID VARCHAR(20), p_Status VARCHAR(20), p_EmpBloodGroup VARCHAR(10))
BEGIN
  SELECT u.EMP_CODE AS EMPNO,
         TRIM(CONCAT(LEFT(u.Emp_First_name, 1), '. ', IFNULL(u.Emp_Last_name, ''))) AS E_ABBR_NAME,
         getusername(u.UID) AS L_FULL_NAME,
         IFNULL(DATE_FORMAT(u.DOB, '%d/%m/%Y'), '') AS BIRTHDAY,
         IFNULL(DATE_FORMAT(u.DOJ, '%d/%m/%Y'), '') AS DATE_HIRED,
         IFNULL(DATE_FORMAT(m.DateofReleving, '%d/%m/%Y'), '') AS DATE_RETIRED,
         CAST(u.UID AS CHAR) AS PARTNER_ID,
         IFNULL(m.DepartmentIdSap, IFNULL(CAST(u.Dept_id AS CHAR), '')) AS DEPT_CD,
         IFNULL(DATE_FORMAT(IFNULL(m.UpdatedOn, m.CreatedOn), '%d/%m/%Y'), '') AS UPDATE_DATE,
         u.EmpStatus AS STATUS, IFNULL(u.Email_ID, '') AS EMAIL_ID,
         IFNULL(r.EMP_CODE, '') AS REPORTING_TO, IFNULL(u.Company, '') AS SUBSIDIARY
  FROM Users u
  LEFT JOIN Emp_Master_Details m ON m.EMP_CODE = u.EMP_CODE
  LEFT JOIN Users r ON r.UID = u.RM_ID
  WHERE u.EMP_CODE <> 'ADMIN'
    AND (IFNULL(p_Name, '') = '' OR getusername(u.UID) LIKE CONCAT('%', TRIM(p_Name), '%'))
    AND (IFNULL(p_EmpCode, '') = '' OR u.EMP_CODE = TRIM(p_EmpCode))
    AND (IFNULL(p_LocationID, '') = '' OR u.Locn_code = TRIM(p_LocationID))
    AND (IFNULL(p_DepartmentID, '') = '' OR CAST(u.Dept_id AS CHAR) = TRIM(p_DepartmentID))
    AND (IFNULL(p_DesignationID, '') = '' OR CAST(u.Desg_code AS CHAR) = TRIM(p_DesignationID))
    AND (IFNULL(p_Status, '') = '' OR u.EmpStatus = TRIM(p_Status))
    AND (IFNULL(p_EmpBloodGroup, '') = '' OR u.BloodGroup = TRIM(p_EmpBloodGroup)
         OR u.BloodGroup = (SELECT b.BloodgrpName FROM BloodGroup_Master b WHERE CAST(b.BloodgrpID AS CHAR) = TRIM(p_EmpBloodGroup)))
  ORDER BY u.EMP_CODE;
END//

-- Add (RETURN 1) or update (RETURN 2) the employee @EmployeeCode; anything else = not saved, with
-- @Result saying why. On update a field left out (NULL or '') keeps its value. Dates dd/MM/yyyy;
-- @Plant, @Location, @Department, @Designation, @Grade: the master's id/code or its name;
-- @ReportingManager, @ReportingManagerHOD: employee code (or UID); @Gender 1/2 or Male/Female.
-- A new employee gets login = employee code, password = employee code, and a device row.
CREATE PROCEDURE EmpMaster_AddUpdate(
  p_UserID VARCHAR(50), p_EmployeeCode VARCHAR(50), p_Title VARCHAR(10), p_PersonalContactNo VARCHAR(20),
  p_FirstName VARCHAR(50), p_MiddleName VARCHAR(50), p_LastName VARCHAR(50), p_FatherName VARCHAR(100),
  p_EmailID VARCHAR(100), p_ContactNo VARCHAR(20), p_Gender VARCHAR(10), p_MaritalStatus VARCHAR(20),
  p_Bloodgroup VARCHAR(5), p_Nationality VARCHAR(50), p_CountryofBirth VARCHAR(50), p_Religion VARCHAR(50),
  p_StateofBirth VARCHAR(50), p_Birthplace VARCHAR(100), p_DateOfBirth VARCHAR(20), p_DateofJoining VARCHAR(20),
  p_DateofMarriage VARCHAR(20), p_DateofReleving VARCHAR(20), p_DateofConfirmation VARCHAR(20),
  p_ReportingManager VARCHAR(50), p_BranchCode VARCHAR(50), p_ReportingManagerHOD VARCHAR(50),
  p_Add1Permanent VARCHAR(200), p_Add2Permanent VARCHAR(200), p_CityPermanent VARCHAR(100), p_PinPermanent VARCHAR(10),
  p_StatePermanent VARCHAR(100), p_DisttPermanent VARCHAR(100), p_Add1Correspondance VARCHAR(200),
  p_Add2Correspondance VARCHAR(200), p_CityCorrespondance VARCHAR(100), p_PinCorrespondance VARCHAR(10),
  p_StateCorrespondance VARCHAR(100), p_DisttCorrespondance VARCHAR(100), p_Company VARCHAR(50),
  p_BusinessUnit VARCHAR(100), p_Plant VARCHAR(100), p_Region VARCHAR(100), p_Division VARCHAR(100),
  p_Location VARCHAR(100), p_Department VARCHAR(100), p_DepartmentIdSap VARCHAR(50), p_LineSectionSubDep VARCHAR(100),
  p_LineSectionSubDepIdSap VARCHAR(50), p_Grade VARCHAR(50), p_GradeIdSap VARCHAR(50), p_Designation VARCHAR(100),
  p_PersonalArea VARCHAR(100), p_SubArea VARCHAR(100), p_CostCenter VARCHAR(50), p_PositionCode VARCHAR(50),
  p_EmpTypeCategory VARCHAR(50), p_EmpTypeSubCategory VARCHAR(50), p_Panno VARCHAR(10), p_PassportNO VARCHAR(20),
  p_PersonTypeOnrollOffroll VARCHAR(20), p_AadharNo VARCHAR(20), p_DrivingLicence VARCHAR(30),
  p_UniformStatus VARCHAR(20), p_TypeofUniform VARCHAR(50), p_ExtraUniform VARCHAR(50), p_ESINo VARCHAR(30),
  p_UANNo VARCHAR(30), p_BankAccountNo VARCHAR(30), p_BankName VARCHAR(100), p_PFAccountNo VARCHAR(30),
  p_BankIFSC VARCHAR(20), p_BeneficiaryName VARCHAR(100), p_PFCeiling VARCHAR(20), p_Attendance_Input VARCHAR(5),
  p_PostingState VARCHAR(100), p_BioMetricEmpCode VARCHAR(50), p_OldEmpCode VARCHAR(50), p_SubCostCenter VARCHAR(50),
  p_EmailIDPersonal VARCHAR(100), p_ContactNoPersonal VARCHAR(20), p_EmergencyNumber VARCHAR(20),
  p_ExtensionName VARCHAR(50), p_BusinessHead VARCHAR(100), p_PayMode VARCHAR(30), p_NewTaxRegime VARCHAR(10),
  p_HRA VARCHAR(20), p_BonusWagesType VARCHAR(30), p_PostingUnitType VARCHAR(50), p_ABRYApplicable VARCHAR(10),
  p_ExpenseTypeMaster VARCHAR(50), p_GRPDepartmentCode VARCHAR(50), p_AUCode VARCHAR(50),
  p_FunctionalDesignation VARCHAR(100), p_GlobalPosition VARCHAR(100), p_TransferDate VARCHAR(20),
  p_GratuityType VARCHAR(30), p_CityCategory VARCHAR(30), p_JobField VARCHAR(100),
  OUT p_Result VARCHAR(200), OUT p_EmpCodeOut VARCHAR(50))
proc: BEGIN
  DECLARE v_code VARCHAR(50) DEFAULT TRIM(p_EmployeeCode);
  DECLARE v_uid, v_plant, v_dept, v_desg, v_grade, v_rm, v_hod, v_by INT;
  DECLARE v_locn VARCHAR(20);
  DECLARE v_gender TINYINT;
  DECLARE v_dob, v_doj, v_doa, v_dor, v_doc, v_dot DATE;
  DECLARE v_bad VARCHAR(100) DEFAULT NULL;

  SET @ReturnValue = 0, p_EmpCodeOut = v_code;
  IF IFNULL(v_code, '') = '' THEN SET p_Result = 'Employee Code is required.'; LEAVE proc; END IF;
  SELECT UID INTO v_uid FROM Users WHERE EMP_CODE = v_code;
  SELECT UID INTO v_by FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_UserID);
  IF v_uid IS NULL AND IFNULL(TRIM(p_FirstName), '') = '' THEN
    SET p_Result = 'First Name is required for a new employee.'; LEAVE proc;
  END IF;

  -- Dates (dd/MM/yyyy).
  SET v_dob = STR_TO_DATE(NULLIF(TRIM(p_DateOfBirth), ''), '%d/%m/%Y'),
      v_doj = STR_TO_DATE(NULLIF(TRIM(p_DateofJoining), ''), '%d/%m/%Y'),
      v_doa = STR_TO_DATE(NULLIF(TRIM(p_DateofMarriage), ''), '%d/%m/%Y'),
      v_dor = STR_TO_DATE(NULLIF(TRIM(p_DateofReleving), ''), '%d/%m/%Y'),
      v_doc = STR_TO_DATE(NULLIF(TRIM(p_DateofConfirmation), ''), '%d/%m/%Y'),
      v_dot = STR_TO_DATE(NULLIF(TRIM(p_TransferDate), ''), '%d/%m/%Y');
  SET v_bad = CASE
    WHEN v_dob IS NULL AND IFNULL(TRIM(p_DateOfBirth), '') <> '' THEN 'Date of Birth'
    WHEN v_doj IS NULL AND IFNULL(TRIM(p_DateofJoining), '') <> '' THEN 'Date of Joining'
    WHEN v_doa IS NULL AND IFNULL(TRIM(p_DateofMarriage), '') <> '' THEN 'Date of Marriage'
    WHEN v_dor IS NULL AND IFNULL(TRIM(p_DateofReleving), '') <> '' THEN 'Date of Releving'
    WHEN v_doc IS NULL AND IFNULL(TRIM(p_DateofConfirmation), '') <> '' THEN 'Date of Confirmation'
    WHEN v_dot IS NULL AND IFNULL(TRIM(p_TransferDate), '') <> '' THEN 'Transfer Date' END;
  IF v_bad IS NOT NULL THEN SET p_Result = CONCAT('Invalid ', v_bad, ' (dd/MM/yyyy).'); LEAVE proc; END IF;

  -- Masters: by id/code or by name.
  IF IFNULL(TRIM(p_Location), '') <> '' THEN
    SELECT Locn_code, Plant_id INTO v_locn, v_plant FROM Users_Locations
    WHERE Locn_code = TRIM(p_Location) OR Locn_desc = TRIM(p_Location) LIMIT 1;
    IF v_locn IS NULL THEN SET p_Result = CONCAT('Unknown location ', TRIM(p_Location), '.'); LEAVE proc; END IF;
  END IF;
  IF IFNULL(TRIM(p_Plant), '') <> '' THEN
    SET v_plant = NULL;
    SELECT Id INTO v_plant FROM Plant_Master
    WHERE CAST(Id AS CHAR) = TRIM(p_Plant) OR plant_code = TRIM(p_Plant) OR plant_name = TRIM(p_Plant) LIMIT 1;
    IF v_plant IS NULL THEN SET p_Result = CONCAT('Unknown plant ', TRIM(p_Plant), '.'); LEAVE proc; END IF;
  END IF;
  IF IFNULL(TRIM(p_Department), '') <> '' THEN
    SELECT Dept_id INTO v_dept FROM Users_Dept
    WHERE CAST(Dept_id AS CHAR) = TRIM(p_Department) OR Dept_name = TRIM(p_Department) LIMIT 1;
    IF v_dept IS NULL THEN SET p_Result = CONCAT('Unknown department ', TRIM(p_Department), '.'); LEAVE proc; END IF;
  END IF;
  IF IFNULL(TRIM(p_Designation), '') <> '' THEN
    SELECT Desg_code INTO v_desg FROM Designation_Master
    WHERE CAST(Desg_code AS CHAR) = TRIM(p_Designation) OR Desg_Desc = TRIM(p_Designation) LIMIT 1;
    IF v_desg IS NULL THEN SET p_Result = CONCAT('Unknown designation ', TRIM(p_Designation), '.'); LEAVE proc; END IF;
  END IF;
  IF IFNULL(TRIM(p_Grade), '') <> '' THEN
    SELECT Grade_id INTO v_grade FROM Grade_Master
    WHERE CAST(Grade_id AS CHAR) = TRIM(p_Grade) OR grade_name = TRIM(p_Grade) LIMIT 1;
    IF v_grade IS NULL THEN SET p_Result = CONCAT('Unknown grade ', TRIM(p_Grade), '.'); LEAVE proc; END IF;
  END IF;
  IF IFNULL(TRIM(p_ReportingManager), '') <> '' THEN
    SELECT UID INTO v_rm FROM Users
    WHERE EMP_CODE = TRIM(p_ReportingManager) OR CAST(UID AS CHAR) = TRIM(p_ReportingManager)
    ORDER BY EMP_CODE = TRIM(p_ReportingManager) DESC LIMIT 1;
    IF v_rm IS NULL THEN SET p_Result = CONCAT('Unknown reporting manager ', TRIM(p_ReportingManager), '.'); LEAVE proc; END IF;
  END IF;
  IF IFNULL(TRIM(p_ReportingManagerHOD), '') <> '' THEN
    SELECT UID INTO v_hod FROM Users
    WHERE EMP_CODE = TRIM(p_ReportingManagerHOD) OR CAST(UID AS CHAR) = TRIM(p_ReportingManagerHOD)
    ORDER BY EMP_CODE = TRIM(p_ReportingManagerHOD) DESC LIMIT 1;
    IF v_hod IS NULL THEN SET p_Result = CONCAT('Unknown HOD ', TRIM(p_ReportingManagerHOD), '.'); LEAVE proc; END IF;
  END IF;
  IF (v_rm IS NOT NULL AND v_rm = v_uid) OR (v_hod IS NOT NULL AND v_hod = v_uid) THEN
    SET p_Result = 'An employee cannot report to himself.'; LEAVE proc;
  END IF;
  SET v_gender = CASE UPPER(LEFT(TRIM(p_Gender), 1)) WHEN '1' THEN 1 WHEN 'M' THEN 1 WHEN '2' THEN 2 WHEN 'F' THEN 2 END;

  IF v_uid IS NULL THEN
    INSERT INTO Users (EMP_CODE, Login_ID, Password, Title, Emp_First_name, Emp_Middle_name, Emp_Last_name, Gender,
                       DOB, DOJ, DOA, Email_ID, Mobile_no, BloodGroup, Emergency_Contact_No, Company, Plant_id,
                       Locn_code, Dept_id, Desg_code, Grade_id, RM_ID, HOD_ID, Attendance_Input)
    VALUES (v_code, v_code, FnEncSHAPwd(v_code), NULLIF(TRIM(p_Title), ''), TRIM(p_FirstName),
            NULLIF(TRIM(p_MiddleName), ''), NULLIF(TRIM(p_LastName), ''), v_gender, v_dob, v_doj, v_doa,
            NULLIF(TRIM(p_EmailID), ''), NULLIF(TRIM(p_ContactNo), ''), NULLIF(TRIM(p_Bloodgroup), ''),
            NULLIF(TRIM(p_EmergencyNumber), ''), NULLIF(TRIM(p_Company), ''), v_plant, v_locn, v_dept, v_desg,
            v_grade, v_rm, v_hod, IFNULL(NULLIF(UPPER(TRIM(p_Attendance_Input)), ''), 'A'));
    SET v_uid = LAST_INSERT_ID();
    INSERT INTO Users_Details (UserID, UpdatedOn) VALUES (v_uid, NOW());
    INSERT INTO Emp_Master_Details (EMP_CODE, CreatedBy, CreatedOn) VALUES (v_code, v_by, NOW());
    SET @ReturnValue = 1, p_Result = 'Employee details saved successfully.';
  ELSE
    UPDATE Users SET
      Title = IFNULL(NULLIF(TRIM(p_Title), ''), Title),
      Emp_First_name = IFNULL(NULLIF(TRIM(p_FirstName), ''), Emp_First_name),
      Emp_Middle_name = IFNULL(NULLIF(TRIM(p_MiddleName), ''), Emp_Middle_name),
      Emp_Last_name = IFNULL(NULLIF(TRIM(p_LastName), ''), Emp_Last_name),
      Gender = IFNULL(v_gender, Gender), DOB = IFNULL(v_dob, DOB), DOJ = IFNULL(v_doj, DOJ), DOA = IFNULL(v_doa, DOA),
      Email_ID = IFNULL(NULLIF(TRIM(p_EmailID), ''), Email_ID),
      Mobile_no = IFNULL(NULLIF(TRIM(p_ContactNo), ''), Mobile_no),
      BloodGroup = IFNULL(NULLIF(TRIM(p_Bloodgroup), ''), BloodGroup),
      Emergency_Contact_No = IFNULL(NULLIF(TRIM(p_EmergencyNumber), ''), Emergency_Contact_No),
      Company = IFNULL(NULLIF(TRIM(p_Company), ''), Company),
      Plant_id = IFNULL(v_plant, Plant_id), Locn_code = IFNULL(v_locn, Locn_code), Dept_id = IFNULL(v_dept, Dept_id),
      Desg_code = IFNULL(v_desg, Desg_code), Grade_id = IFNULL(v_grade, Grade_id),
      RM_ID = IFNULL(v_rm, RM_ID), HOD_ID = IFNULL(v_hod, HOD_ID),
      Attendance_Input = IFNULL(NULLIF(UPPER(TRIM(p_Attendance_Input)), ''), Attendance_Input),
      EmpStatus = CASE WHEN v_dor IS NOT NULL AND v_dor <= CURDATE() THEN 'Inactive' ELSE EmpStatus END
    WHERE UID = v_uid;
    INSERT IGNORE INTO Emp_Master_Details (EMP_CODE, CreatedOn) VALUES (v_code, NOW());
    UPDATE Emp_Master_Details SET UpdatedBy = v_by, UpdatedOn = NOW() WHERE EMP_CODE = v_code;
    SET @ReturnValue = 2, p_Result = 'Employee details updated successfully.';
  END IF;

  UPDATE Emp_Master_Details SET
    PersonalContactNo = IFNULL(NULLIF(TRIM(p_PersonalContactNo), ''), PersonalContactNo),
    FatherName = IFNULL(NULLIF(TRIM(p_FatherName), ''), FatherName),
    MaritalStatus = IFNULL(NULLIF(TRIM(p_MaritalStatus), ''), MaritalStatus),
    Nationality = IFNULL(NULLIF(TRIM(p_Nationality), ''), Nationality),
    CountryofBirth = IFNULL(NULLIF(TRIM(p_CountryofBirth), ''), CountryofBirth),
    Religion = IFNULL(NULLIF(TRIM(p_Religion), ''), Religion),
    StateofBirth = IFNULL(NULLIF(TRIM(p_StateofBirth), ''), StateofBirth),
    Birthplace = IFNULL(NULLIF(TRIM(p_Birthplace), ''), Birthplace),
    DateofReleving = IFNULL(v_dor, DateofReleving), DateofConfirmation = IFNULL(v_doc, DateofConfirmation),
    BranchCode = IFNULL(NULLIF(TRIM(p_BranchCode), ''), BranchCode),
    Add1Permanent = IFNULL(NULLIF(TRIM(p_Add1Permanent), ''), Add1Permanent),
    Add2Permanent = IFNULL(NULLIF(TRIM(p_Add2Permanent), ''), Add2Permanent),
    CityPermanent = IFNULL(NULLIF(TRIM(p_CityPermanent), ''), CityPermanent),
    PinPermanent = IFNULL(NULLIF(TRIM(p_PinPermanent), ''), PinPermanent),
    StatePermanent = IFNULL(NULLIF(TRIM(p_StatePermanent), ''), StatePermanent),
    DisttPermanent = IFNULL(NULLIF(TRIM(p_DisttPermanent), ''), DisttPermanent),
    Add1Correspondance = IFNULL(NULLIF(TRIM(p_Add1Correspondance), ''), Add1Correspondance),
    Add2Correspondance = IFNULL(NULLIF(TRIM(p_Add2Correspondance), ''), Add2Correspondance),
    CityCorrespondance = IFNULL(NULLIF(TRIM(p_CityCorrespondance), ''), CityCorrespondance),
    PinCorrespondance = IFNULL(NULLIF(TRIM(p_PinCorrespondance), ''), PinCorrespondance),
    StateCorrespondance = IFNULL(NULLIF(TRIM(p_StateCorrespondance), ''), StateCorrespondance),
    DisttCorrespondance = IFNULL(NULLIF(TRIM(p_DisttCorrespondance), ''), DisttCorrespondance),
    BusinessUnit = IFNULL(NULLIF(TRIM(p_BusinessUnit), ''), BusinessUnit),
    Region = IFNULL(NULLIF(TRIM(p_Region), ''), Region),
    Division = IFNULL(NULLIF(TRIM(p_Division), ''), Division),
    DepartmentIdSap = IFNULL(NULLIF(TRIM(p_DepartmentIdSap), ''), DepartmentIdSap),
    LineSectionSubDep = IFNULL(NULLIF(TRIM(p_LineSectionSubDep), ''), LineSectionSubDep),
    LineSectionSubDepIdSap = IFNULL(NULLIF(TRIM(p_LineSectionSubDepIdSap), ''), LineSectionSubDepIdSap),
    GradeIdSap = IFNULL(NULLIF(TRIM(p_GradeIdSap), ''), GradeIdSap),
    PersonalArea = IFNULL(NULLIF(TRIM(p_PersonalArea), ''), PersonalArea),
    SubArea = IFNULL(NULLIF(TRIM(p_SubArea), ''), SubArea),
    CostCenter = IFNULL(NULLIF(TRIM(p_CostCenter), ''), CostCenter),
    PositionCode = IFNULL(NULLIF(TRIM(p_PositionCode), ''), PositionCode),
    EmpTypeCategory = IFNULL(NULLIF(TRIM(p_EmpTypeCategory), ''), EmpTypeCategory),
    EmpTypeSubCategory = IFNULL(NULLIF(TRIM(p_EmpTypeSubCategory), ''), EmpTypeSubCategory),
    Panno = IFNULL(NULLIF(UPPER(TRIM(p_Panno)), ''), Panno),
    PassportNO = IFNULL(NULLIF(TRIM(p_PassportNO), ''), PassportNO),
    PersonTypeOnrollOffroll = IFNULL(NULLIF(TRIM(p_PersonTypeOnrollOffroll), ''), PersonTypeOnrollOffroll),
    AadharNo = IFNULL(NULLIF(TRIM(p_AadharNo), ''), AadharNo),
    DrivingLicence = IFNULL(NULLIF(TRIM(p_DrivingLicence), ''), DrivingLicence),
    UniformStatus = IFNULL(NULLIF(TRIM(p_UniformStatus), ''), UniformStatus),
    TypeofUniform = IFNULL(NULLIF(TRIM(p_TypeofUniform), ''), TypeofUniform),
    ExtraUniform = IFNULL(NULLIF(TRIM(p_ExtraUniform), ''), ExtraUniform),
    ESINo = IFNULL(NULLIF(TRIM(p_ESINo), ''), ESINo),
    UANNo = IFNULL(NULLIF(TRIM(p_UANNo), ''), UANNo),
    BankAccountNo = IFNULL(NULLIF(TRIM(p_BankAccountNo), ''), BankAccountNo),
    BankName = IFNULL(NULLIF(TRIM(p_BankName), ''), BankName),
    PFAccountNo = IFNULL(NULLIF(TRIM(p_PFAccountNo), ''), PFAccountNo),
    BankIFSC = IFNULL(NULLIF(TRIM(p_BankIFSC), ''), BankIFSC),
    BeneficiaryName = IFNULL(NULLIF(TRIM(p_BeneficiaryName), ''), BeneficiaryName),
    PFCeiling = IFNULL(NULLIF(TRIM(p_PFCeiling), ''), PFCeiling),
    PostingState = IFNULL(NULLIF(TRIM(p_PostingState), ''), PostingState),
    BioMetricEmpCode = IFNULL(NULLIF(TRIM(p_BioMetricEmpCode), ''), BioMetricEmpCode),
    OldEmpCode = IFNULL(NULLIF(TRIM(p_OldEmpCode), ''), OldEmpCode),
    SubCostCenter = IFNULL(NULLIF(TRIM(p_SubCostCenter), ''), SubCostCenter),
    EmailIDPersonal = IFNULL(NULLIF(TRIM(p_EmailIDPersonal), ''), EmailIDPersonal),
    ContactNoPersonal = IFNULL(NULLIF(TRIM(p_ContactNoPersonal), ''), ContactNoPersonal),
    ExtensionName = IFNULL(NULLIF(TRIM(p_ExtensionName), ''), ExtensionName),
    BusinessHead = IFNULL(NULLIF(TRIM(p_BusinessHead), ''), BusinessHead),
    PayMode = IFNULL(NULLIF(TRIM(p_PayMode), ''), PayMode),
    NewTaxRegime = IFNULL(NULLIF(TRIM(p_NewTaxRegime), ''), NewTaxRegime),
    HRA = IFNULL(NULLIF(TRIM(p_HRA), ''), HRA),
    BonusWagesType = IFNULL(NULLIF(TRIM(p_BonusWagesType), ''), BonusWagesType),
    PostingUnitType = IFNULL(NULLIF(TRIM(p_PostingUnitType), ''), PostingUnitType),
    ABRYApplicable = IFNULL(NULLIF(TRIM(p_ABRYApplicable), ''), ABRYApplicable),
    ExpenseTypeMaster = IFNULL(NULLIF(TRIM(p_ExpenseTypeMaster), ''), ExpenseTypeMaster),
    GRPDepartmentCode = IFNULL(NULLIF(TRIM(p_GRPDepartmentCode), ''), GRPDepartmentCode),
    AUCode = IFNULL(NULLIF(TRIM(p_AUCode), ''), AUCode),
    FunctionalDesignation = IFNULL(NULLIF(TRIM(p_FunctionalDesignation), ''), FunctionalDesignation),
    GlobalPosition = IFNULL(NULLIF(TRIM(p_GlobalPosition), ''), GlobalPosition),
    TransferDate = IFNULL(v_dot, TransferDate),
    GratuityType = IFNULL(NULLIF(TRIM(p_GratuityType), ''), GratuityType),
    CityCategory = IFNULL(NULLIF(TRIM(p_CityCategory), ''), CityCategory),
    JobField = IFNULL(NULLIF(TRIM(p_JobField), ''), JobField)
  WHERE EMP_CODE = v_code;

  -- The PAN also feeds the payroll master (Form 16 file names).
  IF IFNULL(TRIM(p_Panno), '') <> '' THEN
    INSERT INTO PAYROLL_EMPMASTER (USERID, PANNO) VALUES (v_uid, UPPER(TRIM(p_Panno)))
    ON DUPLICATE KEY UPDATE PANNO = VALUES(PANNO);
  END IF;
END//

DELIMITER ;
