using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// Product picker that combines a search box in the toolbar with a paged list. Searching and
    /// "show next" both await the view model and then invoke the callback they were given. Tapping
    /// a product stores it in SelectedProduct and pops the page. The search view is created in
    /// InitializeToolBar and the list in InitializeContent; OnShow and the search handler use those
    /// fields.
    /// </summary>
    public class SelectProductView : ToolBarContentView<SelectProductViewModel>
    {
        SearchView _searchView;
        ListView _listView;

        public SelectProductView(MainActivity mainActivity, SelectProductViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Products;
            _searchView = new SearchView (Context, false);
			_searchView.Hint = AppStrings.SearchProducts;
			// The no-items hint is turned on only after a search completes, so the list stays
			// blank on entry instead of reporting that no product was found.
			_searchView.Search += async (s, e) =>
			{
				await ViewModel.SearchForProducts(e.SearchText);
                
				_listView.IsNoItemsHintVisible = true;
				e.Callback.Invoke();
			};
			toolBar.AllowTitleViewToFillRemainingSpace = true;
			toolBar.TitleView = _searchView;
			
            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true)).SetAutomationIdForView("Back");
            toolBar.LeftView = backButton;

			var rightViews = new List<ToolBarButton>();
			// Adding products is offered only to staff whose role can access settings.
			if (AppContext.Current.StaffMember.Role.CanAccessSettings)
			{
                var addButton = new ToolBarButton(Context, SystemButtonType.Add, () => ViewModel.AddNewProduct ()).SetAutomationIdForView("Add");
                rightViews.Add(addButton);
			}
            // Clears focus from the search box before browsing.
            var browseButton = new ToolBarButton(Context, SystemButtonType.List, () => { _searchView.ClearFocus(); ViewModel.BrowseProducts(); }).SetAutomationIdForView("Browse");
			rightViews.Add (browseButton);
			toolBar.RightViews = rightViews;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            _listView = new ListView(Context);
            _listView.NoItemsHint = AppStrings.ProductNotFound;
            _listView.GetItemViewType += (s, e) => e.ViewType = typeof(ProductListItemView);
            _listView.ItemClick += (s, e) =>
            {
                ViewModel.SelectedProduct = (ProductEntity)e.Item;
                PopFromWorkspace(true);
            };
            // The button label includes the page size; for example, ShowNext followed by a page
            // size of 20 reads "<ShowNext> 20".
            _listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
            _listView.RequestMoreItems += async (s, e) =>
            {
				await ViewModel.LoadMoreProducts ();
				// The callback is optional here, unlike in the search handler.
				e.Callback?.Invoke ();
            };
            // The "more" button's visibility follows IsLoadMoreVisible.
            _listView.LegacyBindings.Add("IsRequestMoreItemsButtonVisible", ViewModel, "IsLoadMoreVisible", LegacyBindingMode.TwoWay);
            _listView.ItemsSource = ViewModel.Products;
            contentHolder.SetContentView(_listView);
        }

        protected override void OnShow()
        {
            // Force the search box focus here so the cursor will appear.
            _searchView.RequestFocus();
        }
    }
}
