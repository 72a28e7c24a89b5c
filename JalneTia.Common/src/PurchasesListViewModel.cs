/*
 * Lists purchase orders or supplier invoices one page at a time. The saved Filter chooses the kind
 * of document (through PurchasesListMode) and the status sent with each list request.
 * SetPurchasesAsync only switches and saves the tab, so GetPurchases(filter) follows it with
 * RefreshPurchases. RefreshPurchases goes back to page zero and replaces the list, while
 * GetMorePurchases asks for the next page, appends it, and steps the page back when no data comes.
 * Both paths share _pageIndex and the Purchases collection, and that collection is also handed to
 * the detail view models that edit or add a purchase.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    /// <summary>
    /// Paged list of purchase orders or supplier invoices (bills); the tab (Filter, kept in user
    /// settings) decides which of the two is listed and with which status.
    /// </summary>
    public class PurchasesListViewModel : BaseMenuViewModel
    {
        /// <summary>
        /// Loaded once when the view model is built. Filter reads and writes this object directly,
        /// and it is written back to storage only in SetPurchasesAsync.
        /// </summary>
        private readonly PurchasesListViewModelSettings _settings = UserSettingsHelper.LoadSettings<PurchasesListViewModelSettings>();
        /// <summary>
        /// Zero-based page number sent with every list request. RefreshPurchases resets it to 0 and
        /// GetMorePurchases moves it forward.
        /// </summary>
        private int _pageIndex;
        private object _selectedEntityId;
        private Entity _selectedPurchase;
        private string _searchText;
        private bool _isLoadMoreVisible;

        [Obsolete]
        public PurchasesListViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public PurchasesListViewModel(IFeatureFlagService featureFlagService, IPageNavigationService pageNavigationService) : base(pageNavigationService)
        {
        }

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Purchases;

        public string Route => nameof(PageNavigationKey.Purchases);

        public PurchasesListFilter Filter
        {
            get => _settings.Filter;
            set
            {
                // An equal value returns early, so no change notifications are raised.
                if (_settings.Filter == value)
                    return;
                _settings.Filter = value;
                RaisePropertyChanged(nameof(Filter));
                // PurchasesListMode is computed from Filter, so bindings to it are told as well.
                RaisePropertyChanged(nameof(PurchasesListMode));
            }
        }

        /// <summary>
        /// Only DraftPurchaseOrders and AllPurchaseOrders give PurchaseOrders mode. Any other
        /// filter value, for example DraftSupplierInvoices, gives SupplierInvoices.
        /// </summary>
        public PurchasesListMode PurchasesListMode => Filter == PurchasesListFilter.DraftPurchaseOrders || Filter == PurchasesListFilter.AllPurchaseOrders
            ? PurchasesListMode.PurchaseOrders
            : PurchasesListMode.SupplierInvoices;

        public object SelectedEntityId
        {
            get => _selectedEntityId;
            set => SetProperty(ref _selectedEntityId, value);
        }

        public Entity SelectedPurchase
        {
            get => _selectedPurchase;
            set => SetProperty(ref _selectedPurchase, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        public int PageSize => PurchasesRequests.PurchaseListPageSize;

        public FastObservableCollection<Entity> Purchases { get; } = new FastObservableCollection<Entity>();

        public bool IsLoadMoreVisible
        {
            get => _isLoadMoreVisible;
            private set => SetProperty(ref _isLoadMoreVisible, value);
        }

        public bool CanAccessPurchaseOrders => AppContext.Current.StaffMember.Role.CanAccessPurchases;

        public bool CanAccessCostsAndBills => AppContext.Current.StaffMember.Role.CanAccessPurchases;

        public string SearchCaption => PurchasesListMode == PurchasesListMode.PurchaseOrders ? AppStrings.SearchForPurchaseOrder : AppStrings.SearchForSupplierInvoice;

        public string NoItemsCaption => PurchasesListMode == PurchasesListMode.PurchaseOrders ? AppStrings.NoPurchaseOrders : AppStrings.SupplierInvoiceEmptyStateAllTitle;

        /// <summary>
        /// If PageSize were 25, this would read as ShowNext followed by " 25".
        /// </summary>
        public string LoadMoreText => $"{AppStrings.ShowNext} {PageSize}";

        public string LoadingMoreText => AppStrings.Loading;

        public string PurchaseOrderHelpLink => SupportHelper.PageLinks.PurchaseOrderList;

        public string SupplierInvoiceHelpLink => SupportHelper.PageLinks.SupplierInvoiceList;

        public virtual void EditPurchase(Entity purchase)
        {
            // Navigating is raised before the type checks, so it fires even when the entity is
            // neither a purchase order nor a supplier invoice and no screen opens.
            Navigating?.Invoke();
            if (purchase is PurchaseOrderEntity purchaseOrder)
                new PurchaseOrderDetailViewModel(Workspace, Purchases).Edit(purchaseOrder);
            else if (purchase is SupplierInvoiceEntity supplierInvoice)
                new SupplierInvoiceDetailViewModel(Workspace, Purchases).Edit(supplierInvoice);
        }

        /// <summary>
        /// async void, so callers cannot await it. Nothing is created when the overdue-subscription
        /// alert is shown.
        /// </summary>
        public virtual async void AddNewPurchase()
        {
            if (AlertIfCurrentCompanySubscriptionOverdue())
                return;

            if (PurchasesListMode == PurchasesListMode.PurchaseOrders)
                await new PurchaseOrderDetailViewModel(Workspace, Purchases).AddNew();
            else
                await new SupplierInvoiceDetailViewModel(Workspace, Purchases).AddNew();
        }

        /// <summary>
        /// Always allows the change here; subclasses may override it to block a change of
        /// selection.
        /// </summary>
        public virtual bool CanChangeSelectedPurchase()
        {
            return true;
        }

        /// <summary>
        /// Switches the tab without loading; the caller refreshes.
        /// </summary>
        public Task SetPurchasesAsync(PurchasesListFilter filter)
        {
            // Setting Filter first raises the change notifications; the settings are then saved so
            // the chosen tab is kept for the next launch.
            Filter = filter;
            UserSettingsHelper.SaveSettings(_settings);
            return Task.CompletedTask;
        }

        public async void GetPurchases(PurchasesListFilter filter)
        {
            // The tab switch completes synchronously, and the reload then starts from page zero
            // with the new filter.
            await SetPurchasesAsync(filter);
            await RefreshPurchases();
        }

        public async Task<bool> GetMorePurchases()
        {
            // The index is raised before the request because GetPurchases reads _pageIndex to pick
            // the page.
            _pageIndex++;
            if (!await GetPurchases(false, false))
            {
                // No data came back, so the index is restored and the next try asks for the same
                // page again.
                _pageIndex--;
                return false;
            }

            return true;
        }

        public async Task<bool> RefreshPurchases()
        {
            // Page zero, with clear set, so the collection is replaced rather than appended to.
            _pageIndex = 0;
            return await GetPurchases(true);
        }

        /// <summary>
        /// clear replaces the collection instead of appending to it, and showPageLoading controls
        /// whether IsLoading is toggled. The result is false only when the request returned null,
        /// and in that case the collection and IsLoadMoreVisible are left as they were.
        /// </summary>
        protected virtual async Task<bool> GetPurchases(bool clear, bool showPageLoading = true)
        {
            if (showPageLoading)
                IsLoading = true;

            IEnumerable<Entity> items = null;
            var total = 0;
            if (PurchasesListMode == PurchasesListMode.PurchaseOrders)
            {
                // Only the draft tab maps to Draft; AllPurchaseOrders maps to All.
                var filter = Filter == PurchasesListFilter.DraftPurchaseOrders ? PurchaseOrderListFilter.Draft : PurchaseOrderListFilter.All;
                var data = await PurchasesRequests.GetPurchaseOrderList(filter, _searchText, _pageIndex);
                if (data != null)
                {
                    // The response is attached to the shared default domain context before its
                    // attached purchase orders are read.
                    data.AttachToDomainContext(MellatraDomainContext.Default);
                    items = data.AttachedPurchaseOrders;
                    total = data.TotalPurchaseOrders;
                }
            }
            else
            {
                var filter = Filter == PurchasesListFilter.DraftSupplierInvoices ? SupplierInvoiceListFilter.Draft : SupplierInvoiceListFilter.All;
                var data = await PurchasesRequests.GetSupplierInvoiceList(filter, _searchText, _pageIndex);
                if (data != null)
                {
                    data.AttachToDomainContext(MellatraDomainContext.Default);
                    items = data.AttachedSupplierInvoices;
                    total = data.TotalSupplierInvoices;
                }
            }

            if (items != null)
            {
                // Fill replaces the whole contents for a refresh; a load-more adds the page's
                // items at the end.
                if (clear)
                    Purchases.Fill(items);
                else
                    foreach (var item in items)
                        Purchases.Add(item);

                // Last page index = ceiling(total / PageSize) - 1, computed in decimal to avoid
                // integer division. For example, with total 45 and PageSize 20, ceiling(2.25) = 3,
                // so the button shows on pages 0 and 1 and hides on page 2. With total 0 the limit
                // is -1, so it is hidden.
                IsLoadMoreVisible = _pageIndex < (int)Math.Ceiling((decimal)total / PageSize) - 1;
            }

            if (showPageLoading)
                IsLoading = false;

            // Runs after every load, including a load-more and a load that returned no data.
            EndLoadingAnalytics();
            return items != null;
        }

        protected override async void OnLoadDefaultData()
        {
            // The first appearance loads page zero of the saved tab.
            await RefreshPurchases();
        }

        protected override string GetScreenName()
        {
            // The filter's enum name is appended to the screen name, for example "... -
            // DraftPurchaseOrders".
            return base.GetScreenName() + " - " + Filter;
        }
    }

    public class PurchasesListViewModelSettings
    {
        /// <summary>
        /// The tab shown to a user who has no saved settings yet.
        /// </summary>
        public PurchasesListFilter Filter { get; set; } = PurchasesListFilter.DraftPurchaseOrders;
    }
}
