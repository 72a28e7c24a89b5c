/*
 * Collects the schedule items, jobs, staff connections, reminder texts and assignment records
 * touched by one scheduler change, and picks out those that still need saving. The collections are
 * created once and never replaced, so callers add to them directly.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class SchedulerChanges
    {
        public IList<ScheduleItemEntity> ScheduleItems { get; } = new List<ScheduleItemEntity>();
        public IList<JobEntity> Jobs { get; } = new List<JobEntity>();
        /// <summary>
        /// Unlike the other collections this is a List, which lets the constructor call AddRange.
        /// </summary>
        public List<StaffMemberEntity> NewConnections { get; } = new List<StaffMemberEntity>();
        public IList<AppointmentReminderTextEntity> AppointmentReminderTexts { get; } = new List<AppointmentReminderTextEntity>();
        public IList<JobStaffMemberEntity> JobStaffMembers { get; } = new List<JobStaffMemberEntity>();
        public IList<JobTaskStaffMemberEntity> JobTaskStaffMembers { get; } = new List<JobTaskStaffMemberEntity>();
        public IList<ScheduleItemSubContractorEntity> ScheduleItemSubContractors { get; } = new List<ScheduleItemSubContractorEntity>();

        public SchedulerChanges() { }

        public SchedulerChanges(ScheduleItemEntity scheduleItem)
        {
            ScheduleItems.Add(scheduleItem);
        }

        public SchedulerChanges(ScheduleItemEntity scheduleItem, IEnumerable<StaffMemberEntity> newConnections)
        {
            ScheduleItems.Add(scheduleItem);
            NewConnections.AddRange(newConnections);
        }

        /// <summary>
        /// Concatenates all seven collections into a new list and keeps only entities whose IsDirty
        /// is set. For example, a clean schedule item plus a dirty job yields just the job. An
        /// entity placed in two collections appears twice.
        /// </summary>
        public IList<Entity> GetUnsavedEntities()
        {
            List<Entity> list = new List<Entity>();
            list.AddRange(ScheduleItems);
            list.AddRange(Jobs);
            list.AddRange(NewConnections);
            list.AddRange(AppointmentReminderTexts);
            list.AddRange(JobStaffMembers);
            list.AddRange(JobTaskStaffMembers);
            list.AddRange(ScheduleItemSubContractors);
            return list.Where(e => e.IsDirty).ToList();
        }
    }
}
