/*
 * Drives the detail screen for one purchase order, using the status codes 1, 2 and 3 that
 * PurchaseOrderStatus names Draft, Unbilled and Billed. New orders, lines and bills are added to
 * MellatraDomainContext.Default before their fields are set, and CreateNew reserves the order
 * number from the server. The Allow flags are computed from Status, so RaisePurchaseChanged
 * re-announces them after a status change. Email and the copy to a bill first save through
 * SaveWithoutClosing and stop if that fails, while Print saves only when the order can be updated.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JalneTia.Common.Application.Email.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// Detail screen for one purchase order with its lines and notes.
    /// </summary>
    public class PurchaseOrderDetailViewModel : PurchaseDetailViewModel, IDownloadPreview
    {
        /// <summary>
        /// These hold the same codes as PurchaseOrderStatus; ApprovedStatus is the code that class
        /// calls Unbilled.
        /// </summary>
        private const int DraftStatus = 1;
        private const int ApprovedStatus = 2;
        private const int BilledStatus = 3;

        /// <summary>
        /// parent is the entity of the screen that opened this one; CreateNew uses it as the new
        /// order's supplier or job when it is one of those types.
        /// </summary>
        public PurchaseOrderDetailViewModel(IWorkspace workspace, FastObservableCollection<Entity> list, Entity parent = null)
            : base(workspace, list, parent)
        {
        }

        /// <summary>
        /// Null when no purchase is loaded or the loaded purchase is another entity type, which is
        /// why the flags below use null-conditional access.
        /// </summary>
        public PurchaseOrderEntity PurchaseOrder => Purchase as PurchaseOrderEntity;

        protected override string ForeignKeyPropertyName => "PurchaseOrderId";

        /// <summary>
        /// False while no order is loaded, since a null status never equals a code.
        /// </summary>
        public bool AllowApprove => PurchaseOrder?.Status == DraftStatus;

        public bool AllowMarkAsBilled => PurchaseOrder?.Status == ApprovedStatus;

        /// <summary>
        /// For example, an approved order with two lines allows the copy, but a draft order, or any
        /// order with no lines, does not.
        /// </summary>
        public bool AllowCopyToSupplierInvoice => PurchaseOrder != null && PurchaseOrder.Status != DraftStatus && PurchaseOrder.PurchaseOrderLines.Any();

        /// <summary>
        /// A typed entry point that forwards to the base Edit, with getPurchaseDetail defaulting to
        /// true.
        /// </summary>
        public Task Edit(PurchaseOrderEntity purchaseOrder, bool getPurchaseDetail = true) => base.Edit(purchaseOrder, getPurchaseDetail);

        /// <summary>
        /// Each flag here is derived from Status, so bindings only see a new status once these
        /// notifications are raised.
        /// </summary>
        protected override void RaisePurchaseChanged()
        {
            RaisePropertyChanged(nameof(PurchaseOrder));
            RaisePropertyChanged(nameof(AllowApprove));
            RaisePropertyChanged(nameof(AllowMarkAsBilled));
            RaisePropertyChanged(nameof(AllowCopyToSupplierInvoice));
        }

        /// <summary>
        /// The fetched detail is attached to the default context, and the result reports only
        /// whether anything came back.
        /// </summary>
        protected override async Task<bool> LoadDetail(Entity purchase)
        {
            var data = await PurchasesRequests.GetPurchaseOrderDetail((PurchaseOrderEntity)purchase);
            data?.AttachToDomainContext(MellatraDomainContext.Default);
            return data != null;
        }

        /// <summary>
        /// Reserves a number and builds a draft order with the company defaults, for the supplier
        /// or job of the parent screen when there is one.
        /// </summary>
        protected override async Task<Entity> CreateNew()
        {
            // The busy indicator covers only the server call that reserves a number; a null number
            // returns null without adding anything to the context.
            ShowBusyIndicator();
            var number = await PurchasesRequests.GetNewSequencedNumber();
            HideBusyIndicator();
            if (number == null)
                return null;

            // Today's date is used for both the order date and the delivery date, which passes the
            // validator's rule that delivery may not fall before the order date.
            var systemOptions = AppContext.Current.SystemOptions;
            var purchaseOrder = new PurchaseOrderEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.PurchaseOrders.Add(purchaseOrder);
            purchaseOrder.SetPurchaseOrderNumber(number);
            purchaseOrder.Status = DraftStatus;
            purchaseOrder.PurchaseOrderDate = AppContext.Current.GetToday();
            purchaseOrder.DeliveryDate = AppContext.Current.GetToday();
            purchaseOrder.TaxCalculationMethodId = systemOptions.DefaultTaxCalculationMethodId;
            purchaseOrder.DocumentFormat = systemOptions.DefaultDocumentFormat;
            // Each cast yields null unless the parent is of that type, so at most one of supplier
            // and job is set from it.
            purchaseOrder.Supplier = Parent as SupplierEntity;
            purchaseOrder.Job = Parent as JobEntity;
            purchaseOrder.CreatedBy = AppContext.Current.StaffMember.FullName;
            purchaseOrder.CreatedOn = AppContext.Current.GetNow();
            // Totals are computed once on the empty order so that it starts with consistent
            // figures.
            purchaseOrder.CalcTotals();
            return purchaseOrder;
        }

        /// <summary>
        /// Lines, note attachments and notes are removed before the order itself. Each collection
        /// is copied with ToList first, so the loop never enumerates a collection that the removals
        /// change.
        /// </summary>
        protected override void RemoveRelatedEntities()
        {
            var context = MellatraDomainContext.Default;
            PurchaseOrder.PurchaseOrderLines.ToList().ForEach(e => context.PurchaseOrderLines.Remove(e));
            PurchaseOrder.PurchaseOrderNoteAttachments.ToList().ForEach(e => context.PurchaseOrderNoteAttachments.Remove(e));
            PurchaseOrder.PurchaseOrderNotes.ToList().ForEach(e => context.PurchaseOrderNotes.Remove(e));
            context.PurchaseOrders.Remove(PurchaseOrder);
        }

        /// <summary>
        /// A new order hands its reserved number back.
        /// </summary>
        public override async void Cancel()
        {
            // Only an order that was never saved still holds a reserved number, so only that case
            // returns it before the base cancel runs.
            if (PurchaseOrder.EntityState == EntityState.Added)
                await PurchasesRequests.ReturnPurchaseOrderNumber(PurchaseOrder);
            base.Cancel();
        }

        public void AddNewPurchaseOrderLine()
        {
            // Lets the user pick a product or miscellaneous line, then passes the matching cost
            // type to the private overload.
            var items = new ActionSheetItems(CurrentWorkspace);
            items.Add(AppStrings.Product, () => AddNewPurchaseOrderLine(EstimateLineCostType.Product), ActionSheetButtonType.Other);
            items.Add(AppStrings.Misc, () => AddNewPurchaseOrderLine(EstimateLineCostType.Misc), ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }

        /// <summary>
        /// Builds the line with quantity 1 and the order's default tax rate, tells the order's list
        /// that it changed, then opens the editor that fits the cost type.
        /// </summary>
        private void AddNewPurchaseOrderLine(int costType)
        {
            var line = new PurchaseOrderLineEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.PurchaseOrderLines.Add(line);
            line.PurchaseOrder = PurchaseOrder;
            line.CostType = costType;
            line.Quantity = 1;
            // The next sort order is one past the highest on the order, with DefaultIfEmpty
            // supplying 0 for an empty list: with no lines it is 1, and with sort orders 1, 2 and
            // 5 it is 6.
            line.SortOrder = PurchaseOrder.PurchaseOrderLines.Select(l => l.SortOrder).DefaultIfEmpty().Max() + 1;
            line.TaxRate = PurchaseOrder.GetDefaultTaxRate(null);
            PurchaseOrder.RaisePropertyChanged(nameof(PurchaseOrderEntity.PurchaseOrderLines));

            // The product cost type gets the product editor, and any other cost type gets the
            // miscellaneous editor.
            PurchaseOrderLineDetailViewModel viewModel = costType == EstimateLineCostType.Product
                ? new ProductPurchaseOrderLineDetailViewModel(CurrentWorkspace)
                : new MiscPurchaseOrderLineDetailViewModel(CurrentWorkspace);
            viewModel.Edit(line);
        }

        public void EditPurchaseOrderLine(PurchaseOrderLineEntity purchaseOrderLine)
        {
            // Existing lines open in the general line editor, whatever their cost type.
            new PurchaseOrderLineDetailViewModel(CurrentWorkspace).Edit(purchaseOrderLine);
        }

        public void AddNewPurchaseOrderNote()
        {
            new PurchaseOrderNoteDetailViewModel(CurrentWorkspace).AddNew(PurchaseOrder);
        }

        public void EditPurchaseOrderNote(PurchaseOrderNoteEntity purchaseOrderNote)
        {
            new PurchaseOrderNoteDetailViewModel(CurrentWorkspace).Edit(purchaseOrderNote);
        }

        public async void Approve()
        {
            // On a failed save the order is reverted, which undoes the status change so that the
            // screen does not show an approval that was never stored.
            PurchaseOrder.Status = ApprovedStatus;
            if (!await SaveWithoutClosing())
            {
                MellatraDomainContext.Default.RevertEntity(PurchaseOrder);
                return;
            }
            RaisePurchaseChanged();
        }

        public async void MarkAsBilled()
        {
            // Unlike Approve, a failed save leaves the new status on the entity and skips the
            // notifications.
            PurchaseOrder.Status = BilledStatus;
            if (await SaveWithoutClosing())
                RaisePurchaseChanged();
        }

        /// <summary>
        /// A new order to the supplier picked for the quote's chosen lines (a product at its cost,
        /// another line at the quote line's unit cost), for the quote's job.
        /// </summary>
        public async Task AddNewForEstimate(EstimateCopyToPurchaseOrderParams copyParams)
        {
            // AddNew leaves PurchaseOrder null when no order could be created, for example when no
            // number was reserved, and then nothing is copied.
            await AddNew();
            if (PurchaseOrder == null)
                return;

            PurchaseOrder.Supplier = copyParams.Supplier;
            // A job already set from the parent screen is kept; the quote's job is used only when
            // none is set.
            PurchaseOrder.Job ??= copyParams.Estimate.Job;
            if (copyParams.CopyEstimateDescription)
                PurchaseOrder.Description = copyParams.Estimate.Description;
            // Only selected lines are copied, each one getting the next sort order, so they stay
            // in selection order after any existing lines.
            foreach (var copyLine in copyParams.Lines.Where(l => l.IsSelected))
            {
                // The product comes from the quote line when there is one, and from the
                // bill-of-materials line otherwise.
                var product = copyLine.EstimateLine != null ? copyLine.EstimateLine.Product : copyLine.EstimateBOMLine.Product;
                var line = new PurchaseOrderLineEntity { Id = Guid.NewGuid() };
                MellatraDomainContext.Default.PurchaseOrderLines.Add(line);
                line.PurchaseOrder = PurchaseOrder;
                line.CostType = product != null ? 1 : 3;
                line.SortOrder = PurchaseOrder.PurchaseOrderLines.Select(l => l.SortOrder).DefaultIfEmpty().Max() + 1;
                line.TaxRate = PurchaseOrder.GetDefaultTaxRate(null);
                line.Product = product;
                // A product line is left without a unit price here, while any other line takes the
                // unit cost of its source line.
                if (product == null)
                    line.UnitPrice = copyLine.EstimateLine != null ? copyLine.EstimateLine.UnitCost : copyLine.EstimateBOMLine.UnitCost;
                line.Description = copyLine.Description;
                line.Quantity = copyLine.Quantity;
            }
            // Totals are recalculated once after all lines are added, and only then are the line
            // list and the flags announced.
            PurchaseOrder.CalcTotals();
            PurchaseOrder.RaisePropertyChanged(nameof(PurchaseOrderEntity.PurchaseOrderLines));
            RaisePurchaseChanged();
        }

        /// <summary>
        /// Builds a draft bill for the order's supplier and job with a copy of each order line, optionally
        /// marks the order billed, and saves both.
        /// </summary>
        public async void CopyToSupplierInvoice()
        {
            // Saving first stores the order before the dialog opens, and the bill is built from
            // the saved order.
            if (!await SaveWithoutClosing())
                return;

            var copyParams = new PurchaseOrderCopyToSupplierInvoiceParams(PurchaseOrder);
            // The callback runs when the options dialog closes, and nothing happens unless it was
            // confirmed.
            new PurchaseOrderCopyToSupplierInvoiceParamsViewModel().Edit(copyParams, async ok =>
            {
                if (!ok)
                    return;

                // The bill starts with the same draft code and copies the supplier, job and tax
                // calculation method from the order.
                var context = MellatraDomainContext.Default;
                var bill = new SupplierInvoiceEntity { Id = Guid.NewGuid() };
                context.SupplierInvoices.Add(bill);
                bill.Supplier = PurchaseOrder.Supplier;
                bill.Job = PurchaseOrder.Job;
                bill.Status = DraftStatus;
                bill.InvoiceDate = AppContext.Current.GetToday();
                bill.DueDate = AppContext.Current.GetToday();
                bill.TaxCalculationMethodId = PurchaseOrder.TaxCalculationMethodId;
                bill.CreatedBy = AppContext.Current.StaffMember.FullName;
                bill.CreatedOn = AppContext.Current.GetNow();
                // Lines are copied in sort order with their pricing, discount, tax and account
                // fields, and they keep the order's sort numbers.
                foreach (var orderLine in PurchaseOrder.PurchaseOrderLines.OrderBy(l => l.SortOrder))
                {
                    var line = new SupplierInvoiceLineEntity { Id = Guid.NewGuid() };
                    context.SupplierInvoiceLines.Add(line);
                    line.SupplierInvoice = bill;
                    line.CostType = orderLine.CostType;
                    line.Description = orderLine.Description;
                    line.Product = orderLine.Product;
                    line.Quantity = orderLine.Quantity;
                    line.UnitPrice = orderLine.UnitPrice;
                    line.DiscountPercentage = orderLine.DiscountPercentage;
                    line.TaxRate = orderLine.TaxRate;
                    line.AccountCode = orderLine.AccountCode;
                    line.SortOrder = orderLine.SortOrder;
                }
                bill.CalcTotals();

                // Gathers the bill's dirty entities through its SupplierInvoiceId link. With
                // MarkAsBilled set, the order is added to the list, so the bill and the order's
                // new status are submitted together in one call.
                var entities = context.GetRelatedDirtyEntities(bill, "SupplierInvoiceId").ToList();
                if (copyParams.MarkAsBilled)
                {
                    PurchaseOrder.Status = BilledStatus;
                    entities.Add(PurchaseOrder);
                    RaisePurchaseChanged();
                }
                // When the submit fails, the new bill is not opened.
                if (!await context.SubmitChanges(entities, null))
                    return;
                // The order's toolbar follows its new status, as after its own save.
                RaiseSaved();
                // The new bill opens in its own detail screen with a fresh, empty list.
                await new SupplierInvoiceDetailViewModel(CurrentWorkspace, new FastObservableCollection<Entity>()).Edit(bill, false);
            });
        }

        public void NavigateToSupplier()
        {
            ShowSupplier(PurchaseOrder.Supplier);
        }

        public void AddNewSupplier(string supplierName = null)
        {
            // The order's supplier is replaced only when the quick setup saved and returned a
            // supplier.
            new SupplierQuickSetupViewModel(CurrentWorkspace).AddNew(supplierName, (saved, supplier) =>
            {
                if (saved && supplier != null)
                    PurchaseOrder.Supplier = supplier;
            });
        }
        public async Task<bool> AddNewDocumentFormat()
        {
            // The new format is assigned only when it was saved and not null, but the saved flag
            // is returned either way.
            var (saved, documentFormat) = await SettingsHelper.AddNewDocumentTheme(CurrentWorkspace);
            if (saved && documentFormat != null)
                PurchaseOrder.DocumentFormat = documentFormat;
            return saved;
        }

        /// <summary>
        /// Saves, then emails the order to the supplier with the purchase order template.
        /// </summary>
        public async void Email()
        {
            if (!await SaveWithoutClosing())
                return;

            // The recipient options come from the supplier, and the order's supplier email is set
            // as the To address only when it is non-empty.
            var emailParams = new EmailParams(EmailTemplateHelper.PurchaseOrderKey, PurchaseOrder)
            {
                ToOptions = EmailHelper.GetEmailToOptions(PurchaseOrder.Supplier)
            };
            if (!string.IsNullOrEmpty(PurchaseOrder.SupplierEmail))
                emailParams.To = PurchaseOrder.SupplierEmail;

            var emailService = AppContext.GetService<IEmailService>();
            // The dialog runs the send through the delegate, which passes the order's id and the
            // chosen parameters to the email service.
            await AppContext.GetViewModel<EmailDialogViewModel>().SendEmailAsync(emailParams, () => emailService.SendPurchaseOrderAsync(PurchaseOrder.Id, emailParams));
        }

        public async void Print()
        {
            // An order that cannot be updated prints as it stands without saving; otherwise a
            // failed save cancels printing.
            if (PurchaseOrder.CanUpdate && !await SaveWithoutClosing())
                return;

            // The preview receives this view model as its IDownloadPreview source, and its email
            // action reuses Email.
            var preview = new DocumentPreviewViewModel(CurrentWorkspace, PurchaseOrder.PurchaseOrderNumber, this)
            {
                DeleteDocumentOnClose = true,
                OnEmailDocument = Email
            };
            preview.PushViewOnToWorkspace();
            preview.OpenDocument(false);
        }

        /// <summary>
        /// Fills the file at path with the order's printed document and reports whether that
        /// succeeded.
        /// </summary>
        public Task<bool> DownloadDocumentToPath(string path) => PurchasesRequests.PrintPurchaseOrder(path, PurchaseOrder);

        /// <summary>
        /// Purchase orders have no image preview; the preview falls back to the PDF.
        /// </summary>
        public Task<bool> DownloadImageToPath(string path) => Task.FromResult(false);

        public void ShowOptions()
        {
            var items = new ActionSheetItems(CurrentWorkspace);
            // Email, print and the activity log are offered only for an order that has been saved.
            if (PurchaseOrder.EntityState != EntityState.Added)
            {
                items.Add(AppStrings.Email, Email, ActionSheetButtonType.Other);
                items.Add(AppStrings.Print, Print, ActionSheetButtonType.Other);
                items.Add(AppStrings.ActivityLog, async () => await new ActivityLogViewModel(CurrentWorkspace, PurchaseOrder.Id, EntityType.PurchaseOrder).PushViewOnToWorkspaceAsync(), ActionSheetButtonType.Other);
            }
            items.AddHelp(ScreenName);
            // Delete appears only while the order is a draft, and help is always offered.
            if (PurchaseOrder.Status == DraftStatus)
                items.AddDelete(Delete);
            items.PresentActionSheet();
        }

        public void ShowCallingOptions()
        {
            // The action sheet's title shows the number, and its single action dials that number,
            // with an alert when the call cannot be made.
            var number = PurchaseOrder.SupplierCallingPhoneNumber;
            new ActionSheetItems(CurrentWorkspace, string.Format(AppStrings.CallPhoneNumberTitle, number), async () =>
            {
                if (!ServiceManager.Current.PhoneService.MakePhoneCall(number))
                    await AlertAsync(null, AppStrings.CannotMakePhoneCall);
            }, ActionSheetButtonType.Other).PresentActionSheet();
        }

        public async void ShowMessagingOptions()
        {
            // Opens messaging to the supplier's mobile number with an empty body, and alerts when
            // that cannot be done.
            if (!ServiceManager.Current.PhoneService.SendTextMessage(PurchaseOrder.SupplierMobileNumber, string.Empty))
                await AlertAsync(null, AppStrings.CannotSendTextMessage);
        }

        /// <summary>
        /// Offers the addresses the goods can go to: the company's delivery address and, for an order
        /// raised for a job, the job's site.
        /// </summary>
        public void ShowDeliveryAddressOptions()
        {
            var items = new ActionSheetItems(CurrentWorkspace);
            // Each address is captured when the sheet is built. An option appears only when its
            // address is non-empty, so if neither is set, only Cancel is shown.
            var companyAddress = AppContext.Current.SystemOptions.CompanyDeliveryAddress;
            if (!string.IsNullOrEmpty(companyAddress))
                items.Add(AppStrings.CompanyAddress, () => PurchaseOrder.DeliveryAddress = companyAddress, ActionSheetButtonType.Other);
            var siteAddress = PurchaseOrder.Job?.SiteAddress;
            if (!string.IsNullOrEmpty(siteAddress))
                items.Add(AppStrings.JobSiteAddress, () => PurchaseOrder.DeliveryAddress = siteAddress, ActionSheetButtonType.Other);
            items.AddCancel();
            items.PresentActionSheet();
        }
    }
}
