/*
 * Edits one payment that AddNew creates or Edit hands in, pushing the editor onto the workspace.
 * Done and Delete both go through SaveWithInvoice, which recalculates the invoice and submits the
 * invoice and the payment together. The view is popped only when that submit succeeds. CancelAdd
 * reverts the payment without saving. A dismiss from elsewhere only validates the payment and
 * recalculates the invoice, and nothing is submitted on that path.
 */
using System;
using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// Editor for one payment against an invoice. A new payment defaults to the amount still due,
    /// today and the default payment method; Done validates it, updates the invoice totals and saves
    /// both, as an approved invoice's screen has no Save.
    /// </summary>
    public class InvoicePaymentDetailViewModel : ViewModel
    {
        private InvoicePaymentEntity _invoicePayment;

        public InvoicePaymentDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public InvoicePaymentEntity InvoicePayment
        {
            get => _invoicePayment;
            private set => SetProperty(ref _invoicePayment, value);
        }

        /// <summary>
        /// False when no payment has been set.
        /// </summary>
        public bool IsNew => InvoicePayment?.EntityState == EntityState.Added;

        public bool IsAccountCodesVisible => AccountingSoftwareManager.ShouldShowInvoicePaymentAccountCode();

        public override bool IsDetailView => true;

        public void AddNew(InvoiceEntity invoice)
        {
            var payment = new InvoicePaymentEntity { Id = Guid.NewGuid() };
            // The payment is added to the domain context's set before it is linked to its invoice.
            MellatraDomainContext.Default.InvoicePayments.Add(payment);
            payment.Invoice = invoice;
            // Worked example: an invoice with 120 still due gets a new payment of 120.
            payment.Amount = invoice.Due;
            payment.PaymentDate = AppContext.Current.GetToday();
            payment.InvoicePaymentMethod = InvoicePaymentMethodEntity.GetDefaultInvoicePaymentMethod();
            payment.CreatedBy = AppContext.Current.StaffMember.FullName;
            payment.CreatedOn = AppContext.Current.GetNow();
            Edit(payment);
        }

        public void Edit(InvoicePaymentEntity invoicePayment)
        {
            InvoicePayment = invoicePayment;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public async Task<bool> AddNewInvoicePaymentMethod()
        {
            // When the payment method dialog saves but returns no method, the current method is
            // kept and true is still returned.
            var (saved, method) = await SettingsHelper.AddNewPaymentMethod(Workspace);
            if (saved && method != null)
                InvoicePayment.InvoicePaymentMethod = method;
            return saved;
        }

        public async void Done()
        {
            // An invalid payment keeps the editor open and nothing is submitted.
            if (!Validator.Validate(InvoicePayment))
                return;

            if (await SaveWithInvoice(InvoicePayment.Invoice))
                PopViewFromWorkspace();
        }

        /// <summary>
        /// Drops the payment being added.
        /// </summary>
        public void CancelAdd()
        {
            // The invoice is read before the revert so its totals can be refreshed even if the
            // payment no longer points to it afterward.
            var invoice = InvoicePayment.Invoice;
            MellatraDomainContext.Default.RevertEntity(InvoicePayment);
            RefreshInvoice(invoice);
            PopViewFromWorkspace();
        }

        public async void Delete()
        {
            var invoice = InvoicePayment.Invoice;
            MellatraDomainContext.Default.InvoicePayments.Remove(InvoicePayment);
            // If the submit fails, the view stays open and the payment stays removed from the set.
            if (await SaveWithInvoice(invoice))
                PopViewFromWorkspace();
        }

        private async Task<bool> SaveWithInvoice(InvoiceEntity invoice)
        {
            // Totals are recalculated before the submit so the invoice is sent with figures that
            // include the payment change.
            RefreshInvoice(invoice);
            ShowBusyIndicator();
            // Only the invoice and this payment are submitted.
            var saved = await MellatraDomainContext.Default.SubmitChanges(new Entity[] { invoice, InvoicePayment }, null);
            HideBusyIndicator();
            return saved;
        }

        private static void RefreshInvoice(InvoiceEntity invoice)
        {
            // Handles a payment that has no invoice.
            if (invoice == null)
                return;
            invoice.CalcTotals();
            invoice.RaisePropertyChanged(nameof(InvoiceEntity.InvoicePayments));
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            if (InvoicePayment == null || !InvoicePayment.IsAddedOrModified)
                return true;

            if (!Validator.Validate(InvoicePayment))
                return false;

            // Recalculates the invoice without submitting anything.
            RefreshInvoice(InvoicePayment.Invoice);
            return true;
        }
    }
}
