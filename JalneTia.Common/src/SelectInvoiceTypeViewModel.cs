/*
 * Each option records an invoice type and opens a follow-up screen. The whole-quote and line
 * options set InvoiceTypeId on the estimate directly, and the partial options pass the type to the
 * amount screen. On success, Complete pops this chooser and hands the parameters to the callback
 * stored by BeginSelectInvoiceType. That method must run first, since every option reads
 * _estimate.
 */
using System;
using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// Asks how much of a quote to invoice: all of it (with its grouping options), the remainder, a
    /// percentage, a fixed amount or chosen lines. The caller gets the resulting NewInvoiceForEstimatesParams, or nothing when
    /// the user backs out.
    /// </summary>
    public class SelectInvoiceTypeViewModel : ViewModel
    {
        private EstimateEntity _estimate;
        private Action<NewInvoiceForEstimatesParams> _callback;

        public SelectInvoiceTypeViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public string Caption => AppStrings.CreateAnInvoice;

        public void BeginSelectInvoiceType(EstimateEntity estimate, Action<NewInvoiceForEstimatesParams> callback)
        {
            _estimate = estimate;
            _callback = callback;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public void OnCopyQuoteOptionSelected()
        {
            _estimate.InvoiceTypeId = InvoiceType.EntireQuote;
            var copyParams = new EstimateCopyToInvoiceParams(_estimate);
            new EstimateCopyToInvoiceParamsViewModel().Edit(copyParams, done =>
            {
                // Only a confirmed edit completes; a cancelled one leaves this chooser open for
                // another option.
                if (done)
                    Complete(copyParams.GetNewInvoiceForEstimatesParams());
            });
        }

        /// <summary>
        /// Remaining, percentage and fixed amount share one amount screen, told apart only by the
        /// type passed in.
        /// </summary>
        public void RemainingAmountOptionSelected() => EnterPartialAmount(InvoiceType.RemainingAmount);

        public void PercentageQuoteOptionSelected() => EnterPartialAmount(InvoiceType.Percentage);

        public void FixedAmountOfQuoteOptionSelected() => EnterPartialAmount(InvoiceType.FixAmount);

        public void SelectLineItemsOptionSelected()
        {
            _estimate.InvoiceTypeId = InvoiceType.LineItemSelection;
            // The lines are passed as a function ordered by SortOrder, so they are read when the
            // picker asks for them.
            new SelectEstimateLineForNewInvoiceViewModel(Workspace).BeginSelectItems(() => _estimate.EstimateLines.OrderBy(l => l.SortOrder), null,
                AppStrings.SelectedLineItems, nameof(EstimateLineEntity.Description), lines =>
                {
                    // A null or empty pick keeps the chooser open instead of creating an invoice
                    // with no lines.
                    if (lines == null || !lines.Any())
                        return;

                    // One estimate with no grouping; the picked lines travel in
                    // SelectedEstimateLines.
                    Complete(new NewInvoiceForEstimatesParams(new[] { _estimate }, false, false, false) { SelectedEstimateLines = lines.ToList() });
                });
        }

        private void EnterPartialAmount(InvoiceType invoiceType)
        {
            var viewModel = new EnterPartialAmountForInvoiceViewModel(Workspace);
            viewModel.PresentView(invoiceType, _estimate, (result, data) =>
            {
                // The amount screen stays open after its Save: it is closed before the chooser under it.
                if (result && data is NewInvoiceForEstimatesParams newInvoiceParams)
                {
                    viewModel.Back();
                    Complete(newInvoiceParams);
                }
            });
        }

        public void CancelSelectItems()
        {
            // With the callback cleared, a later Complete still pops the view but reports nothing
            // to the caller.
            _callback = null;
        }

        private void Complete(NewInvoiceForEstimatesParams newInvoiceParams)
        {
            PopViewFromWorkspace(TransitionAnimation.None);
            _callback?.Invoke(newInvoiceParams);
        }
    }
}
