/*
 * Carries one page of recurring jobs plus the staff, customers, locations and jobs they refer to.
 * AttachToDomainContext registers every list with the given domain context in a single call.
 */
using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// One page of recurring jobs with their assigned staff, customers, locations and jobs.
    /// </summary>
    public class RecurringJobListData
    {
        public List<RecurringJobEntity> RecurringJobs { get; set; }
        public List<RecurringJobStaffMemberEntity> RecurringJobStaffMembers { get; set; }
        public List<StaffMemberEntity> StaffMembers { get; set; }
        public List<CustomerEntity> Customers { get; set; }
        public List<CustomerLocationEntity> CustomerLocations { get; set; }
        public List<JobEntity> Jobs { get; set; }
        /// <summary>
        /// Set by the caller; nothing here derives it from RecurringJobs.Count.
        /// </summary>
        public int TotalRecurringJobs { get; set; }
        public IEnumerable<RecurringJobEntity> AttachedRecurringJobs { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            // Only this AttachAll result is kept, exposed through AttachedRecurringJobs; the other
            // lists are attached for their effect on the context alone.
            this.AttachedRecurringJobs = domainContext.RecurringJobs.AttachAll(RecurringJobs);
            domainContext.RecurringJobStaffMembers.AttachAll(RecurringJobStaffMembers);
            domainContext.StaffMembers.AttachAll(StaffMembers);
            domainContext.Customers.AttachAll(Customers);
            domainContext.CustomerLocations.AttachAll(CustomerLocations);
            domainContext.Jobs.AttachAll(Jobs);
        }
    }
}
