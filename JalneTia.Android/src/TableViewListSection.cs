/*
 * Builds a table section from a bound item collection, and rebuilds all rows from scratch whenever
 * the source or a button or hint setting changes. A rebuild clears the rows and, if they are set
 * to be on top, adds the add and secondary buttons first. It then adds one view per item, or the
 * no-items hint when the source is empty, and adds the buttons last if they are not on top. Item
 * views come from a recycled view, a type reported by GetItemViewType, or a view supplied by
 * GetItemView, and each is then bound through IBind and BindItemView. Clicks arrive from the
 * shared table and are mapped back to the source item by position.
 */
using Android.Content;
using Android.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace JalneTia
{
    public class TableViewListSection : TableViewSection
    {
        private ListTextView _noItemsHintTextView;
        /// <summary>
        /// Shown as the only content row when the source is empty and IsNoItemsHintVisible is true.
        /// </summary>
        private string _noItemsHint = AppStrings.NoItems;

        /// <summary>
        /// Decides whether the buttons come before or after the item rows; the click index mapping
        /// depends on it as well.
        /// </summary>
        private bool _isAddNewButtonOnTop;
        private IEnumerable _itemsSource;
        private bool _isNoItemsHintVisible;
        private bool _isAddButtonVisible;
        private string _addButtonText = AppStrings.New;
        private string _addButtonAutomationId;
        private bool _isSecondaryButtonVisible;
        private string _secondaryButtonText = AppStrings.New;

        /// <summary>
        /// Item views taken out by Clear are handed back out, last in first out, to the next
        /// rebuild when UseViewCaching is on; the hint and the buttons are never stored here.
        /// </summary>
        private readonly Stack<View> _cachedViews = new Stack<View>();

        public ListButton AddButton { get; set; }

        public ListButton SecondaryButton { get; set; }

        public event EventHandler<GetListItemTypeEventArgs> GetItemViewType;

        public event EventHandler<GetListItemEventArgs> GetItemView;

        public event EventHandler<BindListItemEventArgs> BindItemView;

        public event EventHandler<ListItemClickEventArgs> ItemClick;

        public event EventHandler AddButtonClick;

        public event EventHandler SecondaryButtonClick;

        public bool IsAddButtonOnTop
        {
            get { return _isAddNewButtonOnTop; }
            set
            {
                if (_isAddNewButtonOnTop != value)
                {
                    _isAddNewButtonOnTop = value;
                    RefreshItems();
                    RaisePropertyChanged("IsAddButtonOnTop");
                }
            }
        }

        /// <summary>
        /// Moves the ItemClick subscription from the old table to the new one, so only one handler
        /// is attached at a time; TableViewSectionCollection sets this to null when a section is
        /// removed, which drops the subscription.
        /// </summary>
        public override TableView TableView
        {
            get { return base.TableView; }
            set
            {
                if (base.TableView != null)
                {
                    base.TableView.ItemClick -= TableView_ItemClick;
                }

                base.TableView = value;

                if (base.TableView != null)
                {
                    base.TableView.ItemClick += TableView_ItemClick;
                }
            }
        }

        public IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                if (_itemsSource == value)
                {
                    return;
                }

                // Detaches from the old source first, so a replaced collection no longer triggers
                // rebuilds of this section.
                if ((_itemsSource != null) && (_itemsSource is INotifyCollectionChanged))
                {
                    ((INotifyCollectionChanged)_itemsSource).CollectionChanged -= ItemsSourceCollectionChanged;
                }

                _itemsSource = value;

                if ((_itemsSource != null) && (_itemsSource is INotifyCollectionChanged))
                {
                    ((INotifyCollectionChanged)_itemsSource).CollectionChanged += ItemsSourceCollectionChanged;
                }

                RefreshItems();
                RaisePropertyChanged("ItemsSource");
            }
        }

        public bool IsNoItemsHintVisible
        {
            get { return _isNoItemsHintVisible; }
            set
            {
                if (_isNoItemsHintVisible == value)
                {
                    return;
                }

                _isNoItemsHintVisible = value;
                RefreshItems();
                RaisePropertyChanged("IsNoItemsHintVisible");
            }
        }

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
                RefreshItems();
                RaisePropertyChanged("NoItemsHint");
            }
        }

        public bool IsAddButtonVisible
        {
            get { return _isAddButtonVisible; }
            set
            {
                if (_isAddButtonVisible == value)
                {
                    return;
                }

                _isAddButtonVisible = value;
                RefreshItems();
                RaisePropertyChanged("IsAddButtonVisible");
            }
        }

        public string AddButtonText
        {
            get { return _addButtonText; }
            set
            {
                if (_addButtonText == value)
                {
                    return;
                }

                _addButtonText = value;
                RefreshItems();
                RaisePropertyChanged("AddButtonText");
            }
        }

        public string AddButtonAutomationId
        {
            get { return _addButtonAutomationId; }
            set
            {
                if (_addButtonAutomationId == value)
                {
                    return;
                }

                // No rebuild happens here: the id goes straight onto an existing button, and
                // GetAddButton applies the stored value whenever it hands the button out.
                if (AddButton != null)
                {
                    AddButton.SetAutomationId(value);
                }
                _addButtonAutomationId = value;
            }
        }

        public bool IsSecondaryButtonVisible
        {
            get { return _isSecondaryButtonVisible; }
            set {
                if (_isSecondaryButtonVisible == value)
                {
                    return;
                }

                _isSecondaryButtonVisible = value;
                RefreshItems();
                RaisePropertyChanged("IsSecondaryButtonVisible");
            }
        }
        
        public string SecondaryButtonText
        {
            get{ return _secondaryButtonText; }
            set {
                if (_secondaryButtonText == value)
                {
                    return;
                }

                _secondaryButtonText = value;
                RefreshItems();
                RaisePropertyChanged("SecondaryButtonText");
            }
        }

        /// <summary>
        /// Set to true by Initialize; when false, Clear drops removed item views and each rebuild
        /// creates new ones.
        /// </summary>
        public bool UseViewCaching { get; set; }

        public TableViewListSection(Context context, bool isAddNewButtonOnTop = true)
            : base(context)
        {
            // Written to the field rather than through IsAddButtonOnTop, so construction triggers
            // no rebuild.
            _isAddNewButtonOnTop = isAddNewButtonOnTop;
            Initialize();
        }

        public TableViewListSection(Context context, string headerText, bool isAddNewButtonOnTop = true)
            : base(context, headerText)
        {
            _isAddNewButtonOnTop = isAddNewButtonOnTop;
            Initialize();
        }

        private void Initialize()
        {
            UseViewCaching = true;
        }

        protected override void OnUnbind()
        {
            // Setting the source to null detaches the change handler and rebuilds, and that
            // rebuild's Clear unbinds the item views, so the base loop afterwards only meets the
            // buttons and hint.
            ItemsSource = null;
            base.OnUnbind();
        }

        public override void Clear()
        {
            // Every item view is unbound before it is cached, so a recycled view carries no
            // binding from its previous item; the hint and the buttons are skipped because their
            // own fields keep them for reuse.
            foreach (View item in this)
            {
                if (item != _noItemsHintTextView && item != AddButton && item != SecondaryButton)
                {
                    (item as IUnbind)?.Unbind();
                    if (UseViewCaching)
                    {
                        _cachedViews.Push(item);
                    }
                }
            }
            base.Clear();
        }

        private void RefreshItems()
        {
            // Suspends table notifications for the whole rebuild, because every Clear and Add
            // otherwise makes the section notify the table; the finally block resumes them even if
            // creating or binding a view throws.
            this.TableView?.SuspendItemsChanged();
            try
            {
                Clear();
                var items = new List<object>();
                if (_itemsSource != null)
                {
                    items.AddRange(_itemsSource.Cast<object>());
                }

                // add button on top
                if (_isAddButtonVisible && _isAddNewButtonOnTop)
                {
                    // Example: with both buttons visible and on top and source [a, b], the rows
                    // become AddButton, SecondaryButton, view a, view b.
                    Add(GetAddButton());
                }
                if (_isSecondaryButtonVisible && _isAddNewButtonOnTop)
                {
                    Add(GetSecondaryButton());
                }


                if (!items.Any())
                {
                    // hint
                    if (_isNoItemsHintVisible)
                    {
                        Add(GetNoItemsHintTextView());
                    }
                }
                else
                {
                    foreach (var item in items)
                    {
                        View cachedView = null;
                        if (UseViewCaching)
                        {
                            // A popped view is reused for whatever item comes next;
                            // GetItemViewType and GetItemView are not raised for it, only the
                            // binding steps in GetViewForItem.
                            if (_cachedViews.Any())
                            {
                                cachedView = _cachedViews.Pop();
                            }
                        }
                        var itemView = GetViewForItem(item, cachedView);
                        Add(itemView);
                    }
                }

                // add button on bottom
                if (_isAddButtonVisible && !_isAddNewButtonOnTop)
                {
                    Add(GetAddButton());
                }
                if (_isSecondaryButtonVisible && !_isAddNewButtonOnTop)
                {
                    Add(GetSecondaryButton());
                }
            }
            finally
            {
                this.TableView?.ResumeItemsChanged();
            }
        }

        private void TableView_ItemClick(object sender, ListItemViewClickEventArgs e)
        {
            var itemView = e.View;
            // The table's ItemClick reaches every list section attached to it, so a view that is
            // not among this section's rows is ignored.
            var itemViewIndex = Items.IndexOf(itemView);

            if (Items.Count == 0 || itemViewIndex <= -1 || itemViewIndex >= Items.Count)
            {
                return; // not for this section
            }

            // The buttons raise their own click events and the hint stands for no item, so none of
            // them maps to a source item.
            if (itemView == AddButton || itemView == SecondaryButton || itemView == _noItemsHintTextView)
            {
                return;
            }

            // Shifts the row index past the buttons placed on top. Example: with both buttons on
            // top, the rows are AddButton, SecondaryButton, a, b, c; clicking b's view gives index
            // 3, and 3 minus 2 is 1, b's position in the source. Buttons at the bottom sit after
            // the items and need no shift.
            if (_isAddButtonVisible && _isAddNewButtonOnTop)
            {
                itemViewIndex--;
            }
            if (_isSecondaryButtonVisible && _isAddNewButtonOnTop)
            {
                itemViewIndex--;
            }

            var args = new ListItemClickEventArgs(_itemsSource.ItemAtIndex(itemViewIndex), itemView);
            RaiseItemClick(args);
        }

        private void RaiseGetItemViewType(GetListItemTypeEventArgs e)
        {
            GetItemViewType?.Invoke(this, e);
        }

        private void RaiseGetItemView(GetListItemEventArgs e)
        {
            GetItemView?.Invoke(this, e);
        }

        private void RaiseBindItemView(BindListItemEventArgs e)
        {
            BindItemView?.Invoke(this, e);
        }

        private void RaiseItemClick(ListItemClickEventArgs e)
        {
            ItemClick?.Invoke(this, e);
        }

        private void RaiseAddButtonClick()
        {
            AddButtonClick?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseSecondaryButtonClick()
        {
            SecondaryButtonClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Creates the hint view once and keeps it, so Clear and the click handler can recognise it
        /// by reference; its text is refreshed from NoItemsHint on every call.
        /// </summary>
        private View GetNoItemsHintTextView()
        {
            if (_noItemsHintTextView == null)
            {
                _noItemsHintTextView = new ListTextView(Context)
                {
                    Gravity = GravityFlags.Center,
                    TextColor = ColorHelper.Concrete,
                    IsEnabled = false
                };
            }
            _noItemsHintTextView.Text = _noItemsHint;
            return _noItemsHintTextView;
        }

        /// <summary>
        /// Takes the recycled view if one is given; otherwise it builds the type from
        /// GetItemViewType with its Context constructor, or takes the view from GetItemView, or
        /// falls back to a plain ListTextView. Whichever view results is then bound through IBind
        /// and passed to BindItemView, so that event sees every row, new or recycled.
        /// </summary>
        private View GetViewForItem(object item, View cachedView)
        {
            var view = cachedView;

            if (view == null)
            {
                var viewTypeEventArgs = new GetListItemTypeEventArgs(item);
                RaiseGetItemViewType(viewTypeEventArgs);

                if (viewTypeEventArgs.ViewType != null)
                {
                    try
                    {
                        view = (View)Activator.CreateInstance(viewTypeEventArgs.ViewType, Context);
                    }
                    catch (Exception ex)
                    {
                        // Activator.CreateInstance wraps a constructor's exception in a
                        // TargetInvocationException; rethrowing the inner exception surfaces the
                        // constructor's own error.
                        throw ex.InnerException ?? ex;
                    }
                }
                else
                {
                    var viewEventArgs = new GetListItemEventArgs(item);
                    RaiseGetItemView(viewEventArgs);
                    view = viewEventArgs.View;
                }

                if (view == null)
                {
                    view = new ListTextView(Context);
                }
            }

            (view as IBind)?.Bind(item);

            var bindEventArgs = new BindListItemEventArgs(item, view);
            RaiseBindItemView(bindEventArgs);
            return view;
        }

        /// <summary>
        /// Creates the button and subscribes its click only once, so repeated rebuilds reuse one
        /// instance without stacking handlers; the text and automation id are reapplied on each
        /// call.
        /// </summary>
        private View GetAddButton()
        {
            if (AddButton == null)
            {
                AddButton = new ListButton(Context)
                {
                    SystemButtonType = SystemButtonType.AddItem
                };
                AddButton.ButtonClick += (s, e) => RaiseAddButtonClick();
            }

            AddButton.Text = _addButtonText;
            AddButton.SetAutomationId(_addButtonAutomationId);

            return AddButton;
        }

        /// <summary>
        /// Follows the same pattern as GetAddButton with the same button type, but reapplies only
        /// the text.
        /// </summary>
        private View GetSecondaryButton()
        {
            if (SecondaryButton == null)
            {
                SecondaryButton = new ListButton(Context)
                {
                    SystemButtonType = SystemButtonType.AddItem
                };
                SecondaryButton.ButtonClick += (s, e) => RaiseSecondaryButtonClick();
            }

            SecondaryButton.Text = _secondaryButtonText;

            return SecondaryButton;
        }

        /// <summary>
        /// Any kind of change, even a single add or remove, leads to a full rebuild of the
        /// section's rows.
        /// </summary>
        private void ItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshItems();
        }
    }
}
