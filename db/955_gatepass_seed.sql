-- Seed rows of the gate pass: one policy for every plant. HR (level 2) and the gate keeper who
-- records the return time (level 3) are ADMIN (UID 1, Human Resources); a gate pass covers at
-- most 4 hours and may not be dated before today.

DELETE FROM GatePass_Details;
DELETE FROM GatePass_Policy;

INSERT INTO GatePass_Policy (Plant_id, HR_ID, Security_ID, MaxHours, BackDays) VALUES (NULL, 1, 1, 4.0, 0);
