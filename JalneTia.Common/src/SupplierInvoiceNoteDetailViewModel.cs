/*
 * Supplies the supplier invoice details that BaseNoteViewModel needs to edit a note and its
 * attachments: the domain sets for notes, their parent invoices and attachments, the attachment
 * title, the recent note texts from the server and how a new attachment is linked. Changes to a
 * note are announced on the parent invoice's note collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// Note editing for supplier invoices (bills), signed by the supplier's contact.
    /// </summary>
    public class SupplierInvoiceNoteDetailViewModel : BaseNoteViewModel<SupplierInvoiceEntity, SupplierInvoiceNoteEntity, SupplierInvoiceNoteAttachmentEntity>
    {
        public override string NewAttachmentTitle => AppStrings.AddNewSupplierInvoiceNoteAttachment;

        public SupplierInvoiceNoteDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        protected override void RaiseParentPropertyChanged()
        {
            Note.Parent.RaisePropertyChanged(nameof(SupplierInvoiceEntity.SupplierInvoiceNotes));
        }

        protected override DomainContext.EntitySet<SupplierInvoiceNoteEntity> GetDomainEntitySet() => MellatraDomainContext.Default.SupplierInvoiceNotes;

        protected override DomainContext.EntitySet<SupplierInvoiceEntity> GetDomainParentEntitySet() => MellatraDomainContext.Default.SupplierInvoices;

        protected override DomainContext.EntitySet<SupplierInvoiceNoteAttachmentEntity> GetDomainAttachmentEntitySet() => MellatraDomainContext.Default.SupplierInvoiceNoteAttachments;

        /// <summary>
        /// Prefers the supplier's contact, falls back to the supplier name, and gives null when the
        /// invoice has no supplier.
        /// </summary>
        protected override string GetDefaultSignatureName() => Note.Parent.Supplier?.Contact ?? Note.Parent.Supplier?.SupplierName;

        protected override async Task<List<string>> GetRecentNotes()
        {
            return await PurchasesRequests.GetRecentSupplierInvoiceNotes();
        }

        protected override void FinishLinkingAttachment(SupplierInvoiceNoteAttachmentEntity noteAttachment)
        {
            // Sets both links on the attachment: to the note and to the note's invoice.
            noteAttachment.SupplierInvoiceNote = Note;
            noteAttachment.SupplierInvoice = Note.Parent;
        }
    }
}
