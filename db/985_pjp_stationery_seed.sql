-- PJP and stationery masters (db/330_pjp_stationery.sql).
-- PJP: Ravi (4) and Meena (3) may make journey plans; Lakshmi (5) may not. The plan's locations
-- are the active Users_Locations (core seed).
-- Stationery: three categories offered at Pune Head Office (L01) only, so Lakshmi (L02) has none;
-- their items and units; store stock of every item but the staple pins (not counted).
DELETE FROM PJP_REQUISITION_DETAILS;
DELETE FROM PJP_REQUISITION;
DELETE FROM PJP_Eligibility;
DELETE FROM Stationary_RequisitionDetails;
DELETE FROM Stationary_Requisition;
DELETE FROM Stationary_Stock;
DELETE FROM Stationary_Items;
DELETE FROM Stationary_Category;

INSERT INTO PJP_Eligibility (UserID, Status) VALUES (4, 1), (3, 1);

INSERT INTO Stationary_Category (Cat_ID, Category, Locn_code, Status) VALUES
  (1, 'Writing Instruments', 'L01', 1),
  (2, 'Paper Products', 'L01', 1),
  (3, 'Desk Accessories', 'L01', 1);

INSERT INTO Stationary_Items (Item_ID, Item, Cat_Id, UNIT) VALUES
  (1, 'Ball Pen Blue', 1, 'Piece'),
  (2, 'Gel Pen Black', 1, 'Piece'),
  (3, 'Highlighter', 1, 'Piece'),
  (4, 'A4 Paper', 2, 'Ream'),
  (5, 'Spiral Notebook', 2, 'Piece'),
  (6, 'Stapler', 3, 'Piece'),
  (7, 'Staple Pins', 3, 'Box');

INSERT INTO Stationary_Stock (Item_ID, Stock_Qty) VALUES
  (1, 200), (2, 150), (3, 60), (4, 40), (5, 80), (6, 5);
