/*
 * Integer ids from 1 to 4, which JobListSort maps to its sort entries.
 */
namespace JalneTia
{
    public class JobListSortId
    {
        public const int JobNumberAscending = 1;
        public const int JobNumberDescending = 2;
        public const int ScheduledAscending = 3;
        public const int ScheduledDescending = 4;
    }
}
