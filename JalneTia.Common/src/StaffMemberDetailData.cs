/*
 * Carries the staff member detail payload with its roles, work types, preferences and
 * device-authentication flags, and attaches the entity lists to a domain context.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class StaffMemberDetailData : BaseData
    {
        public List<StaffMemberEntity> StaffMembers { get; set; }

        public List<StaffMemberPreferenceEntity> StaffMemberPreferences { get; set; }
        public List<RoleEntity> Roles { get; set; }
        public List<WorkTypeEntity> WorkTypes { get; set; }                                
        /// <summary>
        /// Both device-authentication flags are plain values and are not attached to the context.
        /// </summary>
        public bool DeviceAuthenticationEnabled { get; set; }
        public bool DeviceAuthenticationSetupCompleted { get; set; }
        public IEnumerable<StaffMemberEntity> AttachedStaffMembers { get; private set; }


        public override void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            // Only the staff members' attach result is kept, in AttachedStaffMembers.
            AttachedStaffMembers = domainContext.StaffMembers.AttachAll(StaffMembers);
            domainContext.Roles.AttachAll(this.Roles);
            domainContext.WorkTypes.AttachAll(WorkTypes);            
            domainContext.StaffMemberPreferences.AttachAll(StaffMemberPreferences);
        }
    }
}
