/*
 * A list widget that shows an items collection together with up to three built-in rows: an add
 * button placed first or last, a load-more button, and a hint shown when there are no items.
 * Assigning ItemsSource subscribes to collection change notifications and installs a fresh nested
 * ListViewAdapter. Every display property setter asks the adapter to redraw. The adapter maps row
 * positions to either a built-in row or an item view, which it obtains and binds through the
 * GetItemViewType, GetItemView and BindItemView events. Clicks go through PerformItemClick, which
 * turns a row position back into an item index using the same layout rule as GetView. Unbind
 * releases adapter views, detaches from the collection and disposes the binding collections.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Specialized;
using System.Collections;
using System.Collections.Generic;

using Android.Content;
using Android.Widget;
using Android.Util;
using Android.Runtime;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using AndroidX.Core.Content;

namespace JalneTia
{
    /// <summary>
    /// Bindable list control that raises PropertyChanged for its settable properties. The position
    /// logic in DoPerformItemClick and in the adapter's GetView and Count must be kept in step, or
    /// clicks will land on the wrong rows.
    /// </summary>
    public class ListView : Android.Widget.ListView, INotifyPropertyChanged, IBindings, IUnbind
    {
        /// <summary>
        /// Default texts. They are copied onto the built-in row views each time those rows are
        /// requested, so a change followed by RefreshAdapter shows up on screen.
        /// </summary>
        private string _requestMoreItemsButtonText = AppStrings.LoadMore;
        private string _noItemsHint = AppStrings.NoItems;
        private string _addButtonText = AppStrings.New;
        
        /// <summary>
        /// Built-in row views, each created lazily on first request and then reused for every
        /// redraw. ShouldCreateNewView compares recycled views against the hint and load-more
        /// instances so that they are never rebound as item views.
        /// </summary>
        private ListTextView _noItemsHintTextView;
        private ListLoadingView _requestMoreItemsButton;
        private ListButton _addButton;
        /// <summary>
        /// Mirrors base.Adapter and is kept as the concrete type so that its Unbind can be called
        /// when it is replaced.
        /// </summary>
        private ListViewAdapter _adapter;
        private IEnumerable _itemsSource;
        private bool _isRequestMoreItemsButtonVisible;
        private bool _isNoItemsHintVisible;
        private bool _isAddButtonVisible;
        private bool _isAddButtonFirst;
        /// <summary>
        /// Compared by reference, both in the setter and when deciding which row is checked.
        /// </summary>
        private object _currentItem;
        private bool _highlightCurrentItem;

        /// <summary>
        /// Consulted only while EnableClickThrottling is true.
        /// </summary>
        private EventThrottler _clickThrottler = new EventThrottler();

        /// <summary>
        /// GetItemViewType lets a handler name a view type, which is constructed with the Context.
        /// Otherwise GetItemView lets a handler supply a view directly. BindItemView fires after
        /// every bind, whether the view is new or recycled.
        /// </summary>
        public event EventHandler<GetListItemTypeEventArgs> GetItemViewType;
        public event EventHandler<GetListItemEventArgs> GetItemView;
        public event EventHandler<BindListItemEventArgs> BindItemView;
        public event EventHandler<ListItemClickEventArgs> ItemClick;
        public event EventHandler AddButtonClick;
        public event EventHandler<RequestMoreListItemsEventArgs> RequestMoreItems;
        /// <summary>
        /// Handlers set Cancel to block selecting a different item. The add and load-more rows are
        /// not subject to this veto.
        /// </summary>
        public event CancelEventHandler SelectedItemChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }
        
        public bool EnableClickThrottling { get; set; }

        public ListViewAdapter Adapter 
        { 
            get { return _adapter; }
            // The outgoing adapter unbinds its tracked views before it is replaced. Assigning
            // base.Adapter makes Android use the new adapter, and a null value leaves the list
            // with no adapter.
            private set
            {
                if (_adapter != null)
                {
                    _adapter.Unbind();
                }
                
                _adapter = value;
                base.Adapter = value;
            }
        }

        public IEnumerable ItemsSource 
        { 
            get { return _itemsSource; }
            // Matching by reference means that reassigning the same collection does nothing, even
            // if its contents changed. The handler moves from the old collection to the new one
            // before the adapter is rebuilt. A rebuild is required because the adapter captures
            // the collection reference when it is constructed.
            set
            {
                if (ReferenceEquals(_itemsSource, value))
                {
                    // Items are the same, no need to refresh
                    return;
                }

                if (_itemsSource != null && _itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)_itemsSource).CollectionChanged -= ItemsSourceCollectionChanged;
                }
                
                _itemsSource = value;
                
                if (_itemsSource != null && _itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)_itemsSource).CollectionChanged += ItemsSourceCollectionChanged;
                }
                
                ResetAdapter();
                RaisePropertyChanged();
            } 
        }

        public bool IsRequestMoreItemsButtonVisible
        {
            get { return _isRequestMoreItemsButtonVisible; }
            set
            {
                // Each display setter in this class follows the same pattern. It returns early if
                // the value is unchanged, stores the new value, then calls RefreshAdapter so that
                // the row count and row views are recomputed. It raises PropertyChanged last.
                if (_isRequestMoreItemsButtonVisible == value)
                {
                    // Value hasn't changed
                    return;
                }
                
                _isRequestMoreItemsButtonVisible = value;
                RefreshAdapter();
                RaisePropertyChanged();
            }
        }

        public string RequestMoreItemsButtonText
        {
            get { return _requestMoreItemsButtonText; }
            set
            {
                if (_requestMoreItemsButtonText == value)
                {
                    // Value hasn't changed
                    return;
                }
                
                _requestMoreItemsButtonText = value;
                RefreshAdapter();
                RaisePropertyChanged();
            }
        }

        public bool IsNoItemsHintVisible
        {
            get { return _isNoItemsHintVisible; }
            set
            {
                if (_isNoItemsHintVisible == value)
                {
                    // Value hasn't changed
                    return;
                }
                
                _isNoItemsHintVisible = value;
                RefreshAdapter();
                RaisePropertyChanged();
            }
        }

        public string NoItemsHint
        {
            get { return _noItemsHint; }
            set
            {
                // Text comparison uses string equality, so assigning an equal string raises no
                // notification.
                if (_noItemsHint == value)
                {
                    // Value hasn't changed
                    return;
                }
                
                _noItemsHint = value;
                RefreshAdapter();
                RaisePropertyChanged();
            }
        }

        public bool IsAddButtonVisible
        {
            get { return _isAddButtonVisible; }
            set
            {
                if (_isAddButtonVisible == value)
                {
                    // Value hasn't changed
                    return;
                }
                
                _isAddButtonVisible = value;
                RefreshAdapter();
                RaisePropertyChanged();
            }
        }

        public string AddButtonText
        {
            get { return _addButtonText; }
            set
            {
                if (_addButtonText == value)
                {
                    // Value hasn't changed
                    return;
                }
                
                _addButtonText = value;
                RefreshAdapter();
                RaisePropertyChanged();
            }
        }

        public bool IsAddButtonFirst
        {
            get { return _isAddButtonFirst; }
            set
            {
                if (_isAddButtonFirst == value)
                {
                    // Value hasn't changed
                    return;
                }
                
                _isAddButtonFirst = value;
                RefreshAdapter();
                RaisePropertyChanged();
            }
        }
        
        public object CurrentItem
        {
            get { return _currentItem; }
            set
            {
                // Refreshing here redraws the rows, so that while HighlightCurrentItem is true the
                // checked state moves to the new item.
                if (object.ReferenceEquals(value, _currentItem))
                {
                    // Value hasn't changed
                    return;
                }
                
                _currentItem = value;
                RefreshAdapter();
                RaisePropertyChanged();
            }
        }

        public bool HighlightCurrentItem
        {
            get { return _highlightCurrentItem; }
            set
            {
                if (_highlightCurrentItem == value)
                {
                    // Value hasn't changed
                    return;
                }
                
                _highlightCurrentItem = value;
                RefreshAdapter();
                RaisePropertyChanged();
            }
        }

        public ListView(Context context) : base(context)
        {
            Initialize();
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) 
        {
            Initialize ();
        }

        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize ();
        }

        public ListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) 
        {
            Initialize ();
        }

        /// <summary>
        /// Every constructor, including the JNI handle constructor, runs this method, so the
        /// binding collections always exist. It also applies the fixed colors, selector and
        /// divider.
        /// </summary>
        void Initialize ()
        {
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);
            EnableClickThrottling = false;

            SetBackgroundColor(ColorHelper.TableViewBackgroundColor);
            CacheColorHint = ColorHelper.White;
            Selector = ContextCompat.GetDrawable(Context, Resource.Drawable.listitem_selector);
            Divider = new ColorDrawable(ColorHelper.Concrete);
            DividerHeight = Resources.GetDimensionPixelSize(Resource.Dimension.boarder_size);
        }

        public void Unbind()
        {
            OnUnbind();
        }

        /// <summary>
        /// Setting ItemsSource to null detaches the collection handler and, through ResetAdapter,
        /// clears the adapter. The second adapter Unbind that this triggers finds the view set
        /// already empty. Overrides should call the base method so that the bindings are disposed.
        /// </summary>
        protected virtual void OnUnbind()
        {
            if (_adapter != null)
            {
                _adapter.Unbind();
            }
            
            ItemsSource = null;
            Bindings.Dispose();
            LegacyBindings.Dispose();
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this method
        /// without arguments.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The base click handling runs first. The item logic then runs either directly or through
        /// the throttler, which decides whether the action is executed. The method always reports
        /// the click as handled.
        /// </summary>
        public override bool PerformItemClick(View view, int position, long id)
        {
            base.PerformItemClick(view, position, id);

            if (EnableClickThrottling)
            {
                _clickThrottler.TryToExecuteEvent(() => { DoPerformItemClick(view, position); });
            }
            else
            {
                DoPerformItemClick(view, position);
            }

            return true;
        }

        /// <summary>
        /// This method mirrors the adapter's layout. For example, with the add button first, three
        /// items and load-more visible, the rows are add(0), items(1–3) and load-more(4). A click
        /// at position 4 equals itemCount+1 and requests more, while a click at position 2 selects
        /// index 1.
        /// </summary>
        private void DoPerformItemClick(View view, int position)
        {
            var itemCount = _itemsSource.Count();

            if (_isAddButtonVisible && _isAddButtonFirst)
            {
                if (position == 0)
                {
                	RaiseAddButtonClick();
                	return;
                }
                // With no items and the hint visible, row 1 is the hint, and clicking it does
                // nothing.
                if (itemCount == 0 && _isNoItemsHintVisible)
                {
                    return;
                }
                if (position == itemCount + 1 && _isRequestMoreItemsButtonVisible)
                {
                	RaiseRequestMoreItems();
                	return;
                }

                // If a handler vetoes the change, the refresh redraws the rows so that the checked
                // state stays on the previous CurrentItem.
                if (!CanChangeSelectedItem())
                {
                	RefreshAdapter();
                	return;
                }
                // Shift past the add button row to get the zero-based item index.
                position--;
                GetItemAndRaiseClick(view, position);
            }
            else
            {
                if (itemCount == 0 && _isNoItemsHintVisible)
                {
                    // No items in the list so don't do anything
                    return;
                }

                // In this layout, items occupy rows 0 to itemCount-1 and the single trailing row
                // is load-more when that is visible, otherwise the add button. A click on the
                // trailing add button row does nothing here, because the add button raises its own
                // event through ButtonClick.
                if (position == itemCount)
                {
                	if (_isRequestMoreItemsButtonVisible)
                	{
                		RaiseRequestMoreItems();
                		return;
                	}
                }
                else
                {
                	if (!CanChangeSelectedItem())
                	{
                		RefreshAdapter();
                		return;
                	}
                	GetItemAndRaiseClick(view, position);
                }
            }
        }

        private void GetItemAndRaiseClick(View view, int index)
        {
            // CurrentItem is assigned before ItemClick is raised, so handlers already see the new
            // selection, along with its redraw and PropertyChanged. Views that implement
            // IPerformItemClick are notified before the event.
            var item = _itemsSource.ItemAtIndex(index);
            CurrentItem = item;

            var premiumView = view as IPerformItemClick;
            if (premiumView != null)
            {
                premiumView.PerformItemClick();
            }

            var e = new ListItemClickEventArgs(item, view);
            RaiseItemClick(e);
        }

        /// <summary>
        /// A new adapter is needed whenever the collection reference changes or is reset. The
        /// Adapter setter unbinds the views of the old adapter.
        /// </summary>
        private void ResetAdapter()
        {
            if (_itemsSource == null)
            {
                Adapter = null;
                return;
            }
            
            Adapter = new ListViewAdapter(this);
        }

        private void RefreshAdapter()
        {
            // There is no adapter while ItemsSource is null, so display changes made then take
            // effect when the next adapter is built.
            if (Adapter == null)
            {
                return;
            }
            
            Adapter.NotifyDataSetChanged();
        }

        private bool CanChangeSelectedItem()
        {
            // All handlers share one CancelEventArgs, so the last value written to Cancel decides
            // the result. With no handlers, the change is allowed.
            var e = new CancelEventArgs();
            
            if (SelectedItemChanging != null)
            {
                SelectedItemChanging(this, e);
            }
            
            return !e.Cancel;
        }

        private void ItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset can replace the whole content, so the adapter is rebuilt. Add, remove, move
            // and replace only need a redraw, because the adapter reads the live collection on
            // each call.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                ResetAdapter();
            }
            else
            {
                RefreshAdapter();
            }
        }

        private void RaiseGetItemViewType(GetListItemTypeEventArgs e)
        {
            if (GetItemViewType != null)
            {
                GetItemViewType(this, e);
            }
        }

        private void RaiseGetItemView(GetListItemEventArgs e)
        {
            if (GetItemView != null)
            {
                GetItemView(this, e);
            }
        }

        private void RaiseBindItemView(BindListItemEventArgs e)
        {
            if (BindItemView != null)
            {
                BindItemView(this, e);
            }
        }

        /// <summary>
        /// The click sound plays only when at least one ItemClick handler exists.
        /// </summary>
        private void RaiseItemClick(ListItemClickEventArgs e)
        {
            if (ItemClick != null)
            {
                ItemClick(this, e);
                this.PlayClickSoundEffect();
            }
        }

        private void RaiseAddButtonClick()
        {
            if (AddButtonClick != null)
            {
                AddButtonClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The button switches to its loading state before the handler runs. The handler receives a
        /// callback that clears that state, which it can call later once loading finishes. With no
        /// subscribers, nothing changes.
        /// </summary>
        private void RaiseRequestMoreItems()
        {
            if (RequestMoreItems != null)
            {
                _requestMoreItemsButton.IsLoading = true;

                Action onLoadComplete = () => { _requestMoreItemsButton.IsLoading = false; };
                var e = new RequestMoreListItemsEventArgs(onLoadComplete);

                RequestMoreItems(this, e);
                this.PlayClickSoundEffect();
            }
        }

        /// <summary>
        /// The view is disabled, and its text is reassigned on every call so that a new NoItemsHint
        /// appears after a refresh.
        /// </summary>
        private View GetNoItemsHintTextView()
        {
            if (_noItemsHintTextView == null)
            {
                _noItemsHintTextView = new ListTextView(Context);
                _noItemsHintTextView.Gravity = GravityFlags.Center;
                _noItemsHintTextView.TextColor = ColorHelper.Concrete;
                _noItemsHintTextView.IsEnabled = false;
            }
            
            _noItemsHintTextView.Text = _noItemsHint;

            return _noItemsHintTextView;
        }

        private View GetLoadMoreButton()
        {
            if (_requestMoreItemsButton == null)
            {
                _requestMoreItemsButton = new ListLoadingView(Context);
            }
            
            _requestMoreItemsButton.Text = _requestMoreItemsButtonText;

            return _requestMoreItemsButton;
        }

        /// <summary>
        /// The ButtonClick handler is attached only once, when the button is created, so repeated
        /// redraws do not raise AddButtonClick more than once per click.
        /// </summary>
        private View GetAddButton()
        {
            if (_addButton == null)
            {
                _addButton = new ListButton(Context)
                    .SetAutomationIdForView("PrimaryButton") as ListButton;
                _addButton.SystemButtonType = SystemButtonType.Default;
                _addButton.ButtonClick += (s, e) => RaiseAddButtonClick();
            }
            
            _addButton.Text = _addButtonText;
            
            return _addButton;
        }

        /// <summary>
        /// Adapter that holds its owner and the ItemsSource reference captured at construction. It
        /// records every view it returns so that Unbind can release them.
        /// </summary>
        public class ListViewAdapter : BaseAdapter<object>, IUnbind
        {
            private ListView _owner;
            private IEnumerable _itemsSource;
            private HashSet<View> _views = new HashSet<View>();

            public ListViewAdapter(ListView owner)
            {
                _owner = owner;
                _itemsSource = owner.ItemsSource;
            }

            /// <summary>
            /// Row count rule. With no items and the hint visible, the hint is the only row, plus
            /// the add button when it comes first, giving 1 or 2. Otherwise one extra row is added
            /// when either load-more or the add button is visible, and a second one when both are
            /// visible and the add button comes first. For example, 5 items
            /// with load-more visible gives 6 rows, the last at position 5.
            /// </summary>
            public override int Count
            {
                get 
                {
                    var itemCount = _itemsSource.Count();

                    if (itemCount == 0 && _owner.IsNoItemsHintVisible)
                    {
                        if (_owner.IsAddButtonVisible && _owner.IsAddButtonFirst)
                        {
                            return 2;
                        }
                        
                        return 1;
                    }
                    
                    if (_owner.IsRequestMoreItemsButtonVisible || _owner.IsAddButtonVisible)
                    {
                        // For example, three items with the add button first and load-more visible
                        // give 3+1+1 = 5 rows. With the add button last and load-more visible,
                        // there is only one extra row, because GetView shows load-more in that
                        // single trailing row.
                        itemCount++;
                    }

                    if (_owner.IsRequestMoreItemsButtonVisible && _owner.IsAddButtonVisible && _owner.IsAddButtonFirst)
                    {
                        itemCount++;
                    }
                
                    return itemCount;
                }
            }

            /// <summary>
            /// Unbinds each tracked view that implements IUnbind, then forgets all of them, so a
            /// second call does nothing.
            /// </summary>
            public void Unbind()
            {
                foreach (var view in _views)
                {
                    var bindable = view as IUnbind;
                    if (bindable != null)
                    {
                        bindable.Unbind();
                    }
                }
                _views.Clear();
            }

            /// <summary>
            /// The indexer and the ids return the position itself rather than the item. Items are
            /// looked up by index in GetItemView and DoPerformItemClick.
            /// </summary>
            public override object this [int position]
            {
                get { return position; }
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            /// <summary>
            /// Positions are resolved with the same rules as DoPerformItemClick. For example, with
            /// no add-first, four items and load-more visible, positions 0–3 are items and position
            /// 4 is load-more. Any position not claimed by a built-in row becomes an item view.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var itemCount = _itemsSource.Count();
                View view = null;

                if (_owner.IsAddButtonVisible && _owner.IsAddButtonFirst)
                {
                    if (position == 0)
                    {
                        view = _owner.GetAddButton();
                    }
                    else if (itemCount == 0 && _owner.IsNoItemsHintVisible)
                    {
                        // There's no items so there's only one view, "No items available",
                        // and we'll show the add button first
                        view = _owner.GetNoItemsHintTextView();
                    }
                    else if (position == itemCount + 1 && _owner.IsRequestMoreItemsButtonVisible)
                    {
                        view = _owner.GetLoadMoreButton();
                    }
                    else
                    {
                        view = GetItemView(position - 1, convertView);
                    }
                }
                else
                {
                    if (itemCount == 0 && _owner.IsNoItemsHintVisible)
                    {
                        // There's no items so there's only one view, "No items available"
                        view = _owner.GetNoItemsHintTextView();
                    }
                    else if (position == itemCount)
                    {
                        if (_owner.IsRequestMoreItemsButtonVisible)
                        {
                            view = _owner.GetLoadMoreButton();
                        }
                        else if (_owner.IsAddButtonVisible)
                        {
                            view = _owner.GetAddButton();
                        }
                    }

                    if (view == null)
                    {
                        view = GetItemView(position, convertView);
                    }
                }

                // Each returned view is recorded once, including recycled and built-in views, so
                // that Unbind reaches all of them.
                if (!_views.Contains(view))
                {
                    _views.Add(view);
                }
                
                return view;
            }

            /// <summary>
            /// A recycled convertView is kept unless ShouldCreateNewView rejects it. A new view is
            /// sought first from GetItemViewType, then from GetItemView, and otherwise falls back
            /// to a multiline text view. Binding and the checked state are applied on every call,
            /// whether the view is new or recycled.
            /// </summary>
            private View GetItemView (int position, View convertView)
            {
                View view = convertView;
                var item = _itemsSource.ItemAtIndex<object>(position);
                
                if (ShouldCreateNewView(view, item))
                {
                    var getItemTypeEventArgs = new GetListItemTypeEventArgs(item);
                    _owner.RaiseGetItemViewType(getItemTypeEventArgs);
                    
                    if (getItemTypeEventArgs.ViewType != null)
                    {
                        try
                        {
                            // The chosen type must have a public constructor that takes a Context.
                            // Activator wraps constructor exceptions, so the inner one is rethrown
                            // to surface the real cause.
                            view = (View)Activator.CreateInstance(getItemTypeEventArgs.ViewType, new object[] { _owner.Context });
                        }
                        catch (Exception e)
                        {
                            throw e.InnerException;
                        }
                    }
                    else
                    {
                        var getItemEventArgs = new GetListItemEventArgs(item);
                        _owner.RaiseGetItemView(getItemEventArgs);
                        view = getItemEventArgs.View;
                    }
                    
                    if (view == null)
                    {
                        view = new ListTextView(_owner.Context) { IsMultiline = true };
                    }
                }
                
                var bindable = view as IBind;
                if (bindable != null)
                {
                    bindable.Bind(item);
                }
                
                var bindItemEventArgs = new BindListItemEventArgs(item, view);
                _owner.RaiseBindItemView(bindItemEventArgs);

                var checkable = view as ICheckable;
                if (checkable != null)
                {
                    // An item is checked only when highlighting is on and it is the same object as
                    // CurrentItem. Recycled views are explicitly unchecked so that a stale
                    // highlight does not remain.
                    if (_owner.HighlightCurrentItem && object.ReferenceEquals(item, _owner.CurrentItem))
                    {
                        checkable.Checked = true;
                    }
                    else
                    {
                        checkable.Checked = false;
                    }
                    
                    // The selector background is reapplied each time so that checkable rows show
                    // the checked state.
                    view.SetBackgroundResource(Resource.Drawable.listitem_selector);
                }

                return view;
            }

            /// <summary>
            /// Returns true when the recycled view must be replaced, that is, when it is a
            /// ListItemView built for a different runtime type than the item. Any other kind of view
            /// returns false and is reused. A null item paired with a ListItemView throws here,
            /// since GetType is called on it.
            /// </summary>
            private bool IsListItemViewForOtherItemType(View currentItemView, object item)
            {
                var currentListItemView = currentItemView as ListItemView;

                // If it's not a list view we don't know what we need to need to do to check if it's valid
                return (currentListItemView != null && (currentListItemView.DataType != item.GetType()));
            }

            /// <summary>
            /// A recycled view that is one of the built-in rows, or a ListItemView built for
            /// another item type, is replaced rather than rebound.
            /// </summary>
            private bool ShouldCreateNewView(View view, object item)
            {
                // There aren't any views currently, or the one we got in is the reset button
                // so either way we'll need a new one
                return (view == null || 
                        view == _owner._requestMoreItemsButton || 
                        view == _owner._noItemsHintTextView ||
                        IsListItemViewForOtherItemType(view, item));
            }
        }
    }
}
