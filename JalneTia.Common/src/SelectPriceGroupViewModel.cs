/*
 * A price group list that cannot be unselected and displays each group's Description. It offers an
 * add option only to staff whose role can access settings.
 */
using System.Collections.Specialized;

namespace JalneTia
{
    /// <summary>
    /// A SelectableListView with a new PriceGroup option to be selected
    /// </summary>
    public class SelectPriceGroupViewModel : SelectableListViewModel
    {
        private readonly bool _isModal;

        public SelectPriceGroupViewModel(IWorkspace currentWorkspace, bool isModal = false) : base(currentWorkspace)
        {
            _isModal = isModal;

            AllowUnselect = false;
            HasAddOption = AppContext.Current.StaffMember.Role.CanAccessSettings;
            Caption = AppStrings.PriceGroup;
            DisplayNameReference = nameof(PriceGroupEntity.Description);
            // The empty state shows the pricing levels help text, with a learn-more link to the
            // matching support page.
            EmptyStateInfo = new ListViewEmptyStateInfo
            {
                EmptyStateText = AppStrings.PricingLevelsSettingsInfoText,
                EmptyStateLearnMoreLink = SupportHelper.PageLinks.PricingLevelsSettings,
                EmptyStateLearnMoreText = AppStrings.PricingLevelsSettingsLearnMoreText,
                EmptyStateLearnMoreHelpTitle = AppStrings.PricingLevelsSettingsHelpArticleTitle
            };
        }

        protected override void ItemSelectionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The empty-state info stays visible while the list has six or fewer items and hides
            // once it has more; a sender of any other type also hides it.
            if (sender is FastObservableCollection<SelectableItem> collection && collection.Count <= 6)
                ShowEmptyState = true;
            else
                ShowEmptyState = false;
        }
    }
}
