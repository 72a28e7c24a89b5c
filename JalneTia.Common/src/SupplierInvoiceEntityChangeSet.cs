using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using JalneTia.Framework;

namespace JalneTia
{
    /// <summary>
    /// Change set for the Entity type "SupplierInvoiceEntity"
    /// </summary>
    public class SupplierInvoiceEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// The current version of the entity
        /// </summary>
        public SupplierInvoiceEntity CurrentEntity { get; set; }

        /// <summary>
        /// The original version of the entity, used for update and delete operations
        /// </summary>
        public SupplierInvoiceEntity OriginalEntity { get; set; }

        /// <summary>
        /// The current version of the entity
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            // The interface view shares the typed properties, so a value set through either is
            // seen by both.
            get { return CurrentEntity; }
            // The cast throws InvalidCastException if a different entity type is passed; null
            // passes through unchanged.
            set { CurrentEntity = (SupplierInvoiceEntity) value; }
        }

        /// <summary>
        /// The original version of the entity, used for update and delete operations
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity
        {
            // Reads the same backing property as the typed OriginalEntity.
            get { return OriginalEntity; }
            // Only a SupplierInvoiceEntity or null is accepted here; any other entity type fails
            // the cast.
            set { OriginalEntity = (SupplierInvoiceEntity) value; }
        }
    }
}
