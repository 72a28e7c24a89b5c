using Android.Content;

namespace JalneTia
{
    /// <summary>
    /// Customer Note Detail View
    /// </summary>
	public class CustomerNoteDetailView : BaseNoteView<CustomerNoteDetailViewModel, CustomerEntity, CustomerNoteEntity, CustomerNoteAttachmentEntity>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerNoteDetailView"/> class.
        /// </summary>
        /// <param name="mainActivity">Main activity.</param>
        /// <param name="viewModel">View model.</param>
        public CustomerNoteDetailView(MainActivity mainActivity, CustomerNoteDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }
    }
}
