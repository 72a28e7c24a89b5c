/*
 * Carries a current and an original StaffMemberPreferenceEntity, typed directly and also exposed
 * through IEntityChangeSet as Entity values cast back to this type on assignment.
 */
namespace JalneTia
{
    public class StaffMemberPreferenceEntityChangeSet : IEntityChangeSet
    {
        public StaffMemberPreferenceEntity CurrentEntity { get; set; }
        public StaffMemberPreferenceEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity { get => CurrentEntity; set => CurrentEntity = (StaffMemberPreferenceEntity)value; } 
        Entity IEntityChangeSet.OriginalEntity { get => OriginalEntity; set => OriginalEntity = (StaffMemberPreferenceEntity)value; } 
    } 
}
