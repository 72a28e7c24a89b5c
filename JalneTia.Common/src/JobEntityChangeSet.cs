/*
 * Holds the current and original JobEntity of one change and exposes both through IEntityChangeSet
 * as Entity. Each setter casts, so assigning any other entity type throws InvalidCastException.
 */
namespace JalneTia
{
    public class JobEntityChangeSet : IEntityChangeSet
    {
        public JobEntity CurrentEntity { get; set; }

        public JobEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return CurrentEntity; }
            set { CurrentEntity = (JobEntity) value; }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return OriginalEntity; }
            set { OriginalEntity = (JobEntity) value; }
        }
    }
}
