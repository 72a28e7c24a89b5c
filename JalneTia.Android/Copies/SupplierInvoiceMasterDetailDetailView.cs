/*
 * Wraps the supplier invoice detail view for the master-detail layout, passing the activity and
 * view model straight to the base.
 */
using Radix.Controls.Binding;
using Radix.Data;
using JalneTia.Common;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace JalneTia
{
    public class SupplierInvoiceMasterDetailDetailView : SupplierInvoiceDetailView
    {
        public SupplierInvoiceMasterDetailDetailView(MainActivity mainActivity, SupplierInvoiceMasterDetailDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
    }
}
