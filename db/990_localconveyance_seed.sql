-- Local conveyance seed: modes, policies of company '1' (grade E1 anywhere and in metro cities,
-- grade M2 anywhere; grade M1 has none), their per-km rates and km limits, the company-policy
-- flag, and the finance approver (ADMIN) of both plants. Cities: TRAVEL_CITY (980_requisitions_seed,
-- TypeID 1 metro ... 4).

DELETE FROM LOCAL_CONVEYANCE_MISC;
DELETE FROM LOCAL_CONVEYANCE_DETAILS;
DELETE FROM LOCAL_CONVEYANCE;
DELETE FROM LocalConvey_FinanceApprover;
DELETE FROM Localconvey_PolicyComp;
DELETE FROM LocalConvPolicy_Mode;
DELETE FROM LocalConvey_Policy;
DELETE FROM LocalConvey_Mode;

INSERT INTO LocalConvey_Mode (ModeID, ModeName) VALUES
  (1, 'Two Wheeler'), (2, 'Four Wheeler'), (3, 'Auto Rickshaw'), (4, 'Taxi'), (5, 'Public Transport');

INSERT INTO LocalConvey_Policy (PolicyID, PolicyName, CmpnyID, Grade_id, CityTypeID, Status) VALUES
  (1, 'E1 - any city', '1', 3, NULL, 1),
  (2, 'E1 - metro cities', '1', 3, 1, 1),
  (3, 'M2 - any city', '1', 2, NULL, 1);

INSERT INTO LocalConvPolicy_Mode (policyID, ModeId, Rate_PerKM, Max_Limit) VALUES
  (1, 1, 3.50, '50'), (1, 2, 8.00, '100'), (1, 3, NULL, 'OnActual'), (1, 5, NULL, 'OnActual'),
  (2, 1, 4.00, '30'), (2, 2, 10.00, '60'), (2, 3, NULL, 'OnActual'), (2, 4, NULL, 'OnActual'), (2, 5, NULL, 'OnActual'),
  (3, 1, 5.00, '80'), (3, 2, 12.00, '150'), (3, 4, NULL, 'OnActual'), (3, 5, NULL, 'OnActual');

INSERT INTO Localconvey_PolicyComp (CmpnyID, status) VALUES ('1', 1);

INSERT INTO LocalConvey_FinanceApprover (Plant_id, UID, Status) VALUES (1, 1, 1), (2, 1, 1);
