/*
 * Drives the invoice detail screen. The ways in (AddNew, AddNewFromTemplate, AddNewForEstimate,
 * Edit) end in Open once they have an invoice. Open sets BaseEntity, puts a new invoice at the
 * head of the list, pushes the view and raises the notifications the view binds to.
 * CreateNewInvoice reserves a number from the server before it builds anything, and it and
 * CreateLine register each new entity in MellatraDomainContext.Default. Copies from a job or from
 * quotes suspend the invoice's totals and then resume and recalculate them in a finally block.
 * Approve, Email and Print save first and stop when the save fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JalneTia.Common.Application.Email.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// Detail screen for one invoice with its lines, payments and notes: loads it through
    /// InvoiceRequests, creates new ones (blank, from a template or from quotes), keeps the totals,
    /// approves, emails, prints and saves everything related by InvoiceId as one unit.
    /// </summary>
    public class InvoiceDetailViewModel : DetailBaseViewModel<InvoiceEntity>, IInvoiceDetail, IDownloadPreview
    {
        /// <summary>
        /// The customer or job the screen was opened from, or null. CreateNewInvoice takes its
        /// customer from it, and AddNew copies it when it is a job.
        /// </summary>
        private readonly Entity _parent;
        private readonly IActionable _wrappedAction;

        /// <summary>
        /// Raised last by RaiseInvoiceChanged, after its property notifications, whenever the
        /// invoice is opened or changed by a line, template, approval, e-mail or mark-as-paid.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// Raised when a new line's editor finishes without "add another".
        /// </summary>
        public event EventHandler ScrollToAddNewItemButton;

        /// <summary>
        /// The base gets the list, the key name InvoiceId and the Invoices set. The command can run
        /// only while ArePaymentsAvailable holds.
        /// </summary>
        public InvoiceDetailViewModel(IWorkspace workspace, FastObservableCollection<InvoiceEntity> list, Entity parent = null)
            : base(workspace, list, nameof(InvoiceLineEntity.InvoiceId), MellatraDomainContext.Default.Invoices)
        {
            _parent = parent;
            // Onsite payment is web payment (a payment link), or what sets it up when the company has none.
            TakeOnsitePaymentCommand = new Command(() => AppContext.GetService<Mellatra.Core.Presentation.Payments.Interfaces.IPaymentOptionViewService>().PresentOnsitePaymentOptions(Invoice.Id), () => ArePaymentsAvailable);
        }

        /// <summary>
        /// Opened from a customer: the list starts empty and the customer becomes the parent, so
        /// new invoices take it.
        /// </summary>
        public InvoiceDetailViewModel(IWorkspace workspace, CustomerEntity customer, IActionable wrappedAction)
            : this(workspace, new FastObservableCollection<InvoiceEntity>(), customer)
        {
            _wrappedAction = wrappedAction;
        }

        public InvoiceEntity Invoice => BaseEntity;

        public TaxCalculationMethod[] TaxCalculationMethods => TaxCalculationMethod.All;

        public bool ShouldShowBanner { get; set; }

        public bool AllowSave => Invoice != null && Invoice.CanUpdate;

        /// <summary>
        /// An unsaved (Added) invoice gets the create caption. A saved one, or no invoice at all,
        /// gets Save.
        /// </summary>
        public string SaveCaption => Invoice?.EntityState == EntityState.Added ? AppStrings.CreateAnInvoice : AppStrings.Save;

        public bool AllowApprove => Invoice != null && Invoice.Status == InvoiceStatus.Draft;

        public string ApproveCaption => AppStrings.Approve;

        /// <summary>
        /// Needs both the right to view payments and an approved invoice, so drafts and cancelled
        /// invoices take no payments here.
        /// </summary>
        public bool ArePaymentsAvailable => Invoice != null && Invoice.CanViewPayments && Invoice.Status == InvoiceStatus.Approved;

        public bool IsPaymentOptionsSectionVisible => ArePaymentsAvailable && !Invoice.IsFullyPaid;

        public bool IsOnsitePaymentButtonAvailable => IsPaymentOptionsSectionVisible && Invoice.CanTryAddPayments;

        /// <summary>
        /// N2 formats the amount due with two decimals and group separators in the current culture:
        /// a Due of 1234.5 shows as "{AmountDue}: 1,234.50" in an English culture.
        /// </summary>
        public string InvoicePaymentInfoText => Invoice == null ? null : $"{AppStrings.AmountDue}: {Invoice.Due:N2}";

        public bool IsPaymentReminderAvailable => Invoice != null && Invoice.Status != InvoiceStatus.Cancelled && !Invoice.IsFullyPaid;

        public bool IsPaymentReminderSectionVisible => IsPaymentReminderAvailable;

        public bool IsPaymentReminderEmailToggleVisible => IsPaymentReminderAvailable;

        public bool IsPaymentReminderSmsToggleVisible => IsPaymentReminderAvailable;

        public bool IsPaymentReminderEmailEnabled
        {
            get => Invoice?.AutomaticReminderEnabled ?? false;
            set
            {
                // Without an invoice, or when the value is unchanged, nothing is set and no change
                // is raised.
                if (Invoice == null || Invoice.AutomaticReminderEnabled == value)
                    return;
                Invoice.AutomaticReminderEnabled = value;
                RaisePropertyChanged(nameof(IsPaymentReminderEmailEnabled));
            }
        }

        public bool IsPaymentReminderSmsEnabled
        {
            get => Invoice?.CustomerSMSReminderEnabled ?? false;
            set
            {
                // Same guard as the e-mail toggle: a null invoice or an unchanged value sets
                // nothing.
                if (Invoice == null || Invoice.CustomerSMSReminderEnabled == value)
                    return;
                Invoice.CustomerSMSReminderEnabled = value;
                RaisePropertyChanged(nameof(IsPaymentReminderSmsEnabled));
            }
        }

        public bool IsPaymentReminderEmailToggleEnabled => Invoice?.AllowModifyPaymentReminderEmailToggle ?? false;

        public bool IsPaymentReminderSmsToggleEnabled => Invoice?.AllowModifyPaymentReminderSmsToggle ?? false;

        /// <summary>
        /// Flags the hint as an error when reminders are on but the customer has no e-mail. With no
        /// invoice the toggle reads false, so there is no error.
        /// </summary>
        public bool IsPaymentReminderEmailToggleHintError => IsPaymentReminderEmailEnabled && string.IsNullOrEmpty(Invoice?.CustomerEmail);

        public bool IsPaymentReminderSmsToggleHintError => IsPaymentReminderSmsEnabled && string.IsNullOrEmpty(Invoice?.CustomerMobileNumber);

        public string PaymentReminderEmailToggleHint => AppStrings.PaymentReminderEmailToggleText;

        public string PaymentReminderSmsToggleHint => AppStrings.PaymentReminderSMSToggleText;

        public bool IsSurchargeRegulationInfoVisible => Invoice?.IncludeSurcharge ?? false;

        public ICommand TakeOnsitePaymentCommand { get; }

        #region Load and create

        /// <summary>
        /// A null invoice means no number was reserved, so nothing opens. The job is copied before
        /// Open so that the view first shows the copied lines.
        /// </summary>
        public async Task AddNew()
        {
            var invoice = await CreateNewInvoice();
            if (invoice == null)
                return;

            if (_parent is JobEntity job)
                CopyJob(invoice, job);
            Open(invoice);
        }

        /// <summary>
        /// An invoice made on a job is linked to it, for its site, and takes what is still to
        /// invoice on it, which this invoice then marks invoiced: its materials and other costs as
        /// priced on the job, and its time as a labour line per work type.
        /// </summary>
        private static void CopyJob(InvoiceEntity invoice, JobEntity job)
        {
            // The link entity is added to the context before it is tied to the invoice and job.
            var invoiceJob = new InvoiceJobEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.InvoiceJobs.Add(invoiceJob);
            invoiceJob.Invoice = invoice;
            invoiceJob.Job = job;
            invoice.CustomerLocation = job.CustomerLocation;
            invoice.Description = job.Description;
            // The finally block resumes the totals and calls CalcTotals once even when a copy step
            // throws, so the invoice is not left suspended.
            invoice.SuspendCalcTotals();
            try
            {
                // Only job products not yet on an invoice, in the job's order. ToList takes a
                // snapshot before the loop sets their Invoice.
                foreach (var jobProduct in job.JobProducts.Where(jp => jp.InvoiceId == null).OrderBy(jp => jp.SortOrder).ToList())
                {
                    // Cost types match the add-line sheet: 1 product, 2 labour, 3 misc.
                    var line = CreateLine(invoice, 1);
                    line.Product = jobProduct.Product;
                    (line.Quantity, line.UnitPrice) = (jobProduct.Quantity, jobProduct.UnitPrice);
                    jobProduct.Invoice = invoice;
                }
                foreach (var jobMiscCost in job.JobMiscCosts.Where(jmc => jmc.InvoiceId == null).OrderBy(jmc => jmc.SortOrder).ToList())
                {
                    // A job cost without a tax rate keeps the default rate that CreateLine gave
                    // the line.
                    var line = CreateLine(invoice, 3);
                    (line.Description, line.Quantity, line.UnitPrice, line.TaxRate) = (jobMiscCost.Description, jobMiscCost.Quantity, jobMiscCost.UnitPrice, jobMiscCost.TaxRate ?? line.TaxRate);
                    jobMiscCost.Invoice = invoice;
                }
                // One labour line per work type. Entries without a work type are skipped and stay
                // uninvoiced.
                foreach (var entries in job.TimesheetEntries.Where(t => t.WorkType != null && t.InvoiceId == null).GroupBy(t => t.WorkType).ToList())
                {
                    var line = CreateLine(invoice, 2);
                    line.WorkType = entries.Key;
                    // Durations of 0.5, 0.25 and 1 under one work type sum to 1.75, which that
                    // work type's rounding and minimum-period rules then adjust to give the
                    // quantity.
                    line.Quantity = WorkTypeHelper.ApplyRoundingAndMinimumPeriodRules(entries.Key, Convert.ToDecimal(entries.Sum(t => t.Duration)));
                    // Every entry in the group is marked as invoiced here, whatever quantity the
                    // rules produced.
                    foreach (var entry in entries)
                        entry.Invoice = invoice;
                }
            }
            finally
            {
                invoice.ResumeCalcTotals();
                invoice.CalcTotals();
            }
        }

        /// <summary>
        /// Creates the invoice, then lets the user pick a template that is applied to it; a cancelled
        /// pick leaves the blank invoice open.
        /// </summary>
        public async Task AddNewFromTemplate()
        {
            var invoice = await CreateNewInvoice();
            if (invoice == null)
                return;

            Open(invoice);
            var selector = new ItemTemplateSelectorViewModel<InvoiceTemplateEntity, InvoiceEntity>(CurrentWorkspace, invoice, true);
            selector.TemplateSelected += _ => RaiseInvoiceChanged();
            selector.SelectTemplate();
        }

        /// <summary>
        /// With getInvoiceDetail false, the entity as already loaded is opened without a server
        /// round trip.
        /// </summary>
        public async Task Edit(InvoiceEntity invoice, bool getInvoiceDetail = true)
        {
            if (getInvoiceDetail)
            {
                ShowBusyIndicator();
                var data = await InvoiceRequests.GetInvoiceDetailData(invoice);
                HideBusyIndicator();

                // No data means the invoice is gone on the server. The user is told, it leaves the
                // list (if there is one), and nothing opens.
                if (data == null)
                {
                    await AlertAsync(string.Format(AppStrings.ObjectDeletedError, AppStrings.Invoice));
                    BaseEntityList?.Remove(invoice);
                    return;
                }

                // The loaded detail is attached to the shared context before Open, so the view
                // binds to it.
                data.AttachToDomainContext(MellatraDomainContext.Default);
            }

            Open(invoice);
            EndLoadingAnalytics();
        }

        /// <summary>
        /// Copies the chosen quotes onto a new invoice: either their lines one by one, or one line
        /// per quote for the amount asked (percentage, fixed amount or remainder).
        /// </summary>
        public async void AddNewForEstimate(NewInvoiceForEstimatesParams newInvoiceForEstimatesParams)
        {
            var estimates = newInvoiceForEstimatesParams.Estimates;
            var first = estimates.FirstOrDefault();
            var invoice = await CreateNewInvoice(first?.Customer);
            if (invoice == null)
                return;

            invoice.SuspendCalcTotals();
            try
            {
                if (first != null)
                {
                    invoice.CustomerLocation = first.CustomerLocation;
                    invoice.Description = first.Description;
                    invoice.FormattedDescription = first.FormattedDescription;
                    invoice.CustomerRef = first.CustomerRef;
                    invoice.TaxCalculationMethodId = first.TaxCalculationMethodId;
                    invoice.EstimateId = first.Id;
                    // A quote without an invoice type makes an entire-quote invoice.
                    invoice.InvoiceTypeId = first.InvoiceTypeId ?? InvoiceType.EntireQuote;
                }

                foreach (var estimate in estimates)
                {
                    // A value means the quote is invoiced as one amount. Null means its lines are
                    // copied.
                    var amount = newInvoiceForEstimatesParams.GetAmount(estimate);
                    if (amount.HasValue)
                    {
                        var line = CreateLine(invoice, 3);
                        // The invoice line needs a description, which a quote may not have.
                        line.Description = string.IsNullOrEmpty(estimate.Description) ? estimate.EstimateNumber : estimate.Description;
                        // The first tax rate found on the quote's lines, otherwise the invoice
                        // default.
                        line.TaxRate = estimate.EstimateLines.Select(el => el.TaxRate).FirstOrDefault(tr => tr != null) ?? line.TaxRate;
                        // The amount is a share of the quote's total, tax included.
                        line.UnitPrice = TaxHelper.ConvertToTaxCalculationMethod(amount.Value, line.TaxRatePercentage, line.TaxRatePercentage, TaxCalculationMethod.TaxIdInclusive, invoice.TaxCalculationMethodId);
                        line.AmountCopiedFromEstimate = amount.Value;
                        // Only the first quote's amount is recorded on the invoice itself.
                        if (estimate.Id == invoice.EstimateId)
                            invoice.AmountCopiedFromEstimate = amount.Value;
                        line.CalcTotals();
                        continue;
                    }

                    // A BOM line has no tax rate of its own: it is taxed as its components.
                    static TaxRateEntity TaxRateOf(EstimateLineEntity el) => el.TaxRate ?? el.EstimateBOMLines.Select(bl => bl.TaxRate).FirstOrDefault();

                    // The same SelectedEstimateLines, when given, are used for every quote in the
                    // loop. Otherwise all of a quote's lines are used. Declined optional lines are
                    // dropped and the rest sorted.
                    var estimateLines = (newInvoiceForEstimatesParams.SelectedEstimateLines ?? estimate.EstimateLines.ToList()).Where(el => !el.IsInOptionalSectionAndIsDeclined).OrderBy(el => el.SortOrder).ToList();
                    // Holds the groups already written, so each group gives exactly one line.
                    var groupsCopied = new HashSet<EstimateLineGroupEntity>();
                    foreach (var estimateLine in estimateLines)
                    {
                        // Grouped, a quote group is one line, where its first line stands, for what its lines come to.
                        var group = estimateLine.EstimateLineGroup;
                        if (newInvoiceForEstimatesParams.GroupEstimateGroupsIntoASingleLine && group != null)
                        {
                            // Add is true only for a group's first line. The group's later lines
                            // fall through to the continue below.
                            if (groupsCopied.Add(group))
                            {
                                var groupLines = estimateLines.Where(el => el.EstimateLineGroup == group).ToList();
                                var groupLine = CreateLine(invoice, 3);
                                (groupLine.Description, groupLine.UnitPrice) = (group.DisplayName, groupLines.Sum(el => el.Amount));
                                // The group takes the first tax rate among its lines, where a BOM
                                // line counts with its first component's rate.
                                groupLine.TaxRate = groupLines.Select(TaxRateOf).FirstOrDefault(tr => tr != null) ?? groupLine.TaxRate;
                            }
                            continue;
                        }

                        // Not grouped, a BOM is copied as its components, each as many times as the BOM.
                        if (estimateLine.IsBOM && !newInvoiceForEstimatesParams.GroupBOMsIntoASingleLine)
                        {
                            // The component quantity is multiplied by the BOM's: a BOM of quantity
                            // 2 holding 3 of a part gives a line of 6. Each component keeps its
                            // own cost type and tax rate but takes the BOM line's discount.
                            foreach (var bomLine in estimateLine.EstimateBOMLines)
                            {
                                var componentLine = CreateLine(invoice, bomLine.CostType);
                                componentLine.InCopyOperation = true;
                                (componentLine.Description, componentLine.Product, componentLine.WorkType) = (bomLine.Description, bomLine.Product, bomLine.WorkType);
                                (componentLine.UnitPrice, componentLine.Quantity) = (bomLine.UnitPrice, bomLine.Quantity * estimateLine.Quantity);
                                (componentLine.DiscountPercentage, componentLine.TaxRate) = (estimateLine.DiscountPercentage, bomLine.TaxRate);
                                componentLine.CalcTotals();
                                componentLine.InCopyOperation = false;
                            }
                            continue;
                        }

                        // An invoice has no BOM lines: a BOM in a single line is an other cost, taxed as its components.
                        var line = CreateLine(invoice, estimateLine.IsBOM ? 3 : estimateLine.CostType);
                        line.InCopyOperation = true;
                        line.EstimateLineId = estimateLine.Id;
                        line.Description = estimateLine.Description;
                        line.Product = estimateLine.Product;
                        line.WorkType = estimateLine.WorkType;
                        line.UnitPrice = estimateLine.UnitPrice;
                        line.UnitDiscount = estimateLine.UnitDiscount;
                        line.Quantity = estimateLine.Quantity;
                        line.DiscountPercentage = estimateLine.DiscountPercentage;
                        line.TaxRate = TaxRateOf(estimateLine);
                        line.CalcTotals();
                        line.InCopyOperation = false;
                    }
                }
            }
            finally
            {
                invoice.ResumeCalcTotals();
                invoice.CalcTotals();
            }

            // Copied line by line, the quote is invoiced by what the lines come to.
            if (first != null)
                invoice.AmountCopiedFromEstimate ??= invoice.Total;
            // Raised once after the bulk copy, so bound line lists refresh.
            invoice.RaisePropertyChanged(nameof(InvoiceEntity.InvoiceLines));
            Open(invoice);
        }

        /// <summary>
        /// Reserves an invoice number and builds a draft with the company defaults; the customer
        /// comes from the parent screen when there is one. Returns null when no number came back.
        /// </summary>
        private async Task<InvoiceEntity> CreateNewInvoice(CustomerEntity customer = null)
        {
            ShowBusyIndicator();
            var number = await InvoiceRequests.GetNewInvoiceNumber();
            HideBusyIndicator();
            if (number == null)
                return null;

            var systemOptions = AppContext.Current.SystemOptions;
            var today = AppContext.Current.GetToday();
            // Added to the context before its fields are set.
            var invoice = new InvoiceEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.Invoices.Add(invoice);

            invoice.SetInvoiceNumber(number);
            invoice.Status = InvoiceStatus.Draft;
            invoice.InvoiceDate = today;
            invoice.DueDate = systemOptions.DefaultDueDateScheduleTypeId.HasValue
                ? DueDateHelper.CalculateDueDate(systemOptions.DefaultDueDateScheduleTypeId.Value, systemOptions.DefaultDueDateOrdinal ?? 0, today)
                : today.AddDays(systemOptions.InvoiceDefaultDueDateDays);
            invoice.PriceGroup = systemOptions.DefaultPriceGroup;
            invoice.DocumentFormat = systemOptions.DefaultDocumentFormat;
            invoice.TaxCalculationMethodId = systemOptions.DefaultTaxCalculationMethodId;
            invoice.CreatedBy = AppContext.Current.StaffMember.FullName;
            invoice.CreatedOn = AppContext.Current.GetNow();

            // An explicit customer (the first quote's) wins, then a customer parent, then a job
            // parent's customer.
            customer ??= _parent as CustomerEntity ?? (_parent as JobEntity)?.Customer;
            if (customer != null)
                SetCustomer(invoice, customer);

            // Totals start from the defaults, so a new blank invoice shows zero totals.
            invoice.CalcTotals();
            return invoice;
        }

        /// <summary>
        /// The customer's tax method always replaces the current one. Price group and document
        /// format change only when the customer has them.
        /// </summary>
        private static void SetCustomer(InvoiceEntity invoice, CustomerEntity customer)
        {
            invoice.Customer = customer;
            invoice.TaxCalculationMethodId = customer.TaxCalculationMethodId;
            invoice.PriceGroup = customer.PriceGroup ?? invoice.PriceGroup;
            invoice.DocumentFormat = customer.DocumentFormat ?? invoice.DocumentFormat;
        }

        /// <summary>
        /// Only an unsaved invoice not yet in the list is inserted, at the top. Edited invoices
        /// stay where they are.
        /// </summary>
        private void Open(InvoiceEntity invoice)
        {
            BaseEntity = invoice;
            if (invoice.EntityState == EntityState.Added && BaseEntityList != null && !BaseEntityList.Contains(invoice))
                BaseEntityList.Insert(0, invoice);
            PushViewOnToWorkspace();
            RaiseInvoiceChanged();
        }

        private void RaiseInvoiceChanged()
        {
            RaisePropertyChanged(nameof(Invoice));
            RaisePropertyChanged(nameof(AllowSave));
            RaisePropertyChanged(nameof(AllowApprove));
            RaisePropertyChanged(nameof(ArePaymentsAvailable));
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reloads through Edit, which fetches the detail again. The task is not awaited.
        /// </summary>
        public override void ReloadModel()
        {
            Edit(Invoice);
        }

        #endregion

        #region Totals

        /// <summary>
        /// Recalculates and reports whether that moved the total (a line edit cut short); the amount due is
        /// shown again, as a payment may have changed it.
        /// </summary>
        public bool RecalculateAndCheckIfTotalChanged()
        {
            var total = Invoice.Total;
            Invoice.CalcTotals();
            RaisePropertyChanged(nameof(InvoicePaymentInfoText));
            return Invoice.Total != total;
        }

        #endregion

        #region Customer

        public async Task<IEnumerable> SearchForCustomer(string searchText)
        {
            return await SearchRequests.SearchForCustomer(searchText);
        }

        /// <summary>
        /// The quick-setup callback can pass null, which leaves the invoice's customer as it was.
        /// </summary>
        public void AddNewCustomer(string customerName = null)
        {
            new CustomerQuickSetupViewModel(CurrentWorkspace).AddNew(customer =>
            {
                if (customer != null)
                    SetCustomer(Invoice, customer);
            }, customerName);
        }

        /// <summary>
        /// Without a customer there is nothing to edit.
        /// </summary>
        public void QuickEditCustomer()
        {
            if (Invoice.Customer == null)
                return;
            var viewModel = new CustomerDetailViewModel(CurrentWorkspace, new FastObservableCollection<CustomerEntity>());
            viewModel.Edit(Invoice.Customer);
        }

        public void AddNewCustomerLocation()
        {
            if (Invoice.Customer == null)
                return;
            new CustomerLocationDetailViewModel(CurrentWorkspace, false, Invoice.Customer).AddNew();
        }

        /// <summary>
        /// Archived sites are left out. With no sites the sheet is not shown.
        /// </summary>
        public void SelectCustomerSite()
        {
            var sites = Invoice.Customer?.CustomerLocations?.Where(cl => !cl.IsArchived).ToList();
            if (sites == null || sites.Count == 0)
                return;

            var items = new ActionSheetItems(CurrentWorkspace);
            foreach (var site in sites)
                items.Add(site.LocationName, () => Invoice.CustomerLocation = site, ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }

        /// <summary>
        /// Prices are refreshed after the change, so existing lines follow the new price group.
        /// </summary>
        public void SelectPricingLevel()
        {
            SettingsHelper.SelectPricingLevel(CurrentWorkspace, Invoice.PriceGroup, priceGroup =>
            {
                Invoice.PriceGroup = priceGroup;
                Invoice.RefreshPrices();
            });
        }

        /// <summary>
        /// Reports whether the theme was saved, even when no format came back to apply.
        /// </summary>
        public async Task<bool> AddNewDocumentFormat()
        {
            var (saved, documentFormat) = await SettingsHelper.AddNewDocumentTheme(CurrentWorkspace);
            if (saved && documentFormat != null)
                Invoice.DocumentFormat = documentFormat;
            return saved;
        }

        /// <summary>
        /// A one-button sheet titled with the number. A failed call shows an alert.
        /// </summary>
        public void ShowCallingOptions()
        {
            var number = Invoice.CustomerCallingPhoneNumber;
            new ActionSheetItems(CurrentWorkspace, string.Format(AppStrings.CallPhoneNumberTitle, number), async () =>
            {
                if (!ServiceManager.Current.PhoneService.MakePhoneCall(number))
                    await AlertAsync(null, AppStrings.CannotMakePhoneCall);
            }, ActionSheetButtonType.Other).PresentActionSheet();
        }

        public async void ShowMessagingOptions()
        {
            if (!ServiceManager.Current.PhoneService.SendTextMessage(Invoice.CustomerMobileNumber, string.Empty))
                await AlertAsync(null, AppStrings.CannotSendTextMessage);
        }

        #endregion

        #region Lines, payments and notes

        /// <summary>
        /// Asks for the kind of line, then opens its editor; "add another" opens a fresh line of the
        /// same kind.
        /// </summary>
        public void AddNewInvoiceLine()
        {
            var items = new ActionSheetItems(CurrentWorkspace);
            items.Add(AppStrings.Product, () => AddNewInvoiceLine(1), ActionSheetButtonType.Other);
            items.Add(AppStrings.Labour, () => AddNewInvoiceLine(2), ActionSheetButtonType.Other);
            items.Add(AppStrings.Misc, () => AddNewInvoiceLine(3), ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }

        /// <summary>
        /// The editor's callback always raises the invoice change. When the user is done and chose
        /// "add another", it opens a fresh line of the same cost type.
        /// </summary>
        private void AddNewInvoiceLine(int costType, bool isPopPending = false)
        {
            var line = CreateLine(Invoice, costType);
            InvoiceDetailFactory.CreateLineInstance(CurrentWorkspace, costType).Edit(line, isPopPending, (isDone, isAddAnother) =>
            {
                RaiseInvoiceChanged();
                if (isDone && isAddAnother)
                    AddNewInvoiceLine(costType, true);
                else if (isDone)
                    ScrollToAddNewItemButton?.Invoke(this, EventArgs.Empty);
            });
        }

        public void EditInvoiceLine(InvoiceLineEntity invoiceLine)
        {
            // The factory is called without a cost type, and only the invoice change is raised
            // afterwards.
            InvoiceDetailFactory.CreateLineInstance(CurrentWorkspace).Edit(invoiceLine, false, (isDone, _) => RaiseInvoiceChanged());
        }

        /// <summary>
        /// New lines go after the last one, one of each, with the invoice's default tax rate and,
        /// for labour, the default billing rate.
        /// </summary>
        private static InvoiceLineEntity CreateLine(InvoiceEntity invoice, int costType)
        {
            var line = new InvoiceLineEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.InvoiceLines.Add(line);
            line.Invoice = invoice;
            line.CostType = costType;
            line.SortOrder = invoice.InvoiceLines.Select(il => il.SortOrder).DefaultIfEmpty().Max() + 1;
            line.Quantity = 1;
            line.TaxRate = invoice.GetDefaultTaxRate(null);
            // Labour lines take the company's default work type.
            if (costType == InvoiceLineCostType.Labour)
                line.WorkType = AppContext.Current.SystemOptions.DefaultWorkType;
            return line;
        }

        /// <summary>
        /// Payments are offered only on approved invoices the user may view payments of.
        /// </summary>
        public void AddNewInvoicePayment()
        {
            if (!ArePaymentsAvailable)
                return;
            new InvoicePaymentDetailViewModel(CurrentWorkspace).AddNew(Invoice);
        }

        public void EditInvoicePayment(InvoicePaymentEntity invoicePayment)
        {
            new InvoicePaymentDetailViewModel(CurrentWorkspace).Edit(invoicePayment);
        }

        public void AddNewInvoiceNote()
        {
            new InvoiceNoteDetailViewModel(CurrentWorkspace).AddNew(Invoice);
        }

        public void EditInvoiceNote(InvoiceNoteEntity invoiceNote)
        {
            new InvoiceNoteDetailViewModel(CurrentWorkspace).Edit(invoiceNote);
        }

        public void ShowSurchargeInfoPage()
        {
            Alert(AppStrings.SurchargeInfoHowIsThisCalculated, AppStrings.SurchargeRegulationInfoUK);
        }

        public async void ViewActivityLog()
        {
            var viewModel = new ActivityLogViewModel(CurrentWorkspace, Invoice.Id, EntityType.Invoice);
            await viewModel.PushViewOnToWorkspaceAsync();
        }

        #endregion

        #region Actions

        /// <summary>
        /// Approving saves first, then lets the server fix the invoice number and status.
        /// </summary>
        public async void Approve()
        {
            if (!await Save(false, AppStrings.SaveComplete))
                return;

            ShowBusyIndicator();
            var approved = await InvoiceRequests.ApproveInvoice(Invoice);
            HideBusyIndicator();
            if (approved == null)
                return;

            MellatraDomainContext.Default.Invoices.Attach(approved);
            RaiseInvoiceChanged();
            ShowInfoBar(AppStrings.Approved);
        }

        /// <summary>
        /// The To field is prefilled only when an address is found. After a successful send the
        /// invoice is marked sent, and the view closes if asked, as the print preview does.
        /// </summary>
        public async void Email(bool closeOnSuccess = false)
        {
            if (!await Save(false, AppStrings.SaveComplete))
                return;

            var customer = Invoice.Customer;
            var location = Invoice.CustomerLocation;
            var emailParams = new EmailParams(EmailTemplateHelper.InvoiceKey, Invoice)
            {
                ToOptions = EmailHelper.GetEmailToOptions(customer, location)
            };
            var to = EmailHelper.GetToEmailAddress(customer, location);
            if (!string.IsNullOrEmpty(to))
                emailParams.To = to;

            var emailService = AppContext.GetService<IEmailService>();
            var viewModel = AppContext.GetViewModel<EmailDialogViewModel>();
            if (await viewModel.SendEmailAsync(emailParams, () => emailService.SendInvoiceAsync(Invoice.Id, emailParams)))
            {
                Invoice.IsSentToCustomer = true;
                RaiseInvoiceChanged();
                if (closeOnSuccess)
                    CloseView();
            }
        }

        /// <summary>
        /// The preview deletes its document on close. E-mailing from it closes the view after a
        /// successful send.
        /// </summary>
        public async void Print()
        {
            if (!await Save(false, AppStrings.SaveComplete))
                return;

            var preview = new DocumentPreviewViewModel(CurrentWorkspace, Invoice.InvoiceNumber, this)
            {
                DeleteDocumentOnClose = true,
                OnEmailDocument = () => Email(true)
            };
            preview.PushViewOnToWorkspace();
            preview.OpenDocument();
        }

        /// <summary>
        /// Progress reports may arrive off the main thread, so the indicator is updated through
        /// InvokeOnMainThread.
        /// </summary>
        public Task<bool> DownloadDocumentToPath(string path)
        {
            return InvoiceRequests.PrintInvoice(Invoice, path, progress => InvokeOnMainThread(() => ShowProgressIndicator(AppStrings.Loading, progress)));
        }

        public Task<bool> DownloadImageToPath(string path)
        {
            return InvoiceRequests.PreviewInvoice(Invoice, path, progress => InvokeOnMainThread(() => ShowProgressIndicator(AppStrings.Loading, progress)));
        }

        /// <summary>
        /// Reverts the pending changes; a new invoice hands its reserved number back and leaves the
        /// list.
        /// </summary>
        public async void Cancel()
        {
            var isAdd = Invoice.EntityState == EntityState.Added;
            if (isAdd)
            {
                BaseEntityList?.Remove(Invoice);
                await InvoiceRequests.ReturnInvoiceNumber(Invoice);
            }

            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
            if (PopViewFromWorkspaceWhenDone || isAdd)
                CloseView(TransitionAnimation.Slide);
            RaiseCancelled(this, EventArgs.Empty);
        }

        /// <summary>
        /// Print and the activity log are offered only for saved invoices. Delete is offered only
        /// for drafts.
        /// </summary>
        public void ShowOptions()
        {
            var items = new ActionSheetItems(CurrentWorkspace);
            if (Invoice.EntityState != EntityState.Added)
            {
                items.Add(AppStrings.Print, Print, ActionSheetButtonType.Other);
                items.Add(AppStrings.ActivityLog, ViewActivityLog, ActionSheetButtonType.Other);
            }
            if (Invoice.CanMarkAsPaid)
                items.Add(AppStrings.MarkAsPaid, () => { Invoice.MarkAsPaid(); RaiseInvoiceChanged(); }, ActionSheetButtonType.Other);
            items.AddHelp(ScreenName);
            if (Invoice.Status == InvoiceStatus.Draft)
                items.AddDelete(Delete);
            items.PresentActionSheet();
        }

        /// <summary>
        /// ToList copies each collection before removal, since Remove changes the collection being
        /// enumerated. Note attachments are removed before the notes.
        /// </summary>
        public override void DeleteRelatedEntities()
        {
            var context = MellatraDomainContext.Default;
            Invoice.InvoiceLines.ToList().ForEach(e => context.InvoiceLines.Remove(e));
            Invoice.InvoiceTaxTotals.ToList().ForEach(e => context.InvoiceTaxTotals.Remove(e));
            Invoice.InvoicePayments.ToList().ForEach(e => context.InvoicePayments.Remove(e));
            Invoice.InvoiceNoteAttachments.ToList().ForEach(e => context.InvoiceNoteAttachments.Remove(e));
            Invoice.InvoiceNotes.ToList().ForEach(e => context.InvoiceNotes.Remove(e));
            Invoice.InvoiceJobs.ToList().ForEach(e => context.InvoiceJobs.Remove(e));
        }

        /// <summary>
        /// Totals are recalculated first, so validation and the save see current amounts.
        /// </summary>
        protected override bool DoValidation(bool silent)
        {
            Invoice.CalcTotals();
            return base.DoValidation(silent);
        }

        #endregion

        /// <summary>
        /// Tips for a first invoice; the view sets which field each one points at.
        /// </summary>
        public UserCoachMark CreateHighLightCoachMark() => new UserCoachMark
        {
            CoachMarkType = EasyCoachMark.CoachMarkType.Hightlight,
            ScreenName = ScreenName,
            SurpressionKey = UserCoachmarkKeys.FirstNewInvoice
        };

        /// <summary>
        /// Shares the suppression key with the highlight mark, so both belong to the
        /// first-new-invoice tips.
        /// </summary>
        public UserCoachMark CreateLeftArrowCoachMark() => new UserCoachMark
        {
            CoachMarkType = EasyCoachMark.CoachMarkType.LeftPointingArrow,
            ScreenName = ScreenName,
            SurpressionKey = UserCoachmarkKeys.FirstNewInvoice
        };
    }
}
