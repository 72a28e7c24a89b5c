/*
 * Drives the detail screen for one supplier: Edit or AddNew loads the entity into Supplier, fills
 * in missing geo addresses and opens the view. The public actions then edit, save, cancel,
 * archive, delete or open related notes, orders and invoices. All persistence goes through
 * MellatraDomainContext.Default and acts on the set returned by GetEntitiesToSave, so validation,
 * submission and revert cover the supplier together with its related dirty entities. Actions that
 * open another screen first call EnsureChangesAreSaved and stop if saving fails. The optional list
 * passed to the constructor is kept in step as suppliers are added or removed, and closing the
 * view refreshes it and broadcasts a RefreshListMessage.
 */
using System.Collections;
using Microsoft.Maui.Graphics;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Utilities;
using Mellatra.Core.Application.Navigation.Enumerations;
using JalneTia.Common.Application.Email.Interfaces;

namespace JalneTia
{
    public partial class SupplierDetailViewModel : ViewModel
    {
        /// <summary>
        /// Used only by the send callback in NewEmail.
        /// </summary>
        private readonly IEmailService _emailService;

        /// <summary>
        /// Broadcasts RefreshListMessage each time the view closes through CloseViewAsync.
        /// </summary>
        private readonly IMessagingService _messagingService;
        /// <summary>
        /// The caller's supplier collection; it may be null, so every use of it is
        /// null-conditional.
        /// </summary>
        private FastObservableCollection<SupplierEntity> _list;
        /// <summary>
        /// Set by Edit from locally loaded products and widened by GetSupplierDetail with the
        /// server's product total; DoDelete refuses to delete while it is true.
        /// </summary>
        private bool _hasProducts;
        private SupplierEntity _supplier;

        public override bool IsDetailView => true;

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Suppliers;

        public SupplierEntity Supplier
        {
            get => _supplier;
            protected set => SetProperty(ref _supplier, value);
        }

        public virtual bool UseTransitionAnimations => true;

        /// <summary>
        /// Set to true by the constructor; PopViewFromWorkspace slides only when both this and
        /// UseTransitionAnimations are true.
        /// </summary>
        public bool DismissViewWithAnimation { get; set; }

        /// <summary>
        /// When an override returns true, PushViewOnToWorkspace clears the workspace first and
        /// pushes only if the clear succeeds.
        /// </summary>
        public virtual bool ClearWorkspaceBeforePushingView => false;

        /// <summary>
        /// Decides whether the parameterless Save closes the view, and whether Cancel closes it for
        /// an existing supplier.
        /// </summary>
        public virtual bool PopViewFromWorkspaceWhenDone => true;

        public event EventHandler Saved;

        public event EventHandler Cancelled;

        public event EventHandler Deleted;

        /// <summary>
        /// Raised only when a non-silent validation fails.
        /// </summary>
        public event EventHandler ValidationFailed;

        /// <summary>
        /// list may be null; the services are resolved from AppContext rather than passed in.
        /// </summary>
        public SupplierDetailViewModel(IWorkspace workspace, FastObservableCollection<SupplierEntity> list)
            : base(workspace)
        {
            _messagingService = AppContext.GetService<IMessagingService>();
			_emailService = AppContext.GetService<IEmailService>();

			_list = list;
            DismissViewWithAnimation = true;
        }

