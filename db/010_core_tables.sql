-- Core tables: the organisation (plants, locations, departments, designations, grades, users and
-- their managers), devices, pushes, holidays, mail queue and mail settings.

CREATE TABLE Plant_Master (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  plant_code VARCHAR(20) NOT NULL,
  plant_name VARCHAR(100) NOT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE Users_Locations (
  Locn_code VARCHAR(20) PRIMARY KEY,
  Locn_desc VARCHAR(100) NOT NULL,
  Plant_id INT NOT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE Users_Dept (
  Dept_id INT AUTO_INCREMENT PRIMARY KEY,
  Dept_name VARCHAR(100) NOT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE Designation_Master (
  Desg_code INT AUTO_INCREMENT PRIMARY KEY,
  Desg_Desc VARCHAR(100) NOT NULL
);

CREATE TABLE Grade_Master (
  Grade_id INT AUTO_INCREMENT PRIMARY KEY,
  grade_name VARCHAR(50) NOT NULL
);

-- One row a person. RM_ID / HOD_ID are the UIDs of the reporting manager and head of department.
CREATE TABLE Users (
  UID INT AUTO_INCREMENT PRIMARY KEY,
  EMP_CODE VARCHAR(50) NOT NULL,
  Login_ID VARCHAR(50) NOT NULL,
  Password VARCHAR(256) COLLATE utf8mb4_bin NOT NULL,  -- FnEncSHAPwd(text): base64, case matters
  Title VARCHAR(10) NULL,
  Emp_First_name VARCHAR(50) NOT NULL,
  Emp_Middle_name VARCHAR(50) NULL,
  Emp_Last_name VARCHAR(50) NULL,
  Gender TINYINT NULL,
  DOB DATE NULL,
  DOJ DATE NULL,
  DOA DATE NULL,
  Email_ID VARCHAR(100) NULL,
  Alt_Email_ID VARCHAR(100) NULL,
  Mobile_no VARCHAR(20) NULL,
  BloodGroup VARCHAR(5) NULL,
  Emergency_Contact_Person VARCHAR(100) NULL,
  Emergency_Contact_No VARCHAR(20) NULL,
  Emp_pic VARCHAR(100) NULL,
  Company VARCHAR(50) NULL,
  Plant_id INT NULL,
  Locn_code VARCHAR(20) NULL,
  Dept_id INT NULL,
  Desg_code INT NULL,
  Grade_id INT NULL,
  RM_ID INT NULL,
  HOD_ID INT NULL,
  EmpStatus VARCHAR(20) NOT NULL DEFAULT 'Active',
  IsValidUsr TINYINT(1) NOT NULL DEFAULT 1,
  ISRole TINYINT(1) NOT NULL DEFAULT 0,
  Attendance_Input CHAR(1) NOT NULL DEFAULT 'A',
  ChangePwdDate DATETIME NULL,
  UNIQUE KEY ux_users_emp_code (EMP_CODE)
);

-- The app device bound to a user and its push token.
CREATE TABLE Users_Details (
  UserID INT PRIMARY KEY,
  MobileDeviceID VARCHAR(255) NULL,
  IMEINo VARCHAR(100) NULL,
  DeviceName VARCHAR(100) NULL,
  DeviceID VARCHAR(255) NULL,
  UpdatedOn DATETIME NULL
);

CREATE TABLE Users_Password_History (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  Password VARCHAR(256) COLLATE utf8mb4_bin NOT NULL,
  IPAddress VARCHAR(50) NULL,
  BrowserVersion VARCHAR(100) NULL,
  ChangedOn DATETIME NOT NULL
);

CREATE TABLE Admin_Login (
  uid INT PRIMARY KEY,
  loginkey VARCHAR(256) COLLATE utf8mb4_bin NOT NULL
);

CREATE TABLE PAYROLL_EMPMASTER (
  USERID INT PRIMARY KEY,
  PANNO VARCHAR(10) NULL
);

CREATE TABLE MobApp_PushNotification (
  MsgID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  Message VARCHAR(500) NOT NULL,
  ModuleID INT NULL,
  IsRead TINYINT(1) NOT NULL DEFAULT 0,
  CreateDate DATETIME NOT NULL
);

CREATE TABLE MobApp_ContactDetails (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  MobileNo VARCHAR(20) NOT NULL,
  EmailID VARCHAR(100) NOT NULL,
  WebURL VARCHAR(200) NOT NULL
);

CREATE TABLE MobApp_Settings (
  ShowRegistrationButton TINYINT(1) NOT NULL DEFAULT 0
);

-- Holidays of a plant; Holiday_Plant_Wise.Plant_id is the plant Id the app sends as LocationID.
CREATE TABLE Holiday_Plant_Wise (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  holiday_year VARCHAR(4) NOT NULL,
  Plant_id INT NOT NULL,
  Holiday_name VARCHAR(100) NOT NULL,
  Holiday_Date DATE NOT NULL,
  HalfDay TINYINT(1) NOT NULL DEFAULT 0,
  Holiday_Type VARCHAR(30) NOT NULL DEFAULT 'National'
);

-- Module approval levels: module code (ModuleApprovalLevel) -> 1 (RM) or 2 (RM then HOD).
CREATE TABLE Module_ApprovalLevel (
  ModuleCode INT PRIMARY KEY,
  ModuleName VARCHAR(50) NOT NULL,
  ApprovalLevel INT NOT NULL
);

-- Mail: the queue, the error log, the sender, the frame colour, element styles, user blocks.
CREATE TABLE Mails_Details (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  AlertType VARCHAR(200) NULL,
  Mail_body LONGTEXT NULL,
  Mail_from VARCHAR(200) NULL,
  Mail_to VARCHAR(1000) NULL,
  mail_subject VARCHAR(500) NULL,
  CC VARCHAR(1000) NULL,
  BCC VARCHAR(1000) NULL,
  IsSent TINYINT(1) NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL
);

CREATE TABLE Mail_ErrorLog_Details (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  AlertType VARCHAR(200) NULL,
  ErrorMsg TEXT NULL,
  LogDate VARCHAR(50) NULL,
  ReqNo VARCHAR(50) NULL
);

CREATE TABLE SMTP_Details (
  FromMailID VARCHAR(100) NOT NULL
);

CREATE TABLE Mail_Format_Details (
  MainBGColor VARCHAR(20) NOT NULL
);

-- EmailFormatStyle number -> the attribute text of that mail element.
CREATE TABLE Email_Format_Style (
  StyleType INT PRIMARY KEY,
  StyleName VARCHAR(50) NOT NULL,
  StyleText VARCHAR(500) NOT NULL
);

CREATE TABLE TrackingUserDetails (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NULL,
  ModuleName VARCHAR(100) NULL,
  IPAddress VARCHAR(50) NULL,
  BrowserVersion VARCHAR(100) NULL,
  CreatedOn DATETIME NOT NULL
);
