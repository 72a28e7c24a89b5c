/*
 * Provides a generic pick-one-item screen: a search box in the toolbar filters a list, and a tap
 * reports the chosen item to the view model. Subclasses change how rows are created, bound and
 * handled by overriding the OnGetItemView, OnBindItemView and OnItemClick hooks, which the list
 * events call. Under NEW_CUSTOMER_VIEW_FLOW, search enablement and the list's no-items hint are
 * bound to the view model. Subclasses can also add an in-list button that raises
 * ButtonWithSearchTextClick with the current search text.
 */
using System;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class SearchableSelectItemView<T> : ToolBarContentView<SearchableSelectItemViewModel<T>>
	{
		private SearchView _searchView;
		private ListView _listView;

		/// <summary>
		/// Raised with the search box text when the in-list add button is tapped; it exists only
		/// after InitializeButtonWithSearchText has run.
		/// </summary>
		protected event EventHandler<string> ButtonWithSearchTextClick;

		public SearchableSelectItemView(MainActivity mainActivity, SearchableSelectItemViewModel<T> viewModel)
			: base (mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			_searchView = new SearchView(Context, ViewModel.SearchImmediately)
			{
				Hint = ViewModel.SearchPlaceHolder ?? string.Empty,
			};
			_searchView.Search += (s,e) => ViewModel.Search(e.SearchText, e.Callback);
			_searchView.Bindings.Add(nameof(SearchView.SearchDelay), ViewModel, nameof(SearchableSelectItemViewModel<T>.SearchDelay));

			FeatureToggleHelper.IfFeatureEnabled(Feature.NEW_CUSTOMER_VIEW_FLOW, () => 
			{
				_searchView.Bindings.Add(nameof(SearchView.IsSearchEnabled), ViewModel, nameof(SearchableSelectItemViewModel<T>.IsSearchEnabled));
			});
			
			toolBar.AllowTitleViewToFillRemainingSpace = true;
			toolBar.TitleView = _searchView;

			// Cancel completes the selection with the cancelled flag and a default item, while
			// Back only pops the view.
			if (ViewModel.AllowCancel)
			{
				ToolBarButton leftButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.SelectItemCompleted(true, default(T)));
				toolBar.LeftView = leftButton;
			}
			else
			{
				ToolBarButton leftButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
				toolBar.LeftView = leftButton;
			}
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			_listView = new ListView(Context);
			_listView.GetItemView += listView_GetItemView;
			_listView.BindItemView += listView_BindItemView;
			_listView.ItemClick += listView_ItemClick;
			_listView.ItemsSource = ViewModel.Items;

			FeatureToggleHelper.IfFeatureEnabled(Feature.NEW_CUSTOMER_VIEW_FLOW, () =>
			{
				_listView.Bindings.Add(nameof(ListView.IsNoItemsHintVisible), ViewModel, nameof(SearchableSelectItemViewModel<T>.IsNoItemsHintVisible));
				_listView.Bindings.Add(nameof(ListView.NoItemsHint), ViewModel, nameof(SearchableSelectItemViewModel<T>.NoItemsHint));
			});

			contentHolder.SetContentView(_listView);
		}

		private void listView_GetItemView(object sender, GetListItemEventArgs e)
		{
			OnGetItemView(e);
		}

		protected virtual void OnGetItemView(GetListItemEventArgs e)
		{
			e.View = new ListTickView(Context);
		}

		private void listView_BindItemView(object sender, BindListItemEventArgs e)
		{
			OnBindItemView(e);
		}

		protected virtual void OnBindItemView(BindListItemEventArgs e)
		{
			if (ViewModel.ItemDisplayMember != null)
			{
				// The cast requires every row view to be a ListTextView, so a subclass that
				// creates other row types must also override this method.
				ListTextView itemView = (ListTextView)e.View;
				itemView.Bindings.Clear();
				itemView.Bindings.Add(nameof(ListTextView.Text), e.Item, ViewModel.ItemDisplayMember, BindingMode.OneWay);
			}
		}

		private void listView_ItemClick(object sender, ListItemClickEventArgs e)
		{
			OnItemClick(e);
		}

		protected virtual void OnItemClick(ListItemClickEventArgs e)
		{
			// The tapped item is cast to T, so the items source must hold T values.
			ViewModel.SelectItemCompleted(false, (T)e.Item);
		}

		protected override void OnShow()
		{
			// This override does not call the base OnShow; it only focuses the search box.
			RequestFocus();
		}

		public void RequestFocus()
		{
			_searchView.RequestFocus();
		}

		public void ClearFocus()
		{
			_searchView.ClearFocus();
		}

		/// <summary>
		/// Both fields must already exist, so this method can only be called after the toolbar and
		/// content are initialized. Each call adds new handlers, so it should be called only once.
		/// </summary>
		protected void InitializeButtonWithSearchText(string buttonText)
		{
			_listView.IsAddButtonFirst = true;
			_listView.AddButtonClick += (s, e) => ButtonWithSearchTextClick?.Invoke(s, _searchView.Text);
			_searchView.TextChanged += (s, e) =>
			{
				if (!string.IsNullOrWhiteSpace(_searchView?.Text) && _searchView.HasFocus)
				{
					_listView.IsAddButtonVisible = true;
					// buttonText is a format string whose {0} is replaced by the search text. For
					// example, "Add {0}" with "Smith" gives "Add Smith".
					_listView.AddButtonText = string.Format(buttonText, _searchView.Text);
				}
				else
				{
					// The button is hidden when the text is blank or the search box has lost
					// focus.
					_listView.IsAddButtonVisible = false;
					_listView.AddButtonText = string.Empty;
				}
			};
		}
	}
}
