/*
 * A purchase-order note editor that uses the shared note screen unchanged, supplying only the
 * purchase-order entity and view-model types.
 */
using Android.Content;
using JalneTia.Common.Entities;

namespace JalneTia
{
    public class PurchaseOrderNoteDetailView : BaseNoteView<PurchaseOrderNoteDetailViewModel, PurchaseOrderEntity, PurchaseOrderNoteEntity, PurchaseOrderNoteAttachmentEntity>
    {
        public PurchaseOrderNoteDetailView(MainActivity mainActivity, PurchaseOrderNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
    }
}
