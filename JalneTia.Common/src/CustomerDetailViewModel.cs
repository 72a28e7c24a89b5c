/*
 * Backs the customer detail screen: it loads or creates a customer, opens its view, and saves,
 * cancels, archives, restores or deletes that customer together with its related dirty entities in
 * the default domain context. Edit sets Customer, can refresh it from the server, and opens the
 * view, and AddNew builds a fresh customer and then calls Edit. Saving goes through DoValidation,
 * then DoSave, which submits GetEntitiesToSave and, on a conflict, reverts and reloads. The note,
 * job, invoice, estimate, email and directions actions first call EnsureChangesAreSaved, so those
 * screens start from a saved customer. The optional list passed in is kept in step with adds,
 * cancels and deletes.
 */
using System.Collections;
using System.ComponentModel;
using Mellatra.Core.Application.Messaging.Models.Utilities;
using JalneTia.Common.Application.Email.Interfaces;
using JalneTia.Common.Application.Email.Models;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    public class CustomerDetailViewModel : ViewModel
    {

        private readonly IFeatureAccessService _featureAccessService;
        private readonly IMessagingService _messagingService;
        private readonly IEmailService _emailService;
        /// <summary>
        /// Optional list that is updated as customers are added, cancelled or deleted; every use
        /// goes through ?. so a null list simply skips those updates.
        /// </summary>
        private FastObservableCollection<CustomerEntity> _list;
        private CustomerEntity _customer;
        /// <summary>
        /// Cache filled on first read of CustomerEmailModes, so GetAllEmailModes runs at most once
        /// per view model.
        /// </summary>
        private CustomerEmailMode[] _customerEmailModes;

        public override bool IsDetailView => true;

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Customers;

        public CustomerEntity Customer
        {
            get => _customer;
            // Moves the PropertyChanged handler from the old customer to the new one, so only the
            // current customer's CanUpdate changes refresh CanAddNewItemFromTemplate and a
            // replaced customer no longer calls back.
            protected set
            {
                if (_customer is not null)
                    _customer.PropertyChanged -= CustomerPropertyChanged;

                SetProperty(ref _customer, value);

                if (_customer is not null)
                    _customer.PropertyChanged += CustomerPropertyChanged;
            }
        }

        /// <summary>
        /// CanAddNewItemFromTemplate is computed from Customer.CanUpdate, so a CanUpdate change on
        /// the customer must be passed on as a change of that property.
        /// </summary>
        private void CustomerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Customer.CanUpdate))
                RaisePropertyChanged(nameof(CanAddNewItemFromTemplate));
        }

        /// <summary>
        /// When the accounting software cannot update contact CIS, the section shows only if the
        /// customer has CIS enabled; when it can, the section always shows. Example: no update
        /// support and CISEnabled false gives false, while with update support it gives true
        /// whatever CISEnabled is.
        /// </summary>
        public bool ShowCISSection => !AccountingSoftwareManager.CanUpdateContactCIS() ? Customer?.CISEnabled == true : true;

        public bool CanEditCISSection => AccountingSoftwareManager.CanUpdateContactCIS();

        public RecurringDayOfMonth[] DaysOfMonth => RecurringDayOfMonth.All;

        public DueDateScheduleType[] DueDateScheduleTypes => DueDateScheduleType.All;

        public TaxCalculationMethod[] TaxCalculationMethods => TaxCalculationMethod.All;

        public CustomerEmailMode[] CustomerEmailModes
        {
            get
            {
                if (_customerEmailModes is null)
                    _customerEmailModes = CustomerEmailMode.GetAllEmailModes();

                return _customerEmailModes;
            }
        }

        /// <summary>
        /// These virtual switches let derived view models change navigation:
        /// ClearWorkspaceBeforePushingView is read when the view is pushed, and
        /// PopViewFromWorkspaceWhenDone decides whether Save and Cancel close the view.
        /// </summary>
        public virtual bool UseTransitionAnimations => true;

        public bool DismissViewWithAnimation { get; set; }

        public virtual bool ClearWorkspaceBeforePushingView => false;

        public virtual bool PopViewFromWorkspaceWhenDone => true;

        /// <summary>
        /// Saved follows every DoSave call, whatever its result; Deleted follows only a successful
        /// delete save; ValidationFailed fires only on non-silent validation failure; Cancelled
        /// ends each Cancel.
        /// </summary>
        public event EventHandler Saved;

        public event EventHandler Cancelled;

        public event EventHandler Deleted;

        public event EventHandler ValidationFailed;

        /// <summary>
        /// Email modes can be changed only when the system-wide email mode is LinkOnly.
        /// </summary>
        public bool CanUpdateEmailMode => AppContext.Current.SystemOptions.EmailModeEnum == EmailModeType.LinkOnly;

        public bool CanAddNewItemFromTemplate => Customer.CanUpdate && _featureAccessService.IsTemplatesAvailable();

        public CustomerDetailViewModel(IWorkspace workspace, FastObservableCollection<CustomerEntity> list) : base(workspace)
        {
            // Services come from the application container rather than the constructor;
            // DismissViewWithAnimation starts true so popping slides unless a caller turns it off.
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            _messagingService = AppContext.GetService<IMessagingService>();
            _emailService = AppContext.GetService<IEmailService>();
            _list = list;
            DismissViewWithAnimation = true;
        }

        /// <summary>
        /// Customer is set before the server fetch so the view model tracks it at once. If the
        /// fetch is refused or finds the customer deleted, the method returns without setting email
        /// modes or opening the view.
        /// </summary>
        public async Task Edit(CustomerEntity customer, bool getCustomerDetail = true)
        {
            Customer = customer;
            if (getCustomerDetail)
            {
                if (!await GetCustomerDetail(customer))
                    return;
            }

            // Invoice and estimate modes are matched by Id, job service report and form modes by
            // EmailModeType; when no mode matches, FirstOrDefault leaves the property null.
            customer.CustomerInvoiceEmailMode = CustomerEmailModes.FirstOrDefault(c => c.Id == customer.InvoiceEmailMode);
            customer.CustomerEstimateEmailMode = CustomerEmailModes.FirstOrDefault(c => c.Id == customer.EstimateEmailMode);
            customer.CustomerJobServiceReportEmailMode = CustomerEmailModes.FirstOrDefault(c => c.EmailModeType == customer.JobServiceReportEmailMode);
            customer.CustomerFormEmailMode = CustomerEmailModes.FirstOrDefault(c => c.EmailModeType == customer.FormEmailMode);
            OpenView();
        }

        public async Task<CustomerEntity> AddNew(string customerName = null)
        {
            return await DoAddNew(customerName);
        }

        /// <summary>
        /// A non-empty name is copied onto the new customer; null or empty leaves the name unset.
        /// The customer is registered and defaulted before being added to the list, and Edit is
        /// told not to fetch details because the server has no record of it yet.
        /// </summary>
        private async Task<CustomerEntity> DoAddNew(string customerName = null)
        {
            var newCustomer = new CustomerEntity();

            if (!string.IsNullOrEmpty(customerName))
            {
                newCustomer.CustomerName = customerName;
            }

            InitNewCustomer(newCustomer);

            _list?.Add(newCustomer);

            await Edit(newCustomer, false);
            return newCustomer;
        }

        /// <summary>
        /// The new Guid is assigned before the customer is added to the domain context's Customers
        /// set, and CustomerHelper then fills the defaults from system options.
        /// </summary>
        private void InitNewCustomer(CustomerEntity customer)
        {
            customer.Id = Guid.NewGuid();
            MellatraDomainContext.Default.Customers.Add(customer);

            CustomerHelper.InitNewCustomer(customer);
        }

        /// <summary>
        /// A picked contact overwrites name, email and phone numbers even when those contact values
        /// are empty, but the physical address is replaced only when the contact has one; a
        /// cancelled pick (null) changes nothing.
        /// </summary>
        public async Task ChooseFromContacts()
        {
            var contact = await ServiceManager.ContactsService.PickContactAsync();

            if (contact != null)
            {
                Customer.CustomerName = contact.DisplayName;
                Customer.Email = contact.WorkEmail;
                Customer.PhoneNumber = contact.Phone;
                Customer.FaxNumber = contact.Fax;
                Customer.MobileNumber = contact.Mobile;
                if (contact.PhysicalAddress != null)
                {
                    Customer.PhysicalGeoAddress = contact.PhysicalAddress;
                }
            }
        }

        public void CopyPhysicalAddressFromPostal()
        {
            // The source address is cloned so the two address properties never share one
            // GeoAddress instance; a missing source address sets the target to null.
            Customer.PhysicalGeoAddress = (GeoAddress)Customer?.PostalGeoAddress?.Clone();
        }

        public void CopyPostalAddressFromPhysical()
        {
            Customer.PostalGeoAddress = (GeoAddress)Customer?.PhysicalGeoAddress?.Clone();
        }

        public async Task<PriceGroupEntity> AddNewPriceGroup()
        {
            return await SettingsHelper.AddNewPricingLevel(Workspace);
        }

        public async Task<bool> AddNewDocumentFormat()
        {
            // Only the first item of the returned tuple, the success flag, is passed back.
            return (await SettingsHelper.AddNewDocumentTheme(Workspace)).Item1;
        }

        /// <summary>
        /// Returns true only when the server returned the customer and it was attached to the
        /// default domain context; false means the caller should stop.
        /// </summary>
        private async Task<bool> GetCustomerDetail(CustomerEntity customer)
        {
            //If this is being called from login page just return false 
            //before we call GetCustomerDetail with busy indicator blocking things
            if (AppContext.Current.ViewModelStack.IsLoginTypeViewModelOnTop())
                return false;

            // The finally block hides the busy indicator on every exit from the try, including the
            // deleted-customer return and any exception.
            ShowBusyIndicator();
            try
            {
                // A null result means the customer no longer exists on the server, so the user is
                // told it was deleted.
                var customerId = await CustomerRequests.GetCustomerDetail(customer);

                if (customerId is null)
                {
                    await AlertAsync(string.Format(AppStrings.ObjectDeletedError, AppStrings.Customer));
                    return false;
                }

                customerId.AttachToDomainContext(MellatraDomainContext.Default);
            }
            finally
            {
                HideBusyIndicator();
            }

            return true;
        }

        public override void PushViewOnToWorkspace()
        {
            // When ClearWorkspaceBeforePushingView is true and ClearViews returns false, no view
            // is pushed at all.
            var animationType = UseTransitionAnimations ? TransitionAnimation.Slide : TransitionAnimation.None;

            if (ClearWorkspaceBeforePushingView)
            {
                if (Workspace.ClearViews(this))
                {
                    PushViewOnToWorkspace(animationType);
                    return;
                }
            }
            else
            {
                PushViewOnToWorkspace(animationType);
            }
        }

        /// <summary>
        /// Before the base close, the list is told to redraw and a RefreshListMessage is sent so
        /// other customer lists pick up the edits.
        /// </summary>
        public override void CloseView(TransitionAnimation transitionAnimation = TransitionAnimation.Slide)
        {
            _list?.RaiseCollectionChanged();
            _messagingService.Send(new RefreshListMessage());
            base.CloseView(transitionAnimation);
        }

        public override bool PopViewFromWorkspace()
        {
            // The pop slides only when both UseTransitionAnimations and DismissViewWithAnimation
            // are true; otherwise it is instant.
            var animationType = UseTransitionAnimations && DismissViewWithAnimation ? TransitionAnimation.Slide : TransitionAnimation.None;
            return PopViewFromWorkspace(animationType);
        }

        /// <summary>
        /// Entities marked Deleted are skipped, and All stops at the first invalid entity, so later
        /// entities are not validated in that pass; an empty set counts as valid. In silent mode
        /// ValidationFailed is not raised.
        /// </summary>
        private bool DoValidation(bool silent)
        {
            var valid = GetEntitiesToSave()
                .Where(entity => entity.EntityState != EntityState.Deleted)
                .All(entity => Validator.Validate(entity, silent));

            if (!valid && !silent)
                ValidationFailed?.Invoke(this, EventArgs.Empty);

            return valid;
        }

        /// <summary>
        /// Entry point for the UI: it closes the view only if PopViewFromWorkspaceWhenDone is true
        /// and shows the completion bar only when the save succeeded.
        /// </summary>
        public async void Save()
        {
            if (!await Save(PopViewFromWorkspaceWhenDone))
                return;

            ShowInfoBar(AppStrings.SaveComplete);
        }

        public async Task<bool> Save(bool close)
        {
            if (!DoValidation(false))
                return false;

            return await DoSave(close);
        }

        /// <summary>
        /// On success the view closes when asked. On failure with an entity conflict, the
        /// customer's own conflict decides between the deleted and the changed handling; a failure
        /// with no conflict only returns false.
        /// </summary>
        private async Task<bool> DoSave(bool close)
        {
            var result = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave());

            if (result)
            {
                if (close)
                    CloseView();
            }
            else if (GetEntitiesToSave().Where(e => e.EntityConflict is not null).Any())
            {
                var isDeleted = Customer.EntityConflict is not null && Customer.EntityConflict.IsDeleted;
                await HandleUpdateConflict(isDeleted);
            }

            RaiseSaved();
            return result;
        }

        /// <summary>
        /// All pending related changes are reverted first, so the screen is left with no unsaved
        /// edits. A deleted customer is removed from the list and its view closed if it is still in
        /// a workspace; otherwise the customer is reloaded from the server before the user is
        /// alerted.
        /// </summary>
        private async Task HandleUpdateConflict(bool isDeleted)
        {
            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

            if (isDeleted)
            {
                _list?.Remove(Customer);

                if (CurrentWorkspace is not null)
                    CloseView();

                await AlertAsync(string.Format(AppStrings.UpdateConflictDeletedError, AppStrings.Customer));
            }
            else
            {
                await GetCustomerDetail(Customer);
                await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.Customer));
            }
        }

        /// <summary>
        /// Collects the customer and the dirty entities linked to it through CustomerId; each call
        /// recomputes the set, so callers that call it again see the current state.
        /// </summary>
        protected IEnumerable<Entity> GetEntitiesToSave()
        {
            return MellatraDomainContext.Default.GetRelatedDirtyEntities(Customer, "CustomerId");
        }

        private void RaiseSaved()
        {
            Saved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A newly added customer is removed from the list before its changes are reverted, and its
        /// view is closed even when PopViewFromWorkspaceWhenDone is false.
        /// </summary>
        public async void Cancel()
        {
            var isAdd = Customer.EntityState == EntityState.Added;
            if (isAdd)
                _list?.Remove(Customer);

            ShowBusyIndicator(AppStrings.Cancelling);
            await Task.Delay(100);
            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
            if (PopViewFromWorkspaceWhenDone || isAdd)
                CloseView();

            HideBusyIndicator();
            RaiseCancelled();
        }

        private void RaiseCancelled()
        {
            Cancelled?.Invoke(this, EventArgs.Empty);
        }

        private async void Delete()
        {
            if (!await ConfirmAsync(AppStrings.Delete, AppStrings.ConfirmDeleteCustomerMessage, AppStrings.Cancel, AppStrings.Delete))
                return;

            await DoDelete();
        }

        /// <summary>
        /// A customer with any jobs, invoices or estimates is not deleted. ToList copies each
        /// related collection before removal so the removals do not change the sequence being
        /// enumerated. Notes, note attachments and locations are removed before the customer, and
        /// one save with close submits them all.
        /// </summary>
        private async Task DoDelete()
        {
            if (Customer.Jobs.Any() || Customer.Invoices.Any() || Customer.Estimates.Any())
            {
                await AlertAsync(AppStrings.CantDeleteCustomer);
                return;
            }

            Customer.CustomerNotes.ToList().ForEach((e) =>
            {
                MellatraDomainContext.Default.CustomerNotes.Remove(e);
            });

            Customer.CustomerNoteAttachments.ToList().ForEach((e) =>
            {
                MellatraDomainContext.Default.CustomerNoteAttachments.Remove(e);
            });

            Customer.CustomerLocations.ToList().ForEach((e) =>
            {
                MellatraDomainContext.Default.CustomerLocations.Remove(e);
            });

            MellatraDomainContext.Default.Customers.Remove(Customer);
            _list?.Remove(Customer);

            // Deleted is raised only when the save succeeds.
            if (!await DoSave(true))
                return;

            RaiseDeleted();
        }

        private void RaiseDeleted()
        {
            Deleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Archive or Restore and Delete are offered only for customers already saved (not in the
        /// Added state); Help is always offered.
        /// </summary>
        public void ShowOptions()
        {
            var actionSheetItems = new ActionSheetItems(Workspace);

            if (Customer.EntityState != EntityState.Added)
            {
                if (Customer.IsArchived)
                    actionSheetItems.Add(AppStrings.Restore, Restore);
                else
                    actionSheetItems.Add(AppStrings.Archive, Archive);
            }

            actionSheetItems.AddHelp(ScreenName);

            if (Customer.EntityState != EntityState.Added)
                actionSheetItems.AddDelete(Delete);

            actionSheetItems.PresentActionSheet();
        }

        /// <summary>
        /// Pending edits are validated and saved first; only when that save succeeds is IsArchived
        /// set and saved in a second submit.
        /// </summary>
        private async void Archive()
        {
            if (!DoValidation(false))
                return;

            if (!await DoSave(false))
                return;

            Customer.IsArchived = true;
            await DoSave(false);
        }

        private async void Restore()
        {
            Customer.IsArchived = false;
            await DoSave(false);
        }

        /// <summary>
        /// Locations open without saving the customer first, unlike notes, jobs, invoices and
        /// estimates.
        /// </summary>
        public void EditCustomerLocation(CustomerLocationEntity customerLocation)
        {
            var model = new CustomerLocationDetailViewModel(CurrentWorkspace, false, Customer);
            model.Edit(customerLocation);
        }

        public void AddNewCustomerLocation()
        {
            var model = new CustomerLocationDetailViewModel(CurrentWorkspace, false, Customer);
            model.AddNew();
        }

        /// <summary>
        /// Notes open only after unsaved customer changes have been saved; a failed save stops
        /// here.
        /// </summary>
        public async void EditCustomerNote(CustomerNoteEntity customerNote)
        {
            if (!await EnsureChangesAreSaved())
                return;

            var model = new CustomerNoteDetailViewModel(CurrentWorkspace);
            model.Edit(customerNote);
        }

        public async void AddNewCustomerNote()
        {
            if (!await EnsureChangesAreSaved())
                return;

            var model = new CustomerNoteDetailViewModel(CurrentWorkspace);
            model.AddNew(Customer);
        }

        public async void EditJob(JobEntity job)
        {
            if (!await EnsureChangesAreSaved())
                return;

            // Each job screen gets its own empty list, so its adds and removals do not touch any
            // list shown elsewhere.
            var jobList = new FastObservableCollection<JobEntity>();
            var jobViewModel = new JobDetailViewModel(Workspace, jobList, Customer);

            await jobViewModel.Edit(job);
        }

        public async void AddNewJob()
        {
            if (!await EnsureChangesAreSaved())
                return;

            // New jobs are blocked when the company subscription is overdue; editing an existing
            // job is not.
            if (AlertIfCurrentCompanySubscriptionOverdue())
                return;

            var jobList = new FastObservableCollection<JobEntity>();
            var jobViewModel = new JobDetailViewModel(Workspace, jobList, Customer);

            await jobViewModel.AddNew();
        }

        public async void AddNewJobFromTemplate()
        {
            if (!await EnsureChangesAreSaved())
                return;

            if (AlertIfCurrentCompanySubscriptionOverdue())
                return;

            var jobList = new FastObservableCollection<JobEntity>();
            var jobViewModel = new JobDetailViewModel(Workspace, jobList, Customer);

            jobViewModel.AddNewFromTemplate();
        }

        public async void EditInvoice(InvoiceEntity invoice)
        {
            if (!await EnsureChangesAreSaved())
                return;

            var invoiceList = new FastObservableCollection<InvoiceEntity>();
            var invoiceViewModel = new InvoiceDetailViewModel(Workspace, invoiceList, Customer);

            await invoiceViewModel.Edit(invoice);
        }

        public async void AddNewInvoice()
        {
            if (!await EnsureChangesAreSaved())
                return;

            if (AlertIfCurrentCompanySubscriptionOverdue())
                return;

            var invoiceList = new FastObservableCollection<InvoiceEntity>();
            var invoiceViewModel = new InvoiceDetailViewModel(Workspace, invoiceList, Customer);

            await invoiceViewModel.AddNew();
        }

        public async void AddNewInvoiceFromTemplate()
        {
            if (!await EnsureChangesAreSaved())
                return;

            if (AlertIfCurrentCompanySubscriptionOverdue())
                return;

            var invoiceList = new FastObservableCollection<InvoiceEntity>();
            var invoiceViewModel = new InvoiceDetailViewModel(Workspace, invoiceList, Customer);

            await invoiceViewModel.AddNewFromTemplate();
        }

        public async void EditEstimate(EstimateEntity estimate)
        {
            if (!await EnsureChangesAreSaved())
                return;

            var estimateList = new FastObservableCollection<EstimateEntity>();
            var estimateViewModel = new EstimateDetailViewModel(Workspace, estimateList, Customer);

            if (estimateViewModel is not null)
                await estimateViewModel.Edit(estimate);
        }

        public async void AddNewEstimate()
        {
            if (!await EnsureChangesAreSaved())
                return;

            if (AlertIfCurrentCompanySubscriptionOverdue())
                return;

            var estimateList = new FastObservableCollection<EstimateEntity>();
            var estimateViewModel = new EstimateDetailViewModel(Workspace, estimateList, Customer);

            if (estimateViewModel is not null)
                await estimateViewModel.AddNew();
        }

        public async void AddNewEstimateFromTemplate()
        {
            if (!await EnsureChangesAreSaved())
                return;

            if (AlertIfCurrentCompanySubscriptionOverdue())
                return;

            var estimateList = new FastObservableCollection<EstimateEntity>();
            var estimateViewModel = new EstimateDetailViewModel(Workspace, estimateList, Customer);

            if (estimateViewModel is not null)
                await estimateViewModel.AddNewFromTemplate();
        }

        public void EditFinancialInformation()
        {
            // The callback writes the edited values back to the customer; its third argument is
            // the day of month and its fourth the due date ordinal, matching the order of the
            // assignments below.
            var model = new FinancialInformationViewModel(Workspace, FinancialInformationType.Customer, (priceGroup, dueDateScheduleType, dayOfMonth, dueDateOrdinal, taxCalculationMethod, documentFormat, contractorCisEnabled, drcEnabled) =>
            {
                Customer.PriceGroup = priceGroup;
                Customer.DueDateScheduleType = dueDateScheduleType;
                Customer.DueDateOrdinal = dueDateOrdinal;
                Customer.DueDateDayOfMonth = dayOfMonth;
                Customer.TaxCalculationMethod = taxCalculationMethod;
                Customer.DocumentFormat = documentFormat;
                Customer.CISEnabledOption = contractorCisEnabled;
                Customer.DRCEnabledOption = drcEnabled;
            });

            // The current customer values seed the editor, with DueDateDayOfMonth shown as
            // RecurringDayOfMonth.
            var financialInformation = new FinancialInformation()
            {
                PriceGroup = Customer.PriceGroup,
                DueDateScheduleType = Customer.DueDateScheduleType,
                RecurringDayOfMonth = Customer.DueDateDayOfMonth,
                DueDateOrdinal = Customer.DueDateOrdinal,
                TaxCalculationMethod = Customer.TaxCalculationMethod,
                DocumentFormat = Customer.DocumentFormat,
                ContractorCisEnabled = Customer.CISEnabledOption,
                DrcEnabled = Customer.DRCEnabledOption
            };
            model.Edit(Customer.CanUpdate, financialInformation, Customer?.CISEnabled == true, Customer.ShowDomesticReverseChargedEntry, Customer.CanEditDomesticReverseChargedEntry);
        }

        public void EditDeliveryMethods()
        {
            // The callback writes the four chosen email modes back to the customer when the
            // delivery methods screen saves.
            var model = new DeliveryMethodsViewModel(Workspace, (invoiceEmailMode, estimateEmailMode, reportEmailMode, formEmailMode) =>
            {
                Customer.CustomerInvoiceEmailMode = invoiceEmailMode;
                Customer.CustomerEstimateEmailMode = estimateEmailMode;
                Customer.CustomerJobServiceReportEmailMode = reportEmailMode;
                Customer.CustomerFormEmailMode = formEmailMode;
            });

            model.Edit(Customer.CanUpdate, Customer.CustomerInvoiceEmailMode, Customer.CustomerEstimateEmailMode, Customer.CustomerJobServiceReportEmailMode, Customer.CustomerFormEmailMode);
        }

        public void EditCustomInformation()
        {
            var model = new CustomInformationViewModel(Workspace, (custom1, custom2, custom3, custom4) =>
            {
                Customer.Custom1 = custom1;
                Customer.Custom2 = custom2;
                Customer.Custom3 = custom3;
                Customer.Custom4 = custom4;
            });

            model.Edit(Customer.CanUpdate, Customer.Custom1, Customer.Custom2, Customer.Custom3, Customer.Custom4);
        }

        private bool HaveUnsavedChanges()
        {
            // Related entities count even when the customer itself is unchanged, so a changed
            // site on an unchanged customer is unsaved too.
            if (Customer is not null)
            {
                // Any related entity that is Added, Modified or Deleted counts as unsaved; with a
                // null Customer there is nothing to save.
                return GetEntitiesToSave().Any(e => e.EntityState != EntityState.Unchanged);
            }

            return false;
        }

        private async Task<bool> EnsureChangesAreSaved()
        {
            // Returns true when nothing is pending; otherwise the result of a validating save that
            // keeps the view open, so false means validation or the submit failed.
            return !HaveUnsavedChanges() ? true : await Save(false);
        }

        public async Task<IEnumerable> SearchForCustomer(string searchText)
        {
            return await SearchRequests.SearchForCustomer(searchText);
        }

        public async Task<IEnumerable> SearchForAddressAsync(string searchText)
        {
            return await SearchRequests.SearchForAddress(searchText);
        }

        public void EnterPhysicalAddressManually()
        {
            // The second caption and the second address passed to Edit offer copying from the
            // postal address; the callback replaces the physical address with the saved one.
            var addressViewModel = new AddressDetailViewModel(Workspace, AppStrings.PhysicalAddress, AppStrings.CopyFromPostalCaption, saveAddress =>
            {
                Customer.PhysicalGeoAddress = saveAddress;
            });

            addressViewModel.Edit(Customer.PhysicalGeoAddress, Customer.PostalGeoAddress);
        }

        public void EnterPostalAddressManually()
        {
            var addressViewModel = new AddressDetailViewModel(Workspace, AppStrings.PostalAddress, AppStrings.CopyFromPhysicalCaption, saveAddress =>
            {
                Customer.PostalGeoAddress = saveAddress;
            });

            addressViewModel.Edit(Customer.PostalGeoAddress, Customer.PhysicalGeoAddress);
        }

        protected override bool OnCanDismissView()
        {
            // The view can be dismissed without asking only when nothing is unsaved and the silent
            // validation passes.
            return (!HaveUnsavedChanges() && DoValidation(true));
        }

        /// <summary>
        /// A request from this view model itself is always allowed. Otherwise unsaved changes must
        /// pass validation, and the save is started without awaiting, so dismissal goes ahead
        /// before the submit finishes.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
                return true;

            if (HaveUnsavedChanges())
            {
                if (!DoValidation(false))
                    return false;

                _ = DoSave(false);
            }

            return true;
        }

        public async void GetDirectionsToCustomer()
        {
            if (!await EnsureChangesAreSaved())
                return;

            // Coordinates are used when the physical address has a location; without them the
            // formatted address text is passed instead, and the user is alerted when there is no
            // address text either.
            if (Customer.PhysicalGeoAddress?.Location == null)
            {
                if (!string.IsNullOrEmpty(Customer.FormattedPhysicalAddress))
                    ServiceManager.NavigationService.GetDirectionsToLocation(Customer.FormattedPhysicalAddress);
                else
                    await AlertAsync(string.IsNullOrEmpty(Customer.FormattedPhysicalAddress) ? AppStrings.GetDirectionsJobNoAddressMessage : AppStrings.GetDirectionsJobNoLocationMessage);
            }
            else
                ServiceManager.NavigationService.GetDirectionsToLocation(Customer.PhysicalGeoAddress.Location, Customer.PhysicalGeoAddress.FormattedAddress);
        }

        public async void NewEmail()
        {
            if (!await EnsureChangesAreSaved())
                return;

            // Mark-as-sent and template choice are turned off, and To is filled only when the
            // customer has an email address; the send delegate is handed to the dialog so it
            // decides when the email goes out.
            var emailParams = new EmailParams(null, Customer);

            var to = Customer.Email;
            emailParams.ToOptions = EmailHelper.GetEmailToOptions(Customer, null);

            if (!string.IsNullOrEmpty(to))
                emailParams.To = to;

            emailParams.IsMarkAsSentVisible = false;
            emailParams.MarkAsSent = false;
            emailParams.AllowSelectEmailTemplate = false;

            await AppContext.GetViewModel<EmailDialogViewModel>().SendEmailAsync(emailParams, async () =>
            {
                return await _emailService.SendEmailAsync(emailParams);
            });
        }

        public List<(string Title, string Value, Func<Task<string>> ValueFromAsync)> GetTemplateOptions()
        {
            // Each option is a title plus either a fixed message or an async producer. Only the
            // on-my-way option is async: with no physical address it returns the plain message,
            // and otherwise it asks for the travel time and uses the timed message only when a
            // non-empty time string comes back.
            var userAndCompany = $"{AppContext.Current.StaffMember.FullName} - {AppContext.Current.CompanyInfo.CompanyName}";
            return new()
            {
                (AppStrings.OnMyWayTitle, null, async () =>
                {
                    var onMyWayMessage = string.Format(AppStrings.OnMyWayMessage, userAndCompany);
                    if (string.IsNullOrEmpty(Customer.FormattedPhysicalAddress))
                        return onMyWayMessage;

                    ShowBusyIndicator();
                    string newMessage = await GeoHelper.GetTimeToDestinationString(Customer.FormattedPhysicalAddress);
                    if (!string.IsNullOrEmpty(newMessage))
                        onMyWayMessage = string.Format(AppStrings.OnMyWayTimeMessage, newMessage, userAndCompany);

                    HideBusyIndicator();
                    return onMyWayMessage;
                }),
                (AppStrings.RunningLateTitle, string.Format(AppStrings.RunningLateMessage, userAndCompany), null),
                (AppStrings.ArrivedTitle, string.Format(AppStrings.ArrivedMessage, userAndCompany), null),
                (AppStrings.FinishedTitle, string.Format(AppStrings.FinishedMessage, userAndCompany), null)
            };
        }

        public void ShowMessagingOptions()
        {
            var callOptions = new ActionSheetItems(Workspace);
            var options = GetTemplateOptions();
            if (options is not null)
            {
                options.ForEach(templateOption =>
                {
                    // The fixed Value is used unless ValueFromAsync is set, in which case its
                    // result replaces it.
                    callOptions.Add(templateOption.Title, async () =>
                    {
                        var message = templateOption.Value;
                        if (templateOption.ValueFromAsync is not null)
                            message = await templateOption.ValueFromAsync();
                        SendTextMessage(Customer.MobileNumber, message);
                    }, ActionSheetButtonType.Other);
                });
            }

            // The last option opens a text message to the mobile number with no prefilled body.
            callOptions.Add(AppStrings.SendTextMessage, () =>
            {
                SendTextMessage(Customer.MobileNumber);
            }, ActionSheetButtonType.Other);

            callOptions.PresentActionSheet();
        }

        public void ShowCallingOptions()
        {
            var callOptions = new ActionSheetItems(Workspace, string.Format(AppStrings.CallPhoneNumberTitle, Customer.CallingPhoneNumber), () => CallForNumber(Customer.CallingPhoneNumber), ActionSheetButtonType.Other);
            callOptions.PresentActionSheet();
        }

        /// <summary>
        /// The phone service returns false when it cannot place the call, and the user is then
        /// alerted.
        /// </summary>
        private async void CallForNumber(string phoneNumber)
        {
            if (!ServiceManager.Current.PhoneService.MakePhoneCall(phoneNumber))
            {
                await AlertAsync(null, AppStrings.CannotMakePhoneCall);
            }
        }

        private async void SendTextMessage(string phoneNumber, string message = null)
        {
            if (!ServiceManager.Current.PhoneService.SendTextMessage(phoneNumber, message))
            {
                await AlertAsync(null, AppStrings.CannotSendTextMessage);
            }
        }

        /// <summary>
        /// Tip for a first customer; the view sets which field it points at.
        /// </summary>
        public UserCoachMark CreateHighLightCoachMark() => new UserCoachMark
        {
            CoachMarkType = EasyCoachMark.CoachMarkType.Hightlight,
            ScreenName = ScreenName,
            SurpressionKey = UserCoachmarkKeys.FirstNewCustomer
        };
    }
}
