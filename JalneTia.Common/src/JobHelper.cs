/*
 * Builds the staff-picker title and candidate list for job assignees. Both choices depend on
 * whether connection scheduling is available: if so, the staff-and-connections title and
 * AllActiveStaffMembers are used, otherwise the staff title and ActiveStaffMembers.
 */
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia
{
    public class JobHelper
    {
        public static string GetStaffMemberPickerTitle()
        {
            bool isConnectionSchedulingAvailable = AppContext.GetService<IFeatureAccessService>().IsConnectionSchedulingAvailable();
        
            return isConnectionSchedulingAvailable
                ? AppStrings.StaffAndConnections
                : AppStrings.Staff;
        }
        public static List<StaffMemberEntity> GetStaffMembersToSelectForJobAssignees(List<StaffMemberEntity> selectedStaffMembers)
        {
            var isConnectionSchedulingAvailable = AppContext.GetService<IFeatureAccessService>().IsConnectionSchedulingAvailable();
            var staffToSelect = isConnectionSchedulingAvailable
                ? MellatraDomainContext.Default.AllActiveStaffMembers.ToList()
                : MellatraDomainContext.Default.ActiveStaffMembers.ToList();

            // Selected assignees missing from the chosen candidate list are appended, so the
            // current selection stays pickable. Matching is by Id, so an assignee already present
            // is not added twice.
            foreach (var staffMember in selectedStaffMembers)
            {
                if (!staffToSelect.Any(s => s.Id == staffMember.Id))
                    staffToSelect.Add(staffMember);
            }

            return staffToSelect;
        }
    }
}