        /// <summary>
        /// Passing false for getSupplierDetail skips the server fetch, as DoAddNew does for a
        /// supplier that exists only locally; if the fetch fails, the view is never opened.
        /// </summary>
        public async Task Edit(SupplierEntity supplier, bool getSupplierDetail = true)
        {
            Supplier = supplier;
            // Computed from locally loaded products only; GetSupplierDetail may turn it true using
            // the server's product count.
            _hasProducts = Supplier.Products.Any();
            if (getSupplierDetail && !await GetSupplierDetail(supplier))
            {
                return;
            }

            GeoAddress geoAddress;

            // Geo addresses are built only when null, so an existing one is kept; when all five
            // flat parts are blank the helper returns null and the property stays null.
            supplier.PhysicalGeoAddress ??= geoAddress = CreateGeoAddressOrDefault(supplier.PhysicalAddressStreet, supplier.PhysicalAddressCity, supplier.PhysicalAddressRegion, supplier.PhysicalAddressPostalCode, supplier.PhysicalAddressCountry);

            supplier.PostalGeoAddress ??= geoAddress = CreateGeoAddressOrDefault(supplier.PostalAddressStreet, supplier.PostalAddressCity, supplier.PostalAddressRegion, supplier.PostalAddressPostalCode, supplier.PostalAddressCountry);

			await OpenViewAsync();
        }

        /// <summary>
        /// Returns null when AddressHelper formats the parts to an empty or whitespace string, so a
        /// blank address gets no GeoAddress object at all.
        /// </summary>
        private static GeoAddress CreateGeoAddressOrDefault(string street, string city, string region, string postalCode, string country)
        {
            GeoAddress result = null;

            var formattedAddress = AddressHelper.GetFormattedStreetAddress(street, city, region, postalCode, country);

            if (!string.IsNullOrWhiteSpace(formattedAddress))
            {
                result = new GeoAddress
                    {
                        FormattedAddress = formattedAddress,
                        Street = street,
                        City = city,
                        Region = region,
                        PostalCode = postalCode,
                        Country = country
                    };
            }

            return result;
        }

        public async Task<SupplierEntity> AddNew(string supplierName = null)
        {
	        return await DoAddNew(supplierName);
        }

        /// <summary>
        /// The name is applied only when non-empty; otherwise the entity keeps its default name.
        /// </summary>
        private async Task<SupplierEntity> DoAddNew(string supplierName = null)
        {
			var newSupplier = new SupplierEntity();

			if (!string.IsNullOrEmpty(supplierName))
			{
				newSupplier.SupplierName = supplierName;
			}

			InitNewSupplier(newSupplier);

			_list?.Add(newSupplier);

            // False because nothing exists on the server yet to fetch.
            await Edit(newSupplier, false);

	        return newSupplier;
        }

        /// <summary>
        /// Gives the supplier a new Id, adds it to the context's Suppliers set and applies the
        /// SupplierHelper defaults before it reaches the list or the view.
        /// </summary>
        private void InitNewSupplier(SupplierEntity supplier)
        {
            supplier.Id = Guid.NewGuid();
            MellatraDomainContext.Default.Suppliers.Add(supplier);
            SupplierHelper.InitNewSupplier(supplier);
        }

        /// <summary>
        /// Does nothing when the picker returns null. Address fields change only when the contact
        /// has a physical address, and then the geo address and flat fields are set together; the
        /// postal address is untouched.
        /// </summary>
        public async Task ChooseFromContacts()
        {
	        var selectedContact = await ServiceManager.ContactsService.PickContactAsync();

	        if (selectedContact != null)
	        {
		        Supplier.SupplierName = selectedContact.DisplayName;
		        Supplier.Email = selectedContact.WorkEmail;
		        Supplier.PhoneNumber = selectedContact.Phone;
		        Supplier.FaxNumber = selectedContact.Fax;
		        Supplier.MobileNumber = selectedContact.Mobile;

		        var physicalAddress = selectedContact.PhysicalAddress;

		        if (physicalAddress != null)
		        {
			        Supplier.PhysicalGeoAddress = physicalAddress;
			        Supplier.PhysicalAddressStreet = physicalAddress.Street;
			        Supplier.PhysicalAddressCity = physicalAddress.City;
			        Supplier.PhysicalAddressRegion = physicalAddress.Region;
			        Supplier.PhysicalAddressCountry = physicalAddress.Country;
			        Supplier.PhysicalAddressPostalCode = physicalAddress.PostalCode;
		        }
	        }
        }

