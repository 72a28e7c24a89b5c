/*
 * A customer note detail screen that takes all its behaviour from BaseNoteView, typed with the
 * customer, note and attachment entities.
 */
using Android.Views;

namespace JalneTia
{
    public class CustomerNoteDetailView : BaseNoteView<CustomerNoteDetailViewModel, CustomerEntity, CustomerNoteEntity, CustomerNoteAttachmentEntity>
    {
        public CustomerNoteDetailView(MainActivity mainActivity, CustomerNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
    }
}
