-- Seed rows of the HR corner, gallery and My page: gallery categories and photos, an active
-- opinion poll with its options (and an old closed one), surveys with submissions, branch offices.
-- Dates are relative to today so that the lists have rows whenever the database is loaded.
DELETE FROM SuggestionBox_Details;
DELETE FROM PhotoGallery_Images;
DELETE FROM PhotoGallery_Category;
DELETE FROM OpinionPoll_Options;
DELETE FROM OpinionPoll_Topic;
DELETE FROM Survey_Submission;
DELETE FROM Survey_Master;
DELETE FROM MyPage_DailyNotes;
DELETE FROM Branch_Office_Details;

-- HR corner lists come from Users: Lakshmi (5) has her birthday today (born 1990), ADMIN (1)
-- joined five days ago, Arjun (2) completes a work anniversary today (joined 2005). Only the day
-- and month move; other columns are untouched.
UPDATE Users SET DOB = CURDATE() - INTERVAL (YEAR(CURDATE()) - 1990) YEAR WHERE UID = 5;
UPDATE Users SET DOJ = CURDATE() - INTERVAL 5 DAY WHERE UID = 1;
UPDATE Users SET DOJ = CURDATE() - INTERVAL (YEAR(CURDATE()) - 2005) YEAR WHERE UID = 2;

INSERT INTO PhotoGallery_Category (ID, Category_Title, Plant_id, EventDate, IsActive, CreatedOn) VALUES
  (1, 'Annual Day', 1, CURDATE() - INTERVAL 40 DAY, 1, NOW()),
  (2, 'Safety Week', 2, CURDATE() - INTERVAL 20 DAY, 1, NOW()),
  (3, 'Founders Day', NULL, CURDATE() - INTERVAL 60 DAY, 1, NOW()),
  (4, 'Old Picnic', 1, CURDATE() - INTERVAL 900 DAY, 0, NOW());

INSERT INTO PhotoGallery_Images (ID, Category_ID, Image_Title, Image_Name, SortOrder, IsActive, CreatedOn) VALUES
  (1, 1, 'Lamp lighting', 'annual-day-1.jpg', 1, 1, NOW()),
  (2, 1, 'Cultural programme', 'annual-day-2.jpg', 2, 1, NOW()),
  (3, 1, 'Removed photo', 'annual-day-3.jpg', 3, 0, NOW()),
  (4, 2, 'Safety pledge', 'safety-week-1.jpg', 1, 1, NOW()),
  (5, 4, 'Picnic', 'picnic-1.jpg', 1, 1, NOW());

INSERT INTO OpinionPoll_Topic (q_id, Topic, SelectionType, Status, StartDate, EndDate, CreatedOn) VALUES
  (1, 'Which canteen menu do you prefer?', 0, 0, CURDATE() - INTERVAL 90 DAY, CURDATE() - INTERVAL 60 DAY, NOW()),
  (2, 'Which benefits matter most to you?', 1, 1, CURDATE() - INTERVAL 10 DAY, CURDATE() + INTERVAL 20 DAY, NOW());

INSERT INTO OpinionPoll_Options (q_id, p_option, SortOrder) VALUES
  (1, 'South Indian', 1), (1, 'North Indian', 2),
  (2, 'Health insurance', 1), (2, 'Flexible hours', 2), (2, 'Learning allowance', 3), (2, 'Transport', 4);

INSERT INTO Survey_Master (Survey_ID, Survey_Name, Survey_Start, Survey_End, IsActive, CreatedOn) VALUES
  (1, 'Employee Engagement Survey', CURDATE() - INTERVAL 5 DAY, CURDATE() + INTERVAL 25 DAY, 1, NOW()),
  (2, 'Canteen Feedback', CURDATE() - INTERVAL 3 DAY, CURDATE() + INTERVAL 10 DAY, 1, NOW()),
  (3, 'Safety Awareness Survey', CURDATE() - INTERVAL 60 DAY, CURDATE() - INTERVAL 30 DAY, 1, NOW()),
  (4, 'Transport Needs Survey', CURDATE() + INTERVAL 5 DAY, CURDATE() + INTERVAL 30 DAY, 1, NOW());

INSERT INTO Survey_Submission (Survey_ID, UID, submit_date) VALUES
  (2, 4, NOW() - INTERVAL 1 DAY),
  (3, 4, NOW() - INTERVAL 40 DAY),
  (3, 3, NOW() - INTERVAL 35 DAY);

INSERT INTO Branch_Office_Details (BRANCHID, OFFICECATEGORY, CITYNAME, STATENAME, COUNTRYNAME, CONTACTNO, EMAILID,
                                   CONTACTPERSON, ContactAddress, SortOrder, IsActive) VALUES
  (1, 'Corporate Office', 'Pune', 'Maharashtra', 'India', '020-40000000', 'corporate@ess.example', 'Arjun Rao',
   'Plot 12, Hinjewadi Phase 1, Pune 411057', 1, 1),
  (2, 'Plant', 'Chennai', 'Tamil Nadu', 'India', '044-20000000', 'chennai.plant@ess.example', 'Lakshmi Nair',
   'SIPCOT Industrial Park, Sriperumbudur, Chennai 602105', 2, 1),
  (3, 'Regional Office', 'New Delhi', 'Delhi', 'India', '011-30000000', 'north.region@ess.example', 'Meena Iyer',
   '4th Floor, Connaught Place, New Delhi 110001', 3, 1),
  (4, 'Sales Office', 'Kolkata', 'West Bengal', 'India', '033-10000000', 'kolkata@ess.example', NULL,
   'Closed office, Salt Lake, Kolkata', 4, 0);
