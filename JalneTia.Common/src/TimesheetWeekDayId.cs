/*
 * Numbers weekdays Monday=1 through Sunday=7 and converts them to DayOfWeek, whose Sunday is 0.
 */
using System;

namespace JalneTia
{
    public class TimesheetWeekDayId
    {
        public const int Monday = 1;
        public const int Tuesday = 2;
        public const int Wednesday = 3;
        public const int Thursday = 4;
        public const int Friday = 5;
        public const int Saturday = 6;
        public const int Sunday = 7;

        public static DayOfWeek GetDayOfWeekFromId(int id)
        {
            if (id == Sunday)
            {
                return DayOfWeek.Sunday;
            }

            // Ids 1–6 already match DayOfWeek.Monday through Saturday, so they are cast unchanged.
            return (DayOfWeek)id;
        }
    }
}
