/*
 * Pairs the current and original state of a JobTaskStaffMemberEntity; the IEntityChangeSet members
 * expose both as Entity and cast assigned values back, throwing for another Entity subtype.
 */
namespace JalneTia;

public class JobTaskStaffMemberEntityChangeSet : IEntityChangeSet
{
    public JobTaskStaffMemberEntity CurrentEntity { get; set; }

    public JobTaskStaffMemberEntity OriginalEntity { get; set; }

    Entity IEntityChangeSet.CurrentEntity
    {
        get { return CurrentEntity; }
        set { CurrentEntity = (JobTaskStaffMemberEntity) value; }
    }

    Entity IEntityChangeSet.OriginalEntity
    {
        get { return OriginalEntity; }
        set { OriginalEntity = (JobTaskStaffMemberEntity) value; }
    }
}
