/*
 * Holds three job count totals carried as plain integers.
 */
namespace JalneTia
{
    public class JobSummaryData
    {
        public int NewJobsTotal { get; set; }
        public int TodaysJobsTotal { get; set; }
        public int ActiveJobsTotal { get; set; }
    }
}
