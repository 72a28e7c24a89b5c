/*
 * Shows a searchable, paged list of BOMs under a toolbar and hands each user action to the view
 * model: searches, requests for more rows, taps on a row and the optional add button.
 * InitializeToolBar builds the search box and buttons, and InitializeContent builds the list,
 * which takes the view model's BOMs collection as its items source. OnShow uses the search box
 * created in InitializeToolBar, so the toolbar must be set up before the view is shown.
 */
using System;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class BOMBrowserView : ToolBarContentView<BOMBrowserViewModel>
    {
        private SearchView _searchView;

        public BOMBrowserView(MainActivity mainActivity, BOMBrowserViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = ViewModel.Caption;

            _searchView = new SearchView(Context, false)
                          {
                              Hint = AppStrings.SearchBOMs
                          };
            // The search is awaited before the callback runs, so the search control learns it has
            // finished only after the view model's search completes. A search event without a
            // callback is still searched, and only the notification is skipped.
            _searchView.Search += async (s, e) =>
            {
                await ViewModel.SearchForBOMs(e.SearchText);

                if (e.Callback != null)
                {
                    e.Callback();
                }
            };

            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView = _searchView;

            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
            toolBar.LeftView = backButton;

            // The add button appears only for staff whose role can access settings. Otherwise the
            // right side of the toolbar stays empty.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                var addToolBarButton = new ToolBarButton(Context, SystemButtonType.Add, () => ViewModel.AddNewBOM());
                toolBar.RightView = addToolBarButton;
            }
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            var listView = new ListView(Context);

            listView.GetItemViewType += (s, e) => { e.ViewType = typeof (BOMListItemView); };
            listView.ItemClick += (s, e) => ViewModel.SelectBOMCompleted((BOMEntity)e.Item);
            listView.NoItemsHint = AppStrings.BOMNotFound;
            // The caption is the "show next" text, a space, and the page size. For example, a
            // PageSize of 20 gives a caption ending in " 20".
            listView.RequestMoreItemsButtonText = string.Format("{0} {1}", AppStrings.ShowNext, ViewModel.PageSize);
            // The callback runs only after the next page has been fetched, so the list does not
            // treat loading as done early.
            listView.RequestMoreItems += async (s, e) =>
            {
                await ViewModel.GetBOMs();
                e.Callback();
            };
            listView.Bindings.Add("IsRequestMoreItemsButtonVisible", ViewModel, "IsLoadMoreVisible");
            listView.ItemsSource = ViewModel.BOMs;
            contentHolder.SetContentView(listView);
        }

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            _searchView.RequestFocus();
        }
    }
}