        /// <summary>
        /// Keeps the physical geo address and its flat fields in step by taking both from the
        /// postal side; a null postal geo address leaves the physical geo address null.
        /// </summary>
        public void CopyPhysicalAddressFromPostal()
        {
            Supplier.PhysicalGeoAddress = (GeoAddress)Supplier?.PostalGeoAddress?.Clone();
            Supplier.PhysicalAddressStreet = Supplier?.PostalAddressStreet;
            Supplier.PhysicalAddressCity = Supplier?.PostalAddressCity;
            Supplier.PhysicalAddressRegion = Supplier?.PostalAddressRegion;
            Supplier.PhysicalAddressCountry = Supplier?.PostalAddressCountry;
            Supplier.PhysicalAddressPostalCode = Supplier?.PostalAddressPostalCode;
        }

        /// <summary>
        /// Mirror of CopyPhysicalAddressFromPostal, filling the postal side from the physical one.
        /// </summary>
        public void CopyPostalAddressFromPhysical()
        {
            Supplier.PostalGeoAddress = (GeoAddress)Supplier?.PhysicalGeoAddress?.Clone();
            Supplier.PostalAddressStreet = Supplier?.PhysicalAddressStreet;
            Supplier.PostalAddressCity = Supplier?.PhysicalAddressCity;
            Supplier.PostalAddressRegion = Supplier?.PhysicalAddressRegion;
            Supplier.PostalAddressCountry = Supplier?.PhysicalAddressCountry;
            Supplier.PostalAddressPostalCode = Supplier?.PhysicalAddressPostalCode;
        }

        /// <summary>
        /// Returns false without any server call when a login-type view model is on top of the
        /// stack, and callers such as Edit then stop.
        /// </summary>
        private async Task<bool> GetSupplierDetail(SupplierEntity supplier)
        {
            if (AppContext.Current.ViewModelStack.IsLoginTypeViewModelOnTop())
            {
                return false;
            }

            // The finally block hides the indicator even when the request throws.
            ShowBusyIndicator();

            try
            {
                var supplierDetailData = await SupplierRequests.GetSupplierDetail(supplier);

                // A null result is treated as the supplier having been deleted on the server.
                if (supplierDetailData == null)
                {
                    await AlertAsync(string.Format(AppStrings.ObjectDeletedError, AppStrings.Supplier));
                    return false;
                }

                supplierDetailData.AttachToDomainContext(MellatraDomainContext.Default);

                // Example: no local products but a TotalProducts of 3 gives true, which later
                // blocks deletion.
                _hasProducts = supplierDetailData.TotalProducts > 0 || Supplier.Products.Any();
            }
            finally
            {
                HideBusyIndicator();
            }

	        return true;
        }

        public override void PushViewOnToWorkspace()
        {
            var transitionAnimation = UseTransitionAnimations ? TransitionAnimation.Slide : TransitionAnimation.None;

            if (ClearWorkspaceBeforePushingView)
            {
                // Nothing is pushed if ClearViews returns false.
                if (Workspace.ClearViews(this))
                {
                    PushViewOnToWorkspace(transitionAnimation);
                }
            }
            else
            {
                PushViewOnToWorkspace(transitionAnimation);
            }
        }

        /// <summary>
        /// async void wrapper, so callers that cannot await still get the list refresh and message
        /// from CloseViewAsync.
        /// </summary>
        public override async void CloseView(TransitionAnimation transitionAnimation = TransitionAnimation.Slide)
        {
	        await CloseViewAsync(transitionAnimation);
        }

        public override async Task CloseViewAsync(TransitionAnimation transitionAnimation = TransitionAnimation.Slide)
        {
	        // Cancel, successful saves, deletes and conflict handling all close through here, so
	        // the list refresh and message come before the base close in each case.
	        _list?.RaiseCollectionChanged();

	        _messagingService.Send(new RefreshListMessage());

	        await base.CloseViewAsync(transitionAnimation);
        }

