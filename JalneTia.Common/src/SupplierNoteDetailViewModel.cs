/*
 * Ties the generic note editor to suppliers. It supplies the supplier note, supplier and
 * attachment entity sets, the supplier recent-notes request, and the linking of new attachments to
 * both the note and its supplier.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalneTia {
    public class SupplierNoteDetailViewModel : BaseNoteViewModel<SupplierEntity, SupplierNoteEntity, SupplierNoteAttachmentEntity> {
        public override string NewAttachmentTitle => AppStrings.AddNewSupplierNoteAttachment;

        public SupplierNoteDetailViewModel(IWorkspace workspace) : base(workspace) {
        }

        protected override DomainContext.EntitySet<SupplierNoteEntity> GetDomainEntitySet() => MellatraDomainContext.Default.SupplierNotes;
        protected override DomainContext.EntitySet<SupplierEntity> GetDomainParentEntitySet() => MellatraDomainContext.Default.Suppliers;
        protected override DomainContext.EntitySet<SupplierNoteAttachmentEntity> GetDomainAttachmentEntitySet() => MellatraDomainContext.Default.SupplierNoteAttachments;

        public override bool UseSaveBehaviour => true;

        protected override void RaiseParentPropertyChanged() {
            // Raised on the parent so anything bound to its SupplierNotes picks up the change.
            Note.Parent.RaisePropertyChanged("SupplierNotes");
        }

        protected override async Task<List<string>> GetRecentNotes() {
            return await SupplierRequests.GetRecentSupplierNotes();
        }

        protected override string GetDefaultSignatureName() {
            // Prefers the supplier's contact and falls back to the supplier name when Contact is
            // null.
            return ((SupplierEntity)Note.Parent).Contact ?? ((SupplierEntity)Note.Parent).SupplierName;
        }

        protected override void FinishLinkingAttachment(SupplierNoteAttachmentEntity attachment) {
            attachment.SupplierNote = Note;
            // Both links are set, so the attachment refers to the note and to the supplier itself.
            attachment.Supplier = (SupplierEntity)Note.Parent;
        }
    }
}
