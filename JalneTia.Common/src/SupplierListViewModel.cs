/*
 * Drives the paged supplier list. It holds the filter (kept in user settings), the search text and
 * the page position, and fetches pages through SupplierRequests into Suppliers. RefreshSuppliers
 * and GetMoreSuppliers both go through GetSuppliers, which raises SuppliersLoaded whether or not
 * data arrived. Editing and adding open SupplierDetailViewModel against the same Suppliers
 * collection, and a save from the add path moves an Archived filter back to Active.
 */
using System;
using System.Threading.Tasks;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Models;

namespace JalneTia {
    public class SupplierListViewModel : BaseMenuViewModel {
        /// <summary>
        /// Loaded when the view model is created. Filter reads and writes this object, but only
        /// GetSuppliersAsync saves it back.
        /// </summary>
        readonly SupplierListViewModelSettings _settings = UserSettingsHelper.LoadSettings<SupplierListViewModelSettings>();
        string _buttonWithSearchTextCaption = AppStrings.AddNew;
        bool _isLoadMoreVisible;
        int _pageIndex;
        string _searchQuery;
        object _selectedSupplierId;
        bool _isButtonWithSearchTextVisible;
        public FastObservableCollection<SupplierEntity> Suppliers { get; } =
            new FastObservableCollection<SupplierEntity>();

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Suppliers;

        public object SelectedSupplierId {
            get => _selectedSupplierId;
            set => SetProperty(ref _selectedSupplierId, value);
        }

        public SupplierListFilter Filter {
            get => _settings.Filter;
            set {
                if (_settings.Filter == value) {
                    return;
                }

                _settings.Filter = value;
                RaisePropertyChanged(nameof(Filter));
            }
        }

        public string SearchText {
            get => _searchQuery;
            set {
                // The add-from-search caption embeds SearchText, so it is announced whenever the
                // text actually changes. Changing the text does not reload; the next fetch picks
                // up _searchQuery.
                if (SetProperty(ref _searchQuery, value)) {
                    RaisePropertyChanged(nameof(AddNewFromSearchButtonText));
                }
            }
        }

        public int PageSize => SupplierRequests.SupplierListPageSize;

        public bool IsLoadMoreVisible {
            get => _isLoadMoreVisible;
            private set => SetProperty(ref _isLoadMoreVisible, value);
        }

        public event Action SuppliersLoaded;

        public bool IsButtonWithSearchTextVisible {
            get => _isButtonWithSearchTextVisible;
            set => SetProperty(ref _isButtonWithSearchTextVisible, value);
        }

        public string ButtonWithSearchTextCaption {
            get { return _buttonWithSearchTextCaption; }
            set { SetProperty(ref _buttonWithSearchTextCaption, value); }
        }

        public string LoadMoreText {
            get { return string.Format(AppStrings.ShowNextSuppliers, PageSize); }
        }

        public string SupplierHelpLink => SupportHelper.PageLinks.SupplierList;
        public string AddNewFromSearchButtonText => string.Format(AppStrings.SupplierSearchAddButtonWithText, SearchText);

        [Obsolete]
        public SupplierListViewModel(IWorkspace workspace) : base(workspace) {
        }

        public SupplierListViewModel(
            IFeatureFlagService featureFlagService,
            IPageNavigationService pageNavigationService) : base(pageNavigationService) {
        }

        protected override async void OnLoadDefaultData() {
            await RefreshSuppliers();
        }

        public async void LoadDefaultDataAndAddNewSupplier() {
            // The add screen opens only when the list reload succeeded.
            if (!await RefreshSuppliers()) {
                return;
            }

            await AddNewSupplier();
        }

        public virtual async void EditSupplier(SupplierEntity supplier) {
            // Navigating, declared in a base class, is raised before the detail screen is created.
            Navigating?.Invoke();

            var viewModel = new SupplierDetailViewModel(Workspace, Suppliers);
            await viewModel.Edit(supplier, true);
        }

        public virtual async Task AddNewSupplier(string supplierName = null) {
            // Stops before opening the detail screen when the overdue-subscription alert was
            // shown.
            if (AlertIfCurrentCompanySubscriptionOverdue()) {
                return;
            }

            var viewModel = new SupplierDetailViewModel(Workspace, Suppliers);
            await viewModel.AddNew(supplierName);
            // Goes through the Filter setter, which raises the change notification but neither
            // saves settings nor reloads the list.
            viewModel.Saved += (s, e) => {
                if (Filter == SupplierListFilter.Archived) {
                    Filter = SupplierListFilter.Active;
                }
            };
        }

        public virtual bool CanChangeSelectedSupplier() {
            return true;
        }

        public async Task GetSuppliersAsync(SupplierListFilter filter) {
            // Written into settings and saved, then announced, before the first page is fetched
            // with the new filter.
            _settings.Filter = filter;
            UserSettingsHelper.SaveSettings(_settings);
            RaisePropertyChanged(nameof(Filter));

            await RefreshSuppliers();
        }

        public async Task<bool> GetMoreSuppliers() {
            // The index is advanced before the request, and it is stepped back when the
            // request returns null.
            _pageIndex++;
            if (!await GetSuppliers(false, false)) {
                _pageIndex--;
                return false;
            }

            return true;
        }

        public async Task<bool> RefreshSuppliers() {
            // Resetting to page 0 together with clear = true makes the fetched page replace the
            // list.
            _pageIndex = 0;
            return await GetSuppliers(true);
        }

        protected virtual async Task<bool> GetSuppliers(bool clear, bool showPageLoading = true) {
            // GetMoreSuppliers passes false, so the page-wide loading state is not shown for
            // appended pages.
            if (showPageLoading) {
                IsLoading = true;
            }

            var supplierListData = await SupplierRequests.GetSupplierList(_settings.Filter, _searchQuery, _pageIndex, PageSize);
            if (supplierListData != null) {
                LoadSuppliers(supplierListData, clear);
            }

            if (showPageLoading) {
                IsLoading = false;
            }

            // Raised, and analytics ended, even when the request returned null; only the return
            // value reports failure.
            SuppliersLoaded?.Invoke();
            EndLoadingAnalytics();
            return supplierListData != null;
        }

        void LoadSuppliers(SupplierListData supplierListData, bool clear) {
            supplierListData.AttachToDomainContext(MellatraDomainContext.Default);

            if (clear) {
                Suppliers.Fill(supplierListData.AttachedSuppliers);
            } else {
                supplierListData.AttachedSuppliers.ForEach(supplier => Suppliers.Add(supplier));
            }

            // _pageIndex is the page just loaded. With 45 suppliers and a page size of 20 there
            // are 3 pages, so load-more stays visible after pages 0 and 1 and hides after page 2.
            var totalPages = (int)Math.Ceiling(supplierListData.TotalSuppliers / (decimal)PageSize);
            IsLoadMoreVisible = _pageIndex < totalPages - 1;
        }

        protected override string GetScreenName() {
            var baseName = base.GetScreenName();

            // Appends the filter, so each filter is reported as its own screen, for example ending
            // in " - Archived".
            return $"{baseName} - {Filter}";
        }
    }

    /// <summary>
    /// Kept through UserSettingsHelper; a fresh instance defaults to the Active filter.
    /// </summary>
    public class SupplierListViewModelSettings {
        public SupplierListViewModelSettings() {
            Filter = SupplierListFilter.Active;
        }

        public SupplierListFilter Filter { get; set; }
    }
}
