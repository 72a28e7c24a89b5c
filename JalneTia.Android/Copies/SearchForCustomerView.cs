/*
 * Lists customers for search and selection: the base view asks OnGetItemView for each row view, a
 * CustomerListItemView, and OnBindItemView hands that row its customer. OnShow calls the view
 * model's SendScreenData before the base OnShow.
 */
namespace JalneTia
{
    public class SearchForCustomerView : SearchableSelectItemView<CustomerEntity>
    {
		public SearchForCustomerView(MainActivity mainActivity, SearchableSelectItemViewModel<CustomerEntity> viewModel) : base(mainActivity, viewModel) { }

		protected override void OnGetItemView(GetListItemEventArgs e)
		{
			e.View = new CustomerListItemView(Context);
		}

		protected override void OnBindItemView(BindListItemEventArgs e)
		{
			var itemView = (CustomerListItemView)e.View;
			var customer = (CustomerEntity)e.Item;
			itemView.Customer = customer;
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData();

			base.OnShow();
		}
	}
}
