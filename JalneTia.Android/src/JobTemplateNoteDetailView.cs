/*
 * Reuses the shared note screen for job template notes, with two changes. The base detail section
 * is kept, but its Recent Notes divider is dropped. When the language feature check passes, a list
 * section is added that shows the staff chosen for notification and has a button that opens staff
 * selection.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Mellatra.Core;

namespace JalneTia
{
	public class JobTemplateNoteDetailView : BaseNoteView<JobTemplateNoteDetailViewModel, JobTemplateEntity, JobTemplateNoteEntity, JobTemplateNoteAttachmentEntity>
	{
		public JobTemplateNoteDetailView(MainActivity mainActivity, JobTemplateNoteDetailViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override TableViewSection SetupDetailSection()
		{
			var result = base.SetupDetailSection();

			// Finds the divider by comparing its text to the Recent Notes caption, so changing
			// that caption's wording or the row type changes which row is matched.
			var recentNotesDiv = result.Items.FirstOrDefault(i => (i as ListTextView)?.Text == AppStrings.RecentNotes);
			result.Remove(recentNotesDiv);

			return result;
		}

		protected override List<TableViewSection> GetExtraSections()
		{
			// When the language check fails, the method returns null instead of a list of
			// sections.
			if (!LanguageHelper.FeatureAvailableForLanguages())
				return null;

			var notificationSection = new TableViewListSection(Context, true)
			{
				IsAddButtonVisible = true,
				AddButtonText = AppStrings.ChooseStaffMembersToNotify
			};
			// Every row in this section is drawn with the staff-member notified item view.
			notificationSection.GetItemViewType += (s, e) => e.ViewType = typeof(StaffMemberNotifiedListItemView);
			notificationSection.AddButtonClick += (s, e) =>
			{
				ViewModel.SelectStaffToNotify();
			};
			// The rows follow the view model's StaffMembersToNotify collection through a binding,
			// so changes made in SelectStaffToNotify show up here.
			notificationSection.LegacyBindings.Add("ItemsSource", ViewModel, "StaffMembersToNotify");

			return new List<TableViewSection>()
			{
				notificationSection
			};
		}
	}
}
