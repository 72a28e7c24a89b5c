/*
 * Reuses the shared note editing screen for notes on an estimate template. It changes only the
 * detail section: after the base class builds that section, the row labelled
 * AppStrings.RecentNotes is taken out.
 */
using Android.Views;
using System.Linq;

namespace JalneTia
{
    public class EstimateTemplateNoteDetailView : BaseNoteView<EstimateTemplateNoteDetailViewModel, EstimateTemplateEntity, EstimateTemplateNoteEntity, EstimateTemplateNoteAttachmentEntity>
    {
        public EstimateTemplateNoteDetailView(MainActivity mainActivity, EstimateTemplateNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override TableViewSection SetupDetailSection()
        {
            var detailSection = base.SetupDetailSection();

            // Rows are matched by their displayed text. A row that is not a ListTextView becomes
            // null through the as-cast and never matches. If nothing matches, FirstOrDefault
            // yields null and that null is what gets passed to Remove.
            var estimateTemplateRecentNotesItem = detailSection.Items.FirstOrDefault(i => (i as ListTextView)?.Text == AppStrings.RecentNotes);

            detailSection.Remove(estimateTemplateRecentNotesItem);

            return detailSection;
        }
    }
}
