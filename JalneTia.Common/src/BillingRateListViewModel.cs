/*
 * Lists billing rates (work types) under an Active or Archived tab and opens the detail editor to
 * add or change one. Changing the tab refills the bound list and recomputes the empty-archive
 * message. After a saved edit the list is refilled and each row re-notifies its computed
 * properties, because the editor changed entities in the shared domain context.
 */
using System.Windows.Input;
using static JalneTia.DomainContext;
using Command = Microsoft.Maui.Controls.Command;

namespace JalneTia
{
    public class BillingRateListViewModel : ViewModel
    {
        private BillingRateListTab _selectedTab;

        public FastObservableCollection<WorkTypeEntity> BillingRates { get; } =
            new FastObservableCollection<WorkTypeEntity>();

        public BillingRateListTab SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                // SetProperty returns false when the tab is unchanged, so reselecting the same tab
                // does no refill.
                if (!SetProperty(ref _selectedTab, value))
                    return;

                FillBillingRates(value);
                RaisePropertyChanged(nameof(ShowNoArchivedItemsMessage));
            }
        }

        /// <summary>
        /// Shown only on the Archived tab when it has no rows; an empty Active tab shows no such
        /// message.
        /// </summary>
        public bool ShowNoArchivedItemsMessage =>
            SelectedTab == BillingRateListTab.Archived && !BillingRates.Any();

        public ICommand AddCommand { get; }

        public BillingRateListViewModel(IWorkspace workspace) : base(workspace)
        {
            AddCommand = new Command(async () => { await AddBillingRate(); });
        }

        public void LoadAndView()
        {
            FillBillingRates(SelectedTab);
            PushViewOnToWorkspace();
        }

        public void DismissView()
        {
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        private async Task AddBillingRate()
        {
            // The new work type is added to the context's work types before the editor opens.
            var newWorkType = WorkTypeEntity.New();
            MellatraDomainContext.Default.WorkTypes.Add(newWorkType);
            await EditBillingRate(newWorkType);
        }

        public async Task EditBillingRate(WorkTypeEntity workType)
        {
            var viewModel = new BillingRateDetailViewModel(Workspace);

            // Edit returns false when the editor was cancelled or its save failed, and nothing is
            // refreshed in that case.
            if (!await viewModel.Edit(workType))
                return;

            FillBillingRates(SelectedTab);

            // Any row's default flag may have changed, since only one work type can be the
            // default, so every row re-notifies IsDefault; the edited rates are read afresh too.
            foreach (var billingRate in BillingRates)
            {
                billingRate.RaisePropertyChanged(nameof(WorkTypeEntity.IsDefault));
                billingRate.RaisePropertyChanged(nameof(WorkTypeEntity.WorkTypeRates));
                billingRate.RaisePropertyChanged(nameof(WorkTypeEntity.WorkTypeRatesCount));
            }

            RaisePropertyChanged(nameof(ShowNoArchivedItemsMessage));
        }

        private void FillBillingRates(BillingRateListTab tab)
        {
            // The Active tab uses the context's ActiveWorkTypes, and the Archived tab filters all
            // work types on IsArchived.
            BillingRates.Fill(
                tab == BillingRateListTab.Active
                    ? MellatraDomainContext.Default.ActiveWorkTypes
                    : MellatraDomainContext.Default.WorkTypes.Where(entity => entity.IsArchived));
        }
    }
}
