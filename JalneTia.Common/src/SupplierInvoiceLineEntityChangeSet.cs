namespace JalneTia
{
    /// <summary>
    /// Change set for the Entity type "SupplierInvoiceLineEntity"
    /// </summary>
    public class SupplierInvoiceLineEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// The current version of the entity
        /// </summary>
        public SupplierInvoiceLineEntity CurrentEntity { get; set; }

        /// <summary>
        /// The original version of the entity, used for update and delete operations
        /// </summary>
        public SupplierInvoiceLineEntity OriginalEntity { get; set; }


        #region IEntityChangeSet Members

        /// <summary>
        /// The current version of the entity
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            // The interface view shares the typed properties.
            get { return CurrentEntity; }
            // Only a SupplierInvoiceLineEntity or null is accepted; any other entity type fails
            // the cast.
            set { CurrentEntity = (SupplierInvoiceLineEntity) value; }
        }

        /// <summary>
        /// The original version of the entity, used for update and delete operations
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity
        {
            // Reads the same backing property as the typed OriginalEntity.
            get { return OriginalEntity; }
            // The cast throws for any other entity type; null passes through.
            set { OriginalEntity = (SupplierInvoiceLineEntity)value; }
        }

        #endregion
    }
}
