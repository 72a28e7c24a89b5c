/*
 * Holds one page-accumulating list of invoices for the current status tab and search text, loaded
 * through InvoiceRequests and attached to the shared domain context. RefreshInvoices resets to the
 * first page and replaces the list, while GetMoreInvoices appends the next page. Both go through
 * the protected GetInvoices, which also decides whether more pages remain. The tab lives in a
 * settings object loaded once per instance, and only GetInvoicesAsync writes it back. The
 * remaining members open the invoice detail, the template screens or the options sheet on the same
 * workspace.
 */
using System;
using System.Threading.Tasks;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    /// <summary>
    /// Paged invoice list by status tab (Filter, kept in user settings) and search text; opens the
    /// invoice detail for editing or adding.
    /// </summary>
    public class InvoiceListViewModel : BaseMenuViewModel
    {
        /// <summary>
        /// Loaded when the instance is created. The Filter setter changes it only in memory, and
        /// only GetInvoicesAsync persists it.
        /// </summary>
        private readonly InvoiceListViewModelSettings _settings = UserSettingsHelper.LoadSettings<InvoiceListViewModelSettings>();
        private readonly IFeatureAccessService _featureAccessService;
        /// <summary>
        /// Zero-based index of the last page loaded into Invoices.
        /// </summary>
        private int _pageIndex;
        private object _selectedInvoiceId;
        private string _searchText;
        private bool _isLoadMoreVisible;

        [Obsolete]
        public InvoiceListViewModel(IWorkspace workspace)
            : base(workspace)
        {
            // Both constructors resolve the feature access service from AppContext rather than
            // taking it as a parameter.
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        }

        public InvoiceListViewModel(IFeatureFlagService featureFlagService, IPageNavigationService pageNavigationService)
            : base(pageNavigationService)
        {
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        }

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Invoices;

        public InvoiceListFilter Filter
        {
            get => _settings.Filter;
            set
            {
                if (_settings.Filter == value)
                    return;
                _settings.Filter = value;
                RaisePropertyChanged(nameof(Filter));
            }
        }

        public object SelectedInvoiceId
        {
            get => _selectedInvoiceId;
            set => SetProperty(ref _selectedInvoiceId, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        public int PageSize => InvoiceRequests.InvoiceListPageSize;

        public FastObservableCollection<InvoiceEntity> Invoices { get; } = new FastObservableCollection<InvoiceEntity>();

        public bool IsLoadMoreVisible
        {
            get => _isLoadMoreVisible;
            private set => SetProperty(ref _isLoadMoreVisible, value);
        }

        public string LoadMoreText => $"{AppStrings.ShowNext} {PageSize}";

        public string InvoiceHelpLink => SupportHelper.PageLinks.InvoiceList;

        public virtual void EditInvoice(InvoiceEntity invoice)
        {
            // Navigating is raised before the detail view model is created.
            Navigating?.Invoke();
            // The shown Invoices collection is handed to the detail view model.
            var viewModel = InvoiceDetailFactory.CreateInstance(Workspace, Invoices, null);
            viewModel.Edit(invoice);
        }

        public virtual async Task AddNewInvoice()
        {
            // When the current company's subscription is overdue, an alert is shown and no invoice
            // is created.
            if (AlertIfCurrentCompanySubscriptionOverdue())
                return;

            var viewModel = InvoiceDetailFactory.CreateInstance(Workspace, Invoices, null);
            await viewModel.AddNew();
        }

        public virtual bool CanChangeSelectedInvoice()
        {
            // Always true here; derived lists can override it to block a selection change.
            return true;
        }

        /// <summary>
        /// Saves the tab before loading so it is kept even when the request fails.
        /// </summary>
        public async Task GetInvoicesAsync(InvoiceListFilter filter)
        {
            _settings.Filter = filter;
            UserSettingsHelper.SaveSettings(_settings);
            RaisePropertyChanged(nameof(Filter));
            await RefreshInvoices();
        }

        public Task GetInvoices(InvoiceListFilter filter)
        {
            return GetInvoicesAsync(filter);
        }

        public async Task<bool> GetMoreInvoices()
        {
            // The index is advanced before the request, so the request asks for the next page. If
            // it fails, the index is restored and a later call retries the same page.
            _pageIndex++;
            if (!await GetInvoices(false, false))
            {
                _pageIndex--;
                return false;
            }

            return true;
        }

        public async Task<bool> RefreshInvoices()
        {
            _pageIndex = 0;
            return await GetInvoices(true);
        }

        protected virtual async Task<bool> GetInvoices(bool clear, bool showPageLoading = true)
        {
            // Paging loads pass false so the full-page loading state is not shown.
            if (showPageLoading)
                IsLoading = true;

            var invoiceListData = await InvoiceRequests.GetInvoiceList(_settings.Filter, _searchText, _pageIndex);
            if (invoiceListData != null)
            {
                // Fetched invoices are attached to the shared domain context before they are added
                // to the list.
                invoiceListData.AttachToDomainContext(MellatraDomainContext.Default);
                if (clear)
                {
                    // A new invoice open over the list stays in it: this reload may have been sent before it was added.
                    Invoices.Fill(Invoices.Where(i => i.EntityState == EntityState.Added).Concat(invoiceListData.AttachedInvoices));
                }
                else
                {
                    // Paging appends each fetched invoice after those already shown.
                    foreach (var invoice in invoiceListData.AttachedInvoices)
                        Invoices.Add(invoice);
                }

                // Worked example: with 45 invoices and a page size of 20, Ceiling(2.25) gives 3
                // pages. Index 0 and index 1 are below 2, so Load More stays visible, and at index
                // 2 it is hidden.
                var totalPageCount = (int)Math.Ceiling((decimal)invoiceListData.TotalInvoices / PageSize);
                IsLoadMoreVisible = _pageIndex < totalPageCount - 1;
            }

            // Runs whether or not the request returned data, so a failed load still clears the
            // loading state.
            if (showPageLoading)
                IsLoading = false;

            EndLoadingAnalytics();
            // A null result counts as failure, and the list and Load More state are left as they
            // were.
            return invoiceListData != null;
        }

        public void ShowOptions()
        {
            var actionItems = new ActionSheetItems(Workspace);
            // The template options are offered only when templates are available. Help is always
            // added.
            if (_featureAccessService.IsTemplatesAvailable())
            {
                actionItems.Add(AppStrings.CreateNewTemplate, CreateNewInvoiceTemplate, ActionSheetButtonType.Other);
                actionItems.Add(AppStrings.ViewAndManageTemplates, ManageInvoiceTemplates, ActionSheetButtonType.Other);
            }
            actionItems.AddHelp(ScreenName);
            actionItems.PresentActionSheet();
        }

        protected virtual void CreateNewInvoiceTemplate()
        {
            var viewModel = new NewItemTemplateViewModel<InvoiceTemplateEntity, InvoiceEntity>(Workspace, null, null);
            viewModel.AddNewTemplate();
            SendAnalyticsEvent(new AnalyticsEvent { Category = "InvoiceList", Label = "CreateNewTemplate", Action = "Click" });
        }

        protected virtual async void ManageInvoiceTemplates()
        {
            var viewModel = new InvoiceTemplateListViewModel(Workspace, null);
            // The modal is shown before its data loads, and the analytics event is sent only after
            // LoadData completes.
            viewModel.PresentModalView(TransitionAnimation.Slide);
            await viewModel.LoadData();
            SendAnalyticsEvent(new AnalyticsEvent { Category = "InvoiceList", Label = "ViewManageTemplates", Action = "Click" });
        }

        protected override async void OnLoadDefaultData()
        {
            // The success result of the refresh is not used here.
            await RefreshInvoices();
        }

        /// <summary>
        /// A new invoice is started only after the list has loaded; it is not awaited, so this task
        /// completes, and the caller pushes the list, before the new invoice opens over it.
        /// </summary>
        public async Task LoadDefaultDataAndAddNewInvoice()
        {
            // A failed load skips opening the new invoice.
            if (!await RefreshInvoices())
                return;

            _ = AddNewInvoice();
        }

        protected override string GetScreenName()
        {
            // The current tab is appended, for example " - Draft" for the Draft tab.
            return base.GetScreenName() + " - " + Filter;
        }
    }

    public class InvoiceListViewModelSettings
    {
        /// <summary>
        /// A fresh settings object starts on the Draft tab.
        /// </summary>
        public InvoiceListFilter Filter { get; set; } = InvoiceListFilter.Draft;
    }
}
