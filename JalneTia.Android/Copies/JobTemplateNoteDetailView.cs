/*
 * Note detail screen for job templates, built on the shared note view. It removes the recent-notes
 * row from the base detail section. When the hidden-language feature is accessible, it also adds a
 * section listing the staff members to notify.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class JobTemplateNoteDetailView : BaseNoteView<JobTemplateNoteDetailViewModel, JobTemplateEntity, JobTemplateNoteEntity, JobTemplateNoteAttachmentEntity>
    {
        public JobTemplateNoteDetailView(MainActivity mainActivity, JobTemplateNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override TableViewSection SetupDetailSection()
        {
            var section = base.SetupDetailSection();
            // Matches the row whose ListTextView text equals the recent-notes string; rows of
            // other types give null text and never match.
            var oldRecent = section.Items.FirstOrDefault(i => ((i as ListTextView)?.Text == AppStrings.RecentNotes));
            section.Remove(oldRecent);

            return section;
        }

        protected override List<TableViewSection> GetExtraSections()
        {
            // Returns null, not an empty list, when the feature is unavailable.
            if (!LanguageHelper.CanAccessLanguageHiddenFeature()) return null;

            var staffNotifiedSection = new TableViewListSection(Context, true)
			{
				IsAddButtonVisible = true,
				AddButtonText = AppStrings.ChooseStaffMembersToNotify
			};
			// Every row in this section is a StaffMemberNotifiedListItemView, filled one-way from
			// the view model's StaffMembersToNotify.
			staffNotifiedSection.GetItemViewType += (s, e) =>
			{
				e.ViewType = typeof (StaffMemberNotifiedListItemView);
			};
			staffNotifiedSection.AddButtonClick += (s, e) => ViewModel.SelectStaffToNotify();
			staffNotifiedSection.Bindings.Add("ItemsSource", ViewModel, "StaffMembersToNotify", BindingMode.OneWay);
			return new List<TableViewSection>() { staffNotifiedSection };
        }
    }
}
