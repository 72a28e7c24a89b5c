/*
 * Pairs a current and an original InvoiceJobEntity for change tracking and exposes both through
 * the Entity-typed IEntityChangeSet interface; those setters cast, so any other Entity type throws
 * InvalidCastException.
 */
#pragma warning disable 1591

namespace JalneTia
{
    public class InvoiceJobEntityChangeSet : IEntityChangeSet
    {
        public InvoiceJobEntity CurrentEntity { get; set; }
        public InvoiceJobEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return this.CurrentEntity; }
            set { this.CurrentEntity = (InvoiceJobEntity)value; }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return this.OriginalEntity; }
            set { this.OriginalEntity = (InvoiceJobEntity)value; }
        }
    }
}
