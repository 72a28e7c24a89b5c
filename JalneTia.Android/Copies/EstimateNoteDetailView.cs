/*
 * A note detail screen for estimates, taking all its behaviour from the base note view typed to
 * estimate notes and attachments.
 */
namespace JalneTia
{
    public class EstimateNoteDetailView : BaseNoteView<EstimateNoteDetailViewModel, EstimateEntity, EstimateNoteEntity,
        EstimateNoteAttachmentEntity>
    {
        public EstimateNoteDetailView(MainActivity mainActivity, EstimateNoteDetailViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }
    }
}
