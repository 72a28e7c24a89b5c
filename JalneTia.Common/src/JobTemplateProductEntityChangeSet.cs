
/*
 * Pairs the current and original state of one JobTemplateProductEntity and exposes them through
 * IEntityChangeSet as base Entity values.
 */
namespace JalneTia
{
    public class JobTemplateProductEntityChangeSet : IEntityChangeSet
    {
        public JobTemplateProductEntity CurrentEntity { get; set; }
        public JobTemplateProductEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return CurrentEntity;
            }
            set
            {
                // The explicit interface setters cast, so assigning an Entity of another type
                // throws InvalidCastException, while null is stored as null.
                CurrentEntity = (JobTemplateProductEntity) value;
            }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return OriginalEntity;
            }
            set
            {
                OriginalEntity = (JobTemplateProductEntity) value;
            }
        }
    }
}
