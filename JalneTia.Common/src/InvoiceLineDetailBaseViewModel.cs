/*
 * Edits one invoice line that Edit hands in and pushes onto the workspace. It closes on one of
 * four paths: Done and AddAnother go through Close, Cancel reverts the line, Delete removes it
 * from the domain context, and a dismiss from elsewhere goes through OnDismissViewRequested. Each
 * closing path recalculates the owning invoice's totals before the view is popped. The callback
 * passed to Edit receives a pair of flags, true/false for Done, true/true for AddAnother and
 * false/false for Cancel or Delete, so the caller can tell them apart.
 */
using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// Shared editor for one invoice line: Done and AddAnother validate and keep the line, Cancel
    /// reverts it, Delete removes it; each keeps the invoice totals current and tells the caller
    /// through the InvoiceLineItemCallback.
    /// </summary>
    public abstract class InvoiceLineDetailBaseViewModel : ViewModel, IInvoiceLineDetail
    {
        private InvoiceLineEntity _invoiceLine;
        private InvoiceLineItemCallback _callback;

        protected InvoiceLineDetailBaseViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public InvoiceLineEntity InvoiceLine
        {
            get => _invoiceLine;
            private set => SetProperty(ref _invoiceLine, value);
        }

        /// <summary>
        /// False when no line has been set yet.
        /// </summary>
        public bool IsNew => InvoiceLine?.EntityState == EntityState.Added;

        public override bool IsDetailView => true;

        /// <summary>
        /// TaxCalculationMethodId 1, 2 and 3 give the exclusive, inclusive and no-tax label.
        /// </summary>
        public string AmountLabelText => TaxHelper.GetAmountLabelText(InvoiceLine?.Invoice?.TaxCalculationMethodId);

        public bool IsAccountCodesVisible => AccountingSoftwareManager.IsAccountingSoftwareSetup();

        /// <summary>
        /// A line whose invoice has a CIS deduction rate picks from the CIS sales account codes,
        /// and any other line picks from the ordinary sales codes.
        /// </summary>
        public IEnumerable<AccountCodeEntity> AccountCodesToSelect => InvoiceLine?.Invoice?.CISDeductionRate != null
            ? MellatraDomainContext.Default.CISSalesAccountCodes
            : MellatraDomainContext.Default.SalesAccountCodes;

        /// <summary>
        /// isPopPending: the previous line editor is still closing, so this one opens without
        /// animation.
        /// </summary>
        public void Edit(InvoiceLineEntity invoiceLine, bool isPopPending, InvoiceLineItemCallback callback = null)
        {
            InvoiceLine = invoiceLine;
            // The callback may be null, and every later invoke is null-conditional.
            _callback = callback;
            PushViewOnToWorkspace(isPopPending ? TransitionAnimation.None : TransitionAnimation.Slide);
        }

        public void Done()
        {
            Close(true, false);
        }

        public void AddAnother()
        {
            Close(true, true);
        }

        private void Close(bool isDone, bool isAddAnother)
        {
            // An invalid line keeps the editor open and the callback is not called.
            if (!Validator.Validate(InvoiceLine))
                return;

            // The line's totals are recalculated before the invoice's, so the invoice sees the
            // line's current figures.
            InvoiceLine.CalcTotals();
            InvoiceLine.Invoice?.CalcTotals();
            PopViewFromWorkspace();
            _callback?.Invoke(isDone, isAddAnother);
        }

        public void Cancel()
        {
            // The invoice is read before the revert so its totals can still be recalculated even
            // if the line no longer points to it afterward.
            var invoice = InvoiceLine.Invoice;
            MellatraDomainContext.Default.RevertEntity(InvoiceLine);
            invoice?.CalcTotals();
            invoice?.RaisePropertyChanged(nameof(InvoiceEntity.InvoiceLines));
            PopViewFromWorkspace();
            _callback?.Invoke(false, false);
        }

        public void Delete()
        {
            // The invoice is captured before removal for the same reason as in Cancel.
            var invoice = InvoiceLine.Invoice;
            MellatraDomainContext.Default.InvoiceLines.Remove(InvoiceLine);
            invoice?.CalcTotals();
            invoice?.RaisePropertyChanged(nameof(InvoiceEntity.InvoiceLines));
            PopViewFromWorkspace();
            _callback?.Invoke(false, false);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // An unchanged line, or no line at all, may be dismissed freely.
            if (InvoiceLine == null || !InvoiceLine.IsAddedOrModified)
                return true;

            if (!Validator.Validate(InvoiceLine))
                return false;

            // Unlike Close, this path does not recalculate the line's own totals and does not call
            // the callback.
            InvoiceLine.Invoice?.CalcTotals();
            return true;
        }
    }
}
