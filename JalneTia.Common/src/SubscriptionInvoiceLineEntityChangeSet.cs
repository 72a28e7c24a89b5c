namespace JalneTia
{
    /// <summary>
    /// Pairs the current and original values of one SubscriptionInvoiceLineEntity for a submitted
    /// change set.
    /// </summary>
    public class SubscriptionInvoiceLineEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Gets the current values for an SubscriptionInvoiceLineEntity that has been submitted into a ChangeSet.
        /// </summary>
        public SubscriptionInvoiceLineEntity CurrentEntity { get; set; }

        /// <summary>
        /// Gets the original values for an SubscriptionInvoiceLineEntity that has been submitted into a ChangeSet.
        /// </summary>
        public SubscriptionInvoiceLineEntity OriginalEntity { get; set; }

        /// <summary>
        /// Untyped access through IEntityChangeSet. The cast throws if an entity of another type is
        /// assigned.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                this.CurrentEntity = (SubscriptionInvoiceLineEntity)value;
            }
        }
        
        Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return this.OriginalEntity;
            }
            set
            {
                this.OriginalEntity = (SubscriptionInvoiceLineEntity)value;
            }
        }
    }
}
