/*
 * A pick list whose dialog puts a SearchView in the toolbar title and the matching items below it.
 * The ZenithTableListView feature toggle decides in Initialize whether results go to a TableView
 * holding a TableViewListSection plus a section of primary and secondary buttons, or to a plain
 * ListView; the fields for the other branch stay null, so every later toggle check must come out
 * the same way. Typed text reaches callers either through the Search event with a callback or
 * through the SearchAsync delegate, and both paths end in UpdateList. Tapping a result stores it
 * as SelectedItem, fires OnItemSelected and closes the dialog, after which OnPopFromWorkspace
 * reconciles SelectedItem and Text with what was typed. While the dialog is on the workspace, each
 * workspace layout change places a coach mark near the plus button again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using EasyCoachMark.Toolbox;

namespace JalneTia
{
    public class ListSearchablePickList : ListPickListBase
    {
        private SearchView _searchView;
        private ListView _listView;
        private TableView _tableView;
        private TableViewListSection _tableViewList;
        private string _primaryButtonCaption = "";
        private string _secondaryButtonCaption = "";
        private ListButton _primaryButton;
        private ListButton _secondaryButton;
        /// <summary>
        /// Set when a row is tapped and cleared at the end of OnPopFromWorkspace, so it only covers
        /// the current open session of the dialog.
        /// </summary>
        private bool _itemHasBeenSelected;

        private System.Type _listViewItemViewType;
        private AndroidECViewManager _coachMarkViewManager { get; set; }

        public bool UseAsync
        {
            get { return _searchView.UseAsync; }
            set { _searchView.UseAsync = value; }
        }

        /// <summary>
        /// Called by InvokeSearchAsync, which throws when this is left null.
        /// </summary>
        public Func<string, Task<IEnumerable>> SearchAsync;

        public string SearchHint
        {
            get { return _searchView.Hint; }
            set
            {
                if (value == _searchView.Hint)
                {
                    return;
                }
                _searchView.Hint = value;
                this.RaisePropertyChanged("SearchHint");
            }
        }

        public TimeSpan SearchDelay
        {
            get { return _searchView.SearchDelay; }
            set
            {
                if (_searchView.SearchDelay == value)
                {
                    return;
                }
                _searchView.SearchDelay = value;
                this.RaisePropertyChanged("SearchDelay");
            }
        }

        /// <summary>
        /// InvokeSearch throws when no handler is attached; the list is updated and the search
        /// view's callback runs only once the handler calls the args' Callback, and passing null
        /// leaves the list as it is.
        /// </summary>
        public event EventHandler<SearchItemsEventArgs> Search;

        public event Action<object> OnItemSelected;

        /// <summary>
        /// Read by the GetItemViewType handlers each time they run, so a change takes effect the
        /// next time a list asks for a view type.
        /// </summary>
        public System.Type ListViewItemViewType
        {
            get { return _listViewItemViewType; }
            set
            {
                if (_listViewItemViewType == value)
                {
                    return;
                }
                _listViewItemViewType = value;
                this.RaisePropertyChanged("ListViewItemViewType");
            }
        }

        private bool _isTextEditable;

        public bool IsTextEditable
        {
            get { return _isTextEditable; }
            set
            {
                if (_isTextEditable == value)
                {
                    return;
                }
                _isTextEditable = value;
                this.RaisePropertyChanged("IsTextEditable");
            }
        }

        private string _noItemsHint;

        public string NoItemsHint
        {
            get { return _noItemsHint; }
            set
            {
                if (_noItemsHint == value)
                {
                    return;
                }
                _noItemsHint = value;
                // The hint is pushed to whichever list Initialize built; UpdateList may later
                // overwrite the list's hint with NoItemsExistText without changing this field.
                if (FeatureToggleHelper.IsFeatureEnabled(Feature.ZenithTableListView))
                {
                    this._tableViewList.NoItemsHint = _noItemsHint;
                }
                else
                {
                    _listView.NoItemsHint = _noItemsHint;
                }
                this.RaisePropertyChanged("NoItemsHint");
            }
        }

        public bool IsNoItemsHintVisible
        {
            get { return FeatureToggleHelper.IsFeatureEnabled(Feature.ZenithTableListView) ? this._tableViewList.IsNoItemsHintVisible : _listView.IsNoItemsHintVisible; }
            set
            {
                // A notification is raised only when the active list's flag actually changes.
                FeatureToggleHelper.IfFeatureEnabled(Feature.ZenithTableListView,
                    () =>
                    {
                        if (this._tableViewList.IsNoItemsHintVisible != value)
                        {
                            this._tableViewList.IsNoItemsHintVisible = value;
                            this.RaisePropertyChanged("IsNoItemsHintVisible");
                        }
                    },
                    () =>
                    {
                        if (_listView.IsNoItemsHintVisible != value)
                        {
                            _listView.IsNoItemsHintVisible = value;
                            this.RaisePropertyChanged("IsNoItemsHintVisible");
                        }
                    });
            }
        }

        /// <summary>
        /// Shown instead of NoItemsHint when the search box is empty and the search returned an
        /// empty, non-null collection; see UpdateList.
        /// </summary>
        public string NoItemsExistText { get; set; }

        public UserCoachMark UserCoachMarkForPlusButton { get; set; }

        public Func<UserCoachMark, bool> UserCoachMarkForPlusButtonEligibilityFunc { get; set; }

        public ListSearchablePickList(Context context, string labelText) : base(context, labelText)
        {
            Initialize();
        }

        public ListSearchablePickList(Context context) : base(context)
        {
            Initialize();
        }

        public ListSearchablePickList(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListSearchablePickList(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListSearchablePickList(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The coach mark manager is tied to the app's main activity, not to this view's own
            // context.
            _coachMarkViewManager = new AndroidECViewManager((ServiceManager.Current as MonoDroidServiceManager).AppMainActivity);

            _searchView = new SearchView(this.Context, true);
            _searchView.AutomatedId = "SearchView";
            // Both search routes are wired to the SearchView; InvokeSearchAsync needs SearchAsync
            // and InvokeSearch needs a Search handler.
            _searchView.SearchAsync = InvokeSearchAsync;
            _searchView.Search += InvokeSearch;

            FeatureToggleHelper.IfFeatureEnabled(Feature.ZenithTableListView, 
                () =>
                {
                    this._tableView = new TableView(this.Context);
                    this._tableViewList = new TableViewListSection(this.Context, true);
                    // The view type is looked up through the field at call time, so setting
                    // ListViewItemViewType after construction still takes effect.
                    this._tableViewList.GetItemViewType += (s, e) => e.ViewType = _listViewItemViewType;
                    this._tableViewList.ItemClick += (s, e) =>
                    {
                        this.SelectedItem = e.Item;
                        this.OnItemSelected?.Invoke(e.Item);
                        _itemHasBeenSelected = true;
                        // The flag is set before popping because OnPopFromWorkspace reads it to
                        // decide whether SelectedItem is kept.
                        this.PopFromWorkspace(true);
                    };
                    this._tableView.Sections.Add(this._tableViewList);

                    _primaryButton = new ListButton(this.Context, SystemButtonType.Default, PrimaryButtonOnTapped);
                    _secondaryButton = new ListButton(this.Context, SystemButtonType.Default, SecondaryButtonOnTapped);
                    this._tableView.Sections.Add(new TableViewSection(this.Context)
                    {
                        _primaryButton,
                        _secondaryButton
                    });
                    // Bindings are made only in this branch, since the buttons exist only here.
                    BindPrimaryButton();
                    BindSecondaryButton();
                },
                () =>
                {
                    _listView = new ListView(this.Context);
                    _listView.GetItemViewType += (s, e) => e.ViewType = _listViewItemViewType;
                    _listView.ItemClick += (s, e) =>
                    {
                        this.SelectedItem = e.Item;
                        this.OnItemSelected?.Invoke(e.Item);
                        _itemHasBeenSelected = true;
                        this.PopFromWorkspace(true);
                    };
                });

            // Assigned through the property so the hint reaches the list just created; this needs
            // the list for the chosen branch to exist already.
            NoItemsHint = AppStrings.NoMatches;
        }

        private void PrimaryButtonOnTapped()
        {
            // The dialog is popped before the callback runs, so the callback sees the state
            // OnPopFromWorkspace leaves behind.
            this.PopFromWorkspace(true);
            this.OnPrimaryButtonTapped();
        }

        private void SecondaryButtonOnTapped()
        {
            this.PopFromWorkspace(true);
            this.OnSecondaryButtonTapped();
        }

        protected virtual void OnPrimaryButtonTapped()
        {
            PrimaryButtonCallback?.Invoke();
        }

        protected virtual void OnSecondaryButtonTapped()
        {
            SecondaryButtonCallback?.Invoke();
        }

        public string SearchText
        {
            get { return _searchView.Text; }
        }

        public bool IsSearchEnabled
        {
            get { return _searchView.IsSearchEnabled; }
            protected set
            {
                if (value == _searchView.IsSearchEnabled)
                {
                    return;
                }
                _searchView.IsSearchEnabled = value;
                this.RaisePropertyChanged("IsSearchEnabled");
            }
        }

        /// <summary>
        /// Use this to give user the freedom to enter anything in the searchfield and have an option to add to the list
        /// </summary>
        protected bool IsButtonWithSearchTextEnabled { get; set; }

        /// <summary>
        /// Caption for the add button shown with search text 
        /// </summary>
        public string ButtonWithSearchTextCaption { get; set; }

        /// <summary>
        /// Event when the button with the search text is clicked 
        /// </summary>
        public event EventHandler<string> ButtonWithSearchTextClick;

        /// <summary>
        /// To be used for assigning callback for primary button
        /// </summary>
        public Action PrimaryButtonCallback
        {
            get; set;
        }

        /// <summary>
        /// To be used for assigning callback for secondary button
        /// </summary>
        public Action SecondaryButtonCallback
        {
            get; set;
        }

        public string PrimaryButtonCaption
        {
            get => _primaryButtonCaption;
            set
            {
                // The caption field starts as an empty string, and the notification drives the
                // button's Text binding made in BindPrimaryButton.
                if (!_primaryButtonCaption.Equals(value))
                {
                    _primaryButtonCaption = value;
                    this.RaisePropertyChanged("PrimaryButtonCaption");
                }
            }
        }

        private bool _isPrimaryButtonVisible = false;

        public bool IsPrimaryButtonVisible
        {
            get { return _isPrimaryButtonVisible; }
            set
            {
                if (_isPrimaryButtonVisible != value)
                {
                    _isPrimaryButtonVisible = value;
                    this.RaisePropertyChanged("IsPrimaryButtonVisible");
                }
            }
        }

        private void BindPrimaryButton()
        {
            // Binds the button's Text and IsVisible to this object's caption and visibility
            // properties; with the toggle off the button is null and nothing is bound.
            _primaryButton?.Bindings?.Add("Text", this, "PrimaryButtonCaption");
            _primaryButton?.Bindings?.Add("IsVisible", this, "IsPrimaryButtonVisible");
        }

        private void BindSecondaryButton()
        {
            _secondaryButton?.Bindings?.Add("Text", this, "SecondaryButtonCaption");
            _secondaryButton?.Bindings?.Add("IsVisible", this, "IsSecondaryButtonVisible");
        }

        public string SecondaryButtonCaption
        {
            get => _secondaryButtonCaption;
            set
            {
                if (!_secondaryButtonCaption.Equals(value))
                {
                    _secondaryButtonCaption = value;
                    this.RaisePropertyChanged("SecondaryButtonCaption");
                }
            }
        }

        private bool _isSecondaryButtonVisible = false;

        public bool IsSecondaryButtonVisible
        {
            get { return _isSecondaryButtonVisible; }
            set
            {
                if (_isSecondaryButtonVisible != value)
                {
                    _isSecondaryButtonVisible = value;
                    this.RaisePropertyChanged("IsSecondaryButtonVisible");
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Clears the button bindings that point at this object before the base disposal runs.
            _primaryButton?.Bindings?.Clear();
            _secondaryButton?.Bindings?.Clear();
            base.Dispose(disposing);
        }

        protected override void ConfigureDialog(ToolBar toolBar, ContentHolder contentHolder)
        {
            // Layout is suspended while the title and content views are swapped and resumed in
            // finally, so it is resumed even if the base configuration throws.
            toolBar.SuspendLayout();

            try
            {
                base.ConfigureDialog(toolBar, contentHolder);

                // The search box starts with the current text and the list shows only the selected
                // item, or nothing when SelectedItem is null, until a search returns results.
                _searchView.Text = this.Text;
                if (FeatureToggleHelper.IsFeatureEnabled(Feature.ZenithTableListView))
                {
                    _tableViewList.ItemsSource = SelectedItem == null ? null : new[] { SelectedItem };
                }
                else {
                    _listView.ItemsSource = SelectedItem == null ? null : new[] { SelectedItem };
                }

                toolBar.AllowTitleViewToFillRemainingSpace = true;
                toolBar.TitleView = _searchView;
                // The cast to View gives both branches of the conditional a common type, since
                // ListView and TableView differ.
                contentHolder.SetContentView(!FeatureToggleHelper.IsFeatureEnabled(Feature.ZenithTableListView) ? _listView : (View)_tableView);
            }
            finally
            {
                toolBar.ResumeLayout();
            }
        }

        protected virtual void UpdateList(IEnumerable items)
        {
            // Example: empty search text, zero items and NoItemsExistText set shows
            // NoItemsExistText; typing "ab" with zero items shows NoItemsHint instead. A null
            // items value never counts as empty.
            bool shouldAddButtonVisible = string.IsNullOrEmpty(_searchView.Text) && items != null && items.Count() == 0 && !string.IsNullOrEmpty(NoItemsExistText);
            // The hint goes straight to the active list rather than through the NoItemsHint
            // property, so that property keeps its stored value for later searches.
            if (FeatureToggleHelper.IsFeatureEnabled(Feature.ZenithTableListView))
            {
                this._tableViewList.NoItemsHint = shouldAddButtonVisible ? NoItemsExistText : NoItemsHint;
            }
            else
            {
                this._listView.NoItemsHint = shouldAddButtonVisible ? NoItemsExistText : NoItemsHint;
            }
            // Null items are ignored by SetListItemsSource, so the previous results stay.
            SetListItemsSource(items);
        }

        /// <summary>
        /// Turns coach mark updates on, subscribes to workspace layout changes so the coach mark is
        /// placed again whenever the workspace is laid out, and queues focusing the search box on
        /// the main thread instead of doing it inline.
        /// </summary>
        protected override void OnPushOnToWorkspace(IWorkspace workspace)
        {
            _coachMarkViewManager.UpdatesEnabled = true;
            (Workspace as global::Android.Views.View)?.LayoutChange += WorkspaceLayoutChange;
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(() =>
            {
                _searchView.RequestFocus();
            });
            base.OnPushOnToWorkspace(workspace);
        }

        protected override void OnPopFromWorkspace(IWorkspace workspace)
        {
            (workspace as global::Android.Views.View)?.LayoutChange -= WorkspaceLayoutChange;
            // Teardown mirrors OnPushOnToWorkspace; the search view and list are detached from
            // their parents so ConfigureDialog can attach them again next time.
            _coachMarkViewManager.UpdatesEnabled = false;
            _coachMarkViewManager.CleanCoachMarks();
            _searchView.ClearFocus();
            _searchView.RemoveFromParent();
            if (FeatureToggleHelper.IsFeatureEnabled(Feature.ZenithTableListView))
            {
                this._tableView.RemoveFromParent();
            }
            else {
                this._listView.RemoveFromParent();
            }

            // Example: with "Oslo" selected, the user reopens, types "Osl" and closes without
            // tapping a row; the texts differ and no item was picked, so SelectedItem becomes
            // null. Tapping a row keeps the tapped item whatever the text.
            if (!string.Equals(_searchView.Text, this.GetDisplayText(this.SelectedItem)) && !_itemHasBeenSelected)
            {
                this.SelectedItem = null;
            }

            // Reset only after the check above, so the next session starts without a pick.
            _itemHasBeenSelected = false;

            // With editable text, the typed "Osl" from the example becomes Text when nothing is
            // selected.
            if (this.SelectedItem == null && _isTextEditable)
            {
                this.Text = _searchView.Text;
            }
            base.OnPopFromWorkspace(workspace);
        }

        private void WorkspaceLayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            SetupCreatePlusButtonCoachMark();
        }

        private void InvokeSearch(object sender, SearchEventArgs e)
        {
            // With no handler attached the search throws rather than doing nothing.
            if (Search == null)
            {
                throw new Exception("Search has not been set");
            }
            // The handler gets the search text and a callback; only when that callback runs is the
            // list updated and the SearchView's own callback invoked.
            Search(sender, new SearchItemsEventArgs(e.SearchText, (items) =>
            {
                // Results may arrive on any thread, so the list update is marshalled to the main
                // thread. A null result leaves the list unchanged; the busy indicator still stops.
                ServiceManager.ThreadingService.InvokeOnMainThread(() =>
                {
                    if (items != null) UpdateList(items);
                    e.Callback?.Invoke();
                });
            }));
        }

        private async Task InvokeSearchAsync(string searchText)
        {
            if (SearchAsync == null)
            {
                throw new Exception("SearchAsync has not been set");
            }
            var results = await SearchAsync(searchText);
            // A null result returns without touching the list, while an empty collection is still
            // passed on to UpdateList.
            if (results == null) return;
            this.UpdateList(results);
        }

        /// <summary>
        /// Setup the coach mark in front of Workspace header, cannot add within Workspace, it will be clipped.
        /// </summary>
        private void SetupCreatePlusButtonCoachMark()
        {
            if (UserCoachMarkForPlusButton == null)
            {
                return;
            }

            // Offsets are in density-independent units turned into pixels: at density 2 on a
            // workspace 1080 pixels wide the frame is x 980, y 54, 40 by 40 pixels.
            var displayDensity = this.Context.Resources.DisplayMetrics.Density;
            float coachMarkViewX = ((global::Android.Views.View)Workspace).Width - 50f * displayDensity;
            float coachMarkViewY = 27 * displayDensity;
            float coachMarkViewWidth = 20f * displayDensity;
            float coachMarkViewHeight = 20f * displayDensity;

            ViewGroup viewGroup = GetContext();
            // When the active list has no grandparent, no coach mark is set up.
            if (viewGroup == null)
            {
                return;
            }
            var coachMarkViewFrame = new RectangleF(coachMarkViewX, coachMarkViewY, coachMarkViewWidth, coachMarkViewHeight);
            _coachMarkViewManager.SetupCoachMarkForFrame(UserCoachMarkForPlusButton, viewGroup, coachMarkViewFrame, PointF.Empty);
        }

        protected virtual ViewGroup GetContext()
        {
            // Returns the grandparent of whichever list the toggle selects; the explicit cast
            // throws if that parent is not a ViewGroup.
            return (ViewGroup)(FeatureToggleHelper.IsFeatureEnabled(Feature.ZenithTableListView) ? this._tableView?.Parent?.Parent : this._listView?.Parent?.Parent);
        } 

        protected void SetListItemsSource(IEnumerable items)
        {
            FeatureToggleHelper.IfFeatureEnabled(Feature.ZenithTableListView, 
                () =>
                {
                    // Null items leave the shown rows as they were, and a list that was never
                    // built is skipped.
                    if (this._tableViewList == null || items == null) return;
                    this._tableViewList.ItemsSource = items;
                },
                () =>
                {
                    if (_listView == null || items == null) return;
                    _listView.ItemsSource = items;
                });
        }

        /// <summary>
        /// Works only with the toggle on, since it uses _tableViewList without a null check; each
        /// call attaches another click handler and another TextChanged handler.
        /// </summary>
        protected void InitializeButtonWithSearchText()
        {
            this._tableViewList.IsAddButtonOnTop = true;
            _tableViewList.AddButtonClick += (s, e) =>
            {
                // The search text is read at click time, not when the button was shown.
                ButtonWithSearchTextClick?.Invoke(s, _searchView.Text);
            };

            _searchView.TextChanged += (s, e) =>
            {
                // The add button shows only when this feature is enabled, the text is not blank
                // and the search box has focus; e.g. caption "Add {0}" with text "Bergen" reads
                // "Add Bergen". Any other case hides it and clears its text.
                if (IsButtonWithSearchTextEnabled)
                {
                    if (!string.IsNullOrWhiteSpace(_searchView?.Text) && _searchView.HasFocus)
                    {
                        this._tableViewList.IsAddButtonVisible = true;
                        this._tableViewList.AddButtonText = string.Format(ButtonWithSearchTextCaption, _searchView.Text);
                        return;
                    }
                }

                this._tableViewList.IsAddButtonVisible = false;
                this._tableViewList.AddButtonText = string.Empty;
            };
        }
    }
}
