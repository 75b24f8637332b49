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

DELIMITER ;
