/*
 * Merges a paged job list payload into a MellatraDomainContext. Jobs and a reduced set of related
 * entities are attached, an optional pass drops children absent from the payload, and the first
 * job's detail payload, when present, is attached last. TotalJobs travels alongside the page and
 * plays no part in attaching.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class JobListData
    {
        public List<JobEntity> Jobs { get; set; }
        public List<JobStaffMemberEntity> JobStaffMembers { get; set; }
        public List<StaffMemberEntity> StaffMembers { get; set; }
        public List<CustomerEntity> Customers { get; set; }
        public List<CustomerLocationEntity> CustomerLocations { get; set; }
        public List<ScheduleItemEntity> ScheduleItems { get; set; }
        public JobDetailData FirstJobDetailData { get; set; }
        public int TotalJobs { get; set; }
        public List<JobTaskEntity> JobTasks { get; set; }
        public List<JobTimerEntity> JobTimers { get; set; }
        public IEnumerable<JobEntity> AttachedJobs { get; private set; }

        /// <summary>
        /// detachDeletedEntities defaults to false, so by default children missing from the payload
        /// stay in the context.
        /// </summary>
        public void AttachToDomainContext(MellatraDomainContext domainContext, bool detachDeletedEntities = false)
        {
            AttachedJobs = domainContext.Jobs.AttachAll(Jobs);
            domainContext.JobStaffMembers.AttachAll(JobStaffMembers);
            domainContext.StaffMembers.AttachAll(StaffMembers);
            domainContext.Customers.AttachAll(Customers);
            domainContext.CustomerLocations.AttachAll(CustomerLocations);
            domainContext.ScheduleItems.AttachAll(ScheduleItems);
            domainContext.JobTasks.AttachAll(JobTasks);
            domainContext.JobTimers.AttachAll(JobTimers);


            // Only job staff members, schedule items, tasks and timers are pruned; customers,
            // locations and staff members are never detached here.
            if (detachDeletedEntities)
            {
                foreach (var job in AttachedJobs)
                {
                    domainContext.JobStaffMembers.DetachAll(job.JobStaffMembers.Where(item => !JobStaffMembers.Any(newItem => newItem.Id == item.Id)).ToList());
                    domainContext.ScheduleItems.DetachAll(job.ScheduleItems.Where(item => !ScheduleItems.Any(newItem => newItem.Id == item.Id)).ToList());
                    DetachDeletedJobTasks(domainContext, job);
                    DetachDeletedJobTimers(domainContext, job);
                }
            }

            // Attached after the list so that its fuller pass prunes the first job's children
            // against the detail payload's own lists.
            FirstJobDetailData?.AttachToDomainContext(domainContext);            
        }

        private void DetachDeletedJobTasks(MellatraDomainContext domainContext, JobEntity job)
        {
            // All with != is equivalent to the !Any form used above. An empty payload JobTasks
            // makes the test true for every child, so all of the job's tasks are detached.
            domainContext.JobTasks.DetachAll(job.JobTasks.Where(item => JobTasks.All(ni => ni.Id != item.Id)).ToList());
        }

        private void DetachDeletedJobTimers(MellatraDomainContext domainContext, JobEntity job)
        {
            domainContext.JobTimers.DetachAll(job.JobTimers.Where(item => JobTimers.All(ni => ni.Id != item.Id)).ToList());
        }

    }
}
