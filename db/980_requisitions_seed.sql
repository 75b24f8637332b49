-- Guest house, travel and taxi masters (db/320_requisitions.sql).
-- Guest houses: Pune Head Office (L01) 2 rooms, admins ADMIN (1) and Arjun (2); Chennai Plant
-- Office (L02) 1 room, admin ADMIN. Travel: modes Air/Train/Bus and their classes; grade E1 (Ravi,
-- Lakshmi) may fly economy and take the train below AC first class and any bus; M2 adds AC first
-- class; M1 any class. Finance approver of both plants: ADMIN. Taxi: grade E1 may ask for an
-- Indica or a Dzire (the Innova of its console is withdrawn), M1/M2 for a Dzire, Innova or City.
DELETE FROM GHB_RoomDetails;
DELETE FROM GHB_GuestHouse;
DELETE FROM ADMIN_LOCATION_EMPDETAILS;
DELETE FROM TRAVEL_TR_ACCOMODATION;
DELETE FROM TRAVEL_TR_DETAILS;
DELETE FROM TRAVEL_TR;
DELETE FROM TRAVEL_ELIGIBILITY;
DELETE FROM TRAVEL_FINANCE_APPROVER;
DELETE FROM travel_class;
DELETE FROM TRAVEL_MODE;
DELETE FROM TRAVEL_CITY;
DELETE FROM Taxi_Details;
DELETE FROM Taxi_ConsoleGradeList;
DELETE FROM Taxi_ConsoleList;
DELETE FROM Taxi_MasterTable;

INSERT INTO GHB_GuestHouse (Locn_code, GuestHouse_Name, Address, ContactPersonName, ContactPersonNo, Rooms) VALUES
  ('L01', 'Pune Guest House', '12 Prabhat Road, Pune', 'Sunil Jadhav', '9000001001', 2),
  ('L02', 'Chennai Guest House', '4 Sterling Road, Chennai', 'Karthik Raman', '9000001002', 1);

INSERT INTO ADMIN_LOCATION_EMPDETAILS (User_ID, Locn_ID, IS_GuestHouseLocation) VALUES
  (1, 'L01', 1), (2, 'L01', 1), (3, 'L01', 0), (1, 'L02', 1);

-- TypeID: the city class local conveyance policies use (1 metro ... 4).
INSERT INTO TRAVEL_CITY (ID, CITY, status, is_domestic, TypeID) VALUES
  (1, 'Mumbai', 1, 1, 1), (2, 'Delhi', 1, 1, 1), (3, 'Chennai', 1, 1, 1), (4, 'Bengaluru', 1, 1, 1),
  (5, 'Pune', 1, 1, 2), (6, 'Coimbatore', 1, 1, 3), (7, 'Nashik', 1, 1, 3), (8, 'Satara', 1, 1, 4),
  (9, 'Kolkata', 0, 1, 1),
  (10, 'Singapore', 1, 2, NULL), (11, 'Dubai', 1, 2, NULL), (12, 'London', 1, 2, NULL);

INSERT INTO TRAVEL_MODE (ID, MODE) VALUES (1, 'Air'), (2, 'Train'), (3, 'Bus');

INSERT INTO travel_class (ID, TCLASS, mode_id) VALUES
  (1, 'Economy', 1), (2, 'Business', 1),
  (3, 'AC First Class', 2), (4, 'AC 2 Tier', 2), (5, 'AC 3 Tier', 2), (6, 'Sleeper', 2),
  (7, 'AC Sleeper', 3), (8, 'Seater', 3);

-- Grade 1 M1, 2 M2, 3 E1 (Grade_Master). Tour type 1 domestic: every mode; 2 international: air.
INSERT INTO TRAVEL_ELIGIBILITY (Grade_id, Mode_id, Class_id, Tour_Type)
SELECT g.Grade_id, c.mode_id, c.ID, t.tt
FROM Grade_Master g
CROSS JOIN travel_class c
CROSS JOIN (SELECT 1 AS tt UNION ALL SELECT 2) t
WHERE (t.tt = 1 OR c.mode_id = 1)
  AND (g.Grade_id = 1
       OR (g.Grade_id = 2 AND c.ID <> 2)
       OR (g.Grade_id = 3 AND c.ID NOT IN (2, 3)));

INSERT INTO TRAVEL_FINANCE_APPROVER (Plant_id, UID) VALUES (1, 1), (2, 1);

INSERT INTO Taxi_MasterTable (ID, Taxi) VALUES (1, 'Indica'), (2, 'Dzire'), (3, 'Innova'), (4, 'Honda City');

INSERT INTO Taxi_ConsoleList (MASTERID, TAXI_ID, STATUS) VALUES
  (1, 1, 1), (1, 2, 1), (1, 3, 0),
  (2, 2, 1), (2, 3, 1), (2, 4, 1);

INSERT INTO Taxi_ConsoleGradeList (MASTERID, GRADE_ID) VALUES (1, 3), (2, 1), (2, 2);
