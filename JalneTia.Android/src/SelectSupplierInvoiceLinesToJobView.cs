/*
 * Selection list of supplier invoice lines. Every row is a new SupplierInvoiceLinesSelectionView,
 * and binding sets the row's entity and ties its check state to the selection wrapper's
 * IsSelected.
 */
using Android.Content;


using JalneTia.Common;

namespace JalneTia
{
	public class SelectSupplierInvoiceLinesToJobView : SelectItemView<SupplierInvoiceLineEntity>
	{
		public SelectSupplierInvoiceLinesToJobView(MainActivity mainActivity, SelectSupplierInvoiceLinesToJobViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void OnGetItemView(GetListItemEventArgs e)
		{
			e.View = new SupplierInvoiceLinesSelectionView(this.Context);
		}

		protected override void OnBindItemView(BindListItemEventArgs e)
		{
			var selectionItem = (ItemSelection<SupplierInvoiceLineEntity>)e.Item;
			var selectionView = (SupplierInvoiceLinesSelectionView)e.View;

			// Clearing first drops the binding to the previous wrapper when a row is reused.
			selectionView.LegacyBindings.Clear();
			selectionView.BoundEntity = selectionItem.Item;
			selectionView.LegacyBindings.Add("IsChecked", selectionItem, "IsSelected");
		}
	}
}
