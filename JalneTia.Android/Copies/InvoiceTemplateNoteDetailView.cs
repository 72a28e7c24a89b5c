/*
 * A note editor for invoice templates that reuses the base note view's detail section but takes
 * out its recent-notes item.
 */
using System.Linq;

namespace JalneTia
{
    public class InvoiceTemplateNoteDetailView : BaseNoteView<InvoiceTemplateNoteDetailViewModel, InvoiceTemplateEntity, InvoiceTemplateNoteEntity, InvoiceTemplateNoteAttachmentEntity>
    {
		public InvoiceTemplateNoteDetailView(MainActivity mainActivity, InvoiceTemplateNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

		protected override TableViewSection SetupDetailSection()
		{
            var section = base.SetupDetailSection();

            // Finds the first item that is a ListTextView whose text equals RecentNotes. Items of
            // any other type are skipped.
            var recentNoteRadio = section.Items.FirstOrDefault(i => (i as ListTextView)?.Text == AppStrings.RecentNotes);
            section.Remove(recentNoteRadio);

            return section;
        }
    }
}
