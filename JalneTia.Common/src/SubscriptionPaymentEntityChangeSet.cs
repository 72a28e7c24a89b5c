namespace JalneTia
{
    /// <summary>
    /// Pairs the current and original values of one SubscriptionPaymentEntity for a submitted
    /// change set.
    /// </summary>
    public class SubscriptionPaymentEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Gets the current values for an SubscriptionPaymentEntity that has been submitted into a ChangeSet.
        /// </summary>
        public SubscriptionPaymentEntity CurrentEntity { get; set; }

        /// <summary>
        /// Gets the original values for an SubscriptionPaymentEntity that has been submitted into a ChangeSet.
        /// </summary>
        public SubscriptionPaymentEntity OriginalEntity { get; set; }

        /// <summary>
        /// Untyped access through IEntityChangeSet; assigning an entity of another type throws on
        /// the cast.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                this.CurrentEntity = (SubscriptionPaymentEntity)value;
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
                this.OriginalEntity = (SubscriptionPaymentEntity)value;
            }
        }
    }
}
