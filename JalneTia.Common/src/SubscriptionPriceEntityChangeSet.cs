namespace JalneTia
{
    /// <summary>
    /// Pairs the current and original values of one SubscriptionPriceEntity for a submitted change
    /// set.
    /// </summary>
    public class SubscriptionPriceEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Gets the current values for an SubscriptionPriceEntity that has been submitted into a ChangeSet.
        /// </summary>
        public SubscriptionPriceEntity CurrentEntity { get; set; }

        /// <summary>
        /// Gets the original values for an SubscriptionPriceEntity that has been submitted into a ChangeSet.
        /// </summary>
        public SubscriptionPriceEntity OriginalEntity { get; set; }

        /// <summary>
        /// Untyped access through IEntityChangeSet; assigning another entity type throws on the
        /// cast.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                this.CurrentEntity = (SubscriptionPriceEntity)value;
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
                this.OriginalEntity = (SubscriptionPriceEntity)value;
            }
        }
    }
}
