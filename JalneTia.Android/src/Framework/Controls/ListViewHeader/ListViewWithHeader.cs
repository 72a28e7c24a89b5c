/*
 * Builds a vertical panel with a header label, a placeholder text for when there are no items, and
 * a ListView fed by a ListViewCustomAdapter. Header text, header visibility and placeholder text
 * reach their views through one-way LegacyBindings, and the adapter's Items is linked to
 * ItemsSource the same way. Setting ItemsSource or IsNoItemsHintVisible recomputes which of the
 * placeholder and the list are attached as children. Row creation and taps are raised again as
 * OnGetItemView and OnItemClick with this control as sender, and each tap is mapped back to the
 * entity at the tapped position.
 */
namespace JalneTia.Framework.Controls.ListViewHeader
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using global::Android.Content;
    using global::Android.Graphics.Drawables;
    using global::Android.Views;
    using global::Android.Widget;

    public sealed class ListViewWithHeader<TEntity> : LinearLayout, INotifyPropertyChanged 
        where TEntity : Entity
    {
        private string _noItemsHint = string.Empty;
        private string _headerText;
        private bool _isHeaderVisible;
        private bool _isNoItemsHintVisible;
        private TextView _noItemsHintTextView;
        private ListView _listView;
        private TextView _headerView;
        /// <summary>
        /// Starts as an empty list, so the adapter and ToggleNoItemsView have a sequence before
        /// ItemsSource is first set.
        /// </summary>
        private IEnumerable<TEntity> _itemsSource = new List<TEntity>();
        private ListViewCustomAdapter<TEntity> _adapter;

        public LegacyBindingCollection LegacyBindings;
        public EventHandler<ViewEventArgs> OnGetItemView;
        public EventHandler<ListItemClickEventArgs> OnItemClick;
        private const int HeaderHeight = 50;

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                // These setters return early on an unchanged value, so no PropertyChanged is
                // raised and no bound view is updated in that case.
                if (string.Equals(value, _headerText))
                {
                    return;
                }
                _headerText = value;
                OnPropertyChanged();
            }
        }

        public bool IsHeaderVisible
        {
            get { return _isHeaderVisible; }
            set
            {
                if (value == _isHeaderVisible)
                {
                    return;
                }
                _isHeaderVisible = value;
                OnPropertyChanged();
            }
        }

        public string NoItemsHint
        {
            get { return _noItemsHint; }
            set
            {
                if (value == _noItemsHint)
                {
                    return;
                }
                _noItemsHint = value;
                OnPropertyChanged();
            }
        }

        public bool IsNoItemsHintVisible
        {
            get { return _isNoItemsHintVisible; }
            set
            {
                if (value == _isNoItemsHintVisible)
                {
                    return;
                }
                _isNoItemsHintVisible = value;
                // ToggleNoItemsView runs before the notification and reads the new value; for
                // example, true with an empty ItemsSource attaches the placeholder and detaches
                // the list.
                ToggleNoItemsView();
                OnPropertyChanged();
            }
        }

        public IEnumerable<TEntity> ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                // There is no equality check here, so every assignment, even of the same sequence,
                // re-evaluates which views are attached and raises PropertyChanged.
                _itemsSource = value;
                ToggleNoItemsView();
                OnPropertyChanged();
            }
        }

        public ListViewWithHeader(Context context)
            : base(context)
        {
            // InitializeLayout must run first, because CreateListAdapter assigns the adapter to
            // _listView, which does not exist until then.
            InitializeLayout();
            CreateListAdapter(false, 0);
        }

        public ListViewWithHeader(Context context, bool useSameItemHeight, int itemHeight)
            : base(context)
        {
            InitializeLayout();
            CreateListAdapter(useSameItemHeight, itemHeight);
        }

        /// <summary>
        /// Raises the adapter's row event again with this control as sender, passing the same args,
        /// so a View a handler sets reaches the adapter.
        /// </summary>
        private void HandleGetItemView(object sender, ViewEventArgs viewEventArgs)
        {
            OnGetItemView?.Invoke(this, viewEventArgs);
        }

        private void InitializeLayout()
        {
            LayoutParameters = new TableRow.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent, 1f);
            Orientation = Orientation.Vertical;
            SetBackgroundColor(global::Android.Graphics.Color.Transparent);

            // Created before the header and placeholder views, because building them adds bindings
            // to this collection.
            LegacyBindings = new LegacyBindingCollection(this);
            SetMinimumHeight(LayoutParams.MatchParent);

            CreateHeaderView();
            GetNoItemsHintTextView();
            CreateListView();

            // All three children are attached here. Until ItemsSource or IsNoItemsHintVisible is
            // set, the placeholder stays attached even though the hint is off by default.
            AddView(_headerView);
            AddView(_noItemsHintTextView);
            AddView(_listView);
        }

        private void CreateHeaderView()
        {
            _headerView = new TextView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent),
                Enabled = false,
                Background = new ColorDrawable(ColorHelper.Aluminium),
                Gravity = GravityFlags.Center,
                TextSize = 17
            };

            LegacyBindings.Add("HeaderText", _headerView, "Text", LegacyBindingMode.OneWay);
            LegacyBindings.Add("IsHeaderVisible", _headerView, "Visibility", LegacyBindingMode.OneWay,
                new BooleanToViewStatesConverter());

            // HeaderHeight is in dips and is converted to pixels, so the header is at least 50
            // dips tall on any screen density.
            _headerView.SetMinHeight(GraphicsHelper.ConvertDipsToPixel(HeaderHeight));
            _headerView.SetTextColor(ColorHelper.TextColor);
        }

        private void CreateListView()
        {
            _listView = new ListView(Context)
            {
                LayoutParameters = new TableRow.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent, 1f),
                Divider = new ColorDrawable(ColorHelper.Aluminium),
                DividerHeight = 1
            };
            _listView.ItemClick += HandleOnItemClick;
        }

        private void HandleOnItemClick(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            // The ListView itself has no header rows, so Position indexes ItemsSource directly;
            // tapping the third row gives Position 2 and the entity at index 2.
            var listItemClickEventArgs = new ListItemClickEventArgs(_itemsSource.ItemAtIndex(itemClickEventArgs.Position), itemClickEventArgs.View);
            OnItemClick?.Invoke(this, listItemClickEventArgs);
        }

        private void CreateListAdapter(bool useSameItemHeight, int itemHeight)
        {
            // The adapter starts with whatever _itemsSource holds at construction, which is the
            // initial empty list.
            _adapter = new ListViewCustomAdapter<TEntity>(Context, _itemsSource, useSameItemHeight, itemHeight);
            _adapter.OnGetItemView += HandleGetItemView;
            // Links the adapter's Items to this control's ItemsSource through a one-way binding,
            // so the list's rows are not set directly from here.
            _adapter.LegacyBindings.Add("Items", this, "ItemsSource", LegacyBindingMode.OneWay);
            _listView.Adapter = _adapter;
        }

        private void GetNoItemsHintTextView()
        {
            // Guards against building the placeholder twice; its text starts as the current
            // NoItemsHint and later follows it through the binding.
            if (_noItemsHintTextView != null)
            {
                return;
            }
            var spacing = GraphicsHelper.ConvertDipsToPixel(10);
            _noItemsHintTextView = new TextView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, GraphicsHelper.ConvertDipsToPixel(100)),
                Gravity = GravityFlags.Center,
                Text = NoItemsHint
            };
            _noItemsHintTextView.SetPadding(0, spacing, 0, spacing);
            _noItemsHintTextView.SetTextColor(ColorHelper.Aluminium);
            LegacyBindings.Add("NoItemsHint", _noItemsHintTextView, "Text", LegacyBindingMode.OneWay);
        }

        private void ToggleNoItemsView()
        {
            // The list is detached whenever the sequence is empty. The placeholder is attached
            // only when the sequence is empty and IsNoItemsHintVisible is true.
            var shouldShowNoItems = !_itemsSource.Any();
            ToggleNoItemsTextVisibility(shouldShowNoItems);
            ToggleListViewVisibility(shouldShowNoItems);
        }

        private void ToggleListViewVisibility(bool shouldShowNoItems)
        {
            if (!shouldShowNoItems)
            {
                AddViewToContainer(_listView);
            }
            else
            {
                RemoveViewFromContainer(_listView);
            }
        }

        private void ToggleNoItemsTextVisibility(bool shouldShowNoItems)
        {
            if (shouldShowNoItems && IsNoItemsHintVisible)
            {
                AddViewToContainer(_noItemsHintTextView);
            }
            else
            {
                RemoveViewFromContainer(_noItemsHintTextView);
            }
        }

        private void AddViewToContainer(View view)
        {
            if (!IsViewInContainer(view))
            {
                // AddView appends at the end. After a toggle the placeholder and the list are
                // never both attached, and the header is never removed, so the header stays first.
                AddView(view);
            }
        }

        private void RemoveViewFromContainer(View view)
        {
            if (IsViewInContainer(view))
            {
                RemoveView(view);
            }
        }

        private bool IsViewInContainer(View view)
        {
            var viewInContainer = false;
            // Compares every child with the given view, and keeps scanning to the end even after a
            // match.
            for (var index = 0; index < ChildCount; index++)
            {
                if (GetChildAt(index) != view)
                {
                    continue;
                }
                viewInContainer = true;
            }
            return viewInContainer;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Carries one row between the adapter and OnGetItemView handlers. Item is the entity for the
    /// row, and a handler may set View to supply the row's view; if View is left null, the adapter
    /// builds a text row.
    /// </summary>
    public class ViewEventArgs : EventArgs
    {
        public View View { get; set; }
        public Entity Item { get; set; }
    }
}
