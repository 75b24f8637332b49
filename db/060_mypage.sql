-- My team, HR corner, suggestion box, photo gallery and My page.
--   MyPage_SubordinateDetails_Select                 (BAL.MyTeam)
--   BirthdayDetails_Select, NewJoineeDetails_Select, AniversaryDetails_Select,
--   SuggestionBox_FormSubmission_Insert, PhotoGallery_Details_Select,
--   PhotoGallery_ImagesDetails_Select                (BAL.HR_Corner)
--   SendWishes_Details_Select                        (BAL.UserLogin.EmpWishesDetails)
--   OpinionPoll_Topic_Select, OpinionPoll_Update, OpinionPoll_Select, Survey_PendingDetails_Select,
--   Survey_SubmittedDetails_Select, MyPage_DailyNotes_Insert, DailyNotes_Select,
--   MyPage_DailyNotes_Delete, BranchOfficeDetails_Select (BAL.MyPage)
-- The people lists read the core Users table (birthdays, joinees and work anniversaries from
-- DOB / DOJ); the profile picture is Users.Emp_pic (set by inline SQL in MyPage.UpdateProfilePic).

DROP PROCEDURE IF EXISTS MyPage_SubordinateDetails_Select;
DROP PROCEDURE IF EXISTS BirthdayDetails_Select;
DROP PROCEDURE IF EXISTS NewJoineeDetails_Select;
DROP PROCEDURE IF EXISTS AniversaryDetails_Select;
DROP PROCEDURE IF EXISTS SendWishes_Details_Select;
DROP PROCEDURE IF EXISTS SuggestionBox_FormSubmission_Insert;
DROP PROCEDURE IF EXISTS PhotoGallery_Details_Select;
DROP PROCEDURE IF EXISTS PhotoGallery_ImagesDetails_Select;
DROP PROCEDURE IF EXISTS OpinionPoll_Topic_Select;
DROP PROCEDURE IF EXISTS OpinionPoll_Update;
DROP PROCEDURE IF EXISTS OpinionPoll_Select;
DROP PROCEDURE IF EXISTS Survey_PendingDetails_Select;
DROP PROCEDURE IF EXISTS Survey_SubmittedDetails_Select;
DROP PROCEDURE IF EXISTS MyPage_DailyNotes_Insert;
DROP PROCEDURE IF EXISTS DailyNotes_Select;
DROP PROCEDURE IF EXISTS MyPage_DailyNotes_Delete;
DROP PROCEDURE IF EXISTS BranchOfficeDetails_Select;
DROP TABLE IF EXISTS SuggestionBox_Details;
DROP TABLE IF EXISTS PhotoGallery_Images;
DROP TABLE IF EXISTS PhotoGallery_Category;
DROP TABLE IF EXISTS OpinionPoll_Options;
DROP TABLE IF EXISTS OpinionPoll_Topic;
DROP TABLE IF EXISTS Survey_Submission;
DROP TABLE IF EXISTS Survey_Master;
DROP TABLE IF EXISTS MyPage_DailyNotes;
DROP TABLE IF EXISTS Branch_Office_Details;

-- Suggestions. UID is NULL for one sent anonymously; File_Name is the attachment saved under
-- {ProjectPhysicalPath}suggestion/attach/ ('' without one): the C# saves "<ID>_" + the name it
-- sends, so that is the name kept.
CREATE TABLE SuggestionBox_Details (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  UID INT NULL,
  Title VARCHAR(100) NOT NULL,
  IsAnonymous TINYINT(1) NOT NULL DEFAULT 0,
  Suggestion TEXT NULL,
  File_Name VARCHAR(255) NOT NULL DEFAULT '',
  CreatedOn DATETIME NOT NULL
);

-- Gallery categories; Plant_id NULL = shown at every plant.
CREATE TABLE PhotoGallery_Category (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Category_Title VARCHAR(200) NOT NULL,
  Plant_id INT NULL,
  EventDate DATE NULL,
  IsActive TINYINT(1) NOT NULL DEFAULT 1,
  CreatedOn DATETIME NOT NULL
);

