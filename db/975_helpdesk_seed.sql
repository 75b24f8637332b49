-- Seed rows of the help desk: three departments, their categories, subcategories at each plant,
-- who handles each subcategory at each plant, and the departments' help-desk admins.
-- Pune (plant 1): IT tickets go to Arjun (UID 2) with ADMIN (1) as the IT admin; HR tickets go to
-- Meena (3) with Arjun as the HR admin; facilities tickets go to ADMIN with Arjun as admin.
-- The Wi-Fi subcategory at Pune has no handler yet ("Admin is not set ...").
-- Chennai (plant 2): every ticket goes to ADMIN, with Arjun as admin of every department.

DELETE FROM HelpDesk_UserDetails;
DELETE FROM HelpDesk_Admin;
DELETE FROM HelpDesk_Details;
DELETE FROM HelpDesk_SubCategory;
DELETE FROM HelpDesk_Category;
DELETE FROM HelpDesk_Department;

INSERT INTO HelpDesk_Department (DeptID, DeptName) VALUES
  (1, 'Information Technology'), (2, 'Human Resources'), (3, 'Administration');

INSERT INTO HelpDesk_Category (CategoryID, DeptID, CategoryName) VALUES
  (1, 1, 'Hardware'), (2, 1, 'Software'), (3, 1, 'Network'),
  (4, 2, 'Payroll'), (5, 2, 'Leave and Attendance'),
  (6, 3, 'Facilities');

INSERT INTO HelpDesk_SubCategory (SubCategoryID, CategoryID, PlantID, SubCategoryName) VALUES
  (1, 1, 1, 'Laptop'), (2, 1, 1, 'Printer'), (3, 2, 1, 'Email'), (4, 2, 1, 'ERP Access'),
  (5, 3, 1, 'VPN'), (6, 4, 1, 'Salary Slip'), (7, 5, 1, 'Leave Balance'), (8, 6, 1, 'Canteen'),
  (9, 1, 2, 'Desktop'), (10, 2, 2, 'Email'), (11, 4, 2, 'Salary Slip'), (12, 3, 1, 'Wi-Fi');

INSERT INTO HelpDesk_Details (DeptID, CategoryID, SubCategoryID, PlantId, Escalation_UserId) VALUES
  (1, 1, 1, 1, 2), (1, 1, 2, 1, 2), (1, 2, 3, 1, 2), (1, 2, 4, 1, 2), (1, 3, 5, 1, 2),
  (2, 4, 6, 1, 3), (2, 5, 7, 1, 3), (3, 6, 8, 1, 1),
  (1, 1, 9, 2, 1), (1, 2, 10, 2, 1), (2, 4, 11, 2, 1);

INSERT INTO HelpDesk_Admin (UserID, DeptID, PlantID) VALUES
  (1, 1, 1), (2, 2, 1), (2, 3, 1), (2, 1, 2), (2, 2, 2), (2, 3, 2);
