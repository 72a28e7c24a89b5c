/*
 * Runs the first step of copying supplier invoices into job materials. It shows a modal,
 * single-choice list of the job's supplier invoices that are not fully copied to costs. The chosen
 * invoice is stored on the shared params, and line selection follows. The task from
 * SelectSupplierInvoice completes with true when line selection returns true. It completes with
 * false on cancel, on dismissal by another requestor, or on disposal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
    public class SelectSupplierInvoiceToJobViewModel : SelectItemViewModel<SupplierInvoiceEntity>
    {
        #region Private Fields

        private SupplierInvoiceCopyToJobMaterialsParams _supplierInvoiceCopyToJobMaterialsParams;

        private TaskCompletionSource<bool> _tcs;

        #endregion Private Fields

        public SelectSupplierInvoiceToJobViewModel(SupplierInvoiceCopyToJobMaterialsParams supplierInvoiceCopyToJobMaterialsParams)
        {
            AllowBack = true;
            AllowMultiSelect = false;
            AllowAddNew = false;
            AllowSelectNone = false;

            _supplierInvoiceCopyToJobMaterialsParams = supplierInvoiceCopyToJobMaterialsParams;

            PresentationStyle = ViewPresentationStyle.Modal;
        }

        public async Task<bool> SelectSupplierInvoice()
        {
            // Created anew on each call; the callbacks below complete it.
            _tcs = new TaskCompletionSource<bool>();

            BeginSelectItems(() => _supplierInvoiceCopyToJobMaterialsParams.Job.SupplierInvoices
                .Where(s => s.CopiedToCost != SupplierInvoiceCopiedToCostsState.FullyCopied), pageTitle: AppStrings.SelectJobSupplierInvoice);

            return await _tcs.Task;
        }

        protected override async void FinishedSelectedItem(List<SupplierInvoiceEntity> selectedItems, bool cancelled)
        {
            if (cancelled)
            {
                _tcs.SetResult(false);
                DismissCurrentView();
                return;
            }

            // Multi-select is off, so the first selected item is the chosen invoice.
            _supplierInvoiceCopyToJobMaterialsParams.SupplierInvoice = selectedItems.FirstOrDefault();

            // The lines step shares the same params object and workspace. If it returns false,
            // this task stays pending and the invoice list remains available.
            if (await new SelectSupplierInvoiceLinesToJobViewModel(_supplierInvoiceCopyToJobMaterialsParams) { Workspace = Workspace }.SelectSupplierInvoiceLines())
            {
                _tcs.SetResult(true);
            }
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // Requests from this view or from the params editor do not complete the task; any
            // other requestor completes it with false.
            if (requestor == this || requestor.GetType() == typeof(SupplierInvoiceCopyToJobMaterialsParamsViewModel))
            {
                return true;
            }

            _tcs.TrySetResult(false);
            return true;
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            // Completes a still-pending task with false when the view is disposed.
            _tcs.TrySetResult(false);
        }
    }
}
