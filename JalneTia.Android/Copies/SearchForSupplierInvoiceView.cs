/*
 * Lists supplier invoices for search and selection: rows are SupplierInvoiceListStatusView
 * instances made in OnGetItemView and given their SupplierInvoiceEntity through BoundEntity.
 * OnShow calls SendScreenData on the view model before the base OnShow.
 */
namespace JalneTia
{
    public class SearchForSupplierInvoiceView : SearchableSelectItemView<SupplierInvoiceEntity>
    {
		public SearchForSupplierInvoiceView(MainActivity mainActivity, SearchableSelectItemViewModel<SupplierInvoiceEntity> viewModel) : base(mainActivity, viewModel) { }

		protected override void OnGetItemView (GetListItemEventArgs e)
		{
			e.View = new SupplierInvoiceListStatusView(Context);
		}

		protected override void OnBindItemView (BindListItemEventArgs e)
		{
			var itemView = (SupplierInvoiceListStatusView)e.View;
			var entity = (SupplierInvoiceEntity)e.Item;
			itemView.BoundEntity = entity;
		}

		protected override void OnShow ()
		{
			ViewModel.SendScreenData();

			base.OnShow ();
		}
	}
}
