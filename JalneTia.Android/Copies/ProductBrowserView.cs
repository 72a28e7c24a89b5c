/*
 * Lets the user search and page through products, and returns the tapped product to the view
 * model. The toolbar holds a search box, a back button and, for roles with settings access, an
 * add-product button. The list asks the view model for the next page on demand and hides its "show
 * next" button through a binding to IsLoadMoreVisible.
 */
using System;

using Android.App;
using Android.Views;

namespace JalneTia
{
	public class ProductBrowserView : ToolBarContentView<ProductBrowserViewModel>
	{
		private SearchView _searchView;

		public ProductBrowserView(MainActivity mainActivity, ProductBrowserViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = ViewModel.Caption;

			_searchView = new SearchView(Context, false)
			{
				Hint = AppStrings.SearchProducts
			};
			_searchView.Search += async (s, e) =>
			{
				// The list finishes its search UI through the callback only after the view model's
				// search has completed.
				await ViewModel.SearchForProducts(e.SearchText);
				e.Callback?.Invoke();
			};

			toolBar.AllowTitleViewToFillRemainingSpace = true;
			toolBar.TitleView = _searchView;

			ToolBarButton leftButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
			toolBar.LeftView = leftButton;

			if (AppContext.Current.StaffMember.Role.CanAccessSettings)
			{
				ToolBarButton rightButton = new ToolBarButton(Context, SystemButtonType.Add, () =>
				{
					ViewModel.AddNewProduct();
				});
				toolBar.RightView = rightButton;
			}
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			ListView listView = new ListView(Context);
			// Every row uses the same item view type.
			listView.GetItemViewType += (s, e) => e.ViewType = typeof(ProductListItemView);
			listView.ItemClick += (s, e) => ViewModel.SelectProductCompleted((ProductEntity)e.Item);
			listView.NoItemsHint = AppStrings.ProductNotFound;
			// The label shows the page size. For example, a page size of 20 gives the ShowNext
			// text followed by "20".
			listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
			listView.RequestMoreItems += async (s, e) =>
			{
				// The callback runs after the next page has loaded, so the list can end its
				// loading state.
				await ViewModel.GetProducts();
				e.Callback?.Invoke();
			};
			listView.Bindings.Add(nameof(ListView.IsRequestMoreItemsButtonVisible), ViewModel, nameof(ProductBrowserViewModel.IsLoadMoreVisible));
			listView.ItemsSource = ViewModel.Products;

			contentHolder.SetContentView(listView);
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData(null);

			// The search box takes focus every time the view is shown.
			_searchView.RequestFocus();
		}
	}
}
