/*
 * A fixed list of job-list sort orders, each pairing an id from JobListSortId with display text,
 * plus a default chosen from that list.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace JalneTia
{
    public class JobListSort
    {
        public int Id { get; private set; }
        public string Description { get; private set; }

        public static JobListSort[] All { get; private set; }
        public static JobListSort Default { get; private set; }

        static JobListSort()
        {
            All = new[]
            {
            new JobListSort { Id = JobListSortId.JobNumberAscending, Description = AppStrings.JobNumberAscending },
            new JobListSort { Id = JobListSortId.JobNumberDescending, Description = AppStrings.JobNumberDescending },
            new JobListSort { Id = JobListSortId.ScheduledAscending, Description = AppStrings.ScheduledAscending },
            new JobListSort { Id = JobListSortId.ScheduledDescending, Description = AppStrings.ScheduledDescending }
            };
            // This must run after All is filled, because FromId searches All.
            Default = FromId(JobListSortId.JobNumberDescending);
        }

        public static JobListSort FromId(int jobListSortId)
        {
            // First throws InvalidOperationException for an id not in All. For example, FromId(3)
            // returns the scheduled-ascending entry.
            return All.First(jls => jls.Id == jobListSortId);
        }
    }
}
