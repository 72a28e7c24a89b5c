/*
 * Shows a searchable, paged list of BOM groups with a back button, and passes searches, paging and
 * row taps to the view model. A tapped group goes to SelectBOMForGroup. The search handler uses
 * the list created in InitializeContent, and OnShow uses the search box created in
 * InitializeToolBar, so both setup methods must have run before a search or a show.
 */
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class BOMGroupBrowserView : ToolBarContentView<BOMGroupBrowserViewModel>
    {
        /// <summary>
        /// Kept as a field because the search handler, which is wired in InitializeToolBar, has to
        /// reach the list built later in InitializeContent.
        /// </summary>
        private ListView _listView;
        private SearchView _searchView;

        public BOMGroupBrowserView(MainActivity mainActivity, BOMGroupBrowserViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.BOMGroups;

            _searchView = new SearchView(Context, false)
                          {
                              Hint = AppStrings.SearchBOMGroups
                          };
            // Awaits the view model's search, then turns on the no-items hint so an empty result
            // shows the "not found" text. Only after that does it call back the search control.
            _searchView.Search += async (s, e) =>
            {
                await ViewModel.SearchForBOMGroups(e.SearchText);

                _listView.IsNoItemsHintVisible = true;

                e.Callback();
            };

            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView = _searchView;

            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
            toolBar.LeftView = backButton;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            _listView = new ListView(Context);

            _listView.GetItemViewType += (s, e) => { e.ViewType = typeof (BOMGroupListItemView); };
            _listView.ItemClick += (s, e) => ViewModel.SelectBOMForGroup((BOMGroupEntity)e.Item);
            _listView.NoItemsHint = AppStrings.BOMGroupNotFound;
            // The caption is the "show next" text followed by the page size. For example, a page
            // size of 25 gives a caption ending in " 25".
            _listView.RequestMoreItemsButtonText = string.Format("{0} {1}", AppStrings.ShowNext, ViewModel.PageSize);
            // The next page is awaited before the callback, so the list's loading state ends only
            // when the fetch has finished.
            _listView.RequestMoreItems += async (s, e) =>
            {
                await ViewModel.GetBOMGroups();
                e.Callback();
            };
            _listView.Bindings.Add("IsRequestMoreItemsButtonVisible", ViewModel, "IsLoadMoreVisible");
            _listView.ItemsSource = ViewModel.BOMGroups;

            contentHolder.SetContentView(_listView);
        }

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            _searchView.RequestFocus();
        }
    }
}
