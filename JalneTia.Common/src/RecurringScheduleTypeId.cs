/*
 * Holds four integer constants, 1 through 4, one per recurring schedule type.
 */
namespace JalneTia
{
    public class RecurringScheduleTypeId
    {
        public const int Daily = 1;
        public const int DayOfWeek = 2;
        public const int DayOfMonth = 3;
        public const int DayOfWeekInMonth = 4;
    }
}
