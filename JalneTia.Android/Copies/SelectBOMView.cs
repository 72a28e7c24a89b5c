/*
 * Lets the user search for or browse bills of materials and pick one. The toolbar holds a search
 * box, a back button, an add button for roles with settings access, and a browse button that is
 * always present. A tap stores the chosen entity on the view model's SelectedBOM and pops the
 * view.
 */
using System;

using Android.App;
using Android.Views;

namespace JalneTia
{
	public class SelectBOMView : ToolBarContentView<SelectBOMViewModel>
	{
		private SearchView _searchView;
		private ListView _listView;

		public SelectBOMView(MainActivity mainActivity, SelectBOMViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.BOMs;

			_searchView = new SearchView(Context, false)
			{
				Hint = AppStrings.SearchBOMs
			};
			_searchView.Search += async (s, e) =>
			{
				await ViewModel.SearchForBOM(e.SearchText);
				// The no-items hint is enabled only after the first search, so the list is not
				// shown as empty before the user searches.
				_listView.IsNoItemsHintVisible = true;
				e.Callback();
			};

			toolBar.AllowTitleViewToFillRemainingSpace = true;
			toolBar.TitleView = _searchView;

			ToolBarButton leftButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
			toolBar.LeftView = leftButton;

			// Buttons are added in order, so the add button, when present, comes before the browse
			// button.
			var rightButtons = new System.Collections.Generic.List<ToolBarButton>();

			if (AppContext.Current.StaffMember.Role.CanAccessSettings)
			{
				ToolBarButton addButton = new ToolBarButton(Context, SystemButtonType.Add, () =>
				{
					ViewModel.AddNewBOM();
				});

				rightButtons.Add(addButton);
			}

			ToolBarButton browseButton = new ToolBarButton(Context, SystemButtonType.List, () =>
			{
				// Focus leaves the search box before browsing starts.
				_searchView.ClearFocus();
				ViewModel.BrowseBOMs();
			});

			rightButtons.Add(browseButton);

			toolBar.RightViews = rightButtons;
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			_listView = new ListView(Context);
			_listView.NoItemsHint = AppStrings.BOMNotFound;
			_listView.GetItemViewType += (s, e) => e.ViewType = typeof(BOMListItemView);
			_listView.ItemClick += (s, e) =>
			{
				// The selection is set before the pop, so it is already on the view model when
				// this view leaves the workspace.
				ViewModel.SelectedBOM = (BOMEntity)e.Item;
				PopFromWorkspace(true);
			};
			_listView.ItemsSource = ViewModel.BOMs;

			contentHolder.SetContentView(_listView);
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData(null);

			_searchView.RequestFocus();
		}
	}
}
