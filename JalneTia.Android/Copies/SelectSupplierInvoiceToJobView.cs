/*
 * Selection list of supplier invoices for a job, where each row is a
 * JobSupplierInvoiceListStatusView showing the invoice inside its ItemSelection wrapper.
 */
namespace JalneTia
{
    public class SelectSupplierInvoiceToJobView : SelectItemView<SupplierInvoiceEntity>
    {
        #region Constructors

        public SelectSupplierInvoiceToJobView(MainActivity mainActivity, SelectSupplierInvoiceToJobViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        #endregion

        #region Overrides

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new JobSupplierInvoiceListStatusView(Context);
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
            var supplierInvoice = (ItemSelection<SupplierInvoiceEntity>)e.Item;
            var supplierInvoiceView = (JobSupplierInvoiceListStatusView)e.View;
            // A reused row's old bindings are dropped before the new invoice is assigned, and no
            // IsSelected binding is added here, unlike the invoice-lines list.
            supplierInvoiceView.Bindings.Clear();
            supplierInvoiceView.BoundEntity = supplierInvoice.Item;
        }

        #endregion
    }
}
