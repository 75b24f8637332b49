-- Seed rows of attendance regularisation (OD): the kinds of regularisation and the policy (shifts
-- and rosters are the attendance module's).

DELETE FROM AR_Regularisation;
DELETE FROM AR_RegularisationType;
DELETE FROM AR_Regularisation_Policy;

INSERT INTO AR_RegularisationType (RegularisationType, Name, AllowFutureDate, isActive, SortOrder) VALUES
  (1, 'Missed Out Punch', 0, 1, 2),
  (2, 'Missed In Punch', 0, 1, 1),
  (3, 'Missed In and Out Punch', 0, 1, 3),
  (4, 'Official Work', 0, 1, 4),
  (5, 'Out Duty / On Tour', 1, 1, 5),
  (6, 'Late Coming', 0, 1, 6),
  (7, 'Early Going', 0, 1, 7),
  (8, 'Work From Home', 0, 1, 8);

-- Every plant: an OD up to 45 days back; on-tour hours from yesterday on.
INSERT INTO AR_Regularisation_Policy (Plant_id, BackDateDays, TourBackDays) VALUES (NULL, 45, 1);
