/*
 * A searchable, paged list of BOMs. Text from the search box goes to SearchForBOMs, and the list's
 * load-more button calls GetBOMs. Both handlers await the view model and then invoke the widget's
 * callback to signal that the request has finished. The list shows ViewModel.BOMs, and tapping a
 * row passes its entity to SelectBOMCompleted. An add button appears only when the current staff
 * member's role can access settings.
 */
using System;
using Android.Widget;
using JalneTia.Common;

namespace JalneTia
{
    public class BOMBrowserView : ToolBarContentView<BOMBrowserViewModel>
    {
        private SearchView _searchView;

		public BOMBrowserView(MainActivity mainActivity, BOMBrowserViewModel viewModel) : base(mainActivity, viewModel)
        {

		}

        protected override void InitializeToolBar(ToolBar toolBar)
        {
	        toolBar.Title = ViewModel.Caption;

            // The search view is kept in a field because OnShow focuses it later, which requires
            // InitializeToolBar to have run before OnShow.
            _searchView = new SearchView(Context, false)
            {
                Hint = AppStrings.SearchBOMs
            };
            _searchView.Search += async (s, e) =>
            {
                await ViewModel.SearchForBOMs(e.SearchText);
                // The callback is invoked only after the search completes. The null-conditional
                // call skips it when no callback was supplied.
                e.Callback?.Invoke();
            };

            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView = _searchView;

            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
            toolBar.LeftView = backButton;

            // The role is checked once, when the toolbar is built, so the add button does not
            // appear or disappear if the role changes while the view is open.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                var addButton = new ToolBarButton(Context, SystemButtonType.Add, () => ViewModel.AddNewBOM());
                toolBar.RightView = addButton;
            }
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            var bomsListView = new ListView(this.Context);
            bomsListView.GetItemViewType += (s, e) => { e.ViewType = typeof(BOMListItemView); };
            // The cast assumes every item in BOMs is a BOMEntity; any other type throws an
            // InvalidCastException on tap.
            bomsListView.ItemClick += (s, e) => { ViewModel.SelectBOMCompleted((BOMEntity)e.Item);};
            bomsListView.NoItemsHint = AppStrings.BOMNotFound;
			// PageSize is read once and appended after the ShowNext string; for example, a
			// PageSize of 20 puts 20 at the end of the button text.
			bomsListView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
			bomsListView.RequestMoreItems += async (s, e) =>
			{
				await ViewModel.GetBOMs();
				e.Callback();
			};
			// The load-more button's visibility follows the view model's IsLoadMoreVisible through
			// this binding.
			bomsListView.LegacyBindings.Add("IsRequestMoreItemsButtonVisible", ViewModel, "IsLoadMoreVisible");
            bomsListView.ItemsSource = ViewModel.BOMs;

            contentHolder.SetContentView(bomsListView);
        }

        protected override void OnShow()
        {
            _searchView.RequestFocus();
        }
    }
}
