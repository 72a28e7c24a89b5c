/*
 * Generic searchable picker. The toolbar holds a search box and either a cancel or a back button,
 * and the content lists the view model's Items. Search text, the callback, the search delay,
 * search enablement, the no-items hint and its visibility are all handed to or bound against the
 * view model. Row creation, binding and clicks go through virtual hooks so subclasses can
 * substitute their own rows; by default rows are ListTickView showing ItemDisplayMember. A pick or
 * a cancel is reported through SelectItemCompleted, with the cancel flag true and default(T) on
 * cancel.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Util;

namespace JalneTia
{
    public class SearchableSelectItemView<T> : ToolBarContentView<SearchableSelectItemViewModel<T>>
    {
        private SearchView _searchView;
        private ListView _listView;

        public SearchableSelectItemView(MainActivity mainActivity, SearchableSelectItemViewModel<T> viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // Whether search fires immediately is fixed here from the view model. SearchDelay and
            // IsSearchEnabled stay in step through the two-way bindings below.
            _searchView = new SearchView(Context, ViewModel.SearchImmediately);
            // A null placeholder becomes an empty hint.
            _searchView.Hint = ViewModel.SearchPlaceHolder ?? "";
            _searchView.Search += (s, e) =>
            {
                // The callback is passed through unchanged, so invoking it to end the search is
                // left to the view model.
                ViewModel.Search(e.SearchText, e.Callback);
            };
            _searchView.LegacyBindings.Add(nameof(SearchView.SearchDelay), ViewModel, nameof(SearchableSelectItemViewModel<T>.SearchDelay), LegacyBindingMode.TwoWay, null, null);
            _searchView.LegacyBindings.Add(nameof(SearchView.IsSearchEnabled), ViewModel, nameof(SearchableSelectItemViewModel<T>.IsSearchEnabled), LegacyBindingMode.TwoWay, null, null);

            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView = _searchView;

            // AllowCancel chooses the left button. Cancel reports a cancelled selection to the
            // view model, while back only pops the screen and reports nothing.
            if (ViewModel.AllowCancel)
            {
                // Cancel
                ToolBarButton buttonCancel = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
                {
                    ViewModel.SelectItemCompleted(true, default(T));
                });
                toolBar.LeftView = buttonCancel;
                buttonCancel.SetAutomationId("Cancel");
            }
            else
            {
                // Back
                ToolBarButton buttonBack = new ToolBarButton(Context, SystemButtonType.Back, () =>
                {
                    PopFromWorkspace(true);
                });
                toolBar.LeftView = buttonBack;
                buttonBack.SetAutomationId("BackButton");
            }
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            _listView = new ListView(Context);
            _listView.GetItemView += listView_GetItemView;
            _listView.BindItemView += listView_BindItemView;
            _listView.ItemClick += listView_ItemClick;
            _listView.ItemsSource = ViewModel.Items;
            _listView.LegacyBindings.Add(nameof(ListView.IsNoItemsHintVisible), ViewModel, nameof(SearchableSelectItemViewModel<T>.IsNoItemsHintVisible), LegacyBindingMode.TwoWay, null, null);
            _listView.LegacyBindings.Add(nameof(ListView.NoItemsHint), ViewModel, nameof(SearchableSelectItemViewModel<T>.NoItemsHint), LegacyBindingMode.TwoWay, null, null);

            contentHolder.SetContentView(_listView);
        }

        void listView_GetItemView(object sender, GetListItemEventArgs e)
        {
            OnGetItemView(e);
        }

        protected virtual void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new ListTickView(Context);
        }

        void listView_BindItemView(object sender, BindListItemEventArgs e)
        {
            OnBindItemView(e);
        }

        protected virtual void OnBindItemView(BindListItemEventArgs e)
        {
            // The cast to ListTextView means a subclass that returns another row type from
            // OnGetItemView must also override this method whenever a display member is set.
            if (ViewModel.ItemDisplayMember != null)
            {
                ListTextView view = (ListTextView)e.View;
                // Clearing first drops the binding left from the row's previous item before
                // binding the new one.
                view.LegacyBindings.Clear();
                view.LegacyBindings.Add(nameof(ListTextView.Text), e.Item, ViewModel.ItemDisplayMember, LegacyBindingMode.OneWay, null, null);
            }
        }

        void listView_ItemClick(object sender, ListItemClickEventArgs e)
        {
            OnItemClick(e);
        }

        protected virtual void OnItemClick(ListItemClickEventArgs e)
        {
            // The row item is cast to T, so ItemsSource must hold T values.
            ViewModel.SelectItemCompleted(false, (T)e.Item);
        }

        protected override void OnShow()
        {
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
        /// Raised with the search box's current text when the list's add button is clicked. It is
        /// wired up only by InitializeButtonWithSearchText.
        /// </summary>
        protected event EventHandler<string> ButtonWithSearchTextClick;

        /// <summary>
        /// This uses both _listView and _searchView, so it must be called after both initializers.
        /// buttonText is a format string whose {0} receives the search text, e.g. "Add {0}" with
        /// "bolt" gives "Add bolt".
        /// </summary>
        protected void InitializeButtonWithSearchText(string buttonText)
        {
            _listView.IsAddButtonFirst = true;
            _listView.AddButtonClick += (s, e) =>
            {
                ButtonWithSearchTextClick?.Invoke(s, _searchView.Text);
            };
            _searchView.TextChanged += (s, e) =>
            {
                // The add button shows only while the search box has focus and contains
                // non-whitespace text. In every other case it is hidden and its label emptied.
                if (!string.IsNullOrWhiteSpace(_searchView?.Text) && _searchView.HasFocus)
                {
                    _listView.IsAddButtonVisible = true;
                    _listView.AddButtonText = string.Format(buttonText, _searchView.Text);
                    return;
                }

                _listView.IsAddButtonVisible = false;
                _listView.AddButtonText = string.Empty;
            };
        }
    }
}
