/*
 * Reuses the base note editor for invoice template notes. It takes the base detail section and
 * removes the row whose text equals AppStrings.RecentNotes before returning it.
 */
using System.Linq;
using Android.Views;

namespace JalneTia
{
    public class InvoiceTemplateNoteDetailView : BaseNoteView<
        InvoiceTemplateNoteDetailViewModel,
        InvoiceTemplateEntity,
        InvoiceTemplateNoteEntity,
        InvoiceTemplateNoteAttachmentEntity>
    {
        public InvoiceTemplateNoteDetailView(MainActivity mainActivity,
            InvoiceTemplateNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override TableViewSection SetupDetailSection()
        {
            var detailSection = base.SetupDetailSection();
            // Only ListTextView items are compared; any other item becomes null through the as
            // cast and never matches.
            var recentNotesColumn = detailSection.Items.FirstOrDefault(i => (i as ListTextView)?.Text == AppStrings.RecentNotes);
            detailSection.Remove(recentNotesColumn);
            return detailSection;
        }
    }
}
