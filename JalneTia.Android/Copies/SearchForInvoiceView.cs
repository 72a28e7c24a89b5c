/*
 * Lists invoices for search and selection: rows are InvoiceListStatusView instances made in
 * OnGetItemView and given their InvoiceEntity through BoundEntity. OnShow calls SendScreenData on
 * the view model before the base OnShow.
 */
namespace JalneTia
{
    public class SearchForInvoiceView : SearchableSelectItemView<InvoiceEntity>
    {
		public SearchForInvoiceView(MainActivity mainActivity, SearchableSelectItemViewModel<InvoiceEntity> viewModel) : base(mainActivity, viewModel) { }

		protected override void OnGetItemView (GetListItemEventArgs e)
		{
			e.View = new InvoiceListStatusView(Context);
		}

		protected override void OnBindItemView (BindListItemEventArgs e)
		{
			var itemView = (InvoiceListStatusView)e.View;
			var invoice = (InvoiceEntity)e.Item;
			itemView.BoundEntity = invoice;
		}

		protected override void OnShow ()
		{
			ViewModel.SendScreenData ();

			base.OnShow ();
		}
	}
}
