/*
 * Builds the product search-and-browse screen. The toolbar's title area is a search box, with a
 * back button on the left and, for staff whose role can access settings, an add button on the
 * right. Below it is a paged list of the view model's Products. Searches and "show next" requests
 * are awaited on the view model before the event's callback is invoked. Tapping a row hands the
 * product to the view model, and showing the screen puts focus in the search box.
 */
using System;
using Mellatra.Core.Extensions;

namespace JalneTia
{
    public class ProductBrowserView : ToolBarContentView<ProductBrowserViewModel>
    {
        private SearchView _searchView;

        public ProductBrowserView(MainActivity mainActivity, ProductBrowserViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = ViewModel.Caption;

            _searchView = new SearchView(Context, false);
            _searchView.Hint = AppStrings.SearchProducts;
            // The callback runs only after the awaited search finishes, so it signals completion
            // once results are in place. The null-conditional skips it when no callback was
            // supplied.
            _searchView.Search += async (s, e) =>
            {
                await ViewModel.SearchForProducts(e.SearchText);
                e.Callback?.Invoke();
            };

            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView = _searchView;

            // Back
            ToolBarButton buttonBack = new ToolBarButton(Context, SystemButtonType.Back, () =>
            {
                PopFromWorkspace(true);
            });
            toolBar.LeftView = buttonBack;

            // The add button is created only when the current staff member's role allows settings
            // access. Otherwise the right side of the toolbar is left unset.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                //Add
                ToolBarButton buttonAdd = new ToolBarButton(Context, SystemButtonType.Add, () =>
                {
                    ViewModel.AddNewProduct();
                });
                toolBar.RightView = buttonAdd;
            }

        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            ListView listView = new ListView(Context);
            listView.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(ProductListItemView);
            };
            listView.ItemClick += (s, e) =>
            {
                ViewModel.SelectProductCompleted((ProductEntity)e.Item);
            };
            listView.NoItemsHint = AppStrings.ProductNotFound;
            // The label joins the "show next" text and the page size with a space. For example, a
            // page size of 20 gives that text followed by " 20".
            listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
            listView.RequestMoreItems += async (s, e) =>
            {
                await ViewModel.GetProducts();
                e.Callback?.Invoke();
            };
            // A two-way binding keeps the more-items button's visibility in step with the view
            // model's IsLoadMoreVisible.
            listView.LegacyBindings.Add("IsRequestMoreItemsButtonVisible", ViewModel, nameof(ProductBrowserViewModel.IsLoadMoreVisible), LegacyBindingMode.TwoWay, null, null);
            listView.ItemsSource = ViewModel.Products;
            contentHolder.SetContentView(listView);
        }

        protected override void OnShow()
        {
            // _searchView is created in InitializeToolBar, so the toolbar must be initialized
            // before the screen is shown.
            _searchView.RequestFocus();
        }
    }
}
