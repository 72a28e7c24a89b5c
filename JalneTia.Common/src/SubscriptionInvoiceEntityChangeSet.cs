/*
 * Carries a current and an original SubscriptionInvoiceEntity. The IEntityChangeSet view casts on
 * assignment, so another Entity subtype throws InvalidCastException while null passes through.
 */
namespace JalneTia
{
    public class SubscriptionInvoiceEntityChangeSet : IEntityChangeSet
    {
        public SubscriptionInvoiceEntity CurrentEntity { get; set; }
        public SubscriptionInvoiceEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity { get => CurrentEntity; set => CurrentEntity = (SubscriptionInvoiceEntity)value; }
        Entity IEntityChangeSet.OriginalEntity { get => OriginalEntity; set => OriginalEntity = (SubscriptionInvoiceEntity)value; }
    }
}