        public override bool PopViewFromWorkspace()
        {
            var transitionAnimation = UseTransitionAnimations && DismissViewWithAnimation ? TransitionAnimation.Slide : TransitionAnimation.None;
            return PopViewFromWorkspace(transitionAnimation);
        }

        /// <summary>
        /// Deleted entities are skipped, and All stops at the first invalid entity. silent is
        /// passed on to Validator and also suppresses ValidationFailed, which OnCanDismissView
        /// relies on.
        /// </summary>
        private bool DoValidation(bool silent)
        {
			var valid = GetEntitiesToSave()
				.Where(entity => entity.EntityState != EntityState.Deleted)
				.All(entity => Validator.Validate(entity, silent));

			if (!valid && !silent)
			{
				ValidationFailed?.Invoke(this, EventArgs.Empty);
			}

			return valid;
        }

        /// <summary>
        /// UI entry point: closes according to PopViewFromWorkspaceWhenDone and shows the info bar
        /// only when the save succeeds.
        /// </summary>
        public async void Save()
        {
            if (!await Save(PopViewFromWorkspaceWhenDone))
            {
                return;
            }

            ShowInfoBar(AppStrings.SaveComplete);
        }

        /// <summary>
        /// Validation runs first and non-silently, so a failure raises ValidationFailed and nothing
        /// is submitted.
        /// </summary>
        public async Task<bool> Save(bool close)
        {
            if (!DoValidation(false))
            {
                return false;
            }

            return await DoSave(close);
        }

        /// <summary>
        /// Submits the related dirty set and optionally closes on success. On failure, conflicts
        /// are handled only when some entity reports one, and the supplier's own conflict decides
        /// between the deleted and changed paths. Saved is raised after either outcome.
        /// </summary>
        private async Task<bool> DoSave(bool close)
        {
            var result = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave());

            if (result)
            {
                if (close)
                {
                    await CloseViewAsync();
                }
            }
            else if (GetEntitiesToSave().Where(e => e.EntityConflict != null).Any())
            {
                var isDeleted = Supplier.EntityConflict != null && Supplier.EntityConflict.IsDeleted;
                await HandleUpdateConflict(isDeleted);
            }

            RaiseSaved();

            return result;
        }

