/*
 * Shows a searchable, paged list of product groups in a toolbar screen. The search box passes its
 * text to the view model, and results appear through the shared ViewModel.ProductGroups collection
 * that the list displays; nothing is returned to the view directly. The search handler wired in
 * InitializeToolBar uses _listView, which InitializeContent creates, so it relies on content
 * set-up having run. Tapping a row hands that group to the view model for product selection. A
 * 'show next' button asks the view model for another page.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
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

      //Search view
      _searchView = new SearchView(Context, false)
      {
        Hint = AppStrings.SearchProductGroups
      };

      // After the view model's search finishes, the empty-list hint is turned on so a search with
      // no matches shows the not-found text. e.Callback then tells the search box the search is
      // complete.
      _searchView.Search += async (s, e) =>
      {
        await ViewModel.SearchForProductGroups(e.SearchText);

        _listView.IsNoItemsHintVisible = true;
        e.Callback();
      };

      toolBar.AllowTitleViewToFillRemainingSpace = true;
      toolBar.TitleView = _searchView;

      //Left views
      ToolBarButton backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace());
      toolBar.LeftView = backButton;
    }

    protected override void InitializeContent(ContentHolder contentHolder)
    {// setup the list view
      _listView = new ListView(Context);
      _listView.GetItemViewType += (s, e) => e.ViewType = typeof(ProductGroupListItemView);
      _listView.ItemClick += (s, e) =>
      {
        ViewModel.SelectProductForGroup((ProductGroupEntity)e.Item);
      };
      _listView.NoItemsHint = AppStrings.ProductGroupNotFound;
      // The caption joins the 'show next' text and the page size with a space, so a page size of
      // 20 gives that text followed by " 20".
      _listView.RequestMoreItemsButtonText = string.Format("{0} {1}", AppStrings.ShowNext, ViewModel.PageSize);
      _listView.RequestMoreItems += async (s, e) =>
      {
        await ViewModel.GetProductGroups();

        e.Callback();
      };

      // The load-more button's visibility follows IsLoadMoreVisible, so the view model decides
      // when further pages exist.
      _listView.Bindings.Add(nameof(ListView.IsRequestMoreItemsButtonVisible), ViewModel, nameof(ProductGroupBrowserViewModel.IsLoadMoreVisible));
      _listView.ItemsSource = ViewModel.ProductGroups;
      contentHolder.SetContentView(_listView);
    }


    protected override void OnShow()
    {
      ViewModel.SendScreenData();
      // Focus moves to the search box every time the screen is shown.
      _searchView.RequestFocus();
    }
  }
}
