/*
 * Selection list of supplier invoice lines for a job, where each row is a
 * SupplierInvoiceLinesSelectionView whose check state is bound to its wrapper's IsSelected.
 */
namespace JalneTia
{
    public class SelectSupplierInvoiceLinesToJobView : SelectItemView<SupplierInvoiceLineEntity>
    {
        #region Constructors

        public SelectSupplierInvoiceLinesToJobView(MainActivity mainActivity, SelectSupplierInvoiceLinesToJobViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        #endregion

        #region Overrides

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new SupplierInvoiceLinesSelectionView(Context);
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
            // Items arrive wrapped in ItemSelection: the row gets the inner line as BoundEntity
            // and binds its check state to the wrapper's flag.
            var itemSelection = (ItemSelection<SupplierInvoiceLineEntity>)e.Item;
            var supplierInvoiceLinesSelectionView = (SupplierInvoiceLinesSelectionView)e.View;
            // Cleared first because a recycled row still holds bindings from the item it showed
            // before.
            supplierInvoiceLinesSelectionView.Bindings.Clear();
            supplierInvoiceLinesSelectionView.BoundEntity = itemSelection.Item;
            supplierInvoiceLinesSelectionView.Bindings.Add("IsChecked", itemSelection, "IsSelected");
        }

        #endregion
    }
}