-- Photos of a category: files under {Url}Event_Gallary/Admin/PhotoGallary/.
CREATE TABLE PhotoGallery_Images (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Category_ID INT NOT NULL,
  Image_Title VARCHAR(200) NOT NULL,
  Image_Name VARCHAR(255) NOT NULL,
  SortOrder INT NOT NULL DEFAULT 0,
  IsActive TINYINT(1) NOT NULL DEFAULT 1,
  CreatedOn DATETIME NOT NULL,
  KEY ix_gallery_images_cat (Category_ID)
);

-- Opinion polls: Status 1 = active; SelectionType 0 = single choice, 1 = multiple; EndDate NULL =
-- open-ended.
CREATE TABLE OpinionPoll_Topic (
  q_id INT AUTO_INCREMENT PRIMARY KEY,
  Topic VARCHAR(500) NOT NULL,
  SelectionType INT NOT NULL DEFAULT 0,
  Status INT NOT NULL DEFAULT 1,
  StartDate DATETIME NULL,
  EndDate DATETIME NULL,
  CreatedOn DATETIME NOT NULL
);

CREATE TABLE OpinionPoll_Options (
  o_id INT AUTO_INCREMENT PRIMARY KEY,
  q_id INT NOT NULL,
  p_option VARCHAR(300) NOT NULL,
  SortOrder INT NOT NULL DEFAULT 0,
  KEY ix_poll_options_q (q_id)
);

-- Surveys (open from Survey_Start to Survey_End) and who submitted which, when.
CREATE TABLE Survey_Master (
  Survey_ID INT AUTO_INCREMENT PRIMARY KEY,
  Survey_Name VARCHAR(300) NOT NULL,
  Survey_Start DATE NOT NULL,
  Survey_End DATE NOT NULL,
  IsActive TINYINT(1) NOT NULL DEFAULT 1,
  CreatedOn DATETIME NOT NULL
);

CREATE TABLE Survey_Submission (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Survey_ID INT NOT NULL,
  UID INT NOT NULL,
  submit_date DATETIME NOT NULL,
  UNIQUE KEY ux_survey_submission (Survey_ID, UID)
);

-- A user's daily notes.
CREATE TABLE MyPage_DailyNotes (
  id INT AUTO_INCREMENT PRIMARY KEY,
  UID INT NOT NULL,
  Notes TEXT NOT NULL,
  CreatedDate DATETIME NOT NULL,
  KEY ix_daily_notes_uid (UID)
);

-- The company's offices and their contacts.
CREATE TABLE Branch_Office_Details (
  BRANCHID INT AUTO_INCREMENT PRIMARY KEY,
  OFFICECATEGORY VARCHAR(100) NOT NULL,
  CITYNAME VARCHAR(100) NOT NULL,
  STATENAME VARCHAR(100) NOT NULL,
  COUNTRYNAME VARCHAR(100) NOT NULL,
  CONTACTNO VARCHAR(50) NULL,
  EMAILID VARCHAR(100) NULL,
  CONTACTPERSON VARCHAR(100) NULL,
  ContactAddress VARCHAR(500) NULL,
  SortOrder INT NOT NULL DEFAULT 0,
  IsActive TINYINT(1) NOT NULL DEFAULT 1
);

DELIMITER //

-- The active direct reports (RM_ID) of @UId, by name.
CREATE PROCEDURE MyPage_SubordinateDetails_Select(p_UId VARCHAR(50))
BEGIN
  SELECT u.UID, u.EMP_CODE AS Emp_code, getusername(u.UID) AS ename,
         IFNULL(g.Desg_Desc, '') AS emp_desg,
         IFNULL(DATE_FORMAT(u.DOJ, '%d/%m/%Y'), '') AS doj,
         IFNULL(u.Mobile_no, '') AS Mobile_no, IFNULL(u.Email_ID, '') AS Email_id
  FROM Users u
  LEFT JOIN Designation_Master g ON g.Desg_code = u.Desg_code
  WHERE u.RM_ID = p_UId AND u.EmpStatus = 'Active' AND u.IsValidUsr = 1
  ORDER BY ename, u.UID;
