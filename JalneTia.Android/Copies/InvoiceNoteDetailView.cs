/*
 * Shows and edits an invoice's notes through the generic note view, closed over the invoice, note
 * and note-attachment entity types.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using EasyCoachMark;

namespace JalneTia
{
    public class InvoiceNoteDetailView : BaseNoteView<InvoiceNoteDetailViewModel, InvoiceEntity, InvoiceNoteEntity, InvoiceNoteAttachmentEntity>
  {
    public InvoiceNoteDetailView(MainActivity mainActivity, InvoiceNoteDetailViewModel viewModel)
      : base(mainActivity, viewModel)
    {
    }
  }
}
