/*
 * Runs the quote screen on top of DetailBaseViewModel, which holds the quote as BaseEntity
 * together with the optional list it appears in. A quote arrives through AddNew, which reserves a
 * number and applies defaults from the company and from the parent customer or job, through
 * AddNewFromTemplate, or through Edit, which attaches the fetched detail to the shared domain
 * context. Every one of these paths ends in Open, which pushes the view and raises the bound
 * flags. Status changes, emailing, previewing and copying to an invoice or purchase order all save
 * first and go on only when the save succeeds.
 */
using System.Collections;
using JalneTia.Common.Application.Email.Interfaces;
using JalneTia.Common.Application.TextAssistant.Enums;
using JalneTia.Common.Application.TextAssistant.Interfaces;
using JalneTia.Common.Application.TextAssistant.Models;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    /// <summary>
    /// Detail screen for one quote with its lines, groups and notes: loads it through
    /// EstimateRequests, creates new ones (blank or from a template), keeps the totals, moves it
    /// through approval, acceptance and decline, and saves everything related by EstimateId as
    /// one unit.
    /// </summary>
    public class EstimateDetailViewModel : DetailBaseViewModel<EstimateEntity>, IEstimateDetail, IDownloadPreview, ITextAssistantDescriptionGenerator
    {
        /// <summary>
        /// The customer or job the quote was started from; CreateNewEstimate reads it to fill in
        /// the customer, site and description of a new quote.
        /// </summary>
        private readonly Entity _parent;
        /// <summary>
        /// Only the customer constructor sets this; when it wraps an enquiry, a new quote takes
        /// over that enquiry's description.
        /// </summary>
        private readonly IActionable _wrappedAction;

        /// <summary>
        /// Raised after a line screen closes, so the view can redraw its line sections.
        /// </summary>
        public event EventHandler AfterCloseEstimateLineView;

        /// <summary>
        /// Raised after ReloadModel and after a template has been applied, so the view can rebuild
        /// itself from the changed quote.
        /// </summary>
        public event EventHandler EstimateReLoaded;

        /// <summary>
        /// The foreign key name passed here tells the base class which related entities belong to
        /// this quote.
        /// </summary>
        public EstimateDetailViewModel(IWorkspace workspace, FastObservableCollection<EstimateEntity> list, Entity parent = null)
            : base(workspace, list, nameof(EstimateLineEntity.EstimateId), MellatraDomainContext.Default.Estimates)
        {
            _parent = parent;
        }

        /// <summary>
        /// The list passed on is a fresh empty one, so a quote started from a customer is inserted
        /// into no list the caller shows.
        /// </summary>
        public EstimateDetailViewModel(IWorkspace workspace, CustomerEntity customer, IActionable wrappedAction)
            : this(workspace, new FastObservableCollection<EstimateEntity>(), customer)
        {
            _wrappedAction = wrappedAction;
        }

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Estimates;

        public EstimateEntity Estimate => BaseEntity;

        public TaxCalculationMethod[] TaxCalculationMethods => TaxCalculationMethod.All;

        public bool ShouldShowBanner { get; set; }

        public bool AllowSave => Estimate != null && Estimate.CanUpdate;

        public bool AllowApprove => Estimate != null && Estimate.Status == EstimateStatus.Draft;

        public bool AllowAccept => Estimate != null && Estimate.Status == EstimateStatus.Approved;

        public bool AllowRevise => Estimate != null && Estimate.Status == EstimateStatus.Approved;

        /// <summary>
        /// The caption reads as a create action until the quote is first saved and leaves the Added
        /// state.
        /// </summary>
        public string SaveCaption => Estimate?.EntityState == EntityState.Added ? AppStrings.CreateAQuote : AppStrings.Save;

        public bool EstimateIsCancelledOrDeclined => Estimate != null && (Estimate.Status == EstimateStatus.Cancelled || Estimate.Status == EstimateStatus.Declined);

        public bool ShouldShowInvoiceSection => Estimate != null && Estimate.Invoices.Any();

        /// <summary>
        /// Optional sections are left out of the total, which the view warns about.
        /// </summary>
        public bool ShowOptionsTotalWarning => Estimate != null && Estimate.HasOptionalSections;

        #region Text assistant

        // The description editor asks the server to describe the saved quote from its lines.
        public bool CanGenerateDescription => AllowSave;

        /// <summary>
        /// A description is generated only for a quote that has at least one line.
        /// </summary>
        bool ITextAssistantDescriptionGenerator.Validate() => Estimate.EstimateLines.Any();

        /// <summary>
        /// The quote is saved before the server is asked, because the request carries only the
        /// quote's id.
        /// </summary>
        Task<bool> ITextAssistantDescriptionGenerator.Save() => Save(false, AppStrings.SaveComplete);

        Task<TextAssistantResult> ITextAssistantDescriptionGenerator.GenerateDescription() =>
            AppContext.GetService<ITextAssistantService>().GenerateEstimateDescriptionAsync(new EstimateDescriptionRequest { TaskContext = TaskContext.Description, EntityType = EntityType.Quote, EntityId = Estimate.Id });

        #endregion

        #region Reminders

        public bool IsReminderSectionVisible => Estimate != null && Estimate.Status == EstimateStatus.Approved;

        public bool IsReminderEmailToggleVisible => IsReminderSectionVisible;

        public bool IsReminderSmsToggleVisible => IsReminderSectionVisible;

        public bool IsReminderEmailToggleEnabled => Estimate?.CanUpdateReminder ?? false;

        public bool IsReminderSmsToggleEnabled => Estimate?.CanUpdateReminder ?? false;

        /// <summary>
        /// Each hint becomes an error when its reminder is switched on but the customer has no
        /// email address or, for SMS, no mobile number to send it to.
        /// </summary>
        public bool IsReminderEmailToggleHintError => (Estimate?.AutomaticReminderEnabled ?? false) && string.IsNullOrEmpty(Estimate.CustomerEmail);

        public bool IsReminderSmsToggleHintError => (Estimate?.CustomerSMSReminderEnabled ?? false) && string.IsNullOrEmpty(Estimate.CustomerMobileNumber);

        public string ReminderEmailToggleHint => AppStrings.EstimateReminderEmailToggleText;

        public string ReminderSmsToggleHint => AppStrings.EstimateReminderSMSToggleText;

        #endregion

        #region Load and create

        public async Task<EstimateEntity> AddNew()
        {
            // When no number could be reserved, no quote is created; the null passes up, so
            // AddNewFromTemplate stops as well.
            var estimate = await CreateNewEstimate();
            if (estimate == null)
                return null;

            Open(estimate);
            return estimate;
        }

        /// <summary>
        /// Creates the quote, then lets the user pick a template that is applied to it; a
        /// cancelled pick leaves the blank quote open.
        /// </summary>
        public async Task AddNewFromTemplate()
        {
            var estimate = await AddNew();
            if (estimate == null)
                return;

            var selector = new ItemTemplateSelectorViewModel<EstimateTemplateEntity, EstimateEntity>(CurrentWorkspace, estimate, true);
            // Once a template has filled the quote, both the bound flags and the view's line
            // sections are refreshed.
            selector.TemplateSelected += _ => { RaiseEstimateChanged(); EstimateReLoaded?.Invoke(this, EventArgs.Empty); };
            selector.SelectTemplate();
        }

        public async Task Edit(EstimateEntity estimate, bool getEstimateDetail = true)
        {
            // When getEstimateDetail is false, the quote is opened exactly as it already is in the
            // context, with no request.
            if (getEstimateDetail)
            {
                ShowBusyIndicator();
                var data = await EstimateRequests.GetEstimateDetail(estimate);
                HideBusyIndicator();

                // A login screen that came up during the request abandons the load quietly.
                if (AppContext.Current.ViewModelStack.IsLoginTypeViewModelOnTop())
                    return;

                // A null result is taken to mean the quote was deleted; it is dropped from the
                // list and not opened.
                if (data == null)
                {
                    await AlertAsync(string.Format(AppStrings.ObjectDeletedError, AppStrings.Estimate));
                    BaseEntityList?.Remove(estimate);
                    return;
                }

                // Attaching places the fetched quote and its related entities in the shared
                // context, where both the screen and the save will find them.
                data.AttachToDomainContext(MellatraDomainContext.Default);
            }

            Open(estimate);
            EndLoadingAnalytics();
        }

        /// <summary>
        /// Reserves a quote number and builds a draft with the company defaults; the customer
        /// comes from the parent screen (a customer, or a job and its customer). Returns null when
        /// no number came back.
        /// </summary>
        private async Task<EstimateEntity> CreateNewEstimate()
        {
            ShowBusyIndicator();
            // The number is reserved on the server before anything is built; if the user backs
            // out, Cancel hands it back.
            var number = await EstimateRequests.GetEstimateSequenceNumber(null);
            HideBusyIndicator();
            if (number == null)
                return null;

            var systemOptions = AppContext.Current.SystemOptions;
            var today = AppContext.Current.GetToday();
            var estimate = new EstimateEntity { Id = Guid.NewGuid() };
            // The quote joins the context at once and is tracked as Added; SaveCaption, Open,
            // ShowOptions and Cancel all depend on that state.
            MellatraDomainContext.Default.Estimates.Add(estimate);

            estimate.SetEstimateNumber(number);
            estimate.Status = EstimateStatus.Draft;
            estimate.EstimateDate = today;
            // With 30 default expiry days, for example, the expiry date falls 30 days after
            // today's quote date.
            estimate.ExpiryDate = today.AddDays(systemOptions.EstimateDefaultExpiryDays);
            estimate.PriceGroup = systemOptions.DefaultPriceGroup;
            estimate.DocumentFormat = systemOptions.DefaultDocumentFormat;
            // The company defaults are set first, so that SetCustomer can then replace the tax
            // method, price group and document format with the customer's own.
            estimate.TaxCalculationMethodId = systemOptions.DefaultTaxCalculationMethodId;
            estimate.CreatedBy = AppContext.Current.StaffMember.FullName;
            estimate.CreatedOn = AppContext.Current.GetNow();

            // With a job as parent, the customer is set only when the job has one, but the site,
            // description and customer reference are copied in every case.
            if (_parent is JobEntity job)
            {
                estimate.Job = job;
                if (job.Customer != null)
                    SetCustomer(estimate, job.Customer);
                estimate.CustomerLocation = job.CustomerLocation;
                estimate.Description = job.Description;
                estimate.FormattedDescription = job.FormattedDescription;
                estimate.CustomerRef = job.CustomerRef;
            }
            else if (_parent is CustomerEntity customer)
            {
                SetCustomer(estimate, customer);
            }

            // An enquiry being copied to a quote hands over its description.
            if (_wrappedAction?.Entity is EnquiryEntity enquiry)
                estimate.Description = enquiry.Description;

            // Totals are calculated once here, so a blank quote starts with its totals already
            // worked out.
            estimate.CalcTotals();
            return estimate;
        }

        private static void SetCustomer(EstimateEntity estimate, CustomerEntity customer)
        {
            estimate.Customer = customer;
            // The customer's tax method always replaces the current one, while the price group and
            // document format fall back to the quote's existing values when the customer has none
            // set.
            estimate.TaxCalculationMethodId = customer.TaxCalculationMethodId;
            estimate.PriceGroup = customer.PriceGroup ?? estimate.PriceGroup;
            estimate.DocumentFormat = customer.DocumentFormat ?? estimate.DocumentFormat;
        }

        private void Open(EstimateEntity estimate)
        {
            BaseEntity = estimate;
            // Only a new quote that is not already in the list is inserted, at position 0;
            // reopening an existing quote leaves the list untouched.
            if (estimate.EntityState == EntityState.Added && BaseEntityList != null && !BaseEntityList.Contains(estimate))
                BaseEntityList.Insert(0, estimate);
            PushViewOnToWorkspace();
            RaiseEstimateChanged();
        }

        /// <summary>
        /// The flags all read through Estimate and do not notify on their own, so this runs after
        /// every change that can move them.
        /// </summary>
        private void RaiseEstimateChanged()
        {
            RaisePropertyChanged(nameof(Estimate));
            RaisePropertyChanged(nameof(AllowSave));
            RaisePropertyChanged(nameof(AllowApprove));
            RaisePropertyChanged(nameof(AllowAccept));
            RaisePropertyChanged(nameof(ShouldShowInvoiceSection));
            RaisePropertyChanged(nameof(ShowOptionsTotalWarning));
            RaisePropertyChanged(nameof(IsReminderSectionVisible));
        }

        public override async void ReloadModel()
        {
            // Fetches the detail from the server again and reopens the quote through Open.
            await Edit(Estimate);
            EstimateReLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Recalculates and reports whether that moved the total (a line edit cut short).
        /// </summary>
        public bool RecalculateAndCheckIfTotalChanged()
        {
            // For example, a total of 100 that CalcTotals brings to 110 after an interrupted line
            // edit returns true.
            var total = Estimate.Total;
            Estimate.CalcTotals();
            return Estimate.Total != total;
        }

        #endregion

        #region Customer

        public async Task<IEnumerable> SearchForCustomer(string searchText)
        {
            return await SearchRequests.SearchForCustomer(searchText);
        }

        public void AddNewCustomer(string customerName = null)
        {
            // A cancelled quick setup passes back null and leaves the customer as it was; a new
            // customer also brings its tax method, price group and format through SetCustomer.
            new CustomerQuickSetupViewModel(CurrentWorkspace).AddNew(customer =>
            {
                if (customer != null)
                    SetCustomer(Estimate, customer);
            }, customerName);
        }

        public void QuickEditCustomer()
        {
            if (Estimate.Customer == null)
                return;

            // The customer screen runs on its own throwaway list, and the task it returns is not
            // awaited.
            _ = new CustomerDetailViewModel(CurrentWorkspace, new FastObservableCollection<CustomerEntity>()).Edit(Estimate.Customer);
        }

        public void AddNewCustomerLocation()
        {
            if (Estimate.Customer == null)
                return;
            new CustomerLocationDetailViewModel(CurrentWorkspace, false, Estimate.Customer).AddNew();
        }

        public void SelectCustomerSite()
        {
            // Archived sites are left out, and when no sites remain, no sheet is shown.
            var sites = Estimate.Customer?.CustomerLocations?.Where(cl => !cl.IsArchived).ToList();
            if (sites == null || sites.Count == 0)
                return;

            var items = new ActionSheetItems(CurrentWorkspace);
            foreach (var site in sites)
                items.Add(site.LocationName, () => Estimate.CustomerLocation = site, ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }

        public void SelectPricingLevel()
        {
            SettingsHelper.SelectPricingLevel(CurrentWorkspace, Estimate.PriceGroup, priceGroup =>
            {
                Estimate.PriceGroup = priceGroup;
                // Once the new price group is set, the quote's existing lines are priced again.
                Estimate.RefreshPrices();
            });
        }

        public async Task<bool> AddNewDocumentFormat()
        {
            // The format is applied only when the theme was saved and came back; the saved flag is
            // returned in both cases.
            var (saved, documentFormat) = await SettingsHelper.AddNewDocumentTheme(CurrentWorkspace);
            if (saved && documentFormat != null)
                Estimate.DocumentFormat = documentFormat;
            return saved;
        }

        public void ShowCallingOptions()
        {
            var number = Estimate.CustomerCallingPhoneNumber;
            new ActionSheetItems(CurrentWorkspace, string.Format(AppStrings.CallPhoneNumberTitle, number), async () =>
            {
                if (!ServiceManager.Current.PhoneService.MakePhoneCall(number))
                    await AlertAsync(null, AppStrings.CannotMakePhoneCall);
            }, ActionSheetButtonType.Other).PresentActionSheet();
        }

        public async void ShowMessagingOptions()
        {
            if (!ServiceManager.Current.PhoneService.SendTextMessage(Estimate.CustomerMobileNumber, string.Empty))
                await AlertAsync(null, AppStrings.CannotSendTextMessage);
        }

        #endregion

        #region Lines, groups, notes and invoices

        /// <summary>
        /// Asks for the kind of line, then opens its editor; "add another" opens a fresh line of
        /// the same kind.
        /// </summary>
        public void AddNewEstimateLine()
        {
            // Each option passes its own cost type number to the private overload, which creates a
            // line of that type and opens the matching editor.
            var items = new ActionSheetItems(CurrentWorkspace);
            items.Add(AppStrings.Product, () => AddNewEstimateLine(1), ActionSheetButtonType.Other);
            items.Add(AppStrings.Labour, () => AddNewEstimateLine(2), ActionSheetButtonType.Other);
            items.Add(AppStrings.Misc, () => AddNewEstimateLine(3), ActionSheetButtonType.Other);
            items.Add(AppStrings.BOM, () => AddNewEstimateLine(4), ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }

        private void AddNewEstimateLine(int costType, bool isPopPending = false)
        {
            // The line is already in the context and on the quote before its editor opens, and the
            // factory picks the editor for this cost type.
            var line = CreateLine(Estimate, costType);
            var lineDetail = EstimateDetailFactory.CreateLineInstance(CurrentWorkspace, costType);
            lineDetail.AfterCloseView += (sender, args) => AfterCloseEstimateLineView?.Invoke(this, EventArgs.Empty);
            // Only the add-another chain passes true for isPopPending; the first line opened from
            // the sheet passes false.
            lineDetail.Edit(line, isPopPending, (isDone, isAddAnother) =>
            {
                RaiseEstimateChanged();
                // Each add-another opens one more editor of the same kind, and the chain ends as
                // soon as the user finishes without asking for another.
                if (isDone && isAddAnother)
                    AddNewEstimateLine(costType, true);
            });
        }

        /// <summary>
        /// New lines go after the last one, one of each, with the quote's default tax rate and,
        /// for labour, the default billing rate.
        /// </summary>
        private static EstimateLineEntity CreateLine(EstimateEntity estimate, int costType)
        {
            var line = new EstimateLineEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.EstimateLines.Add(line);
            line.Estimate = estimate;
            line.CostType = costType;
            // DefaultIfEmpty gives 0 when the quote has no lines, so the first line gets sort
            // order 1; if existing lines hold 1, 2 and 5, the new line gets 6.
            line.SortOrder = estimate.EstimateLines.Select(el => el.SortOrder).DefaultIfEmpty().Max() + 1;
            line.Quantity = 1;
            line.TaxRate = estimate.GetDefaultTaxRate(null);
            if (costType == EstimateLineCostType.Labour)
                line.WorkType = AppContext.Current.SystemOptions.DefaultWorkType;
            return line;
        }

        public void EditEstimateLine(EstimateLineEntity estimateLine)
        {
            var lineDetail = EstimateDetailFactory.CreateLineInstance(CurrentWorkspace);
            lineDetail.AfterCloseView += (sender, args) => AfterCloseEstimateLineView?.Invoke(this, EventArgs.Empty);
            // Editing an existing line ignores the add-another flag and only refreshes the quote's
            // flags.
            lineDetail.Edit(estimateLine, false, (isDone, _) => RaiseEstimateChanged());
        }

        public void EditEstimateLineGroup(EstimateLineGroupEntity estimateLineGroup)
        {
            new EstimateLineGroupDetailViewModel(CurrentWorkspace).Edit(estimateLineGroup, null);
        }

        public void AddNewEstimateNote()
        {
            new EstimateNoteDetailViewModel(CurrentWorkspace).AddNew(Estimate);
        }

        public void EditEstimateNote(EstimateNoteEntity estimateNote)
        {
            new EstimateNoteDetailViewModel(CurrentWorkspace).Edit(estimateNote);
        }

        /// <summary>
        /// Opens the invoice made from this quote, or lets the user pick one when there are several.
        /// </summary>
        public void SelectInvoices()
        {
            var invoices = Estimate.Invoices.ToList();
            // A single invoice opens straight away; otherwise a sheet lists every invoice by its
            // number, and with none the sheet has no entries.
            if (invoices.Count == 1)
            {
                EditInvoice(invoices[0]);
                return;
            }

            var items = new ActionSheetItems(CurrentWorkspace);
            foreach (var invoice in invoices)
                items.Add(invoice.InvoiceNumber, () => EditInvoice(invoice), ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }

        private async void EditInvoice(InvoiceEntity invoice)
        {
            // Any unsaved changes are saved first, and a failed save keeps the user on the quote.
            if (!HaveUnsavedChanges() || await Save(false, AppStrings.SaveComplete))
                await new InvoiceDetailViewModel(CurrentWorkspace, new FastObservableCollection<InvoiceEntity>(), Estimate.Customer).Edit(invoice);
        }

        public async void ViewActivityLog()
        {
            var viewModel = new ActivityLogViewModel(CurrentWorkspace, Estimate.Id, EntityType.Quote);
            viewModel.PushViewOnToWorkspace();
            // The view is pushed before its data is loaded.
            await viewModel.LoadData();
        }

        #endregion

        #region Status changes

        public async void Approve()
        {
            await ChangeStatus(EstimateStatus.Approved, AppStrings.SaveComplete);
        }

        public async void Accept()
        {
            // Who accepted the quote, and when, are set before saving; if the save fails,
            // ChangeStatus puts back only the status.
            Estimate.AcceptedBy = AppContext.Current.StaffMember.FullName;
            Estimate.AcceptedOn = AppContext.Current.GetNow();
            await ChangeStatus(EstimateStatus.Accepted, AppStrings.SaveComplete);
        }

        public async void Decline()
        {
            await ChangeStatus(EstimateStatus.Declined, AppStrings.SaveComplete);
        }

        /// <summary>
        /// An approved quote goes back to draft so it can be changed again.
        /// </summary>
        public async void Revise()
        {
            await ChangeStatus(EstimateStatus.Draft, AppStrings.SaveComplete);
        }

        /// <summary>
        /// The new status is saved straight away; a failed save puts the old one back.
        /// </summary>
        private async Task ChangeStatus(int status, string savedMessage)
        {
            // For example, Draft to Approved with a failed save sets the status back to Draft and
            // raises no flags.
            var oldStatus = Estimate.Status;
            Estimate.Status = status;
            if (!await Save(false, savedMessage))
            {
                Estimate.Status = oldStatus;
                return;
            }

            RaiseEstimateChanged();
        }

        public void ShowResponseOptions()
        {
            var items = new ActionSheetItems(CurrentWorkspace);
            // Accept and Decline are async void, so the sheet does not wait for their save to
            // finish.
            items.Add(AppStrings.AcceptEstimate, Accept, ActionSheetButtonType.Other);
            items.Add(AppStrings.DeclineEstimate, Decline, ActionSheetButtonType.Destructive);
            items.PresentActionSheet(AppStrings.EstimateResponse);
        }

        #endregion

        #region Email, preview, cancel and delete

        public async void Email()
        {
            // An email is sent only after a successful save, because the send call passes just the
            // quote's id.
            if (!await Save(false, AppStrings.SaveComplete))
                return;

            var customer = Estimate.Customer;
            var location = Estimate.CustomerLocation;
            var emailParams = new EmailParams(EmailTemplateHelper.EstimateKey, Estimate)
            {
                ToOptions = EmailHelper.GetEmailToOptions(customer, location)
            };
            var to = EmailHelper.GetToEmailAddress(customer, location);
            // A default recipient is filled in only when the customer or site gives an address;
            // otherwise the dialog opens with no recipient.
            if (!string.IsNullOrEmpty(to))
                emailParams.To = to;

            var emailService = AppContext.GetService<IEmailService>();
            if (await AppContext.GetViewModel<EmailDialogViewModel>().SendEmailAsync(emailParams, () => emailService.SendEstimateAsync(Estimate.Id, emailParams)))
            {
                // The quote is marked as sent only when the dialog reports that the email went
                // out.
                Estimate.IsSentToCustomer = true;
                RaiseEstimateChanged();
            }
        }

        public async void Preview()
        {
            // A quote that can no longer be updated is previewed as it stands, without saving.
            if (AllowSave && !await Save(false, AppStrings.SaveComplete))
                return;

            var preview = new DocumentPreviewViewModel(CurrentWorkspace, Estimate.EstimateNumber, this)
            {
                DeleteDocumentOnClose = true,
                OnEmailDocument = Email
            };
            preview.PushViewOnToWorkspace();
            preview.OpenDocument();
        }

        public Task<bool> DownloadDocumentToPath(string path)
        {
            // Progress reports are passed through InvokeOnMainThread before they update the
            // indicator.
            return EstimateRequests.PrintEstimate(Estimate, path, progress => InvokeOnMainThread(() => ShowProgressIndicator(AppStrings.Loading, progress)));
        }

        public Task<bool> DownloadImageToPath(string path)
        {
            return EstimateRequests.PreviewEstimate(Estimate, path, progress => InvokeOnMainThread(() => ShowProgressIndicator(AppStrings.Loading, progress)));
        }

        /// <summary>
        /// Reverts the pending changes; a new quote hands its reserved number back and leaves the
        /// list.
        /// </summary>
        public async void Cancel()
        {
            // This is read before the revert, so that a new quote still leaves the list, hands
            // back its number and closes its view.
            var isAdd = Estimate.EntityState == EntityState.Added;
            if (isAdd)
            {
                BaseEntityList?.Remove(Estimate);
                await EstimateRequests.ReturnEstimateNumber(Estimate);
            }

            // Reverts the quote along with every related entity the base class gathers for saving.
            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
            if (PopViewFromWorkspaceWhenDone || isAdd)
                CloseView(TransitionAnimation.Slide);
            RaiseCancelled(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks how much of the saved quote to invoice and opens the new invoice made from it.
        /// </summary>
        public async void CopyToInvoice()
        {
            if (AllowSave && !await Save(false, AppStrings.SaveComplete))
                return;

            // The invoice screen opens only after an invoice type has been picked and the copy
            // parameters come back.
            new SelectInvoiceTypeViewModel(CurrentWorkspace).BeginSelectInvoiceType(Estimate, copyParams =>
            {
                var invoiceDetail = new InvoiceDetailViewModel(CurrentWorkspace, new FastObservableCollection<InvoiceEntity>(), Estimate.Customer);
                // The quote's invoice section and count take in the saved invoice.
                invoiceDetail.Saved += (_, _) => { Estimate.RaisePropertyChanged(nameof(EstimateEntity.InvoicesCount)); RaisePropertyChanged(nameof(ShouldShowInvoiceSection)); };
                invoiceDetail.AddNewForEstimate(copyParams);
            });
        }

        /// <summary>
        /// Asks for the supplier and the lines to order and opens the new purchase order made from them.
        /// </summary>
        public async void CopyToPurchaseOrder()
        {
            if (AllowSave && !await Save(false, AppStrings.SaveComplete))
                return;

            var copyParams = new EstimateCopyToPurchaseOrderParams(Estimate);
            // The new purchase order opens only when the parameter screen reports done.
            new EstimateCopyToPurchaseOrderParamsViewModel().Edit(copyParams, async done =>
            {
                if (done)
                    await new PurchaseOrderDetailViewModel(CurrentWorkspace, new FastObservableCollection<Entity>()).AddNewForEstimate(copyParams);
            });
        }

        public void ShowOptions()
        {
            var items = new ActionSheetItems(CurrentWorkspace);
            // Copying, email and the activity log need a quote that has been saved, so a new quote
            // offers only help and, while it is a draft, delete.
            if (Estimate.EntityState != EntityState.Added)
            {
                items.Add(AppStrings.CopyToInvoice, CopyToInvoice, ActionSheetButtonType.Other);
                items.Add(AppStrings.CopyToPurchaseOrder, CopyToPurchaseOrder, ActionSheetButtonType.Other);
                items.Add(AppStrings.Email, Email, ActionSheetButtonType.Other);
                items.Add(AppStrings.ActivityLog, ViewActivityLog, ActionSheetButtonType.Other);
            }

            items.AddHelp(ScreenName);
            // Delete is offered only while the quote is still a draft.
            if (Estimate.Status == EstimateStatus.Draft)
                items.AddDelete(Delete);
            items.PresentActionSheet();
        }

        /// <summary>
        /// ToList copies each collection before anything is removed, so taking entities out of the
        /// context does not change the collection being walked.
        /// </summary>
        public override void DeleteRelatedEntities()
        {
            var context = MellatraDomainContext.Default;
            Estimate.EstimateBOMLines.ToList().ForEach(e => context.EstimateBOMLines.Remove(e));
            Estimate.EstimateLines.ToList().ForEach(e => context.EstimateLines.Remove(e));
            Estimate.EstimateLineGroups.ToList().ForEach(e => context.EstimateLineGroups.Remove(e));
            Estimate.EstimateTaxTotals.ToList().ForEach(e => context.EstimateTaxTotals.Remove(e));
            Estimate.EstimateNoteAttachments.ToList().ForEach(e => context.EstimateNoteAttachments.Remove(e));
            Estimate.EstimateNotes.ToList().ForEach(e => context.EstimateNotes.Remove(e));
        }

        protected override bool DoValidation(bool silent)
        {
            // Totals are recalculated first, so the validation in the base class sees current
            // values.
            Estimate.CalcTotals();
            return base.DoValidation(silent);
        }

        #endregion

        /// <summary>
        /// Tips for a first quote; the view sets which field each one points at.
        /// </summary>
        public UserCoachMark CreateHighLightCoachMark() => new UserCoachMark
        {
            CoachMarkType = EasyCoachMark.CoachMarkType.Hightlight,
            ScreenName = ScreenName,
            SurpressionKey = UserCoachmarkKeys.FirstNewQuote
        };

        /// <summary>
        /// Uses the same suppression key as the highlight mark, so the two belong to the same set
        /// of first-quote tips.
        /// </summary>
        public UserCoachMark CreateLeftArrowCoachMark() => new UserCoachMark
        {
            CoachMarkType = EasyCoachMark.CoachMarkType.LeftPointingArrow,
            ScreenName = ScreenName,
            SurpressionKey = UserCoachmarkKeys.FirstNewQuote
        };
    }
}
