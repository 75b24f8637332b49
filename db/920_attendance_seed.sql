-- Attendance seed: shifts, standing shifts and weekly offs of the seed users, a short roster, the
-- geo-fence points of the two locations, the status legend, and the register of the current
-- month's past working days for Ravi (E1001) and Meena (E1003). Today is never seeded: the
-- tests punch today.
DELETE FROM MobApp_PunchInOut_Log;
DELETE FROM TBLTIMEREGISTER;
DELETE FROM Attendance_Roster;
DELETE FROM Users_Shift;
DELETE FROM Shift_Master;
DELETE FROM Attendance_GeoFence;
DELETE FROM Attendance_Status_Master;

INSERT INTO Shift_Master (ShiftID, Shift_Code, Shift_Name, InTime, OutTime, IsNight, FullDayMinutes, HalfDayMinutes, IsDefault) VALUES
  (1, 'GS', 'General Shift', '09:00', '18:00', 0, 480, 240, 1),
  (2, 'FS', 'First Shift', '06:00', '14:00', 0, 420, 210, 0),
  (3, 'SS', 'Second Shift', '14:00', '22:00', 0, 420, 210, 0),
  (4, 'NS', 'Night Shift', '22:00', '06:00', 1, 420, 210, 0);

-- Weekly offs as DAYOFWEEK numbers (1 = Sunday, 7 = Saturday).
INSERT INTO Users_Shift (UserID, ShiftID, WeeklyOff1, WeeklyOff2) VALUES
  (1, 1, 1, 7), (2, 1, 1, 7), (3, 1, 1, NULL), (4, 1, 1, NULL), (5, 2, 1, NULL);

-- Meena works the first shift in the first week of next month; Lakshmi has the night shift on
-- the last two days of the current month and the next day off.
INSERT INTO Attendance_Roster (UserID, RosterDate, ShiftID, IsWeekOff)
SELECT 3, LAST_DAY(CURDATE()) + INTERVAL n DAY, 2, 0
FROM (SELECT 1 AS n UNION ALL SELECT 2 UNION ALL SELECT 3 UNION ALL SELECT 4 UNION ALL SELECT 5) k;
INSERT INTO Attendance_Roster (UserID, RosterDate, ShiftID, IsWeekOff) VALUES
  (5, LAST_DAY(CURDATE()) - INTERVAL 1 DAY, 4, 0),
  (5, LAST_DAY(CURDATE()), 4, 0),
  (5, LAST_DAY(CURDATE()) + INTERVAL 1 DAY, NULL, 1);

INSERT INTO Attendance_GeoFence (Locn_code, UserID, Place, Latitude, Longitude, Distance) VALUES
  ('L01', NULL, 'Pune Head Office main gate', 18.5204300, 73.8567440, 100),
  ('L01', NULL, 'Pune Head Office plant gate', 18.5221000, 73.8590000, 150),
  ('L02', NULL, 'Chennai Plant Office', 13.0826800, 80.2707180, 100);

INSERT INTO Attendance_Status_Master (Short_Desc, Calender_Status, Colour, SortOrder) VALUES
  ('P', 'Present', '#2e7d32', 1),
  ('HD', 'Half Day', '#f9a825', 2),
  ('A', 'Absent', '#c62828', 3),
  ('MIS', 'Miss Punch', '#ef6c00', 4),
  ('LV', 'Leave', '#6a1b9a', 5),
  ('WO', 'Week Off', '#757575', 6),
  ('HLD', 'Holiday', '#1565c0', 7),
  ('WOP', 'Worked on Week Off / Holiday', '#00838f', 8);

-- Past working days of this month (not week offs, not plant holidays), from the device: in at
-- 09:0x, out at 18:1x; Ravi forgets to punch out on the 3rd and is absent on the 5th.
INSERT INTO TBLTIMEREGISTER (PAYCODE, UserID, DATEOFFICE, ShiftID, SHIFTSTARTTIME, SHIFTENDTIME, IN1, OUT2,
                             WorkedMinutes, LateMinutes, STATUS, Source, UpdatedOn)
SELECT u.EMP_CODE, u.UID, d.d, 1, TIMESTAMP(d.d, '09:00'), TIMESTAMP(d.d, '18:00'),
       TIMESTAMP(d.d, MAKETIME(9, DAY(d.d) % 10, 0)),
       CASE WHEN u.UID = 4 AND DAY(d.d) = 3 THEN NULL ELSE TIMESTAMP(d.d, MAKETIME(18, 10 + DAY(d.d) % 10, 0)) END,
       NULL, DAY(d.d) % 10, NULL, 'DEVICE', NOW()
FROM Users u
CROSS JOIN (
  SELECT CURDATE() - INTERVAL (DAY(CURDATE()) - 1) DAY + INTERVAL n DAY AS d
  FROM (SELECT a.n + 10 * b.n AS n
        FROM (SELECT 0 AS n UNION ALL SELECT 1 UNION ALL SELECT 2 UNION ALL SELECT 3 UNION ALL SELECT 4
              UNION ALL SELECT 5 UNION ALL SELECT 6 UNION ALL SELECT 7 UNION ALL SELECT 8 UNION ALL SELECT 9) a
        CROSS JOIN (SELECT 0 AS n UNION ALL SELECT 1 UNION ALL SELECT 2 UNION ALL SELECT 3) b) k
) d
WHERE u.UID IN (3, 4) AND d.d < CURDATE()
  AND NOT (u.UID = 4 AND DAY(d.d) = 5)
  AND Attendance_IsWeekOff(u.UID, d.d) = 0
  AND Attendance_HolidayName(u.UID, d.d) IS NULL;

UPDATE TBLTIMEREGISTER
SET WorkedMinutes = TIMESTAMPDIFF(MINUTE, IN1, OUT2),
    STATUS = CASE WHEN OUT2 IS NULL THEN 'MIS' ELSE 'P' END;
