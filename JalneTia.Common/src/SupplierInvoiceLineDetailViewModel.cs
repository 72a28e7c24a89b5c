/*
 * Edits one supplier invoice line that the caller has already added to or found in the default
 * domain context. Edit sets the line and pushes this screen; Done, Cancel and Delete each finish
 * by recalculating the parent invoice's totals and raising its line list change before popping the
 * screen. Closing the screen any other way goes through OnDismissViewRequested, which lets an
 * unchanged line close, keeps an invalid changed one open, and refreshes the parent otherwise.
 */
using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// Editor for one SupplierInvoice line: Done validates it and updates the totals, Cancel reverts it and
    /// Delete removes it.
    /// </summary>
    public class SupplierInvoiceLineDetailViewModel : ViewModel
    {
        private SupplierInvoiceLineEntity _line;

        public SupplierInvoiceLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public SupplierInvoiceLineEntity SupplierInvoiceLine
        {
            get => _line;
            private set => SetProperty(ref _line, value);
        }

        public bool IsNew => SupplierInvoiceLine?.EntityState == EntityState.Added;

        public override bool IsDetailView => true;

        public bool IsAccountCodesVisible => AccountingSoftwareManager.IsAccountingSoftwareSetup();

        public IEnumerable<AccountCodeEntity> AccountCodesToSelect => MellatraDomainContext.Default.PurchasesAccountCodes;

        public void Edit(SupplierInvoiceLineEntity line)
        {
            SupplierInvoiceLine = line;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public void Done()
        {
            if (!Validator.Validate(SupplierInvoiceLine))
                return;

            Refresh(SupplierInvoiceLine.SupplierInvoice);
            PopViewFromWorkspace();
        }

        public void Cancel()
        {
            // The parent is taken before reverting, so the refresh still reaches the invoice if
            // reverting changes the line's link.
            var parent = SupplierInvoiceLine.SupplierInvoice;
            MellatraDomainContext.Default.RevertEntity(SupplierInvoiceLine);
            Refresh(parent);
            PopViewFromWorkspace();
        }

        public void Delete()
        {
            // As in Cancel, the parent is taken before the line leaves the context.
            var parent = SupplierInvoiceLine.SupplierInvoice;
            MellatraDomainContext.Default.SupplierInvoiceLines.Remove(SupplierInvoiceLine);
            Refresh(parent);
            PopViewFromWorkspace();
        }

        private static void Refresh(SupplierInvoiceEntity parent)
        {
            // A line with no parent invoice has nothing to refresh.
            if (parent == null)
                return;
            parent.CalcTotals();
            parent.RaisePropertyChanged(nameof(SupplierInvoiceEntity.SupplierInvoiceLines));
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // True lets the view close; a missing or untouched line closes without validation.
            if (SupplierInvoiceLine == null || !SupplierInvoiceLine.IsAddedOrModified)
                return true;

            // A changed line that fails validation keeps the view open.
            if (!Validator.Validate(SupplierInvoiceLine))
                return false;

            Refresh(SupplierInvoiceLine.SupplierInvoice);
            return true;
        }
    }
}