END//

-- Active employees whose birthday falls in the current month, by day. emp_pic is the picture file
-- under UsersImage (pro_pic.jpg when none).
CREATE PROCEDURE BirthdayDetails_Select()
BEGIN
  SELECT u.UID, getusername(u.UID) AS EmpName, DATE_FORMAT(u.DOB, '%d/%m/%Y') AS DOB,
         IFNULL(g.Desg_Desc, '') AS DESG_DESC, IFNULL(l.Locn_desc, '') AS Locn_desc,
         IFNULL(d.Dept_name, '') AS Dept_name, IFNULL(NULLIF(u.Emp_pic, ''), 'pro_pic.jpg') AS emp_pic
  FROM Users u
  LEFT JOIN Designation_Master g ON g.Desg_code = u.Desg_code
  LEFT JOIN Users_Locations l ON l.Locn_code = u.Locn_code
  LEFT JOIN Users_Dept d ON d.Dept_id = u.Dept_id
  WHERE u.EmpStatus = 'Active' AND u.IsValidUsr = 1
    AND MONTH(u.DOB) = MONTH(CURDATE())
  ORDER BY DAY(u.DOB), EmpName;
END//

-- Active employees who joined in the last 30 days (up to today), latest first.
CREATE PROCEDURE NewJoineeDetails_Select()
BEGIN
  SELECT u.UID, getusername(u.UID) AS EmpName, u.Emp_First_name, DATE_FORMAT(u.DOJ, '%d/%m/%Y') AS DOJ,
         IFNULL(g.Desg_Desc, '') AS Desg_Desc, IFNULL(l.Locn_desc, '') AS Locn_desc,
         IFNULL(d.Dept_name, '') AS Dept_name, IFNULL(NULLIF(u.Emp_pic, ''), 'pro_pic.jpg') AS emp_pic
  FROM Users u
  LEFT JOIN Designation_Master g ON g.Desg_code = u.Desg_code
  LEFT JOIN Users_Locations l ON l.Locn_code = u.Locn_code
  LEFT JOIN Users_Dept d ON d.Dept_id = u.Dept_id
  WHERE u.EmpStatus = 'Active' AND u.IsValidUsr = 1
    AND u.DOJ BETWEEN CURDATE() - INTERVAL 30 DAY AND CURDATE()
  ORDER BY u.DOJ DESC, EmpName;
END//

-- Work anniversaries: active employees who joined in an earlier year and whose joining day falls
-- in the current month, by day. DOA = this year's anniversary date.
CREATE PROCEDURE AniversaryDetails_Select()
BEGIN
  SELECT u.UID, getusername(u.UID) AS EmpName, u.Emp_First_name, DATE_FORMAT(u.DOJ, '%d/%m/%Y') AS DOJ,
         DATE_FORMAT(u.DOJ + INTERVAL (YEAR(CURDATE()) - YEAR(u.DOJ)) YEAR, '%d/%m/%Y') AS DOA,
         IFNULL(g.Desg_Desc, '') AS Desg_Desc, IFNULL(l.Locn_desc, '') AS Locn_desc,
         IFNULL(d.Dept_name, '') AS Dept_name, IFNULL(NULLIF(u.Emp_pic, ''), 'pro_pic.jpg') AS emp_pic
  FROM Users u
  LEFT JOIN Designation_Master g ON g.Desg_code = u.Desg_code
  LEFT JOIN Users_Locations l ON l.Locn_code = u.Locn_code
  LEFT JOIN Users_Dept d ON d.Dept_id = u.Dept_id
  WHERE u.EmpStatus = 'Active' AND u.IsValidUsr = 1
    AND YEAR(u.DOJ) < YEAR(CURDATE()) AND MONTH(u.DOJ) = MONTH(CURDATE())
  ORDER BY DAY(u.DOJ), EmpName;
