-- Leave seed: calendar leave years (last, this and next, so requests up to a year ahead have a
-- year and a balance), the leave types and their rules, CL/EL no-clubbing, the opening balances
-- and credits of every seed user for those years, and a week-off credit for Ravi (E1001).
DELETE FROM Leave_CompOff_Link;
DELETE FROM Leave_WeekOff_Link;
DELETE FROM Leave_WeekOff_Data;
DELETE FROM Leave_User_Details;
DELETE FROM Leave_Ledger_Credit;
DELETE FROM Leave_NoClubbingMaster;
DELETE FROM LEAVE_TYPE_MASTER;
DELETE FROM Leave_CycleMaster;
DELETE FROM LEAVE_CALCULATION_TYPE;

INSERT INTO LEAVE_CALCULATION_TYPE (CAL_TYPE) VALUES ('C');

INSERT INTO Leave_CycleMaster (LvCycleYear, LvCycleName, StartDate, EndDate)
SELECT y, CONCAT('Jan ', y, ' - Dec ', y), MAKEDATE(y, 1), MAKEDATE(y + 1, 1) - INTERVAL 1 DAY
FROM (SELECT YEAR(CURDATE()) - 1 AS y UNION ALL SELECT YEAR(CURDATE()) UNION ALL SELECT YEAR(CURDATE()) + 1) c;

INSERT INTO LEAVE_TYPE_MASTER (LEAVE_TYPE, LEAVE_LOCNID, LEAVE_NAME, LEAVE_NAME_SYSTEM, CREDIT_TYPE,
  MAXIMUM_FREQUENCY, MAXIMUM_TAKEN, MINIMUM_TAKEN, AT_ATIME_TAKEN, BACKDATE_GRACEPERIOD, FUTUREDATE_GRACEPERIOD,
  WOFF_MANAGEMENT, WOFF_STAFF, WOFF_WORKER, HOLIDAY_MANAGEMENT, HOLIDAY_STAFF, HOLIDAY_WORKER,
  ALLOW_HALFDAY, PROBATION, DAYSFORNEWEMP, ALLOWMARRIED, ALLOWED_GENDER, PRIORITY, CERTIFICATE, COMPOFFEXPIRE, STATUS, COMPOFFALLOWFLAG)
VALUES
  -- CL: 3 days at a time, half days, 7 days back
  (1,  0, 'Casual Leave',    'CL',       'Yearly',  0, 0,    0, 3,  7,  0, 0, 0, 0, 0, 0, 0, 1, 1,  0, 0, '',  1, -1, 0, 'Y', 0),
  -- SL: half days, 15 days back, a certificate above 2 days
  (2,  0, 'Sick Leave',      'SL',       'Yearly',  0, 0,    0, 0, 15,  0, 0, 0, 0, 0, 0, 0, 1, 1,  0, 0, '',  2,  2, 0, 'Y', 0),
  -- EL (system name PL): whole days, at least 1 and at most 15 at a time, 7 days' notice, week offs
  -- and holidays inside the range count (sandwich), 4 times a year, not in probation
  (3,  0, 'Earned Leave',    'PL',       'Yearly',  4, 0,    1, 15, 0,  7, 1, 1, 1, 1, 1, 1, 0, 0,  0, 0, '',  3, -1, 0, 'Y', 0),
  -- ML: women, 80 days after joining, twice, 182 days, no balance kept
  (4,  0, 'Maternity Leave', 'ML',       'NA',      2, 0,    0, 182, 0, 0, 1, 1, 1, 1, 1, 1, 0, 0, 80, 0, 'F', 6,  0, 0, 'Y', 0),
  -- comp off: taken from approved comp-offs, each before its own expiry date
  (5,  0, 'Comp Off',        'COMP OFF', 'Earned',  0, 0,    0, 2,  0,  0, 0, 0, 0, 0, 0, 0, 0, 1,  0, 0, '',  4, -1, 1, 'Y', 1),
  -- LWP: no balance, at most 30 days over all requests
  (6,  0, 'LWP',             'LWP',      'NA',      0, 30,   0, 0, 30,  0, 0, 0, 0, 0, 0, 0, 1, 1,  0, 0, '',  7, -1, 0, 'Y', 0),
  -- paternity: married men, 5 days at a time, twice
  (7,  0, 'Paternity Leave', 'PTL',      'NA',      2, 0,    0, 5,  0,  0, 0, 0, 0, 0, 0, 0, 0, 0,  0, 1, 'M', 5, -1, 0, 'Y', 0),
  -- week off: taken from week-off credits
  (11, 0, 'Week Off',        'Week Off', 'WeekOff', 0, 0,    0, 0,  0,  0, 0, 0, 0, 0, 0, 0, 0, 1,  0, 0, '',  8, -1, 0, 'Y', 0);

INSERT INTO Leave_NoClubbingMaster (LEAVE_TYPE, NOCLUB_LEAVE_TYPE) VALUES (1, 3), (3, 1);

-- CL 8, SL 7, EL 18 a year; EL carried forward: 5 days into this and next year.
INSERT INTO Leave_Ledger_Credit (UID, LvCycleYear, LEAVE_TYPE, CARRYFORWARDED, CREDITED)
SELECT u.UID, c.LvCycleYear, t.LEAVE_TYPE,
       IF(t.LEAVE_TYPE = 3 AND c.LvCycleYear > YEAR(CURDATE()) - 1, 5, 0),
       CASE t.LEAVE_TYPE WHEN 1 THEN 8 WHEN 2 THEN 7 ELSE 18 END
FROM Users u
CROSS JOIN Leave_CycleMaster c
CROSS JOIN LEAVE_TYPE_MASTER t
WHERE t.LEAVE_TYPE IN (1, 2, 3);

-- Ravi worked on the last Sunday before today; usable for 120 days.
INSERT INTO Leave_WeekOff_Data (UserID, WeekOffDate, NoOfDays, Remarks, AvailedDays, ExpiryDate)
SELECT 4, d, 1, 'Week off worked', 0, d + INTERVAL 120 DAY
FROM (SELECT CURDATE() - INTERVAL (DAYOFWEEK(CURDATE()) - 1 + IF(DAYOFWEEK(CURDATE()) = 1, 7, 0)) DAY AS d) x;
