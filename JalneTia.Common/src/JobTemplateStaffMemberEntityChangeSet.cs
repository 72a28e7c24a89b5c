
/*
 * Holds the current and original JobTemplateStaffMemberEntity for one change and maps them to the
 * base Entity members of IEntityChangeSet.
 */
namespace JalneTia
{
    public class JobTemplateStaffMemberEntityChangeSet : IEntityChangeSet
    {
        public JobTemplateStaffMemberEntity CurrentEntity { get; set; }
        public JobTemplateStaffMemberEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return CurrentEntity;
            }
            set
            {
                // The interface setters cast, so an Entity of any other type throws
                // InvalidCastException, while null is stored as null.
                CurrentEntity = (JobTemplateStaffMemberEntity) value;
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
                OriginalEntity = (JobTemplateStaffMemberEntity) value;
            }
        }
    }
}
