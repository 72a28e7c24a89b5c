using System;
using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// Editor for one payment against an invoice. A new payment defaults to the amount still due,
    /// today and the default payment method; Done validates and updates the invoice totals.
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

        public bool IsNew => InvoicePayment?.EntityState == EntityState.Added;

        public bool IsAccountCodesVisible => AccountingSoftwareManager.ShouldShowInvoicePaymentAccountCode();

        public override bool IsDetailView => true;

        public void AddNew(InvoiceEntity invoice)
        {
            var payment = new InvoicePaymentEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.InvoicePayments.Add(payment);
            payment.Invoice = invoice;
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
            var (saved, method) = await SettingsHelper.AddNewPaymentMethod(Workspace);
            if (saved && method != null)
                InvoicePayment.InvoicePaymentMethod = method;
            return saved;
        }

        public void Done()
        {
            if (!Validator.Validate(InvoicePayment))
                return;

            RefreshInvoice(InvoicePayment.Invoice);
            PopViewFromWorkspace();
        }

        /// <summary>
        /// Drops the payment being added.
        /// </summary>
        public void CancelAdd()
        {
            var invoice = InvoicePayment.Invoice;
            MellatraDomainContext.Default.RevertEntity(InvoicePayment);
            RefreshInvoice(invoice);
            PopViewFromWorkspace();
        }

        public void Delete()
        {
            var invoice = InvoicePayment.Invoice;
            MellatraDomainContext.Default.InvoicePayments.Remove(InvoicePayment);
            RefreshInvoice(invoice);
            PopViewFromWorkspace();
        }

        private static void RefreshInvoice(InvoiceEntity invoice)
        {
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

            RefreshInvoice(InvoicePayment.Invoice);
            return true;
        }
    }
}