END//

-- Sender (RS0) and recipient (RS1) of a wish: name and address; no row for an unknown user.
CREATE PROCEDURE SendWishes_Details_Select(p_FromUID VARCHAR(50), p_TOUID VARCHAR(50))
BEGIN
  SELECT getusername(UID) AS Name, IFNULL(Email_ID, '') AS Email_id FROM Users WHERE UID = p_FromUID;
  SELECT getusername(UID) AS Name, IFNULL(Email_ID, '') AS Email_id FROM Users WHERE UID = p_TOUID;
END//

-- Store a suggestion; RETURN its id. 'Send by anonymous' keeps no sender.
CREATE PROCEDURE SuggestionBox_FormSubmission_Insert(p_uid VARCHAR(50), p_title VARCHAR(100), p_sugg TEXT,
  p_file_name VARCHAR(255))
BEGIN
  DECLARE v_anon TINYINT DEFAULT (IFNULL(p_title, '') = 'Send by anonymous');
  INSERT INTO SuggestionBox_Details (UID, Title, IsAnonymous, Suggestion, File_Name, CreatedOn)
  VALUES (CASE WHEN v_anon = 1 THEN NULL ELSE (SELECT UID FROM Users WHERE UID = p_uid) END,
          IFNULL(p_title, ''), v_anon, p_sugg, IFNULL(p_file_name, ''), NOW());
  UPDATE SuggestionBox_Details SET File_Name = CONCAT(ID, '_', File_Name) WHERE ID = LAST_INSERT_ID() AND File_Name <> '';
  SET @ReturnValue = LAST_INSERT_ID();
END//

-- Active gallery categories of plant @PlantID (and those of every plant; all when none is given),
-- newest first. Image1 = the cover, the category's first photo, relative to Url ('' when none).
CREATE PROCEDURE PhotoGallery_Details_Select(p_PlantID VARCHAR(50))
BEGIN
  SELECT c.ID, c.Category_Title,
         IFNULL((SELECT CONCAT('/Event_Gallary/Admin/PhotoGallary/', i.Image_Name) FROM PhotoGallery_Images i
                 WHERE i.Category_ID = c.ID AND i.IsActive = 1 ORDER BY i.SortOrder, i.ID LIMIT 1), '') AS Image1
  FROM PhotoGallery_Category c
  WHERE c.IsActive = 1
    AND (c.Plant_id IS NULL OR IFNULL(p_PlantID, '') = '' OR c.Plant_id = p_PlantID)
  ORDER BY c.EventDate DESC, c.ID DESC;
END//

-- The active photos of category @ID.
CREATE PROCEDURE PhotoGallery_ImagesDetails_Select(p_ID VARCHAR(50))
BEGIN
  SELECT i.ID, i.Image_Title, i.Image_Name
  FROM PhotoGallery_Images i JOIN PhotoGallery_Category c ON c.ID = i.Category_ID AND c.IsActive = 1
  WHERE i.Category_ID = p_ID AND i.IsActive = 1
  ORDER BY i.SortOrder, i.ID;
END//

-- The active poll (the latest already started). Column order matters to the caller:
-- q_id, topic, selection type, status, start date, end date.
CREATE PROCEDURE OpinionPoll_Topic_Select()
BEGIN
  SELECT q_id, Topic, SelectionType, Status, StartDate, EndDate
  FROM OpinionPoll_Topic
  WHERE Status = 1 AND (StartDate IS NULL OR DATE(StartDate) <= CURDATE())
  ORDER BY q_id DESC
  LIMIT 1;
END//

CREATE PROCEDURE OpinionPoll_Update(p_topicid INT, p_status INT)
BEGIN
  UPDATE OpinionPoll_Topic SET Status = IFNULL(p_status, 0) WHERE q_id = p_topicid;
