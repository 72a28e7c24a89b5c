/*
 * Builds the product-group search screen. The toolbar carries a search box and a back button, and
 * the content is a paged list bound to the view model's ProductGroups. Searches and "show next"
 * requests are awaited on the view model before the event's callback is invoked. The search
 * handler writes to _listView, which is created in InitializeContent, so both initializers must
 * have run before a search fires. Tapping a group passes it to SelectProductForGroup.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class ProductGroupBrowserView : ToolBarContentView<ProductGroupBrowserViewModel>
    {
        private SearchView _searchView;
        private ListView _listView;

        public ProductGroupBrowserView(MainActivity mainActivity, ProductGroupBrowserViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.ProductGroups;

            // Search
            _searchView = new SearchView(Context, false) { Hint = AppStrings.SearchProductGroups };
            _searchView.Search += async (s, e) => 
            {
                await ViewModel.SearchForProductGroups(e.SearchText);
                // The no-items hint is turned on only once a search has completed, so an empty
                // list shows the not-found message as a search result.
                _listView.IsNoItemsHintVisible = true;
                e.Callback();
            };

            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView = _searchView;

            // Back
            ToolBarButton buttonBack = new ToolBarButton(Context, SystemButtonType.Back, () =>
            {
                PopFromWorkspace(true);
            });
            toolBar.LeftView = buttonBack;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            _listView = new ListView(Context);
            _listView.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(ProductGroupListItemView);
            };
            _listView.ItemClick += (s, e) =>
            {
                ViewModel.SelectProductForGroup((ProductGroupEntity)e.Item);
            };
            _listView.NoItemsHint = AppStrings.ProductGroupNotFound;
            // The label joins the "show next" text and the page size, e.g. a page size of 25 gives
            // that text followed by " 25".
            _listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
            _listView.RequestMoreItems += async (s, e) =>
            {
                await ViewModel.GetProductGroups();
                e.Callback();
            };
            // A two-way binding ties the more-items button's visibility to IsLoadMoreVisible on
            // the view model.
            _listView.LegacyBindings.Add("IsRequestMoreItemsButtonVisible", ViewModel, nameof(ProductGroupBrowserViewModel.IsLoadMoreVisible), LegacyBindingMode.TwoWay, null, null);
            _listView.ItemsSource = ViewModel.ProductGroups;
            contentHolder.SetContentView(_listView);
        }

        protected override void OnShow()
        {
            // This uses the _searchView created in InitializeToolBar.
            _searchView.RequestFocus();
        }
    }
}
