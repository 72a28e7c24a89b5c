/*
 * Passes the activity and the master-detail view model to the supplier invoice detail view, adding
 * no behaviour of its own.
 */
using JalneTia.Common;

namespace JalneTia
{
    public class SupplierInvoiceMasterDetailDetailView : SupplierInvoiceDetailView
    {
        public SupplierInvoiceMasterDetailDetailView(MainActivity mainActivity,
            SupplierInvoiceMasterDetailDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }
    }
}
