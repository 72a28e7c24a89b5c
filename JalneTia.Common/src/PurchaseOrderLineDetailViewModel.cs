/*
 * Edits one purchase order line that the caller has already attached to the default context. Each
 * way out of the screen updates the parent order's totals and line list through Refresh, and
 * dismissing it by other means goes through OnDismissViewRequested.
 */
using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// Editor for one PurchaseOrder line: Done validates it and updates the totals, Cancel reverts it and
    /// Delete removes it.
    /// </summary>
    public class PurchaseOrderLineDetailViewModel : ViewModel
    {
        private PurchaseOrderLineEntity _line;

        public PurchaseOrderLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public PurchaseOrderLineEntity PurchaseOrderLine
        {
            get => _line;
            private set => SetProperty(ref _line, value);
        }

        /// <summary>
        /// True only for a line that was never saved.
        /// </summary>
        public bool IsNew => PurchaseOrderLine?.EntityState == EntityState.Added;

        public override bool IsDetailView => true;

        public bool IsAccountCodesVisible => AccountingSoftwareManager.IsAccountingSoftwareSetup();

        public IEnumerable<AccountCodeEntity> AccountCodesToSelect => MellatraDomainContext.Default.PurchasesAccountCodes;

        public void Edit(PurchaseOrderLineEntity line)
        {
            PurchaseOrderLine = line;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public void Done()
        {
            if (!Validator.Validate(PurchaseOrderLine))
                return;

            Refresh(PurchaseOrderLine.PurchaseOrder);
            PopViewFromWorkspace();
        }

        public void Cancel()
        {
            // The parent is read before the revert, since reverting may change the line's link to
            // its order and Refresh still needs that order.
            var parent = PurchaseOrderLine.PurchaseOrder;
            MellatraDomainContext.Default.RevertEntity(PurchaseOrderLine);
            Refresh(parent);
            PopViewFromWorkspace();
        }

        public void Delete()
        {
            // The parent is captured before removal for the same reason, so the totals no longer
            // include the deleted line.
            var parent = PurchaseOrderLine.PurchaseOrder;
            MellatraDomainContext.Default.PurchaseOrderLines.Remove(PurchaseOrderLine);
            Refresh(parent);
            PopViewFromWorkspace();
        }

        /// <summary>
        /// Does nothing for a line without an order; otherwise recomputes the totals and then
        /// notifies the line list.
        /// </summary>
        private static void Refresh(PurchaseOrderEntity parent)
        {
            if (parent == null)
                return;
            parent.CalcTotals();
            parent.RaisePropertyChanged(nameof(PurchaseOrderEntity.PurchaseOrderLines));
        }

        /// <summary>
        /// An unchanged line, or no line at all, dismisses freely. A changed line must pass
        /// validation, and when it fails the dismissal is refused, so invalid edits cannot slip out
        /// of the screen.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (PurchaseOrderLine == null || !PurchaseOrderLine.IsAddedOrModified)
                return true;

            if (!Validator.Validate(PurchaseOrderLine))
                return false;

            Refresh(PurchaseOrderLine.PurchaseOrder);
            return true;
        }
    }
}
