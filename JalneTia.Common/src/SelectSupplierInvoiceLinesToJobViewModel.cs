/*
 * Runs the second step of copying supplier invoice lines into job materials. It loads the invoice
 * detail, lists that invoice's lines that are not yet copied to a cost, and lets the user pick
 * several. The picked lines are stored on the shared params, and the params editor is opened. The
 * task from SelectSupplierInvoiceLines completes with true when the editor reports success. It
 * completes with false on cancel, on dismissal by an unrelated requestor, or on disposal. It
 * returns false at once if the detail cannot be loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
    public class SelectSupplierInvoiceLinesToJobViewModel : SelectItemViewModel<SupplierInvoiceLineEntity>
    {
        #region Private Fields

        private SupplierInvoiceCopyToJobMaterialsParams _supplierInvoiceToCopyParams;

        /// <summary>
        /// Created anew on each SelectSupplierInvoiceLines call. TrySetResult is used so that only
        /// the first outcome counts.
        /// </summary>
        private TaskCompletionSource<bool> _tcs;

        #endregion Private Fields

        public SelectSupplierInvoiceLinesToJobViewModel(SupplierInvoiceCopyToJobMaterialsParams supplierInvoiceCopyToJobMaterialsParams)
        {
            _supplierInvoiceToCopyParams = supplierInvoiceCopyToJobMaterialsParams;

            AllowBack = true;
            AllowMultiSelect = true;
            AllowSelectNone = false;
            HasNextStep = true;

            PresentationStyle = ViewPresentationStyle.Workspace;
        }

        public async Task<bool> SelectSupplierInvoiceLines()
        {
            _tcs = new TaskCompletionSource<bool>();

            ShowBusyIndicator();
            var supplierInvoiceDetail = await PurchasesRequests.GetSupplierInvoiceDetail(_supplierInvoiceToCopyParams.SupplierInvoice.Id);
            HideBusyIndicator();

            if (supplierInvoiceDetail == null)
            {
                return false;
            }

            // The lines listed below are read from the params' SupplierInvoice after this attach,
            // not from supplierInvoiceDetail itself.
            supplierInvoiceDetail.AttachToDomainContext(MellatraDomainContext.Default);

            BeginSelectItems(() => _supplierInvoiceToCopyParams.SupplierInvoice.SupplierInvoiceLines
                .Where(sil => sil.CopiedToCost == false)
                .ToList(), pageTitle: AppStrings.SelectJobSupplierInvoiceLines);

            return await _tcs.Task;
        }

        protected override async void FinishedSelectedItem(List<SupplierInvoiceLineEntity> selectedItems, bool cancelled)
        {
            if (cancelled)
            {
                // The view is dismissed only when this call set the result, so an already resolved
                // selection is not dismissed a second time.
                if (_tcs.TrySetResult(false))
                {
                    DismissCurrentView();
                }
                return;
            }

            // An empty selection shows an alert and returns while the task is still pending, so
            // the user stays on the list.
            if (selectedItems == null || !selectedItems.Any())
            {
                await AlertAsync(AppStrings.NoneSelectedErrorMessage);
                return;
            }

            _supplierInvoiceToCopyParams.SupplierInvoiceLinesToCopy = selectedItems;
            new SupplierInvoiceCopyToJobMaterialsParamsViewModel
            {
                PresentationStyle = ViewPresentationStyle.Workspace,
                Workspace = Workspace
            }.Edit(_supplierInvoiceToCopyParams, (result) =>
            {
                // A false result leaves _tcs pending, so the user stays on line selection.
                if (result)
                {
                    _tcs.TrySetResult(true);
                }
            });
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // Requests from this view or from the params editor do not complete the task; any
            // other requestor completes it with false. The dismissal is allowed in every case.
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

            // Completes a still-pending task with false. It has no effect if a result was already
            // set.
            _tcs.TrySetResult(false);
        }
    }
}
