/*
 * A searchable, paged list of BOM groups. Search text goes to SearchForBOMGroups and load-more
 * requests go to GetBOMGroups. Each handler awaits the view model before invoking the callback.
 * Tapping a row passes its BOMGroupEntity to SelectBOMForGroup. The toolbar's search handler also
 * uses the list created in InitializeContent, so both initializers must have run before a search
 * is made.
 */
using System;
using Android.Widget;
using JalneTia.Common;

namespace JalneTia
{
    public class BOMGroupBrowserView : ToolBarContentView<BOMGroupBrowserViewModel>
    {
        private SearchView _searchView;
        /// <summary>
        /// The list is kept in a field because the search handler, which is subscribed in
        /// InitializeToolBar, changes its no-items hint after each search.
        /// </summary>
        private ListView _listView;

		public BOMGroupBrowserView(MainActivity mainActivity, BOMGroupBrowserViewModel viewModel) : base(mainActivity, viewModel)
        {

		}

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.BOMGroups;

            _searchView = new SearchView(Context, false)
            {
                Hint = AppStrings.SearchBOMGroups
            };
            _searchView.Search += async (s, e) =>
            {
                await ViewModel.SearchForBOMGroups(e.SearchText);
                // The hint is switched on only after a search, so an empty result then shows
                // BOMGroupNotFound. Nothing in this view switches it off again.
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
            _listView = new ListView(this.Context);
            _listView.GetItemViewType += (s, e) => { e.ViewType = typeof(BOMGroupListItemView); };
            // The cast assumes every item in BOMGroups is a BOMGroupEntity.
            _listView.ItemClick += (s, e) => { ViewModel.SelectBOMForGroup((BOMGroupEntity)e.Item); };
            _listView.NoItemsHint = AppStrings.BOMGroupNotFound;
            // PageSize is read once, so the button text does not follow later changes to it.
            _listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
            _listView.RequestMoreItems += async (s, e) =>
            {
                await ViewModel.GetBOMGroups();
                e.Callback();
            };
            _listView.LegacyBindings.Add("IsRequestMoreItemsButtonVisible", ViewModel, "IsLoadMoreVisible");
            _listView.ItemsSource = ViewModel.BOMGroups;

            contentHolder.SetContentView(_listView);
        }

        protected override void OnShow()
        {
            _searchView.RequestFocus();
        }
    }
}
