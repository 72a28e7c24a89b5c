/*
 * Adapts the generic note editor to purchase orders by naming the entity sets for notes, their
 * parent orders and attachments. It also supplies the recent-note list, the default signature and
 * the links for new attachments, and notifies the order's note list when notes change.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// Note editing for purchase orders, signed by the supplier's contact.
    /// </summary>
    public class PurchaseOrderNoteDetailViewModel : BaseNoteViewModel<PurchaseOrderEntity, PurchaseOrderNoteEntity, PurchaseOrderNoteAttachmentEntity>
    {
        public override string NewAttachmentTitle => AppStrings.AddNewPurchaseOrderNoteAttachment;

        public PurchaseOrderNoteDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        protected override void RaiseParentPropertyChanged()
        {
            // Notes are reached through the order's collection, so that property is raised on the
            // note's parent.
            Note.Parent.RaisePropertyChanged(nameof(PurchaseOrderEntity.PurchaseOrderNotes));
        }

        protected override DomainContext.EntitySet<PurchaseOrderNoteEntity> GetDomainEntitySet() => MellatraDomainContext.Default.PurchaseOrderNotes;

        protected override DomainContext.EntitySet<PurchaseOrderEntity> GetDomainParentEntitySet() => MellatraDomainContext.Default.PurchaseOrders;

        protected override DomainContext.EntitySet<PurchaseOrderNoteAttachmentEntity> GetDomainAttachmentEntitySet() => MellatraDomainContext.Default.PurchaseOrderNoteAttachments;

        /// <summary>
        /// Uses the supplier contact, falling back to the supplier name only when the contact is
        /// null; an empty contact is kept.
        /// </summary>
        protected override string GetDefaultSignatureName() => Note.Parent.SupplierContact ?? Note.Parent.SupplierName;

        protected override async Task<List<string>> GetRecentNotes()
        {
            return await PurchasesRequests.GetRecentPurchaseOrderNotes();
        }

        protected override void FinishLinkingAttachment(PurchaseOrderNoteAttachmentEntity noteAttachment)
        {
            // Each attachment is linked to both its note and the note's order, which lets the
            // order's attachment collection include it.
            noteAttachment.PurchaseOrderNote = Note;
            noteAttachment.PurchaseOrder = Note.Parent;
        }
    }
}
