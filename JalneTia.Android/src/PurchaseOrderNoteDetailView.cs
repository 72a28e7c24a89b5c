/*
 * Note detail screen for a purchase order, passing its view model, order, note and attachment
 * types to the shared BaseNoteView.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

#nullable enable
namespace JalneTia;

public class PurchaseOrderNoteDetailView : BaseNoteView<PurchaseOrderNoteDetailViewModel, PurchaseOrderEntity, PurchaseOrderNoteEntity, PurchaseOrderNoteAttachmentEntity>
{
    public PurchaseOrderNoteDetailView(MainActivity mainActivity, PurchaseOrderNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
    {
    }
}
