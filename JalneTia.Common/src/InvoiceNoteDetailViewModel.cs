/*
 * Provides the invoice-specific pieces that the generic note view model needs: the three entity
 * sets for invoices, invoice notes and their attachments, how recent notes are fetched, and how
 * the parent invoice is told its notes changed. Editing is allowed only when the parent invoice
 * permits note updates.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// Binds the generic note screen to the invoice entity sets, and to the invoice's customer for
    /// signatures.
    /// </summary>
    public class InvoiceNoteDetailViewModel : BaseNoteViewModel<InvoiceEntity, InvoiceNoteEntity, InvoiceNoteAttachmentEntity>
    {
        public override string NewAttachmentTitle => AppStrings.AddNewInvoiceNoteAttachment;

        /// <summary>
        /// False when there is no note or no parent invoice.
        /// </summary>
        public override bool CanUpdate => Note?.Parent?.CanUpdateNotes ?? false;

        public InvoiceNoteDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        protected override void RaiseParentPropertyChanged()
        {
            // Lets bindings on the owning invoice refresh their note list.
            Note.Parent.RaisePropertyChanged(nameof(InvoiceEntity.InvoiceNotes));
        }

        protected override DomainContext.EntitySet<InvoiceNoteEntity> GetDomainEntitySet() => MellatraDomainContext.Default.InvoiceNotes;

        protected override DomainContext.EntitySet<InvoiceEntity> GetDomainParentEntitySet() => MellatraDomainContext.Default.Invoices;

        protected override DomainContext.EntitySet<InvoiceNoteAttachmentEntity> GetDomainAttachmentEntitySet() => MellatraDomainContext.Default.InvoiceNoteAttachments;

        /// <summary>
        /// The signature name defaults to the invoice's customer contact.
        /// </summary>
        protected override string GetDefaultSignatureName() => Note.Parent.CustomerContactName;

        protected override async Task<List<string>> GetRecentNotes()
        {
            // The recent notes come from the invoice requests.
            return await InvoiceRequests.GetRecentInvoiceNotes();
        }

        protected override void FinishLinkingAttachment(InvoiceNoteAttachmentEntity noteAttachment)
        {
            // Linked to both the note and the invoice that owns it.
            noteAttachment.InvoiceNote = Note;
            noteAttachment.Invoice = Note.Parent;
        }
    }
}