END//

CREATE PROCEDURE OpinionPoll_Select(p_topicid INT)
BEGIN
  SELECT o_id, p_option FROM OpinionPoll_Options WHERE q_id = p_topicid ORDER BY SortOrder, o_id;
END//

-- Surveys open today that @user_ID has not submitted, ending soonest first.
CREATE PROCEDURE Survey_PendingDetails_Select(p_user_ID VARCHAR(50))
BEGIN
  SELECT s.Survey_ID, s.Survey_Name, DATE_FORMAT(s.Survey_Start, '%d/%m/%Y') AS Survey_Start,
         DATE_FORMAT(s.Survey_End, '%d/%m/%Y') AS Survey_End
  FROM Survey_Master s
  WHERE s.IsActive = 1 AND CURDATE() BETWEEN s.Survey_Start AND s.Survey_End
    AND EXISTS (SELECT 1 FROM Users u WHERE u.UID = p_user_ID)
    AND NOT EXISTS (SELECT 1 FROM Survey_Submission b WHERE b.Survey_ID = s.Survey_ID AND b.UID = p_user_ID)
  ORDER BY s.Survey_End, s.Survey_ID;
END//

-- Surveys @uid has submitted, latest submission first.
CREATE PROCEDURE Survey_SubmittedDetails_Select(p_uid VARCHAR(50))
BEGIN
  SELECT s.Survey_ID, s.Survey_Name, DATE_FORMAT(s.Survey_Start, '%d/%m/%Y') AS Survey_Start,
         DATE_FORMAT(s.Survey_End, '%d/%m/%Y') AS Survey_End,
         DATE_FORMAT(b.submit_date, '%d/%m/%Y') AS submit_date
  FROM Survey_Submission b JOIN Survey_Master s ON s.Survey_ID = b.Survey_ID
  WHERE b.UID = p_uid
  ORDER BY b.submit_date DESC, s.Survey_ID;
END//

-- Add a note for user @uid1 (ignored for an unknown user or an empty note).
CREATE PROCEDURE MyPage_DailyNotes_Insert(p_uid1 VARCHAR(50), p_notes TEXT)
BEGIN
  INSERT INTO MyPage_DailyNotes (UID, Notes, CreatedDate)
  SELECT UID, p_notes, NOW() FROM Users WHERE UID = p_uid1 AND TRIM(IFNULL(p_notes, '')) <> '';
END//

-- The notes of @uid, newest first: a 50-character preview, the full text and the date.
CREATE PROCEDURE DailyNotes_Select(p_uid VARCHAR(50))
BEGIN
  SELECT id,
         CASE WHEN CHAR_LENGTH(Notes) > 50 THEN CONCAT(LEFT(Notes, 50), '...') ELSE Notes END AS Notes_Edit,
         Notes AS Notes_Full,
         DATE_FORMAT(CreatedDate, '%d/%m/%Y') AS CreatedDate
  FROM MyPage_DailyNotes
  WHERE UID = p_uid
  ORDER BY MyPage_DailyNotes.CreatedDate DESC, id DESC;
END//

CREATE PROCEDURE MyPage_DailyNotes_Delete(p_id VARCHAR(50))
BEGIN
  DELETE FROM MyPage_DailyNotes WHERE id = p_id;
END//

CREATE PROCEDURE BranchOfficeDetails_Select()
BEGIN
  SELECT BRANCHID, OFFICECATEGORY, CITYNAME, STATENAME, COUNTRYNAME, IFNULL(CONTACTNO, '') AS CONTACTNO,
         IFNULL(EMAILID, '') AS EMAILID, IFNULL(CONTACTPERSON, '') AS CONTACTPERSON,
         IFNULL(ContactAddress, '') AS ContactAddress
  FROM Branch_Office_Details
  WHERE IsActive = 1
  ORDER BY SortOrder, BRANCHID;
END//

DELIMITER ;
