namespace JalneTia
{
    /// <summary>
    /// Change set for the Entity type "SupplierInvoiceNoteAttachmentEntity"
    /// </summary>
    public class SupplierInvoiceNoteAttachmentEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// The current version of the entity
        /// </summary>
        public SupplierInvoiceNoteAttachmentEntity CurrentEntity { get; set; }

        /// <summary>
        /// The original version of the entity, used for update and delete operations
        /// </summary>
        public SupplierInvoiceNoteAttachmentEntity OriginalEntity { get; set; }


        #region IEntityChangeSet Members

        /// <summary>
        /// The current version of the entity
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            // The interface view shares the typed properties.
            get { return CurrentEntity; }
            // Only a SupplierInvoiceNoteAttachmentEntity or null is accepted; any other type fails
            // the cast.
            set { CurrentEntity = (SupplierInvoiceNoteAttachmentEntity) value; }
        }

        /// <summary>
        /// The original version of the entity, used for update and delete operations
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity
        {
            // Reads the same backing property as the typed OriginalEntity.
            get { return OriginalEntity; }
            // The cast throws for any other entity type; null passes through.
            set { OriginalEntity = (SupplierInvoiceNoteAttachmentEntity)value; }
        }

        #endregion
    }
}
