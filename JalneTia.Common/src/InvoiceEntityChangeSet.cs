/*
 * Pairs a current and an original InvoiceEntity for change tracking and exposes both through the
 * Entity-typed IEntityChangeSet interface; those setters cast, so assigning any other Entity type
 * throws InvalidCastException.
 */
#pragma warning disable 1591

namespace JalneTia
{
    public class InvoiceEntityChangeSet : IEntityChangeSet
    {
        public InvoiceEntity CurrentEntity { get; set; }
        public InvoiceEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return this.CurrentEntity; }
            set { this.CurrentEntity = (InvoiceEntity)value; }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return this.OriginalEntity; }
            set { this.OriginalEntity = (InvoiceEntity)value; }
        }
    }
}
