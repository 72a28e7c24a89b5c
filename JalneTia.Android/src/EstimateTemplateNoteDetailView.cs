/*
 * Shows an estimate template note with the shared note detail layout. It drops the row labelled as
 * recent notes from the base detail section.
 */
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class EstimateTemplateNoteDetailView : BaseNoteView<EstimateTemplateNoteDetailViewModel, EstimateTemplateEntity, EstimateTemplateNoteEntity, EstimateTemplateNoteAttachmentEntity>
	{
		public EstimateTemplateNoteDetailView(MainActivity mainActivity, EstimateTemplateNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override TableViewSection SetupDetailSection()
		{
			TableViewSection section = base.SetupDetailSection();

			// Remove the recent notes list item
			var items = section.Items;
			// The row is found by its displayed text. Items that are not ListTextView give null
			// through the cast and never match.
			var recentNotesListItem = items.FirstOrDefault(i => (i as ListTextView)?.Text == AppStrings.RecentNotes);
			section.Remove(recentNotesListItem);

			return section;

		}
	}
}
