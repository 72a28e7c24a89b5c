/*
 * Lets the user pick a customer for an enquiry, either an existing match or a new customer
 * prefilled from the enquiry, and then opens a new job, quote or invoice copied from that enquiry
 * for the chosen customer. StartCustomerMatch must run first: it stores the enquiry and the
 * action, fills the placeholder Customer, loads the list and pushes the view. GetItems,
 * InitNewCustomer and SelectCustomer all read that stored state. Matches come from the enquiry
 * match request, and a non-empty search replaces them with active customers from the customer
 * list. Saving a new customer validates and submits it, then continues through SelectCustomer, the
 * same path as picking an existing match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Domain.Resources;
using Mellatra.Core.Extensions;

namespace JalneTia
{
    public class CustomerMatchListViewModel : ListBaseViewModel<CustomerEntity, CustomerMatchListFilter>
    {
        #region Event Handlers

        /// <summary>
        /// Raised at the end of every DoSave call, whether or not the submit succeeded.
        /// </summary>
        public EventHandler Saved;
        /// <summary>
        /// Raised only by a non-silent DoValidation in which at least one entity failed.
        /// </summary>
        public EventHandler ValidationFailed;
        /// <summary>
        /// Raised at the end of each GetItems call, including when the match request returned null.
        /// </summary>
        public EventHandler OnCustomerMatchDataLoaded;

        #endregion

        #region Constructor

        public CustomerMatchListViewModel(IWorkspace workspace)
            : base(workspace, UserSettingsHelper.LoadSettings<CustomerMatchListViewModelSettings>())
        {
            // The placeholder new customer is filled by StartCustomerMatch. OnFilterChanged adds
            // it to the domain context only while its state is Detached.
            Customer = new CustomerEntity();
        }

        #endregion

        #region Properties
        public override PageNavigationKey? NavigationKey => PageNavigationKey.Jobs;

        public CustomerEntity Customer { get; set; }

        private readonly EnquiryRequests _enquiryRequests = new EnquiryRequests();
        /// <summary>
        /// Set by StartCustomerMatch, and read by GetItems, InitNewCustomer and SelectCustomer, so
        /// StartCustomerMatch must be called before any of them.
        /// </summary>
        private EnquiryEntity _selectedEnquiry;
        /// <summary>
        /// Chooses which copy SelectCustomer opens. Only CopyToJob, CopyToQuote and CopyToInvoice
        /// are handled there.
        /// </summary>
        private EntityRelatedActions _actionToTake;

        #endregion

        #region Public Methods

            /// <summary>
            /// Writing Settings.Filter directly, rather than the Filter property, does not run
            /// OnFilterChanged, so the placeholder customer is neither added nor reverted here. The
            /// filter is set before the base load so that load starts on existing customers.
            /// </summary>
            protected override void OnLoadDefaultData()
            {
                Settings.Filter = CustomerMatchListFilter.UsingExistingCustomer;
                base.OnLoadDefaultData();
            }

            /// <summary>
            /// Fetches the matches for the stored enquiry and loads them into BaseEntities,
            /// replacing the list when clear is true and appending otherwise. It returns true only
            /// when the request returned data.
            /// </summary>
            protected override async Task<bool> GetItems(bool clear, bool showPageLoading = true)
            {
                //load data
                if (showPageLoading)
                {
                    InvokeOnMainThread(() =>
                    {
                        ShowBusyIndicator(AppStrings.LoadingCustomers);
                    });
                }
                // No paging details are sent: the request names only the enquiry and caps the
                // result at 100 customers.
                var matchCustomerQueryParams = new MatchCustomerQueryParams
                {
                    EnquiryId = _selectedEnquiry.Id,
                    MaxResults = 100
                };

                var matchedCustomersData = await _enquiryRequests.MatchCustomerAsync(matchCustomerQueryParams);
                if (matchedCustomersData != null)
                {
                    // A null result leaves the current list untouched, and GetItems then returns
                    // false.
                    LoadMatchedCustomers(matchedCustomersData, clear);
                }
                if (showPageLoading)
                {
                    HideBusyIndicator();
                }

                OnCustomerMatchDataLoaded?.Invoke(this, EventArgs.Empty);

                EndLoadingAnalytics();

                return matchedCustomersData != null;
            }

        /// <summary>
        /// The result is attached to the default domain context first, so its AttachedCustomers are
        /// the context's entities. Fill then replaces the list, while the loop appends to it.
        /// </summary>
        void LoadMatchedCustomers(CustomerEntityMatchQueryResult matchedCustomersData, bool clear)
        {
            matchedCustomersData.AttachToDomainContext(MellatraDomainContext.Default);
            if (clear)
            {
                BaseEntities.Fill(matchedCustomersData.AttachedCustomers);
            }
            else
            {
                foreach (var customer in matchedCustomersData.AttachedCustomers)
                {
                    BaseEntities.Add(customer);
                }
            }
        }

        /// <summary>
        /// Same steps as the other overload, for results from the customer list search.
        /// </summary>
        void LoadMatchedCustomers(CustomerListData customerListDate, bool clear)
        {
            customerListDate.AttachToDomainContext(MellatraDomainContext.Default);
            if (clear)
            {
                BaseEntities.Fill(customerListDate.AttachedCustomers);
            }
            else
            {
                foreach (var customer in customerListDate.AttachedCustomers)
                {
                    BaseEntities.Add(customer);
                }
            }
        }


        public async Task SelectCustomer(CustomerEntity customer)
        {
            // The wrapper carries the enquiry and the chosen action into the new detail screen.
            var wrappedaction = new ActionableWrapper(_selectedEnquiry, _actionToTake);
            // The match screen has done its part: the copy opens in its place, so closing the copy goes back to the enquiry.
            await PopViewFromWorkspaceAsync();

            // By this point the match screen has already been popped. Each case builds the detail
            // view model for the chosen customer and starts a new item, and any other action
            // throws.
            switch (_actionToTake)
            {

                case EntityRelatedActions.CopyToJob:
                    var jobDetailViewModel = new JobDetailViewModel(Workspace, customer, wrappedaction);
                    await jobDetailViewModel.AddNew();
                    break;
                case EntityRelatedActions.CopyToQuote:
                    var estimateDetailViewModel = new EstimateDetailViewModel(Workspace, customer, wrappedaction);
                    await estimateDetailViewModel.AddNew();
                    break;
                case EntityRelatedActions.CopyToInvoice:
                    var invoiceDetailViewModel = new InvoiceDetailViewModel(Workspace, customer, wrappedaction);
                    await invoiceDetailViewModel.AddNew();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();

            }

        }

        /// <summary>
        /// The enquiry and action must be stored before InitNewCustomer and LoadDefaultData,
        /// because both end up reading _selectedEnquiry. The view is pushed only after the data
        /// load has been started.
        /// </summary>
        public void StartCustomerMatch(EnquiryEntity enquiry, EntityRelatedActions actionToTake)
        {
            _selectedEnquiry = enquiry;

            _actionToTake = actionToTake;

            InitNewCustomer(Customer);

            LoadDefaultData();

            PushViewOnToWorkspace();
        }

        public async Task<IEnumerable> SearchForAddressAsync(string searchText)
        {
            return await SearchRequests.SearchForAddress(searchText);
        }

        /// <summary>
        /// With an empty search, the list returns to the enquiry's matches from page 0, and this
        /// branch returns false even when that reload succeeds. Otherwise it loads at most the
        /// first 25 active customers that match the search text, replacing the list, and returns
        /// whether any data came back.
        /// </summary>
        public async Task<bool> SearchCustomers()
        {

            //load data
            if (string.IsNullOrEmpty(PagingDetails.SearchQuery))
            {
                PagingDetails.PageIndex = 0;
                await GetItems(true);
                return false;
            }
            else
            {
                ShowBusyIndicator(AppStrings.LoadingCustomers);

                var customers = await CustomerRequests.GetCustomerList(CustomerListFilter.AllActive,
                    PagingDetails.SearchQuery, 0, 25);
                
                if (customers != null)
                {
                    LoadMatchedCustomers(customers, true);
                }
                HideBusyIndicator();

                EndLoadingAnalytics();

                return customers != null;
            }

        }
        #endregion

        /// <summary>
        /// Each call gives the customer a fresh Id. The helper defaults are applied first so that
        /// the enquiry's values written after them take precedence: the enquiry's email, phone (as
        /// the mobile number) and name, with the landline cleared.
        /// </summary>
        private void InitNewCustomer(CustomerEntity customer)
        {
            customer.Id = Guid.NewGuid();

            CustomerHelper.InitNewCustomer(customer);

            customer.Email = _selectedEnquiry.Email;
            customer.PhoneNumber = "";
            customer.MobileNumber = _selectedEnquiry.Phone;
            customer.CustomerName = _selectedEnquiry.Name;

            // The enquiry location is used for both the street and the formatted address.
            customer.PhysicalGeoAddress = new GeoAddress()
            {
                Street = _selectedEnquiry.Location,
                FormattedAddress = _selectedEnquiry.Location,
            };
        }

        /// <summary>
        /// Every dirty entity is validated, not just the first failing one, and deleted entities
        /// are skipped. An empty set counts as valid.
        /// </summary>
        private bool DoValidation(bool silent)
        {
            var valid = true;
            foreach (var entity in GetEntitiesToSave())
            {
                if (entity.EntityState == EntityState.Deleted)
                {
                    continue;
                }

                if (!Validator.Validate(entity, silent))
                {
                    valid = false;
                }
            }
            if (valid)
            {
                return true;
            }
            else
            {
                if (!silent)
                {
                    ValidationFailed?.Invoke(this, EventArgs.Empty);
                }
                return false;
            }
        }

        /// <summary>
        /// Because this method is async void, any exception is caught here. The busy indicator is
        /// hidden on every exit path.
        /// </summary>
        public async void SaveNewCustomer()
        {
            try
            {
                ShowBusyIndicator();

                if (!DoValidation(false))
                {
                    HideBusyIndicator();
                    return;
                }

                if (!await DoSave())
                {
                    HideBusyIndicator();
                    return;
                }

                ShowInfoBar(AppStrings.SaveComplete);

                // SelectCustomer pops this screen and opens the copy for the newly saved customer.
                await SelectCustomer(Customer);

                HideBusyIndicator();
            }
            catch (Exception ex)
            {
                HideBusyIndicator();
                ex.HandleException();
            }
        }

        /// <summary>
        /// Submits the customer together with its related dirty entities. When the submit fails and
        /// some entity reports a conflict, the edits are reverted and the user is alerted. Saved is
        /// raised in every case.
        /// </summary>
        private async Task<bool> DoSave()
        {
            var success = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave());
            if (!success)
            {
                var updateConflictEntities = GetEntitiesToSave().Where(e => e.EntityConflict != null);
                if (updateConflictEntities.Any())
                {

                    // Only the customer's own conflict decides whether the conflict is treated as
                    // a deletion.
                    var isDeleted = Customer.EntityConflict != null &&
                                    Customer.EntityConflict.IsDeleted;
                    HandleUpdateConflict(isDeleted);

                }
            }
            Saved?.Invoke(this, EventArgs.Empty);
            return success;
        }

        /// <summary>
        /// The unsaved changes are reverted first, so the context no longer holds the rejected
        /// edits. A deleted customer also closes the current view, when there is one, before the
        /// alert is shown.
        /// </summary>
        void HandleUpdateConflict(bool isDeleted)
        {
            //clean up
            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

            if (isDeleted)
            {
                //remove current view
                if (CurrentWorkspace != null)
                {
                    PopViewFromWorkspace();
                }

                //display error
                Alert(string.Format(AppStrings.UpdateConflictDeletedError, AppStrings.Customer));
            }
            else
            {
                //display error
                Alert(string.Format(AppStrings.UpdateConflictError, AppStrings.Customer));
            }
        }

        private IEnumerable<Entity> GetEntitiesToSave()
        {
            // Returns the customer plus the dirty entities linked to it through CustomerId.
            // SubmitChanges, RevertEntities and validation all use this same set.
            return MellatraDomainContext.Default.GetRelatedDirtyEntities(Customer, "CustomerId");
        }

        public override CustomerMatchListFilter Filter
        {
            get => base.Filter;
            // OnFilterChanged runs on every assignment, even when the value has not changed. The
            // Detached check keeps a repeated CreateNewCustomer from adding the customer twice.
            set
            {
                base.Filter = value;
                OnFilterChanged(value);
            }
        }

        /// <summary>
        /// Choosing to create a new customer adds the placeholder to the context, but only while it
        /// is untracked (Detached), so it is never added twice; the typed values of the ids set
        /// while it was detached are resolved then. Choosing any other filter reverts it.
        /// </summary>
        public void OnFilterChanged(CustomerMatchListFilter selectedValue)
        {
            if (selectedValue == CustomerMatchListFilter.CreateNewCustomer)
            {
                if (Customer.EntityState == EntityState.Detached)
                {
                    MellatraDomainContext.Default.Customers.Add(Customer);
                    Customer.Loaded(MellatraDomainContext.Default);
                }

            }
            else
            {
                MellatraDomainContext.Default.RevertEntity(Customer);
            }
        }
    }
}
