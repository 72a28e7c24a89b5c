/*
 * Shows an estimate note and its attachments; all behaviour comes from BaseNoteView, typed with
 * the estimate, note and attachment entities.
 */
using Android.Content;
using Android.Provider;

namespace JalneTia
{
    public class EstimateNoteDetailView
		: BaseNoteView<EstimateNoteDetailViewModel, EstimateEntity, EstimateNoteEntity, EstimateNoteAttachmentEntity>
    {
		#region Constructors

		public EstimateNoteDetailView(MainActivity mainActivity, EstimateNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		#endregion
	}
}
