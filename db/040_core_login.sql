-- Sign-in, profile, password, device and holiday procedures (UserLogin.cs), plus the plant list.
-- Re-loadable on its own.

DROP VIEW IF EXISTS MobApp_UserProfile;
DROP FUNCTION IF EXISTS Core_Bit;
DROP PROCEDURE IF EXISTS HolidayList_Select;
DROP PROCEDURE IF EXISTS Users_Master_Select;
DROP PROCEDURE IF EXISTS MobApp_Users_Login;
DROP PROCEDURE IF EXISTS MobApp_Users_LoginMobileApp;
DROP PROCEDURE IF EXISTS Password_Mypage_Update;
DROP PROCEDURE IF EXISTS SaveUsersDeviceDetails;
DROP PROCEDURE IF EXISTS UsersRegistrationButtonstatus;

-- The profile row that sign-in and the profile screen answer (UserLogin.LoginAuth /
-- UpdateEmpProfile read these columns). Dates are text dd/MM/yyyy; names of RM and HOD are
-- display names ('' when unset); IsActive is not read by the C#, the login procedure uses it.
CREATE VIEW MobApp_UserProfile AS
SELECT u.UID AS UserID,
       getusername(u.UID) AS UserName,
       u.EMP_CODE,
       u.Login_ID,
       u.Plant_id,
       IFNULL(p.plant_name, '') AS plant_name,
       IFNULL(g.Desg_Desc, '') AS Desg_Desc,
       IFNULL(DATE_FORMAT(u.DOB, '%d/%m/%Y'), '') AS DOB,
       IFNULL(DATE_FORMAT(u.DOJ, '%d/%m/%Y'), '') AS DOJ,
       IFNULL(u.Email_ID, '') AS Email_id,
       IFNULL(u.Mobile_no, '') AS Mobile_no,
       IFNULL(d.Dept_name, '') AS Dept_name,
       IFNULL(getusername(u.RM_ID), '') AS RM,
       IFNULL(getusername(u.HOD_ID), '') AS HOD,
       IFNULL(l.Locn_desc, '') AS Locn_desc,
       IFNULL(u.BloodGroup, '') AS BloodGroup,
       IFNULL(gr.grade_name, '') AS grade_name,
       u.EmpStatus,
       IFNULL(u.Locn_code, '') AS Locn_code,
       IFNULL(u.Title, '') AS Title,
       u.Attendance_Input,
       IFNULL(DATE_FORMAT(u.ChangePwdDate, '%d/%m/%Y'), '') AS ChangePwdDate,
       IFNULL(u.Emp_pic, '') AS Emp_pic,
       u.Gender,
       CASE WHEN u.IsValidUsr = 1 AND u.EmpStatus = 'Active' THEN 1 ELSE 0 END AS IsActive
FROM Users u
LEFT JOIN Plant_Master p ON p.Id = u.Plant_id
LEFT JOIN Designation_Master g ON g.Desg_code = u.Desg_code
LEFT JOIN Users_Dept d ON d.Dept_id = u.Dept_id
LEFT JOIN Users_Locations l ON l.Locn_code = u.Locn_code
LEFT JOIN Grade_Master gr ON gr.Grade_id = u.Grade_id;

-- A flag as a bit column (TINYINT(1)), for results the C# reads as a boolean or as "True"/"False".
CREATE FUNCTION Core_Bit(p_value INT) RETURNS TINYINT(1) DETERMINISTIC
  RETURN IFNULL(p_value, 0) <> 0;

DELIMITER //

-- The holidays of a year at a plant, by date. @locn_code is the plant Id that GetLocationList gave
-- the app (a location code such as L01 is taken too, as its plant). No year -> the current year.
-- CurrentMonth: bit ("True"/"False"), true for holidays in the current month of the current year.
CREATE PROCEDURE HolidayList_Select(p_HolidayYear VARCHAR(10), p_locn_code VARCHAR(20), p_UserId VARCHAR(50))
BEGIN
  DECLARE v_year VARCHAR(10) DEFAULT IFNULL(NULLIF(TRIM(p_HolidayYear), ''), CAST(YEAR(CURDATE()) AS CHAR));
  DECLARE v_plant VARCHAR(20) DEFAULT TRIM(p_locn_code);
  IF NOT EXISTS (SELECT 1 FROM Plant_Master WHERE CAST(Id AS CHAR) = v_plant) THEN
    SET v_plant = (SELECT CAST(Plant_id AS CHAR) FROM Users_Locations WHERE Locn_code = v_plant);
  END IF;
  SELECT h.Holiday_name,
         DATE_FORMAT(h.Holiday_Date, '%d/%m/%Y') AS Holiday_Date,
         DAYNAME(h.Holiday_Date) AS Holiday_Day,
         CASE WHEN h.HalfDay = 1 THEN 'Half Day' ELSE 'Full Day' END AS halfFullDay,
         h.Holiday_Type,
         Core_Bit(YEAR(h.Holiday_Date) = YEAR(CURDATE()) AND MONTH(h.Holiday_Date) = MONTH(CURDATE())) AS CurrentMonth
  FROM Holiday_Plant_Wise h
  WHERE h.holiday_year = v_year AND CAST(h.Plant_id AS CHAR) = v_plant
  ORDER BY h.Holiday_Date, h.ID;
