
/*
 * Note detail screen for invoices; the BaseNoteView base class, given the invoice, note and
 * attachment entity types, supplies all of its behavior.
 */
namespace JalneTia
{
    public class InvoiceNoteDetailView : BaseNoteView<InvoiceNoteDetailViewModel, InvoiceEntity, InvoiceNoteEntity, InvoiceNoteAttachmentEntity>
    {
        public InvoiceNoteDetailView(MainActivity mainActivity, InvoiceNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
    }
}
