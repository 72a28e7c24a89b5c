/*
 * Attaches a staff list with its roles and preferences to a domain context, and reports whether
 * the context holds staff absent from this list.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class StaffMemberListData : BaseData
    {
        public List<StaffMemberEntity> StaffMembers { get; set; }

        public List<StaffMemberPreferenceEntity> StaffMemberPreferences { get; set; }

        public List<RoleEntity> Roles { get; set; }

        public IEnumerable<StaffMemberEntity> AttachedStaffMembers { get; private set; }

        public override void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedStaffMembers = domainContext.StaffMembers.AttachAll(StaffMembers);
            domainContext.Roles.AttachAll(this.Roles);
            domainContext.StaffMemberPreferences.AttachAll(StaffMemberPreferences);
        }

        /// <summary>
        /// Returns true when any staff member in the context has an Id missing from StaffMembers:
        /// context Ids 1, 2, 3 with list 1, 3 gives true. A null context or list gives false. An
        /// empty list gives true whenever the context holds any staff.
        /// </summary>
        public bool AnyChange(MellatraDomainContext domainContext)
        {
            if (domainContext == null || this.StaffMembers == null)
            {
                return false;
            }

            return domainContext.StaffMembers.Any(staffMember => this.StaffMembers.All(staffToAttach => staffToAttach.Id != staffMember.Id));
        }
    }
}
