-- Core scalar functions, called inline from the C# T-SQL ([dbo].[Fn](...)).
DELIMITER //

-- The stored form of a password: the base64 text of its UTF-8 bytes (CommonFunction.DecryptPwd
-- undoes it).
CREATE FUNCTION FnEncSHAPwd(p_pwd VARCHAR(256)) RETURNS VARCHAR(512) DETERMINISTIC
  RETURN TO_BASE64(CONVERT(p_pwd USING utf8mb4))//

-- The display name of a user.
CREATE FUNCTION getusername(p_uid INT) RETURNS VARCHAR(160) READS SQL DATA
  RETURN (SELECT CONCAT_WS(' ', Emp_First_name, NULLIF(Emp_Middle_name, ''), NULLIF(Emp_Last_name, ''))
          FROM Users WHERE UID = p_uid)//

-- UID of the user's reporting manager (first approver).
CREATE FUNCTION GetLeaveApprover1(p_uid INT) RETURNS INT READS SQL DATA
  RETURN (SELECT RM_ID FROM Users WHERE UID = p_uid)//

-- UID of the user's head of department (second approver).
CREATE FUNCTION GetLeaveApprover2(p_uid INT) RETURNS INT READS SQL DATA
  RETURN (SELECT HOD_ID FROM Users WHERE UID = p_uid)//

-- A date as text -> DATE: MM/dd/yyyy (what CommonFunction.DateConvert gives) for ParseDateMDY,
-- dd/MM/yyyy (what the app sends) for ParseDateDMY; a time after a space and JSON's "\/" are
-- allowed, and yyyy-MM-dd is read by both. NULL when blank or not a date.
CREATE FUNCTION ParseDateAs(p_text VARCHAR(50), p_format VARCHAR(20)) RETURNS DATE DETERMINISTIC
BEGIN
  DECLARE t VARCHAR(50) DEFAULT REPLACE(TRIM(IFNULL(p_text, '')), CONCAT(CHAR(92), '/'), '/');
  DECLARE v DATE DEFAULT NULL;
  IF t REGEXP '^[0-9]{1,2}/[0-9]{1,2}/[0-9]{4}' THEN
    SET v = STR_TO_DATE(SUBSTRING_INDEX(t, ' ', 1), p_format);
  ELSEIF t REGEXP '^[0-9]{4}-[0-9]{1,2}-[0-9]{1,2}' THEN
    SET v = STR_TO_DATE(LEFT(t, 10), '%Y-%m-%d');
  END IF;
  RETURN IF(YEAR(v) = 0 OR MONTH(v) = 0 OR DAY(v) = 0, NULL, v);
END//

CREATE FUNCTION ParseDateMDY(p_text VARCHAR(50)) RETURNS DATE DETERMINISTIC
  RETURN ParseDateAs(p_text, '%m/%d/%Y')//

CREATE FUNCTION ParseDateDMY(p_text VARCHAR(50)) RETURNS DATE DETERMINISTIC
  RETURN ParseDateAs(p_text, '%d/%m/%Y')//

DELIMITER ;
