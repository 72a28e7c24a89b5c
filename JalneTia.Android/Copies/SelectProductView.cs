/*
 * Product search screen: the search box sends its text to SearchForProduct, and results appear in
 * ViewModel.Products. Tapping a row stores it as SelectedProduct and closes the screen. The
 * toolbar also has a browse button and, for staff whose role can access settings, an add-product
 * button. The search handler uses _listView, which InitializeContent creates.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
  public class SelectProductView : ToolBarContentView<SelectProductViewModel>
  {
    private SearchView _searchView;
    private ListView _listView;

    public SelectProductView(MainActivity mainActivity, SelectProductViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
      toolBar.Title = AppStrings.Products;

      //Search view
      _searchView = new SearchView(Context, false);
      _searchView.Hint = AppStrings.SearchProducts;
      _searchView.Search += async (s, e) =>
      {
        await ViewModel.SearchForProduct(e.SearchText);

        // The hint is turned on after a search so that an empty result shows the not-found text.
        // The callback tells the search box the search is complete.
        _listView.IsNoItemsHintVisible = true;
        e.Callback();
      };

      toolBar.AllowTitleViewToFillRemainingSpace = true;
      toolBar.TitleView = _searchView;

      //Left views
      ToolBarButton backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace());
      toolBar.LeftView = backButton;

      //Right views
      var rightViews = new System.Collections.Generic.List<ToolBarButton>();

      // The add button depends on the current staff member's role, which is read once while the
      // toolbar is built.
      if (AppContext.Current.StaffMember.Role.CanAccessSettings)
      {
        ToolBarButton addButton = new ToolBarButton(Context, SystemButtonType.Add, () => ViewModel.AddNewProduct());
        rightViews.Add(addButton);
      }

      var browseButton = new ToolBarButton(Context,
                                           SystemButtonType.List,
                                           () =>
                                           {
                                             // Focus leaves the search box before BrowseProducts
                                             // runs.
                                             _searchView.ClearFocus();
                                             ViewModel.BrowseProducts();
                                           });
      rightViews.Add(browseButton);

      toolBar.RightViews = rightViews;
    }

    protected override void InitializeContent(ContentHolder contentHolder)
    {
      _listView = new ListView(this.Context);
      _listView.NoItemsHint = AppStrings.ProductNotFound;
      _listView.GetItemViewType += (s, e) => e.ViewType = typeof(ProductListItemView);
      _listView.ItemClick += (s, e) =>
      {
        // The choice is written to the view model before the screen pops, so SelectedProduct
        // already holds it once the screen is gone.
        ViewModel.SelectedProduct = (ProductEntity)e.Item;
        PopFromWorkspace();
      };

      _listView.ItemsSource = ViewModel.Products;

      contentHolder.SetContentView(_listView);
    }

    protected override void OnShow()
    {
      ViewModel.SendScreenData();
      _searchView.RequestFocus();
    }
  }
}
