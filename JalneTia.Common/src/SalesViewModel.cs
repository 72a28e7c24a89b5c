/*
 * Shows a sales summary and opens the enquiry, quote or invoice list through the route service.
 * LoadSummaryAsync fills Summary when the default data loads and again on refresh. Open checks the
 * section's permission, then gives the new list view model this tab's workspace before showing it.
 */
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Sales;

namespace JalneTia
{
    /// <summary>
    /// The "Sales" tab: counts of enquiries, quotes and invoices by state, each section opening its
    /// list when the user may see it.
    /// </summary>
    public class SalesViewModel : BaseMenuViewModel
    {
        private readonly ISalesService _salesService;
        private readonly IRouteService _routeService;
        private readonly IFeatureAccessService _featureAccessService;
        private readonly IRolePermissionService _rolePermissionService;
        /// <summary>
        /// Starts as an empty summary, so bindings have an object to read before the first load
        /// finishes.
        /// </summary>
        private SalesSummaryData _summary = new SalesSummaryData();

        public SalesViewModel(ISalesService salesService, IRouteService routeService, IFeatureAccessService featureAccessService, IRolePermissionService rolePermissionService, IPageNavigationService pageNavigationService)
            : base(pageNavigationService)
        {
            _salesService = salesService;
            _routeService = routeService;
            _featureAccessService = featureAccessService;
            _rolePermissionService = rolePermissionService;
        }

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Sales;

        public SalesSummaryData Summary
        {
            get => _summary;
            private set => SetProperty(ref _summary, value);
        }

        public bool CanAccessEnquiries => _featureAccessService.CanAccessEnquiries();
        public bool CanAccessQuotes => _rolePermissionService.CanAccessEstimates();
        public bool CanAccessInvoices => _rolePermissionService.CanAccessInvoices();

        /// <summary>
        /// A new command is built on every read, and the permission is checked when the command
        /// runs, not when it is built.
        /// </summary>
        public IRelayCommand OpenEnquiriesCommand => new RelayCommand(() => Open("/enquiries", CanAccessEnquiries));
        public IRelayCommand OpenQuotesCommand => new RelayCommand(() => Open("/quotes", CanAccessQuotes));
        public IRelayCommand OpenInvoicesCommand => new RelayCommand(() => Open("/invoices", CanAccessInvoices));
        /// <summary>
        /// Runs the same load as the first appearance.
        /// </summary>
        public IAsyncRelayCommand RefreshCommand => new AsyncRelayCommand(LoadSummaryAsync);

        protected override async void OnLoadDefaultData()
        {
            await LoadSummaryAsync();
        }

        /// <summary>
        /// The summary comes from the dashboard data; when that fails every count reads zero.
        /// </summary>
        public async Task LoadSummaryAsync()
        {
            IsLoading = true;
            // Summary is replaced as a whole, so one change notification refreshes every count.
            Summary = await _salesService.GetSalesSummary();
            IsLoading = false;
            EndLoadingAnalytics();
        }

        private void Open(string route, bool canAccess)
        {
            // Without permission the tap does nothing at all: no message is shown and no view
            // model is created.
            if (!canAccess)
            {
                return;
            }

            var viewModel = _routeService.GetViewModel(route);
            // GetViewModel gives the view model the main workspace; this line replaces it with
            // this tab's workspace so the list opens in the same stack.
            viewModel.Workspace = Workspace;
            viewModel.OpenView(TransitionAnimation.Slide);
        }
    }
}
