/*
 * Job note detail screen built on the shared note view. When the language feature check passes, it
 * adds one extra section that lists staff members to notify.
 */
using System.Collections.Generic;
using Android.Content;

namespace JalneTia
{
    public class JobNoteDetailView : BaseNoteView<JobNoteDetailViewModel, JobEntity, JobNoteEntity, JobNoteAttachmentEntity>
    {
        public JobNoteDetailView(MainActivity mainActivity, JobNoteDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override List<TableViewSection> GetExtraSections()
        {
            // Returns null rather than an empty list when the feature is not available for the
            // current language.
            if (!LanguageHelper.FeatureAvailableForLanguages()) return null;

            return new List<TableViewSection>()
            {
                StaffToNotifySection()
            };
        }

        private TableViewSection StaffToNotifySection()
        {
            bool showAddButton = this.ViewModel.CanUpdate;
            // An editable note shows an add button and no header; a read-only note hides the
            // button and shows the "notified staff" header instead.
            var staffToNotifySection = new TableViewListSection(Context, showAddButton ? null : AppStrings.NotifiedStaff, true)
            {
                IsAddButtonVisible = showAddButton,
                AddButtonText = AppStrings.ChooseStaffMembersToNotify
            };
            // Every row in this section uses StaffMemberNotifiedListItemView.
            staffToNotifySection.GetItemViewType += (s, e) => e.ViewType = typeof(StaffMemberNotifiedListItemView);
            // The add button only asks the view model to choose staff; the list refreshes through
            // the one-way ItemsSource binding below.
            staffToNotifySection.AddButtonClick += (s, e) => ViewModel.SelectStaffToNotify();
            staffToNotifySection.LegacyBindings.Add("ItemsSource", ViewModel, "StaffMembersToNotify", LegacyBindingMode.OneWay);
            return staffToNotifySection;
        }
    }
}
