/*
 * Shows a paged, searchable list of customers filtered by a saved list filter, and opens detail
 * screens for editing or adding customers. RefreshCustomers resets to the first page and replaces
 * the list. GetMoreCustomers moves to the next page and appends to it. Both go through
 * GetCustomers, which asks CustomerRequests for one page using the current filter, search text,
 * page index and PageSize. LoadCustomers then attaches the result to the default domain context
 * and works out whether another page exists. The filter lives in a settings object that is loaded
 * when the view model is built.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Navigation.Interfaces;

using Microsoft.Maui.Controls;

namespace JalneTia
{
    public class CustomerListViewModel : BaseMenuViewModel
    {
        /// <summary>
        /// Loaded once per instance; only GetCustomersAsync writes it back through SaveSettings, so
        /// a change made through the Filter setter stays in memory.
        /// </summary>
        private readonly CustomerListViewModelSettings _settings = UserSettingsHelper.LoadSettings<CustomerListViewModelSettings>();

        private bool _isLoadMoreVisible;
        /// <summary>
        /// Zero-based index of the last page requested; it is reset to 0 on refresh and moved by
        /// one for each extra page.
        /// </summary>
        private int _pageIndex;
        private string _searchQuery;
        private string _buttonWithSearchTextCaption = AppStrings.AddNew;
        private object _selectedCustomerId;

        private Command<string> _addNewCustomerFromSearchCommand;
        private bool _isButtonWithSearchTextVisible;

        public object SelectedCustomerId
        {
            get => _selectedCustomerId;
            set => SetProperty(ref _selectedCustomerId, value);
        }

        /// <summary>
        /// Fills the caption with PageSize, so it currently reads with 20.
        /// </summary>
        public string LoadMoreText => string.Format(AppStrings.ShowNextCustomers, PageSize);
        public string CustomerHelpLink => SupportHelper.PageLinks.CustomerList;

        public string AddNewFromSearchButtonText => string.Format(AppStrings.CustomerSearchAddButtonWithText, SearchText);

        /// <summary>
        /// The command is created on first read and cached, so every later read returns the same
        /// instance.
        /// </summary>
        public ICommand AddNewCustomerFromSearchCommand => _addNewCustomerFromSearchCommand ?? (_addNewCustomerFromSearchCommand = new Command<string>(async searchText => await AddNewCustomer(searchText)));
        public override PageNavigationKey? NavigationKey => PageNavigationKey.Customers;

        public CustomerListFilter Filter
        {
            get => _settings.Filter;
            // Returns without raising a change when the value is unchanged; it does not save the
            // settings.
            set
            {
                if (_settings.Filter == value)
                    return;

                _settings.Filter = value;
                RaisePropertyChanged(nameof(Filter));
            }
        }

        public string SearchText
        {
            get => _searchQuery;
            set
            {
                // The add-from-search caption embeds SearchText, so it is refreshed only when
                // SetProperty reports a real change.
                if (SetProperty(ref _searchQuery, value))
                    RaisePropertyChanged(nameof(AddNewFromSearchButtonText));
            }
        }

        public int PageSize => 20;

        public event Action CustomersLoaded;

        public bool IsLoadMoreVisible
        {
            get => _isLoadMoreVisible;

            private set => SetProperty(ref _isLoadMoreVisible, value);
        }

        public FastObservableCollection<CustomerEntity> Customers { get; } = new FastObservableCollection<CustomerEntity>();

        public bool IsButtonWithSearchTextVisible
        {
            get => _isButtonWithSearchTextVisible;
            set => SetProperty(ref _isButtonWithSearchTextVisible, value);
        }

        public string ButtonWithSearchTextCaption
        {
            get => _buttonWithSearchTextCaption;
            set => SetProperty(ref _buttonWithSearchTextCaption, value);
        }

        [Obsolete]
        public CustomerListViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public CustomerListViewModel(IFeatureFlagService featureFlagService, IPageNavigationService pageNavigationService) : base(pageNavigationService)
        {
        }

        protected override async void OnLoadDefaultData()
        {
            await RefreshCustomers();
        }

        /// <summary>
        /// Creating a customer depends on the refresh succeeding, because RefreshCustomers returns
        /// false when no list data came back.
        /// </summary>
        public async void LoadDefaultDataAndAddNewCustomer()
        {
            // load customers here, so that empty state of list is handled properly
            if (!await RefreshCustomers())
                return;

            await AddNewCustomer();
        }

        public virtual async void EditCustomer(CustomerEntity customer)
        {
            Navigating?.Invoke();

            // The detail view model gets the live Customers collection, so edits made there can be
            // reflected in this list.
            CustomerDetailViewModel viewModel = new CustomerDetailViewModel(Workspace, Customers);
            await viewModel.Edit(customer, true);
        }

        /// <summary>
        /// Returns before opening anything when AlertIfCurrentCompanySubscriptionOverdue reports
        /// true. After a save, an Archived filter is switched to AllActive.
        /// </summary>
        public virtual async Task AddNewCustomer(string customerName = null)
        {
            if (AlertIfCurrentCompanySubscriptionOverdue())
                return;

            CustomerDetailViewModel viewModel = new CustomerDetailViewModel(Workspace, Customers);
            await viewModel.AddNew(customerName);

            viewModel.Saved += (s, e) =>
            {
                if (Filter == CustomerListFilter.Archived)
                    Filter = CustomerListFilter.AllActive;
            };
        }

        public virtual bool CanChangeSelectedCustomer()
        {
            return true;
        }

        /// <summary>
        /// The filter is stored and persisted first, so GetCustomers, which reads _settings.Filter,
        /// requests the list for the new filter.
        /// </summary>
        public async Task GetCustomersAsync(CustomerListFilter filter)
        {
            _settings.Filter = filter;
            UserSettingsHelper.SaveSettings(_settings);

            RaisePropertyChanged(nameof(Filter));
            await RefreshCustomers();
        }

        /// <summary>
        /// Appends the next page without the full-page loading indicator; the page index is
        /// stepped back if the request fails.
        /// </summary>
        public async Task<bool> GetMoreCustomers()
        {
            _pageIndex++;
            if (!await GetCustomers(false, false))
            {
                _pageIndex--;
                return false;
            }

            return true;
        }

        public async Task<bool> RefreshCustomers()
        {
            _pageIndex = 0;
            return await GetCustomers(true);
        }

        /// <summary>
        /// A null response counts as failure: the list stays as it was, but CustomersLoaded and
        /// EndLoadingAnalytics still run. IsLoading is set and cleared only when showPageLoading is
        /// true.
        /// </summary>
        protected virtual async Task<bool> GetCustomers(bool clear, bool showPageLoading = true)
        {
            if (showPageLoading)
                IsLoading = true;

            var customerListData = await CustomerRequests.GetCustomerList(_settings.Filter, _searchQuery, _pageIndex, PageSize);

            if (customerListData != null)
                LoadCustomers(customerListData, clear);

            if (showPageLoading)
                IsLoading = false;

            CustomersLoaded?.Invoke();
            EndLoadingAnalytics();

            return customerListData != null;
        }

        private void LoadCustomers(CustomerListData customerListData, bool clear)
        {
            customerListData.AttachToDomainContext(MellatraDomainContext.Default);

            if (clear)
                Customers.Fill(customerListData.AttachedCustomers);
            else
                foreach (var customer in customerListData.AttachedCustomers)
                    Customers.Add(customer);

            // The decimal cast stops integer division from rounding down. For 45 customers, 45/20
            // = 2.25 rounds up to 3 pages, so Load more shows on pages 0 and 1 and hides on page
            // 2. For 0 customers the page count is 0, and 0 < -1 is false, so it stays hidden.
            int totalNumberOfPages = (int)Math.Ceiling((decimal)customerListData.TotalCustomers / PageSize);
            IsLoadMoreVisible = _pageIndex < totalNumberOfPages - 1;
        }

        public async Task SearchCustomerAsync(string searchText)
        {
            SearchText = searchText;
            // Raised again here because the SearchText setter skips the notification when the text
            // is unchanged.
            RaisePropertyChanged(nameof(AddNewFromSearchButtonText));
            await RefreshCustomers();
        }

        protected override string GetScreenName()
        {
            var screenName = base.GetScreenName();
            // Adds the current filter to the base screen name, giving "<base> - AllActive" for
            // example.
            return $"{screenName} - {Filter}";
        }
    }

    /// <summary>
    /// Holds the persisted list filter, which starts as AllActive when the object is constructed.
    /// </summary>
    public class CustomerListViewModelSettings
    {
        public CustomerListViewModelSettings()
        {
            Filter = CustomerListFilter.AllActive;
        }

        public CustomerListFilter Filter { get; set; }
    }
}
