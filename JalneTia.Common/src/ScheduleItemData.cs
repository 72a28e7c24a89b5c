/*
 * Carries schedule items together with the subcontractors, jobs, tasks, staff assignments, staff,
 * customers and locations they refer to. Each of these lists is attached to its matching set in a
 * MellatraDomainContext. Only the schedule items' attach result is kept; no pruning or Loaded call
 * happens here.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class ScheduleItemData
    {
        public List<ScheduleItemEntity> ScheduleItems { get; set; }
        public List<ScheduleItemSubContractorEntity> ScheduleItemSubContractors { get; set; }
        public List<JobEntity> Jobs { get; set; }
        public List<JobTaskEntity> JobTasks { get; set; }
        public List<JobTaskStaffMemberEntity> JobTaskStaffMembers { get; set; }
        public List<JobStaffMemberEntity> JobStaffMembers { get; set; }
        public List<StaffMemberEntity> StaffMembers { get; set; }
        public List<CustomerEntity> Customers { get; set; }
        public List<CustomerLocationEntity> CustomerLocations { get; set; }

        /// <summary>
        /// Set from ScheduleItems.AttachAll when AttachToDomainContext runs, and null before that
        /// call.
        /// </summary>
        public IEnumerable<ScheduleItemEntity> AttachedScheduleItems { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedScheduleItems = domainContext.ScheduleItems.AttachAll(ScheduleItems);
            domainContext.ScheduleItemSubContractors.AttachAll(ScheduleItemSubContractors);
            domainContext.Jobs.AttachAll(Jobs);
            domainContext.JobTasks.AttachAll(JobTasks);
            domainContext.JobTaskStaffMembers.AttachAll(JobTaskStaffMembers);
            domainContext.JobStaffMembers.AttachAll(JobStaffMembers);
            domainContext.StaffMembers.AttachAll(StaffMembers);
            domainContext.Customers.AttachAll(Customers);
            domainContext.CustomerLocations.AttachAll(CustomerLocations);
        }
    }
}
