/*
 * Fits the generic note screen to customers by supplying the customer, customer note and note
 * attachment entity sets from the default domain context. It also supplies customer-specific hooks
 * for recent notes, the signature default, parent refresh and attachment linking.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DomainContext = JalneTia.DomainContext;


namespace JalneTia
{
    public class CustomerNoteDetailViewModel : BaseNoteViewModel<CustomerEntity, CustomerNoteEntity, CustomerNoteAttachmentEntity>
    {
        public CustomerNoteDetailViewModel(IWorkspace workspace)
            : base(workspace)
        {
        }

        protected override DomainContext.EntitySet<CustomerNoteEntity> GetDomainEntitySet()
        {
            return MellatraDomainContext.Default.CustomerNotes;
        }

        protected override DomainContext.EntitySet<CustomerEntity> GetDomainParentEntitySet()
        {
            return MellatraDomainContext.Default.Customers;
        }

        protected override DomainContext.EntitySet<CustomerNoteAttachmentEntity> GetDomainAttachmentEntitySet()
        {
            return MellatraDomainContext.Default.CustomerNoteAttachments;
        }

        public override string NewAttachmentTitle => AppStrings.AddNewCustomerNoteAttachment;

        public override bool UseSaveBehaviour => true;

        protected override void RaiseParentPropertyChanged()
        {
            // Raises CustomerNotes on the parent customer so views bound to that customer's notes
            // refresh.
            Note.Parent.RaisePropertyChanged(nameof(Note.Parent.CustomerNotes));
        }

        protected override async Task<List<string>> GetRecentNotes()
        {
            return await CustomerRequests.GetRecentCustomerNotes();
        }

        protected override string GetDefaultSignatureName()
        {
            // Uses the customer's contact and falls back to the customer name only when the
            // contact is null.
            return Note.Parent.Contact ?? Note.Parent.CustomerName;
        }

        protected override void FinishLinkingAttachment(CustomerNoteAttachmentEntity attachment)
        {
            // Each attachment is linked to both its note and the note's customer.
            attachment.CustomerNote = Note;
            attachment.Customer = Note.Parent;
        }
    }
}
