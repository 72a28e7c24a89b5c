/*
 * Gathers dashboard summaries for jobs, invoices, estimates and enquiries, plus a job list. Only
 * the job list takes part in attaching to a domain context.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class DashboardData
    {
        public JobSummaryData JobSummaryData { get; set; }
        
        public InvoiceSummaryData InvoiceSummaryData { get; set; }
        
        public EstimateSummaryData EstimateSummaryData { get; set; }
        
        public EnquirySummaryData EnquirySummaryData { get; set; }
        
        public JobListData Jobs { get; set; }

        /// <summary>
        /// Yields null rather than an empty sequence when the reply carried no job list, so callers
        /// must check for null.
        /// </summary>
        public IEnumerable<JobEntity> AttachedJobs
        {
            get
            {
                if (Jobs == null)
                {
                    return null;
                }

                return Jobs.AttachedJobs;
            }
        }
        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            // As in the getter above, a reply without a job list attaches nothing.
            Jobs?.AttachToDomainContext(domainContext, detachDeletedEntities: false);
        }
    }
}
