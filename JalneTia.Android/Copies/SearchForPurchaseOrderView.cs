/*
 * Lists purchase orders for search and selection: rows are PurchaseListStatusView instances made
 * in OnGetItemView and given their PurchaseOrderEntity through BoundEntity. OnShow calls
 * SendScreenData on the view model before the base OnShow.
 */
namespace JalneTia
{
    public class SearchForPurchaseOrderView : SearchableSelectItemView<PurchaseOrderEntity>
    {
		public SearchForPurchaseOrderView(MainActivity mainActivity, SearchableSelectItemViewModel<PurchaseOrderEntity> viewModel) : base(mainActivity, viewModel) { }

		protected override void OnGetItemView (GetListItemEventArgs e)
		{
			e.View = new PurchaseListStatusView(Context);
		}

		protected override void OnBindItemView (BindListItemEventArgs e)
		{
			var itemView = (PurchaseListStatusView)e.View;
			var entity = (PurchaseOrderEntity)e.Item;
			itemView.BoundEntity = entity;
		}

		protected override void OnShow ()
		{
			ViewModel.SendScreenData ();

			base.OnShow ();
		}
	}
}