        /// <summary>
        /// Local edits are reverted first, so both paths discard what the user typed. If the
        /// supplier was deleted on the server, it is dropped from the list, the view closes if
        /// still in a workspace, and an alert follows; otherwise the server copy is reloaded and an
        /// alert follows.
        /// </summary>
        private async Task HandleUpdateConflict(bool isDeleted)
        {
            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

            if (isDeleted)
            {
                _list?.Remove(Supplier);

                if (CurrentWorkspace != null)
                {
                    await CloseViewAsync(TransitionAnimation.Slide);
                }

                await AlertAsync(string.Format(AppStrings.UpdateConflictDeletedError, AppStrings.Supplier));
            }
            else
            {
                await GetSupplierDetail(Supplier);
                await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.Supplier));
            }
        }

        /// <summary>
        /// Asks the domain context for dirty entities related to Supplier, passing the "SupplierId"
        /// name; validation, submission, revert and the unsaved-changes test all use this set.
        /// </summary>
        protected IEnumerable<Entity> GetEntitiesToSave()
        {
            return MellatraDomainContext.Default.GetRelatedDirtyEntities(Supplier, "SupplierId");
        }

        private void RaiseSaved()
        {
            Saved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A new supplier is removed from the list and its view always closes; an existing one
        /// closes only when PopViewFromWorkspaceWhenDone is true. The revert runs after a 100 ms
        /// pause under the busy indicator, which stays up until the view has closed.
        /// </summary>
        public async void Cancel()
        {
            if (Supplier.IsNewSupplier)
            {
                _list?.Remove(Supplier);
            }

            ShowBusyIndicator(AppStrings.Cancelling);
            await Task.Delay(100);

            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

            if (PopViewFromWorkspaceWhenDone || Supplier.IsNewSupplier)
            {
                await CloseViewAsync(TransitionAnimation.Slide);
            }

            HideBusyIndicator();
            RaiseCancelled();
        }

        private void RaiseCancelled()
        {
            Cancelled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Wired into the options sheet by ShowOptions; proceeds only after the user confirms.
        /// </summary>
        private async void Delete()
        {
            if (!await ConfirmAsync(AppStrings.Delete, AppStrings.ConfirmDeleteSupplierMessage, AppStrings.Cancel, AppStrings.Delete))
            {
                return;
            }

            await DoDelete();
        }

        private async Task DoDelete()
        {
            // Deletion is refused while purchase orders, supplier invoices or products exist,
            // including products counted only on the server.
            if (Supplier.PurchaseOrders.Any() || Supplier.SupplierInvoices.Any() || _hasProducts)
            {
                await AlertAsync(AppStrings.CantDeleteSupplier);
                return;
            }

            // ToList takes a snapshot before each note and attachment is removed from the context;
            // these are removed before the supplier itself.
            Supplier.SupplierNotes.ToList().ForEach(e => MellatraDomainContext.Default.SupplierNotes.Remove(e));
            Supplier.SupplierNoteAttachments.ToList().ForEach(e => MellatraDomainContext.Default.SupplierNoteAttachments.Remove(e));

            MellatraDomainContext.Default.Suppliers.Remove(Supplier);
            _list?.Remove(Supplier);

            // DoSave(true) submits the removals and closes the view; Deleted is raised only after
            // a successful save.
            if (!await DoSave(true))
            {
                return;
            }

            RaiseDeleted();
        }

        private void RaiseDeleted()
        {
            Deleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Archive or Restore, and Delete, are offered only for suppliers that are not new; Help is
        /// always present and sits between them.
        /// </summary>
        public void ShowOptions()
        {
            var items = new ActionSheetItems(Workspace);

            if (!Supplier.IsNewSupplier)
            {
                if (Supplier.IsArchived)
                {
                    items.Add(AppStrings.Restore, Restore);
                }
                else
                {
                    items.Add(AppStrings.Archive, Archive);
                }
            }

            items.AddHelp(ScreenName);

            if (!Supplier.IsNewSupplier)
            {
                items.AddDelete(Delete);
            }

            items.PresentActionSheet();
        }

        /// <summary>
        /// Validates and saves pending edits first, then saves the archive flag in a second
        /// submission; if the first save fails, the supplier is not archived.
        /// </summary>
        private async void Archive()
        {
            if (!DoValidation(false))
            {
                return;
            }

            if (!await DoSave(false))
            {
                return;
            }

            Supplier.IsArchived = true;

            await DoSave(false);
        }

        /// <summary>
        /// Unlike Archive, this sets the flag and saves without a validation step.
        /// </summary>
        private async void Restore()
        {
            Supplier.IsArchived = false;
            await DoSave(false);
        }

        /// <summary>
        /// The note view opens only after the supplier's pending changes save successfully.
        /// </summary>
        public async void EditSupplierNote(SupplierNoteEntity supplierNote)
        {
            if (!await EnsureChangesAreSaved())
            {
                return;
            }

            var viewModel = new SupplierNoteDetailViewModel(CurrentWorkspace);
            viewModel.Edit(supplierNote);
        }

        public async void AddNewSupplierNote()
        {
            if (!await EnsureChangesAreSaved())
            {
                return;
            }

            var viewModel = new SupplierNoteDetailViewModel(CurrentWorkspace);
            viewModel.AddNew(Supplier);
        }

        /// <summary>
        /// Supplier fields change only when the financial view invokes the callback, which copies
        /// the due-date, tax, document format and reverse-charge settings back.
        /// </summary>
        public void EditFinancialInformation()
        {
            var viewModel = new FinancialInformationViewModel(Workspace, FinancialInformationType.Supplier, (priceGroup, dueDateScheduleType, dayOfMonth, dueDateOrdinal, taxCalculationMethod, documentFormat, contractorCisEnabled, drcEnabled) =>
            {
                Supplier.DueDateScheduleType = dueDateScheduleType;
                Supplier.DueDateOrdinal = dueDateOrdinal;
                Supplier.DueDateDayOfMonth = dayOfMonth;
                Supplier.TaxCalculationMethod = taxCalculationMethod;
                Supplier.DocumentFormat = documentFormat;
                Supplier.DRCEnabledOption = drcEnabled;
            });

            var financialInformation = new FinancialInformation
            {
                DueDateScheduleType = Supplier.DueDateScheduleType,
                RecurringDayOfMonth = Supplier.DueDateDayOfMonth,
                DueDateOrdinal = Supplier.DueDateOrdinal,
                TaxCalculationMethod = Supplier.TaxCalculationMethod,
                DocumentFormat = Supplier.DocumentFormat,
                ContractorCisEnabled = Supplier.CISEnabledOption,
                SubContractorCisRate = Supplier.CISRate,
                DrcEnabled = Supplier.DRCEnabledOption
            };
            viewModel.Edit(Supplier.CanUpdate, financialInformation, Supplier?.CISEnabled ?? false, Supplier.ShowDomesticReverseChargedEntry, Supplier.CanEditDomesticReverseChargedEntry);
        }

        /// <summary>
        /// Pending changes are saved first, and a fresh empty collection is passed as the order
        /// list.
        /// </summary>
        public async void EditPurchaseOrder(PurchaseOrderEntity purchaseOrder)
        {
            if (!await EnsureChangesAreSaved())
            {
                return;
            }

            var purchaseOrders = new FastObservableCollection<Entity>();

            var viewModel = new PurchaseOrderDetailViewModel(Workspace, purchaseOrders, Supplier);
            await viewModel.Edit(purchaseOrder);
        }

        /// <summary>
        /// Also stops when AlertIfCurrentCompanySubscriptionOverdue returns true.
        /// </summary>
        public async void AddNewPurchaseOrder()
        {
            if (!await EnsureChangesAreSaved() || AlertIfCurrentCompanySubscriptionOverdue())
            {
                return;
            }

            var purchaseOrders = new FastObservableCollection<Entity>();

            var viewModel = new PurchaseOrderDetailViewModel(Workspace, purchaseOrders, Supplier);
            await viewModel.AddNew();
        }

        /// <summary>
        /// Also false when no supplier is loaded.
        /// </summary>
        private bool HaveUnsavedChanges()
        {
            // True when the supplier or any related entity is dirty, even with the supplier itself
            // unchanged.
            return Supplier != null && GetEntitiesToSave().Any(e => e.EntityState != EntityState.Unchanged);
        }

        /// <summary>
        /// Returns true at once when nothing is dirty; otherwise it saves without closing and
        /// returns that result, so a validation or submission failure blocks the caller.
        /// </summary>
        private async Task<bool> EnsureChangesAreSaved()
        {
            if (!HaveUnsavedChanges())
            {
                return true;
            }

            return await Save(false);
        }

        public async Task<IEnumerable> SearchForAddressAsync(string searchText)
        {
            return await SearchRequests.SearchForAddress(searchText);
        }

        /// <summary>
        /// The postal geo address is passed along with the copy-from-postal caption; the callback
        /// writes the returned address into both the geo address and the flat physical fields.
        /// </summary>
        public void EnterPhysicalAddressManually()
        {
            var viewModel = new AddressDetailViewModel(Workspace, AppStrings.PhysicalAddress, AppStrings.CopyFromPostalCaption, saveAddress =>
            {
                Supplier.PhysicalGeoAddress = saveAddress;
                Supplier.PhysicalAddressStreet = saveAddress.Street;
                Supplier.PhysicalAddressCity = saveAddress.City;
                Supplier.PhysicalAddressRegion = saveAddress.Region;
                Supplier.PhysicalAddressCountry = saveAddress.Country;
                Supplier.PhysicalAddressPostalCode = saveAddress.PostalCode;
            });
            viewModel.Edit(Supplier.PhysicalGeoAddress, Supplier.PostalGeoAddress);
        }

        /// <summary>
        /// Counterpart for the postal address, offering the physical address for copying.
        /// </summary>
        public void EnterPostalAddressManually()
        {
            var viewModel = new AddressDetailViewModel(Workspace, AppStrings.PostalAddress, AppStrings.CopyFromPhysicalCaption, saveAddress =>
            {
                Supplier.PostalGeoAddress = saveAddress;
                Supplier.PostalAddressStreet = saveAddress.Street;
                Supplier.PostalAddressCity = saveAddress.City;
                Supplier.PostalAddressRegion = saveAddress.Region;
                Supplier.PostalAddressCountry = saveAddress.Country;
                Supplier.PostalAddressPostalCode = saveAddress.PostalCode;
            });
            viewModel.Edit(Supplier.PostalGeoAddress, Supplier.PhysicalGeoAddress);
        }

        /// <summary>
        /// The view may be dismissed without a prompt only when nothing is dirty and silent
        /// validation passes.
        /// </summary>
        protected override bool OnCanDismissView()
        {
            return !HaveUnsavedChanges() && DoValidation(true);
        }

        /// <summary>
        /// A request from this view itself is always allowed. Otherwise a clean view dismisses, an
        /// invalid one is blocked with ValidationFailed raised, and a valid dirty one starts DoSave
        /// without closing and lets dismissal go ahead without awaiting the submission.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
            {
                return true;
            }

            if (!HaveUnsavedChanges())
            {
                return true;
            }

            if (!DoValidation(false))
            {
                return false;
            }

            DoSave(false);

            return true;
        }

        /// <summary>
        /// Prefers the geo address coordinates; without them it falls back to the formatted
        /// physical address text, and alerts only when neither is available.
        /// </summary>
        public async void GetDirectionsToSupplier()
        {
            if (!await EnsureChangesAreSaved())
            {
                return;
            }

            if (Supplier.PhysicalGeoAddress?.Location == null)
            {
                if (!string.IsNullOrEmpty(Supplier.FormattedPhysicalAddress))
                {
                    ServiceManager.NavigationService.GetDirectionsToLocation(Supplier.FormattedPhysicalAddress);
                    return;
                }

                await AlertAsync(string.IsNullOrEmpty(Supplier.FormattedPhysicalAddress) ? AppStrings.GetDirectionsJobNoAddressMessage : AppStrings.GetDirectionsJobNoLocationMessage);
                return;
            }

            ServiceManager.NavigationService.GetDirectionsToLocation(Supplier.PhysicalGeoAddress.Location, Supplier.PhysicalGeoAddress.FormattedAddress);
        }

		/// <summary>
		/// Saves pending changes first. The email is addressed to the supplier's email when one is
		/// set, with recipient options from EmailHelper; mark-as-sent and template choice are
		/// turned off, and the dialog is given a callback that sends through _emailService.
		/// </summary>
		public async void NewEmail()
		{
			if (!await EnsureChangesAreSaved())
			{
				return;
			}

			var emailParams = new EmailParams(null, Supplier);

			var emailTo = Supplier.Email;

			emailParams.ToOptions = EmailHelper.GetEmailToOptions(Supplier);

			if (!string.IsNullOrEmpty(emailTo))
			{
				emailParams.To = emailTo;
			}

			emailParams.IsMarkAsSentVisible = false;
			emailParams.MarkAsSent = false;
			emailParams.AllowSelectEmailTemplate = false;

			await AppContext.GetViewModel<EmailDialogViewModel>().SendEmailAsync(emailParams, async () =>
			{
				return await _emailService.SendEmailAsync(emailParams);
			});
		}

		/// <summary>
		/// Returns four templates. Only the first builds its text lazily through GetMessage and
		/// leaves Message null; the other three carry a fixed Message and a null GetMessage.
		/// userAndCompany is captured once, when the list is built.
		/// </summary>
		public List<(string Title, string Message, Func<Task<string>> GetMessage)> GetTemplateOptions()
		{
			var userAndCompany = $"{AppContext.Current.StaffMember.FullName} - {AppContext.Current.CompanyInfo.CompanyName}";
			return
			[
				(AppStrings.OnMyWayTitle, null, async () =>
				{
					var onMyWayMessage = string.Format(AppStrings.OnMyWayMessage, userAndCompany);

					// Without a physical address the plain message is returned and no travel time
					// is looked up.
					if (string.IsNullOrEmpty(Supplier.FormattedPhysicalAddress))
					{
						return onMyWayMessage;
					}

					ShowBusyIndicator();

					var timeToDestinationString = await GeoHelper.GetTimeToDestinationString(Supplier.FormattedPhysicalAddress);

					// An empty travel-time string keeps the plain message.
					if (!string.IsNullOrEmpty(timeToDestinationString))
					{
						onMyWayMessage = string.Format(AppStrings.OnMyWayTimeMessage, timeToDestinationString, userAndCompany);
					}

					HideBusyIndicator();

					return onMyWayMessage;
				}),

				(AppStrings.RunningLateTitle, string.Format(AppStrings.RunningLateMessage, userAndCompany), null),
				(AppStrings.ArrivedTitle, string.Format(AppStrings.ArrivedMessage, userAndCompany), null),
				(AppStrings.FinishedTitle, string.Format(AppStrings.FinishedMessage, userAndCompany), null)
			];
		}

        /// <summary>
        /// The sheet holds a single item that calls Supplier.CallingPhoneNumber.
        /// </summary>
        public void ShowCallingOptions()
        {
            var items = new ActionSheetItems(Workspace, string.Format(AppStrings.CallPhoneNumberTitle, Supplier.CallingPhoneNumber), () => CallForNumber(Supplier.CallingPhoneNumber), ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }


        /// <summary>
        /// Alerts when the phone service reports that the call could not be started.
        /// </summary>
        private async void CallForNumber(string phoneNumber)
        {
            if (!ServiceManager.Current.PhoneService.MakePhoneCall(phoneNumber))
            {
                await AlertAsync(null, AppStrings.CannotMakePhoneCall);
            }
        }

        /// <summary>
        /// Texts the supplier's mobile number and alerts when the phone service returns false.
        /// </summary>
        public async void SendTextMessage()
        {
            if (!ServiceManager.Current.PhoneService.SendTextMessage(Supplier.MobileNumber))
            {
                await AlertAsync(null, AppStrings.CannotSendTextMessage);
            }
        }

        /// <summary>
        /// Stops when saving fails or the subscription is overdue; the new invoice view gets a
        /// fresh empty collection and this supplier.
        /// </summary>
        public async void AddNewSupplierInvoice()
        {
            if (!await EnsureChangesAreSaved() || AlertIfCurrentCompanySubscriptionOverdue())
            {
                return;
            }

            var supplierInvoices = new FastObservableCollection<Entity>();

            var viewModel = new SupplierInvoiceDetailViewModel(Workspace, supplierInvoices, Supplier);
            await viewModel.AddNew();
        }

        /// <summary>
        /// Saves pending changes, then opens the invoice for editing with a fresh empty collection.
        /// </summary>
        public async void EditSupplierInvoice(SupplierInvoiceEntity supplierInvoice)
        {
            if (!await EnsureChangesAreSaved())
            {
                return;
            }

            var supplierInvoices = new FastObservableCollection<Entity>();

            var viewModel = new SupplierInvoiceDetailViewModel(Workspace, supplierInvoices, Supplier);
            await viewModel.Edit(supplierInvoice);
        }
    }
}
