-- Comp-off policy: one row for every plant. A holiday of the user's plant or a week off worked
-- may be claimed within 90 days; 8 hours between the day's first in and last out punches earn a
-- full day, 4 hours a half day; an approved comp-off may be taken as leave up to 120 days after
-- the day worked.
DELETE FROM LEAVE_COMPOFF_DATA;
DELETE FROM CompOff_Policy;

INSERT INTO CompOff_Policy (PolicyID, Plant_id, ApplyWithinDays, AllowHoliday, AllowWeekOff,
                            FullDayMinutes, HalfDayMinutes, ExpiryDays, IsActive)
VALUES (1, NULL, 90, 1, 1, 480, 240, 120, 1);
