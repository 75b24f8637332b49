-- Short-leave seed: one policy for every plant. The shifts, standing shifts, weekly offs and
-- roster the module uses are the attendance seed's (db/920_attendance_seed.sql): Ravi (E1001)
-- works the 09:00-18:00 general shift with Sunday off.
-- Policy: at most 2 live short leaves a month, 30 minutes to 2 hours in 30-minute slots (1 hour
-- proposed), from 7 days back to 60 days ahead, not on a week off or holiday.
DELETE FROM ShortLeave_Details;
DELETE FROM ShortLeave_Policy;

INSERT INTO ShortLeave_Policy (PolicyID, Plant_id, MaxPerMonth, MinMinutes, MaxMinutes, DefaultMinutes, SlotMinutes,
                               BackDays, FutureDays, AllowWeekOff, AllowHoliday, IsActive)
VALUES (1, NULL, 2, 30, 120, 60, 30, 7, 60, 0, 0, 1);
