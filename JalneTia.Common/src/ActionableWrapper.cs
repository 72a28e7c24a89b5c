/*
 * Pairs any entity object with one EntityRelatedActions value so the pair can be passed as an
 * IActionable; both properties stay settable.
 */
namespace JalneTia
{
    public class ActionableWrapper : IActionable
    {
        public ActionableWrapper(object entity, EntityRelatedActions relatedAction)
        {
            this.Entity = entity;
            RelatedAction = relatedAction;
        }
        public EntityRelatedActions RelatedAction { get; set; }

        public object Entity { get; set; }
    }
}
