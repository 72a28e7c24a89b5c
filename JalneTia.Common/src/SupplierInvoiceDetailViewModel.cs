/*
 * Drives the detail screen of one supplier invoice on top of PurchaseDetailViewModel, which
 * supplies the current purchase, its list, SaveWithoutClosing and Delete used here. It loads
 * detail from the server into the default domain context, builds new draft invoices dated today,
 * removes an invoice together with its lines, tax totals, notes and note attachments, and opens
 * separate editors for lines and notes. Status moves from draft to approved through Approve, which
 * saves and rolls the entity back when saving fails. The contact actions email, call or text the
 * supplier through the app's services.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JalneTia.Common.Application.Email.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// Detail screen for one supplier invoice (bill) with its lines and notes.
    /// </summary>
    public class SupplierInvoiceDetailViewModel : PurchaseDetailViewModel
    {
        /// <summary>
        /// Status codes stored on the entity; only a draft can be approved, and only a draft offers
        /// Delete in the options sheet.
        /// </summary>
        private const int DraftStatus = 1;
        private const int ApprovedStatus = 2;

        public SupplierInvoiceDetailViewModel(IWorkspace workspace, FastObservableCollection<Entity> list, Entity parent = null)
            : base(workspace, list, parent)
        {
        }

        /// <summary>
        /// Null when nothing is loaded or the purchase is not a supplier invoice; the Allow
        /// properties check for that.
        /// </summary>
        public SupplierInvoiceEntity SupplierInvoice => Purchase as SupplierInvoiceEntity;

        public FastObservableCollection<Entity> SupplierInvoices => PurchaseList;

        protected override string ForeignKeyPropertyName => "SupplierInvoiceId";

        /// <summary>
        /// A null invoice gives null, which never equals the draft code, so approval is not
        /// allowed.
        /// </summary>
        public bool AllowApprove => SupplierInvoice?.Status == DraftStatus;

        public bool AllowSave => SupplierInvoice != null && SupplierInvoice.CanUpdate;

        public Task Edit(SupplierInvoiceEntity supplierInvoice, bool getPurchaseDetail = true) => base.Edit(supplierInvoice, getPurchaseDetail);

        /// <summary>
        /// Raises the three properties derived from the current purchase, so the screen follows a
        /// load, a new invoice or an approval.
        /// </summary>
        protected override void RaisePurchaseChanged()
        {
            RaisePropertyChanged(nameof(SupplierInvoice));
            RaisePropertyChanged(nameof(AllowApprove));
            RaisePropertyChanged(nameof(AllowSave));
        }

        protected override async Task<bool> LoadDetail(Entity purchase)
        {
            // The cast assumes the base class passes a supplier invoice; any other entity throws
            // here.
            var data = await PurchasesRequests.GetSupplierInvoiceDetail(((SupplierInvoiceEntity)purchase).Id);
            data?.AttachToDomainContext(MellatraDomainContext.Default);
            // False when the request failed; nothing is attached in that case.
            return data != null;
        }

        protected override Task<Entity> CreateNew()
        {
            // The Id is set before Add, so the entity enters the context with its key.
            var supplierInvoice = new SupplierInvoiceEntity { Id = Guid.NewGuid() };
            // Added to the context first, so every field below is set on a tracked entity.
            MellatraDomainContext.Default.SupplierInvoices.Add(supplierInvoice);
            supplierInvoice.Status = DraftStatus;
            supplierInvoice.InvoiceDate = AppContext.Current.GetToday();
            supplierInvoice.DueDate = AppContext.Current.GetToday();
            supplierInvoice.TaxCalculationMethodId = AppContext.Current.SystemOptions.DefaultTaxCalculationMethodId;
            // Parent may be a supplier or a job; the cast that does not match gives null, so at
            // most one of the two links is set from it.
            supplierInvoice.Supplier = Parent as SupplierEntity;
            supplierInvoice.Job = Parent as JobEntity;
            supplierInvoice.CreatedBy = AppContext.Current.StaffMember.FullName;
            supplierInvoice.CreatedOn = AppContext.Current.GetNow();
            // Computes the totals before the screen shows the invoice, while it still has no
            // lines.
            supplierInvoice.CalcTotals();
            return Task.FromResult<Entity>(supplierInvoice);
        }

        protected override void RemoveRelatedEntities()
        {
            var context = MellatraDomainContext.Default;
            // Each collection is copied with ToList before removing, so the loop does not run over
            // a collection that changes as items leave the context; children go first and the
            // invoice itself last.
            SupplierInvoice.SupplierInvoiceLines.ToList().ForEach(e => context.SupplierInvoiceLines.Remove(e));
            SupplierInvoice.SupplierInvoiceTaxTotals.ToList().ForEach(e => context.SupplierInvoiceTaxTotals.Remove(e));
            SupplierInvoice.SupplierInvoiceNoteAttachments.ToList().ForEach(e => context.SupplierInvoiceNoteAttachments.Remove(e));
            SupplierInvoice.SupplierInvoiceNotes.ToList().ForEach(e => context.SupplierInvoiceNotes.Remove(e));
            context.SupplierInvoices.Remove(SupplierInvoice);
        }

        public void AddNewSupplierInvoiceLine()
        {
            // Offers a product line or a miscellaneous line; the chosen cost type then decides
            // which line editor opens.
            var items = new ActionSheetItems(CurrentWorkspace);
            items.Add(AppStrings.Product, () => AddNewSupplierInvoiceLine(EstimateLineCostType.Product), ActionSheetButtonType.Other);
            items.Add(AppStrings.Misc, () => AddNewSupplierInvoiceLine(EstimateLineCostType.Misc), ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }

        private void AddNewSupplierInvoiceLine(int costType)
        {
            var line = new SupplierInvoiceLineEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.SupplierInvoiceLines.Add(line);
            line.SupplierInvoice = SupplierInvoice;
            line.CostType = costType;
            line.Quantity = 1;
            // Next sort order is one past the highest; DefaultIfEmpty gives 0 when there are no
            // lines, so the first line gets 1, and lines at 1, 2 and 5 give 6.
            line.SortOrder = SupplierInvoice.SupplierInvoiceLines.Select(l => l.SortOrder).DefaultIfEmpty().Max() + 1;
            line.TaxRate = SupplierInvoice.GetDefaultTaxRate(null);
            SupplierInvoice.RaisePropertyChanged(nameof(SupplierInvoiceEntity.SupplierInvoiceLines));

            // New lines get the product or miscellaneous subclass of the line editor, while
            // EditSupplierInvoiceLine opens existing lines in the base editor.
            SupplierInvoiceLineDetailViewModel viewModel = costType == EstimateLineCostType.Product
                ? new ProductSupplierInvoiceLineDetailViewModel(CurrentWorkspace)
                : new MiscSupplierInvoiceLineDetailViewModel(CurrentWorkspace);
            viewModel.Edit(line);
        }

        public void EditSupplierInvoiceLine(SupplierInvoiceLineEntity supplierInvoiceLine)
        {
            new SupplierInvoiceLineDetailViewModel(CurrentWorkspace).Edit(supplierInvoiceLine);
        }

        public void AddNewSupplierInvoiceNote()
        {
            new SupplierInvoiceNoteDetailViewModel(CurrentWorkspace).AddNew(SupplierInvoice);
        }

        public void EditSupplierInvoiceNote(SupplierInvoiceNoteEntity supplierInvoiceNote)
        {
            new SupplierInvoiceNoteDetailViewModel(CurrentWorkspace).Edit(supplierInvoiceNote);
        }

        /// <summary>
        /// The status is set before saving so it goes out with the save; when saving fails,
        /// RevertEntity is called to roll the invoice back and the Allow properties are not raised.
        /// </summary>
        public async void Approve()
        {
            SupplierInvoice.Status = ApprovedStatus;
            if (!await SaveWithoutClosing())
            {
                MellatraDomainContext.Default.RevertEntity(SupplierInvoice);
                return;
            }
            RaisePurchaseChanged();
        }

        /// <summary>
        /// Warns when the supplier already has a bill with this number.
        /// </summary>
        public async Task<bool> SearchForDuplicateSupplierInvoice()
        {
            var data = await PurchasesRequests.GetDuplicateSupplierInvoice(SupplierInvoice);
            // Only matches with another Id count, so the invoice itself found by the search is no
            // duplicate; a failed request (null data) counts as no duplicate.
            var duplicate = data?.SupplierInvoices?.Any(si => si.Id != SupplierInvoice.Id) == true;
            if (duplicate)
                await AlertAsync(AppStrings.DuplicateSupplierInvoiceNumber);
            return duplicate;
        }

        public void NavigateToSupplier()
        {
            ShowSupplier(SupplierInvoice.Supplier);
        }

        public void AddNewSupplier(string supplierName = null)
        {
            // The callback sets the supplier only when the quick setup saved one; cancelling
            // leaves the invoice's supplier as it was.
            new SupplierQuickSetupViewModel(CurrentWorkspace).AddNew(supplierName, (saved, supplier) =>
            {
                if (saved && supplier != null)
                    SupplierInvoice.Supplier = supplier;
            });
        }
        /// <summary>
        /// A plain email to the supplier, as from the supplier's own page.
        /// </summary>
        public async void EmailSupplier()
        {
            // Saves first, so the email is only offered for a stored invoice; a failed save stops
            // here.
            if (!await SaveWithoutClosing())
                return;

            var supplier = SupplierInvoice.Supplier;
            // The supplier is the recipient; template choice and mark-as-sent are turned off for
            // this plain email.
            var emailParams = new EmailParams(null, supplier)
            {
                ToOptions = EmailHelper.GetEmailToOptions(supplier),
                IsMarkAsSentVisible = false,
                MarkAsSent = false,
                AllowSelectEmailTemplate = false
            };
            // When the invoice carries its own supplier email, it becomes the To address;
            // otherwise To is left as the parameters set it.
            if (!string.IsNullOrEmpty(SupplierInvoice.SupplierEmail))
                emailParams.To = SupplierInvoice.SupplierEmail;

            var emailService = AppContext.GetService<IEmailService>();
            // The dialog gets the send as a delegate, so it decides when the email service is
            // called.
            await AppContext.GetViewModel<EmailDialogViewModel>().SendEmailAsync(emailParams, () => emailService.SendEmailAsync(emailParams));
        }

        public void ShowOptions()
        {
            var items = new ActionSheetItems(CurrentWorkspace);
            items.AddHelp(ScreenName);
            if (SupplierInvoice.Status == DraftStatus)
                items.AddDelete(Delete);
            items.PresentActionSheet();
        }

        public void ShowCallingOptions()
        {
            var number = SupplierInvoice.SupplierCallingPhoneNumber;
            new ActionSheetItems(CurrentWorkspace, string.Format(AppStrings.CallPhoneNumberTitle, number), async () =>
            {
                // MakePhoneCall returns false when the call could not be made, which shows an
                // alert instead.
                if (!ServiceManager.Current.PhoneService.MakePhoneCall(number))
                    await AlertAsync(null, AppStrings.CannotMakePhoneCall);
            }, ActionSheetButtonType.Other).PresentActionSheet();
        }

        public async void ShowMessagingOptions()
        {
            // The message body starts empty; a false result means no messaging screen opened, so
            // an alert is shown.
            if (!ServiceManager.Current.PhoneService.SendTextMessage(SupplierInvoice.SupplierMobileNumber, string.Empty))
                await AlertAsync(null, AppStrings.CannotSendTextMessage);
        }
    }
}
