-- Seed rows: a small organisation. E1001 (Ravi) reports to E1003 (Meena, RM), who reports to
-- E1002 (Arjun, HOD); ADMIN is the super admin; E2001 works at the second plant.
-- Every seeded password is 'pass@123'.

INSERT INTO Plant_Master (Id, plant_code, plant_name) VALUES
  (1, 'PUN', 'Pune Works'),
  (2, 'CHN', 'Chennai Works');

INSERT INTO Users_Locations (Locn_code, Locn_desc, Plant_id) VALUES
  ('L01', 'Pune Head Office', 1),
  ('L02', 'Chennai Plant Office', 2);

INSERT INTO Users_Dept (Dept_id, Dept_name) VALUES
  (1, 'Human Resources'), (2, 'Production'), (3, 'Information Technology');

INSERT INTO Designation_Master (Desg_code, Desg_Desc) VALUES
  (1, 'General Manager'), (2, 'Manager'), (3, 'Engineer'), (4, 'Administrator');

INSERT INTO Grade_Master (Grade_id, grade_name) VALUES
  (1, 'M1'), (2, 'M2'), (3, 'E1');

INSERT INTO Users (UID, EMP_CODE, Login_ID, Password, Title, Emp_First_name, Emp_Last_name, Gender, DOB, DOJ, DOA,
                   Email_ID, Alt_Email_ID, Mobile_no, BloodGroup, Emergency_Contact_Person, Emergency_Contact_No, Emp_pic,
                   Company, Plant_id, Locn_code, Dept_id, Desg_code, Grade_id, RM_ID, HOD_ID, ISRole, Attendance_Input, ChangePwdDate)
VALUES
  (1, 'ADMIN', 'ADMIN', FnEncSHAPwd('pass@123'), 'Mr', 'System', 'Admin', 1, '1980-01-01', '2010-01-01', NULL,
   'admin@ess.example', NULL, '9000000001', 'O+', NULL, NULL, NULL, '1', 1, 'L01', 1, 4, 1, NULL, NULL, 1, 'R', NULL),
  (2, 'E1002', 'E1002', FnEncSHAPwd('pass@123'), 'Mr', 'Arjun', 'Rao', 1, '1975-06-15', '2005-04-01', '2001-02-10',
   'arjun.rao@ess.example', NULL, '9000000002', 'B+', 'Kavya Rao', '9100000002', NULL, '1', 1, 'L01', 2, 1, 1, NULL, NULL, 0, 'R', NULL),
  (3, 'E1003', 'E1003', FnEncSHAPwd('pass@123'), 'Ms', 'Meena', 'Iyer', 2, '1985-03-20', '2012-07-16', NULL,
   'meena.iyer@ess.example', 'arjun.rao@ess.example', '9000000003', 'A+', 'Suresh Iyer', '9100000003', 'E1003.jpg', '1', 1, 'L01', 2, 2, 2, 2, 2, 0, 'R', NULL),
  (4, 'E1001', 'E1001', FnEncSHAPwd('pass@123'), 'Mr', 'Ravi', 'Kumar', 1, '1992-12-14', '2020-01-06', '2018-11-25',
   'ravi.kumar@ess.example', 'meena.iyer@ess.example', '9000000004', 'O+', 'Sita Kumar', '9100000004', NULL, '1', 1, 'L01', 2, 3, 3, 3, 2, 0, 'A', NULL),
  (5, 'E2001', 'E2001', FnEncSHAPwd('pass@123'), 'Ms', 'Lakshmi', 'Nair', 2, '1990-08-05', '2019-09-02', NULL,
   'lakshmi.nair@ess.example', 'arjun.rao@ess.example', '9000000005', 'AB+', 'Mohan Nair', '9100000005', NULL, '1', 2, 'L02', 3, 3, 3, 2, 2, 0, 'A', NULL);

INSERT INTO Users_Details (UserID, MobileDeviceID) VALUES
  (1, NULL), (2, 'device-arjun'), (3, 'device-meena'), (4, 'device-ravi'), (5, 'device-lakshmi');

INSERT INTO Admin_Login (uid, loginkey) VALUES (1, FnEncSHAPwd('admin-key-1'));
INSERT INTO PAYROLL_EMPMASTER (USERID, PANNO) VALUES (4, 'ABCDE1234F'), (3, 'PQRSX5678K');

INSERT INTO MobApp_ContactDetails (MobileNo, EmailID, WebURL) VALUES ('1800-200-300', 'hr.helpdesk@ess.example', 'http://127.0.0.1:8080/');
INSERT INTO MobApp_Settings (ShowRegistrationButton) VALUES (1);

INSERT INTO Module_ApprovalLevel (ModuleCode, ModuleName, ApprovalLevel) VALUES
  (1, 'Leave', 2), (2, 'Attendance Regularisation', 2), (3, 'Short Leave', 2), (4, 'Comp Off', 2);

-- A year of holidays at each plant (the current year and the next, so the current-month flag
-- and the year list have rows whenever the tests run).
INSERT INTO Holiday_Plant_Wise (holiday_year, Plant_id, Holiday_name, Holiday_Date, HalfDay, Holiday_Type)
SELECT CAST(y.yr AS CHAR), p.Id, h.name, STR_TO_DATE(CONCAT(y.yr, '-', h.md), '%Y-%m-%d'), h.half, h.kind
FROM (SELECT YEAR(CURDATE()) AS yr UNION ALL SELECT YEAR(CURDATE()) + 1) y
CROSS JOIN Plant_Master p
CROSS JOIN (
  SELECT 'Republic Day' AS name, '01-26' AS md, 0 AS half, 'National' AS kind, 0 AS plant UNION ALL
  SELECT 'Holi', '03-14', 0, 'Festival', 0 UNION ALL
  SELECT 'Independence Day', '08-15', 0, 'National', 0 UNION ALL
  SELECT 'Gandhi Jayanti', '10-02', 0, 'National', 0 UNION ALL
  SELECT 'Diwali', '11-01', 0, 'Festival', 0 UNION ALL
  SELECT 'Christmas Eve', '12-24', 1, 'Festival', 0 UNION ALL
  SELECT 'Christmas', '12-25', 0, 'Festival', 0 UNION ALL
  SELECT 'Maharashtra Day', '05-01', 0, 'Regional', 1 UNION ALL
  SELECT 'Pongal', '01-15', 0, 'Regional', 2
) h
WHERE h.plant = 0 OR h.plant = p.Id;

INSERT INTO SMTP_Details (FromMailID) VALUES ('ess.noreply@ess.example');
INSERT INTO Mail_Format_Details (MainBGColor) VALUES ('#1f4e79');