END//

-- Master lists by @type (NULL = 6). 6: the active plants (Id is what the app sends back as
-- LocationID). No caller uses another type; other types answer the same columns, no rows.
CREATE PROCEDURE Users_Master_Select(p_type INT)
BEGIN
  SELECT Id, plant_name
  FROM Plant_Master
  WHERE IFNULL(p_type, 6) = 6 AND Status = 1
  ORDER BY Id;
END//

-- Sign-in: @LoginID (any case) and the plain @Password (compared in its stored form
-- FnEncSHAPwd). @message tells the outcome either way; on success the profile row is answered,
-- else no row. @DeviceID is "" for ADMIN (the C# forces it); the device is stored afterwards by
-- SaveUsersDeviceDetails.
CREATE PROCEDURE MobApp_Users_Login(p_LoginID VARCHAR(50), p_Password VARCHAR(256), p_DeviceID VARCHAR(255),
  OUT p_message VARCHAR(200))
BEGIN
  DECLARE v_uid INT DEFAULT NULL;
  DECLARE v_active INT DEFAULT 0;
  SELECT u.UID, p.IsActive INTO v_uid, v_active
  FROM Users u JOIN MobApp_UserProfile p ON p.UserID = u.UID
  WHERE u.Login_ID = TRIM(p_LoginID) AND u.Password = FnEncSHAPwd(IFNULL(p_Password, ''))
  LIMIT 1;
  IF v_uid IS NULL OR IFNULL(p_LoginID, '') = '' OR IFNULL(p_Password, '') = '' THEN
    SET p_message = 'Invalid Login ID or Password.';
    SELECT * FROM MobApp_UserProfile WHERE 1 = 0;
  ELSEIF v_active = 0 THEN
    SET p_message = 'Your account is inactive. Please contact HR.';
    SELECT * FROM MobApp_UserProfile WHERE 1 = 0;
  ELSE
    SET p_message = 'Login Successful.';
    SELECT * FROM MobApp_UserProfile WHERE UserID = v_uid;
  END IF;
END//

-- The profile row of the user whose UID is @LoginID (no password check).
CREATE PROCEDURE MobApp_Users_LoginMobileApp(p_LoginID VARCHAR(50))
BEGIN
  SELECT * FROM MobApp_UserProfile WHERE CAST(UserID AS CHAR) = TRIM(p_LoginID);
END//

-- Change a password (the caller checked the old one). @ret: 2 when @pwd is one of the user's last
-- three passwords (the current one and the two it replaced: Users_Password_History keeps each
-- replaced password, newest first by ID); 1 when stored (the replaced password goes to the
-- history with the IP and browser of the change, ChangePwdDate stamped); 0 for an unknown user or
-- an empty password.
CREATE PROCEDURE Password_Mypage_Update(p_uid VARCHAR(50), p_pwd VARCHAR(256), p_IPAddress VARCHAR(50),
  p_BrowserVersion VARCHAR(100), OUT p_ret INT)
BEGIN
  DECLARE v_enc VARCHAR(512) DEFAULT FnEncSHAPwd(TRIM(IFNULL(p_pwd, '')));
  DECLARE v_uid INT DEFAULT (SELECT UID FROM Users WHERE CAST(UID AS CHAR) = TRIM(p_uid));
  SET p_ret = 0;
  IF v_uid IS NOT NULL AND TRIM(IFNULL(p_pwd, '')) <> '' THEN
    IF EXISTS (SELECT 1 FROM Users WHERE UID = v_uid AND Password = v_enc)
       OR EXISTS (SELECT 1 FROM (SELECT Password FROM Users_Password_History WHERE UserID = v_uid
                                 ORDER BY ID DESC LIMIT 2) prev WHERE prev.Password = v_enc) THEN
      SET p_ret = 2;
    ELSE
      INSERT INTO Users_Password_History (UserID, Password, IPAddress, BrowserVersion, ChangedOn)
      SELECT UID, Password, p_IPAddress, p_BrowserVersion, NOW() FROM Users WHERE UID = v_uid;
      UPDATE Users SET Password = v_enc, ChangePwdDate = NOW() WHERE UID = v_uid;
      SET p_ret = 1;
    END IF;
  END IF;
END//

-- The device a user signed in from (IMEI, device name, device id), stored as given; creates the
-- user's Users_Details row when missing (the push token MobileDeviceID is SaveFCMDeviceID's).
CREATE PROCEDURE SaveUsersDeviceDetails(p_UserID INT, p_IMEINo VARCHAR(100), p_DeviceName VARCHAR(100),
  p_DeviceID VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM Users WHERE UID = p_UserID) THEN
    INSERT INTO Users_Details (UserID, IMEINo, DeviceName, DeviceID, UpdatedOn)
    VALUES (p_UserID, p_IMEINo, p_DeviceName, p_DeviceID, NOW())
    ON DUPLICATE KEY UPDATE IMEINo = p_IMEINo, DeviceName = p_DeviceName, DeviceID = p_DeviceID, UpdatedOn = NOW();
  END IF;
END//

-- Whether the app shows its registration button (bit).
CREATE PROCEDURE UsersRegistrationButtonstatus()
BEGIN
  SELECT ShowRegistrationButton AS ShowButton FROM MobApp_Settings LIMIT 1;
END//

DELIMITER ;
