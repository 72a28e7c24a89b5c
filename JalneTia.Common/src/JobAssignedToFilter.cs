/*
 * Named filters that limit a job list by staff member: one shared filter for any staff member and
 * one for the current user's own jobs.
 */
using System;

namespace JalneTia
{
    public class JobAssignedToFilter
    {
        private static JobAssignedToFilter _assignedToAnyone;
        public static JobAssignedToFilter AssignedToAnyone
        {
            get
            {
                // Created once and then reused; its StaffMembers stays null.
                if (_assignedToAnyone == null)
                {
                    _assignedToAnyone = new JobAssignedToFilter
                    {
                        Name = AppStrings.AssignedToAnyone
                    };
                }
                return _assignedToAnyone;
            }
        }

        private static JobAssignedToFilter _myJobs;
        public static JobAssignedToFilter MyJobs
        {
            get
            {
                if (_myJobs == null)
                {
                    _myJobs = new JobAssignedToFilter
                    {
                        Name = AppStrings.MyJobs
                    };
                }
                // Reassigned on every read, so the one cached instance carries the current staff
                // member at that moment. This needs AppContext.Current.StaffMember to be set.
                _myJobs.StaffMembers = new Guid[] { AppContext.Current.StaffMember.Id };
                return _myJobs;
            }
        }
        
        public string Name { get; set; }

        public Guid[] StaffMembers { get; set; }
    }
}
