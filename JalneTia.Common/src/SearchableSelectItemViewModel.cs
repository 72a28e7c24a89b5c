/*
 * Generic search-and-pick screen. BeginSelectItem stores the caller's search and result callbacks
 * and shows the view, the view calls Search with each text, and SelectItemCompleted closes the
 * view and passes the pick on. The constructor decides once whether the view is pushed onto a
 * workspace or presented modally, and both showing and closing follow that choice.
 */
using System;
using System.Collections;
using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// Picker that searches as the user types: the caller's search callback fills Items, and the
    /// item the user taps is handed to the caller's callback once the view is dismissed.
    /// </summary>
    public class SearchableSelectItemViewModel<T> : ViewModel
    {
        /// <summary>
        /// Receives the search text and a callback to call with the results; the results are cast
        /// to T, so any item that is not a T throws there.
        /// </summary>
        private Action<string, Action<IEnumerable>> _searchCallback;
        private Action<T> _callback;
        private bool _isSearchEnabled = true;
        private bool _isNoItemsHintVisible;

        public event EventHandler<string> SearchCompleted;

        public SearchableSelectItemViewModel(IWorkspace workspace) : base(workspace)
        {
            AllowCancel = true;
            DismissViewWithAnimation = true;
            SearchDelay = TimeSpan.FromMilliseconds(500);
            NoItemsHint = AppStrings.NoResults;
            // Without a workspace there is nothing to push onto, so the view is presented modally
            // instead.
            PresentationStyle = workspace != null ? ViewPresentationStyle.Workspace : ViewPresentationStyle.Modal;
        }

        public FastObservableCollection<T> Items { get; } = new FastObservableCollection<T>();

        public string ItemDisplayMember { get; set; }

        public string SearchPlaceHolder { get; set; }

        public bool SearchImmediately { get; set; }

        public TimeSpan SearchDelay { get; set; }

        public bool AllowCancel { get; set; }

        public bool DismissViewWithAnimation { get; set; }

        public string NoItemsHint { get; set; }

        public bool IsSearchEnabled
        {
            get => _isSearchEnabled;
            set => SetProperty(ref _isSearchEnabled, value);
        }

        public bool IsNoItemsHintVisible
        {
            get => _isNoItemsHintVisible;
            set => SetProperty(ref _isNoItemsHintVisible, value);
        }

        public void BeginSelectItem(string searchPlaceHolder, string itemDisplayMember, Action<string, Action<IEnumerable>> searchCallback, Action<T> callback)
        {
            SearchPlaceHolder = searchPlaceHolder;
            ItemDisplayMember = itemDisplayMember;
            _searchCallback = searchCallback;
            _callback = callback;

            if (PresentationStyle == ViewPresentationStyle.Workspace)
                PushViewOnToWorkspace(TransitionAnimation.Slide);
            else
                PresentModalView(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Runs the caller's search and shows its results; the view's callback is invoked when the
        /// results are in.
        /// </summary>
        public void Search(string searchText, Action callback)
        {
            // Hidden while a search runs, so an earlier no-results hint does not linger over the
            // new search.
            IsNoItemsHintVisible = false;
            if (_searchCallback == null)
            {
                callback?.Invoke();
                return;
            }

            _searchCallback(searchText, results =>
            {
                // A null result list clears Items rather than failing.
                Items.Fill(results?.Cast<T>() ?? Enumerable.Empty<T>());
                // The hint shows only for an empty result to a non-empty text: searching "" with
                // no items shows nothing, while "abc" with no items shows NoItemsHint.
                IsNoItemsHintVisible = Items.Count == 0 && !string.IsNullOrEmpty(searchText);
                callback?.Invoke();
                SearchCompleted?.Invoke(this, searchText);
            });
        }

        public void SelectItemCompleted(bool cancelled, T item)
        {
            var animation = DismissViewWithAnimation ? TransitionAnimation.Slide : TransitionAnimation.None;
            if (PresentationStyle == ViewPresentationStyle.Workspace)
                PopViewFromWorkspace(animation);
            else
                DismissModalView(animation);

            // The view is closed in both cases, but the caller's callback runs only when not
            // cancelled, so a cancel makes no call at all.
            if (!cancelled)
                _callback?.Invoke(item);
        }
    }
}
