-- Seed rows of the home screen and the directory: dashboard modules, banners, blood groups, a few
-- notifications of the seed users.
DELETE FROM Dashboard_Module;
DELETE FROM Banner_Images;
DELETE FROM BloodGroup_Master;
DELETE FROM Emp_Master_Details;

INSERT INTO Dashboard_Module (ModID, ModName, SortOrder) VALUES
  (1, 'Leave', 1),
  (2, 'Short Leave', 2),
  (3, 'Attendance Regularisation', 3),
  (4, 'Comp Off', 4),
  (5, 'Help Desk', 5),
  (6, 'Local Conveyance', 6),
  (7, 'PJP', 7),
  (8, 'Gate Pass', 8),
  (9, 'Stationery', 9),
  (10, 'Travel', 10),
  (11, 'Guest House', 11),
  (12, 'Taxi', 12);

INSERT INTO Banner_Images (BannerImage, Title, SortOrder, IsActive, CreatedOn) VALUES
  ('welcome.jpg', 'Welcome to the ESS app', 1, 1, NOW()),
  ('safety-week.jpg', 'Safety week', 2, 1, NOW()),
  ('old-annual-day.jpg', 'Annual day (last year)', 3, 0, NOW());

INSERT INTO BloodGroup_Master (BloodgrpID, BloodgrpName) VALUES
  (1, 'A+'), (2, 'A-'), (3, 'B+'), (4, 'B-'), (5, 'AB+'), (6, 'AB-'), (7, 'O+'), (8, 'O-');

-- Notifications the request modules would have left (MobAPP_SavePushNotificatio).
DELETE FROM MobApp_PushNotification WHERE Message LIKE 'Welcome to the ESS app%';
INSERT INTO MobApp_PushNotification (UserID, Message, ModuleID, IsRead, CreateDate) VALUES
  (4, 'Welcome to the ESS app, Ravi.', 0, 1, NOW() - INTERVAL 2 DAY),
  (3, 'Welcome to the ESS app, Meena.', 0, 0, NOW() - INTERVAL 2 DAY),
  (2, 'Welcome to the ESS app, Arjun.', 0, 0, NOW() - INTERVAL 2 DAY);
