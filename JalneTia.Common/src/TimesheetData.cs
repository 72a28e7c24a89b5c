/*
 * Carries timesheet entries together with the jobs, tasks, customers and locations they refer to,
 * and attaches each list to its matching set in a domain context.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class TimesheetData
    {
        public List<TimesheetEntryEntity> TimesheetEntries { get; set; }
        public List<JobEntity> Jobs { get; set; }
        public List<JobTaskEntity> JobTasks { get; set; }
        public List<CustomerEntity> Customers { get; set; }
        public List<CustomerLocationEntity> CustomerLocations { get; set; }
        /// <summary>
        /// Set from TimesheetEntries.AttachAll when AttachToDomainContext runs; the attach results
        /// of the other lists are not kept.
        /// </summary>
        public IEnumerable<TimesheetEntryEntity> AttachedTimesheetEntries { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedTimesheetEntries = domainContext.TimesheetEntries.AttachAll(TimesheetEntries);
            domainContext.Jobs.AttachAll(Jobs);
            domainContext.JobTasks.AttachAll(JobTasks);
            domainContext.Customers.AttachAll(Customers);
            domainContext.CustomerLocations.AttachAll(CustomerLocations);
        }
    }
}
