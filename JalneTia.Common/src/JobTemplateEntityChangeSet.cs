/*
 * Holds the current and original JobTemplateEntity of a change; the IEntityChangeSet members cast
 * any assigned Entity to JobTemplateEntity, throwing for another subtype.
 */
namespace JalneTia;

public class JobTemplateEntityChangeSet : IEntityChangeSet
{
    public JobTemplateEntity CurrentEntity { get; set; }

    public JobTemplateEntity OriginalEntity { get; set; }

    Entity IEntityChangeSet.CurrentEntity
    {
        get { return CurrentEntity; }
        set { CurrentEntity = (JobTemplateEntity) value; }
    }

    Entity IEntityChangeSet.OriginalEntity
    {
        get { return OriginalEntity; }
        set { OriginalEntity = (JobTemplateEntity) value; }
    }
}
