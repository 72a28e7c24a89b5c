using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using JalneTia.Framework.Converters;
using View = Android.Views.View;

namespace JalneTia.Framework.Controls.ListViewHeader
{
    /// <summary>
    /// It allows a ListView controller(extension of the built in Android ListView) to be created 
    /// with a header or without(meaning it will act like a normal ListView control for Android)
    /// </summary>
    public sealed class ListViewWithHeader<TEntity> : LinearLayout, INotifyPropertyChanged where TEntity : Entity
    {
        private string _noItemsHint = string.Empty;
        /// <summary>
        /// Starts as an empty list, not null, because ToggleNoItemsView calls Any() on it;
        /// assigning null makes Any() throw.
        /// </summary>
        private IEnumerable<TEntity> _itemsSource = new List<TEntity>();
        private TextView _noItemsHintTextView;
        public BindingCollection Bindings;

        private string _headerText;
        private bool _isHeaderVisible;
        private bool _isNoItemsHintVisible;
        private ListView _listView;
        private TextView _headerView;
        private ListViewCustomAdapter<TEntity> _adapter;

        /// <summary>
        /// These are public delegate fields, not events, so assigning with = from outside replaces
        /// every earlier handler.
        /// </summary>
        public EventHandler<ViewEventArgs> OnGetItemView;
        public EventHandler<ListItemClickEventArgs> OnItemClick;

        /// <summary>
        /// In dips; converted to pixels when the header is built, so the height scales with screen
        /// density.
        /// </summary>
        private const int HeaderHeight = 50;

