/*
 * Selection list of supplier invoices in which each row is a status view showing the wrapped
 * invoice; unlike the invoice line list, no check state is bound to the selection.
 */
using Android.Content;


using JalneTia.Common;

namespace JalneTia
{
	public class SelectSupplierInvoiceToJobView : SelectItemView<SupplierInvoiceEntity>
	{
		public SelectSupplierInvoiceToJobView(MainActivity mainActivity, SelectSupplierInvoiceToJobViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void OnGetItemView(GetListItemEventArgs e)
		{
			e.View = new JobSupplierInvoiceListStatusView(this.Context);
		}

		protected override void OnBindItemView(BindListItemEventArgs e)
		{
			var selectionItem = (ItemSelection<SupplierInvoiceEntity>)e.Item;
			var selectionView = (JobSupplierInvoiceListStatusView)e.View;

			// Bindings left from a previous item are removed before the new invoice is set.
			selectionView.LegacyBindings.Clear();
			selectionView.BoundEntity = selectionItem.Item;
		}
	}
}
