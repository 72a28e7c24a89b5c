/*
 * Carries a current and an original StaffMemberEntity, typed directly and also exposed through
 * IEntityChangeSet as Entity values that are cast back on assignment.
 */
namespace JalneTia
{
    public class StaffMemberEntityChangeSet : IEntityChangeSet
    {
        public StaffMemberEntity CurrentEntity { get; set; }
        public StaffMemberEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity { get => CurrentEntity; set => CurrentEntity = (StaffMemberEntity)value; } 
        Entity IEntityChangeSet.OriginalEntity { get => OriginalEntity; set => OriginalEntity = (StaffMemberEntity)value; } 
    } 
}
