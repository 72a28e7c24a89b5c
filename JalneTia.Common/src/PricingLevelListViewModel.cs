/*
 * Keeps two lists of price groups, active and archived, and a tab that decides which one shows.
 * Adding goes through SettingsHelper, and editing goes through a PricingLevelDetailViewModel shown
 * as a modal. Either path refills both lists when it returns a saved level, and a cancel leaves
 * the lists as they are.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Command = Microsoft.Maui.Controls.Command;

namespace JalneTia
{
    /// <summary>
    /// Shows the active or the archived pricing levels, depending on the tab; adding and editing
    /// go through the pricing level detail.
    /// </summary>
    public class PricingLevelListViewModel : ViewModel
    {
        private readonly IPageNavigationService _pageNavigationService;
        private PricingLevelListTab _selectedTab;

        public PricingLevelListViewModel(IPageNavigationService pageNavigationService)
        {
            _pageNavigationService = pageNavigationService;
            AddCommand = new Command(async () => await AddPricingLevel());
            FillPricingLevels();
        }

        public override bool IsDetailView => true;

        public FastObservableCollection<PriceGroupEntity> PricingLevels { get; } = new FastObservableCollection<PriceGroupEntity>();

        public FastObservableCollection<PriceGroupEntity> ArchivedPricingLevels { get; } = new FastObservableCollection<PriceGroupEntity>();

        public PricingLevelListTab SelectedTab
        {
            get => _selectedTab;
            set
            {
                // SetProperty returns false when the tab has not changed, so the visibility
                // notifications fire only on a real switch.
                if (!SetProperty(ref _selectedTab, value))
                    return;

                RaisePropertyChanged(nameof(IsActiveListVisible));
                RaisePropertyChanged(nameof(IsArchivedListVisible));
                RaisePropertyChanged(nameof(ShowNoArchivedItemsMessage));
            }
        }

        public bool IsActiveListVisible => SelectedTab == PricingLevelListTab.Active;

        public bool IsArchivedListVisible => SelectedTab == PricingLevelListTab.Archived;

        /// <summary>
        /// True only on the archived tab when that list is empty; it depends on both, so
        /// SelectedTab and FillPricingLevels each raise it.
        /// </summary>
        public bool ShowNoArchivedItemsMessage => IsArchivedListVisible && !ArchivedPricingLevels.Any();

        public ICommand AddCommand { get; }

        public void DismissView()
        {
            if (IsDetailView)
                _pageNavigationService.DismissModal(this, TransitionAnimation.Slide);
            else
                _pageNavigationService.NavigateBack(this, TransitionAnimation.Slide);
        }

        private async Task AddPricingLevel()
        {
            if (await SettingsHelper.AddNewPricingLevel(Workspace) != null)
                FillPricingLevels();
        }

        public async Task EditPricingLevel(PriceGroupEntity priceGroup)
        {
            // Passing a null context makes the detail use MellatraDomainContext.Default, the same
            // context these lists are filled from.
            var viewModel = new PricingLevelDetailViewModel(null, _pageNavigationService) { PriceGroup = priceGroup };
            _pageNavigationService.ShowModal(viewModel, TransitionAnimation.Slide);

            // Edit is called right after ShowModal; a null result, meaning cancel, skips the
            // refill.
            if (await viewModel.Edit() != null)
                FillPricingLevels();
        }

        private void FillPricingLevels()
        {
            PricingLevels.Fill(MellatraDomainContext.Default.ActivePriceGroups);
            // Archived levels are sorted by description here, while active ones keep the order
            // ActivePriceGroups gives.
            ArchivedPricingLevels.Fill(MellatraDomainContext.Default.PriceGroups.Where(p => p.IsArchived).OrderBy(p => p.Description));

            // The default flag of every row may have moved to another level.
            foreach (var priceGroup in PricingLevels)
                priceGroup.RaisePropertyChanged(nameof(PriceGroupEntity.IsDefault));

            RaisePropertyChanged(nameof(ShowNoArchivedItemsMessage));
        }
    }
}