        #region Properties

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                // The static Equals treats two nulls as equal and does not throw on null.
                if (string.Equals(value, _headerText)) return;
                _headerText = value;
                OnPropertyChanged();
            }
        }

        public bool IsHeaderVisible
        {
            get { return _isHeaderVisible; }
            set
            {
                if (value == _isHeaderVisible) return;
                _isHeaderVisible = value;
                OnPropertyChanged();
            }
        }

        public string NoItemsHint
        {
            get { return _noItemsHint; }
            set
            {
                if (value == _noItemsHint) return;
                _noItemsHint = value;
                OnPropertyChanged();
            }
        }

        public bool IsNoItemsHintVisible
        {
            get { return _isNoItemsHintVisible; }
            set
            {
                if (value == _isNoItemsHintVisible) return;
                _isNoItemsHintVisible = value;

                // The hint shows only when this flag is true and the source is empty, so the
                // children are re-evaluated here.
                ToggleNoItemsView();
                OnPropertyChanged();
            }
        }

        public IEnumerable<TEntity> ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                // There is no equality check, so assigning the same collection again still re-runs
                // the toggle and raises PropertyChanged.
                _itemsSource = value;

                ToggleNoItemsView();
                OnPropertyChanged();
            }
        }
        #endregion

        public ListViewWithHeader(Context context) : base(context)
        {
            // InitializeLayout must run first because CreateListAdapter assigns the adapter to
            // _listView, which InitializeLayout creates.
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
        /// Re-raised with this control as sender, so handlers see the control rather than the
        /// adapter.
        /// </summary>
        private void HandleGetItemView(object sender, ViewEventArgs viewEventArgs)
        {
            if (OnGetItemView != null)
                OnGetItemView(this, viewEventArgs);
        }

        #region Control View Helpers
        private void InitializeLayout()
        {
            LayoutParameters = new TableRow.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent) { Weight = 1 };
            Orientation = Orientation.Vertical;

            SetBackgroundColor(Android.Graphics.Color.Transparent);
            // Bindings must exist before CreateHeaderView and GetNoItemsHintTextView, since both
            // register bindings on it.
            Bindings = new BindingCollection(this);

            SetMinimumHeight(LayoutParams.MatchParent);

            // All three children start attached until ItemsSource is set or IsNoItemsHintVisible
            // changes.
            CreateHeaderView();
            GetNoItemsHintTextView();
            CreateListView();

            // The add order fixes the vertical stack: header on top, then hint, then list.
            AddView(_headerView);
            AddView(_noItemsHintTextView);
            AddView(_listView);
        }

        private void CreateHeaderView()
        {
            _headerView = new TextView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                Enabled = false,
                Background = new Android.Graphics.Drawables.ColorDrawable(ColorHelper.Aluminium),
                Gravity = GravityFlags.Center,
                TextSize = 17
            };
            Bindings.Add("HeaderText", _headerView, "Text");
            Bindings.Add("IsHeaderVisible", _headerView, "Visibility", convertType: new BooleanToViewStatesConverter());

            _headerView.SetMinHeight(GraphicsHelper.ConvertDipsToPixel(HeaderHeight));
            _headerView.SetTextColor(ColorHelper.TextColor);
            
        }

        private void CreateListView()
        {
            _listView = new ListView(Context)
            {
                LayoutParameters =
                    new TableRow.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent) {Weight = 1},
                Divider = new Android.Graphics.Drawables.ColorDrawable(ColorHelper.Aluminium),
                DividerHeight = 1
            };
            _listView.ItemClick += HandleOnItemClick;
        }

        private void HandleOnItemClick(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            // Tap positions map straight onto _itemsSource because the header is a sibling view,
            // not a ListView header, so nothing offsets the index.
            var item = _itemsSource.ItemAtIndex(itemClickEventArgs.Position);
            var eventArgs = new ListItemClickEventArgs(item, itemClickEventArgs.View);
            if (OnItemClick != null)
                OnItemClick(this, eventArgs);
        }

        private void CreateListAdapter(bool useSameItemHeight, int itemHeight)
        {
            // The adapter starts from the current source, which is still the initial empty list
            // during construction.
            _adapter = new ListViewCustomAdapter<TEntity>(Context, _itemsSource, useSameItemHeight, itemHeight);
            _adapter.OnGetItemView += HandleGetItemView;
            _adapter.Bindings.Add("Items", this, "ItemsSource");
            _listView.Adapter = _adapter;
        }

        private void GetNoItemsHintTextView()
        {
            // Creates the hint view once; later calls keep the existing one.
            if (_noItemsHintTextView != null) return;

            // 10 dp of padding top and bottom inside a hint view fixed at 100 dp tall.
            int padding = GraphicsHelper.ConvertDipsToPixel(10);

            _noItemsHintTextView = new TextView(Context)
            {
                LayoutParameters =
                    new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                        GraphicsHelper.ConvertDipsToPixel(100)),
                Gravity = GravityFlags.Center,
                Text = NoItemsHint
            };

            _noItemsHintTextView.SetPadding(0, padding, 0, padding);
            _noItemsHintTextView.SetTextColor(ColorHelper.Aluminium);

            Bindings.Add("NoItemsHint", _noItemsHintTextView, "Text");
        }
        #endregion

        #region Visibility Helpers

        /// <summary>
        /// if there are no items to show then the no items hint textview gets made visible while
        /// the listview gets hidden.
        /// if there are items to show, then the inverse is done.
        /// </summary>
        private void ToggleNoItemsView()
        {
            var shouldShowNoItems = !_itemsSource.Any();

            // If the source is empty and IsNoItemsHintVisible is false, neither the hint nor the
            // list stays attached.
            ToggleNoItemsTextVisibility(shouldShowNoItems);
            ToggleListViewVisibility(shouldShowNoItems);
        }

        /// <summary>
        /// Set visiblity of ListView based on parameter.
        /// 
        /// If ListView should be shown, check to ensure that the range has no items
        /// and that the ListView already is not in the container.
        ///
        /// If ListView should be hidden, check to ensure it is within the container.
        /// </summary>
        /// <param name="shouldShowNoItems">If the No Items View should be shown.</param>
        private void ToggleListViewVisibility(bool shouldShowNoItems)
        {
            if (!shouldShowNoItems)
                AddViewToContainer(_listView);
            else
                RemoveViewFromContainer(_listView);
        }

        /// <summary>
        /// Set visiblity of Text saying there is on items based on parameter.
        /// 
        /// If Text should be shown, check to ensure that the range has no items
        /// and that the Text already is not in the container.
        /// 
        /// If Text should be hidden, check to ensure it is within the container.
        /// </summary>
        /// <param name="shouldShowNoItems">If the No Items View should be shown.</param>
        private void ToggleNoItemsTextVisibility(bool shouldShowNoItems)
        {
            if (shouldShowNoItems && IsNoItemsHintVisible)
                AddViewToContainer(_noItemsHintTextView);
            else
                RemoveViewFromContainer(_noItemsHintTextView);
        }

        /// <summary>
        /// Adding and removing do nothing when the view is already in the wanted state. AddView
        /// appends, so a re-added view lands below the header, which is never removed.
        /// </summary>
        private void AddViewToContainer(View view)
        {
            if (!IsViewInContainer(view))
                AddView(view);
        }

        private void RemoveViewFromContainer(View view)
        {
            if (IsViewInContainer(view))
                RemoveView(view);
        }

        private bool IsViewInContainer(View view)
        {
            var hasView = false;

            for (var i = 0; i < ChildCount; i++)
                if (GetChildAt(i) == view)
                    hasView = true;

            return hasView;
        }
        #endregion

        #region INotifyPropertyChanged Impl

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass no argument.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

    /// <summary>
    /// Passed to OnGetItemView handlers with a view and an entity.
    /// </summary>
    public class ViewEventArgs : EventArgs
    {
        public View View { get; set; }
        public Entity Item { get; set; }
    }
}
