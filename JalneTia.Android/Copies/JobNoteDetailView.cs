/*
 * Extends the base note view for jobs with an optional section for choosing staff to notify.
 * GetExtraSections returns null when the language-gated feature cannot be accessed. Otherwise it
 * lets the feature toggle helper pick a callback and returns whatever sections that callback
 * added, which may be an empty list.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class JobNoteDetailView : BaseNoteView<JobNoteDetailViewModel, JobEntity, JobNoteEntity, JobNoteAttachmentEntity>
    {
        public JobNoteDetailView(MainActivity mainActivity, JobNoteDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override List<TableViewSection> GetExtraSections()
        {
            if (!LanguageHelper.CanAccessLanguageHiddenFeature())
                return null;

            var sections = new List<TableViewSection>();

            FeatureToggleHelper.IfFeatureEnabled(
            feature: Feature.LanguageHiddenFeature,
            featureEnabledCallback: () =>
            {
                // With the feature on, a sole trader gets no notify section, and any staff already
                // chosen are cleared. Everyone else gets the section.
                if (!ViewModel.IsSoleTrader)
                {
                    sections.Add(StaffToNotifySection());
                    return;
                }

                if (ViewModel.StaffMembersToNotify.Any())
                    ViewModel.StaffMembersToNotify.Clear();
            },
            featureDisabledCallback: () =>
            {
                sections.Add(StaffToNotifySection());
            });

            return sections;
        }

        private TableViewSection StaffToNotifySection()
        {
			bool canUpdate = ViewModel.CanUpdate;
			// The header text appears only when the note is read-only, and the add button only
			// when it can be updated.
			var staffNotificationSection = new TableViewListSection(Context, (!canUpdate) ? AppStrings.NotifiedStaff : null, true)
			{
				IsAddButtonVisible = canUpdate,
				AddButtonText = AppStrings.ChooseStaffMembersToNotify
			};
            // Every row in this list uses the staff-member-notified item view, whatever the item.
            staffNotificationSection.GetItemViewType += delegate(object s, GetListItemTypeEventArgs e)
            {
                e.ViewType = typeof(StaffMemberNotifiedListItemView);
            };
            staffNotificationSection.AddButtonClick += delegate
            {
                ViewModel.SelectStaffToNotify();
            };
            // The list is bound one way to the view model's StaffMembersToNotify collection, so
            // the staff chosen through SelectStaffToNotify appear here.
            staffNotificationSection.Bindings.Add("ItemsSource", ViewModel, "StaffMembersToNotify", BindingMode.OneWay);

            return staffNotificationSection;
        }
    }
}
