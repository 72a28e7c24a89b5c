namespace JalneTia
{
    /// <summary>
    /// Contains current and original state of an InvoiceTemplateEntity.
    /// Used for flexible update scenarios.
    /// </summary>
    public class InvoiceTemplateEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Gets or sets an InvoiceTemplateEntity container holding the current state of an entity.
        /// </summary>
        public InvoiceTemplateEntity CurrentEntity { get; set; }

        /// <summary>
        /// Gets or sets an InvoiceTemplateEntity container holding the original state of an entity.
        /// </summary>
        public InvoiceTemplateEntity OriginalEntity { get; set; }

        /// <summary>
        /// Gets or sets an entity containing the current state of an entity.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                // A direct cast, so assigning an entity of any other type throws
                // InvalidCastException. A null value is allowed.
                this.CurrentEntity = (InvoiceTemplateEntity)value;
            }
        }

        /// <summary>
        /// Gets or sets an entity containing the original state of an entity.
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return this.OriginalEntity;
            }
            set
            {
                this.OriginalEntity = (InvoiceTemplateEntity)value;
            }
        }
    }
}
