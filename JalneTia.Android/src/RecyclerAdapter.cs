/*
 * Generic RecyclerView adapter that lays out an optional header, then either the entity rows or a
 * single "no items" hint row, then an optional footer. It maps adapter positions to entity indices
 * around the header. The header and footer are ContentHolder views supplied through properties and
 * served from one cached holder each. List rows are TItemView instances created by reflection and
 * filled by the BindListItem callback. The flag, hint, header and footer setters raise
 * PropertyChanged only when the value changes, so bindings can follow them, while assigning Items
 * also refreshes the whole list and scrolls to the top.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Interop;
using AndroidX.RecyclerView.Widget;

namespace JalneTia
{

    public class RecyclerAdapter<TEntity, TItemView> : RecyclerView.Adapter, INotifyPropertyChanged
    where TEntity : Entity
    where TItemView : ListItemView
    {
        /// <summary>
        /// Bindings and LegacyBindings are created with this adapter as their owner.
        /// RecyclerListView adds its property links to Bindings.
        /// </summary>
        public readonly BindingCollection Bindings;
        public readonly LegacyBindingCollection LegacyBindings;
        private bool _showHeader;
        private bool _showFooter;
        private ContentHolder _header;
        private ContentHolder _footer;
        /// <summary>
        /// One holder each for the header and footer, reused for every request of that view type
        /// until the Header or Footer content object changes.
        /// </summary>
        private ItemViewHolder _headerHolder;
        private ItemViewHolder _footerHolder;
        private bool _showNoItemsHintIfNoItems;
        private string _noItemsHint;
        private IEnumerable<TEntity> _items;

        public LinearLayoutManager LayoutManager { get; set; }
        public bool ShowHeader
        {
            get => _showHeader;
            set
            {
                if (_showHeader == value)
                {
                    return;
                }

                _showHeader = value;
                OnPropertyChanged();
            }
        }
        public bool ShowFooter
        {
            get => _showFooter;
            set
            {
                if (_showFooter == value)
                {
                    return;
                }

                _showFooter = value;
                OnPropertyChanged();
            }
        }
        public ContentHolder Header
        {
            get { return _header; } set 
            { 
                if(_header == value)
                {
                    return;
                }

                _header = value;
                OnPropertyChanged();
            }
        }

        public ContentHolder Footer
        {
            get { return _footer; }
            set
            {
                if (_footer == value)
                {
                    return;
                }

                _footer = value;
                OnPropertyChanged();
            }
        }

        public bool ShowNoItemsHintIfNoItems
        {
            get => _showNoItemsHintIfNoItems;
            set
            {
                if (_showNoItemsHintIfNoItems == value)
                {
                    return;
                }

                _showNoItemsHintIfNoItems = value;
                OnPropertyChanged();
            }
        }

        public string NoItemsHint
        {
            get => _noItemsHint;
            set
            {
                if (_noItemsHint == value)
                {
                    return;
                }

                _noItemsHint = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A null assignment becomes an empty list. This is the only setter that calls
        /// NotifyDataSetChanged, since flag changes only raise PropertyChanged. It also scrolls
        /// through LayoutManager, so LayoutManager must be set before Items is assigned.
        /// </summary>
        public IEnumerable<TEntity> Items { get => _items; set { _items = value ?? new List<TEntity>(); NotifyDataSetChanged(); OnPropertyChanged(); LayoutManager.ScrollToPositionWithOffset(0,0); } }

        /// <summary>
        /// Takes an entity index, not an adapter position, so callers subtract one when a header is
        /// shown.
        /// </summary>
        public TEntity this[int position] => _items.ItemAtIndex<TEntity>(position);

        /// <summary>
        /// Receives the row view and its entity on each bind. While it is null, rows are created
        /// but left unfilled.
        /// </summary>
        public Action<TItemView, TEntity> BindListItem;
        public event Action<TItemView> ItemClick;

        public RecyclerAdapter(IEnumerable<TEntity> items)
        {
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);
            _items = items ?? new List<TEntity>();
        }

        /// <summary>
        /// Position rules must agree with ItemCount. With the header on, no items and the hint on,
        /// position 0 is Header, 1 is EmptyItem and 2 is Footer if shown. Without the header, the
        /// hint sits at 0.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (ShowHeader)
            {
                if (position == 0)
                {
                    return (int)ItemType.Header;
                }

                if (!Items.Any() && ShowNoItemsHintIfNoItems && position == 1)
                {
                    return (int)ItemType.EmptyItem;
                }
            }
            else if (!Items.Any() && ShowNoItemsHintIfNoItems && position == 0)
            {
                return (int)ItemType.EmptyItem;
            }

            // The footer is always the last position, checked after the header and hint cases, so
            // any remaining position is a list row.
            if (position == ItemCount - 1 && ShowFooter)
            {
                return (int)ItemType.Footer;
            }

            return (int)ItemType.ListItem;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as ItemViewHolder;
            if (viewHolder == null)
            {
                return;
            }

            switch (viewHolder.ItemType)
            {
                case ItemType.EmptyItem:
                    ((ListTextView)holder.ItemView).Text = NoItemsHint;
                    break;
                case ItemType.Header:
                case ItemType.Footer:
                    break;
                default:
                    // AdapterPosition is used rather than the position argument. With a header and
                    // three items, positions 1 to 3 become entity indices 0 to 2.
                    var adjustedPosition = ShowHeader ? holder.AdapterPosition - 1 : holder.AdapterPosition;
                    BindListItem?.Invoke((TItemView)holder.ItemView, this[adjustedPosition]);
                    break;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch ((ItemType)viewType)
            {
                case ItemType.Header:
                    // Header content must be assigned before a header row is requested.
                    if (_header == null)
                    {
                        throw new ArgumentNullException();
                    }

                    // Compares the cached holder's view with the current Header, so replacing
                    // Header builds a new holder while the same Header keeps its single holder.
                    if (_headerHolder?.ItemView != _header)
                    {
                        _headerHolder = new ItemViewHolder(_header, ItemType.Header, null);
                    }

                    return _headerHolder;
                case ItemType.ListItem:
                    // TItemView needs a public constructor that takes a Context, because the row
                    // view is created through Activator with parent.Context as the only argument.
                    var itemView = Activator.CreateInstance(typeof(TItemView), parent.Context) as TItemView;
                    if (itemView == null)
                    {
                        throw new ArgumentNullException();
                    }

                    itemView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    itemView.BackgroundColor = ColorHelper.White;

                    // Only list rows get the click callback. The header, footer and hint holders
                    // are given null.
                    return new ItemViewHolder(itemView, ItemType.ListItem, OnItemClick);
                case ItemType.EmptyItem:
                    var textView = new ListTextView(parent.Context)
                    {
                        LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                        Gravity = GravityFlags.Center,
                        TextColor = ColorHelper.DisabledTextColor,
                        BackgroundColor = ColorHelper.White,
                        IsEnabled = false
                    };

                    return new ItemViewHolder(textView, ItemType.EmptyItem, null);
                case ItemType.Footer:
                    if (_footer != _footerHolder?.ItemView)
                    {
                        _footerHolder = new ItemViewHolder(_footer, ItemType.Footer, null);
                    }

                    return _footerHolder;
                default:
                    return null;
            }
        }

        private void OnItemClick(ItemType itemType, View itemView)
        {
            // Clicks whose item type is Header are not forwarded while the header is shown.
            if (ShowHeader && itemType == ItemType.Header)
            {
                return;
            }

            ItemClick?.Invoke((TItemView)itemView);
        }

        public override int ItemCount
        {
            get
            {
                // Count() enumerates Items on each call. The hint row is added only for an empty
                // list, and the header and footer add one each. For example, three items with both
                // header and footer give 5.
                var count = _items?.Count() ?? 0;
                if (count == 0 && ShowNoItemsHintIfNoItems)
                {
                    ++count;
                }

                if (ShowHeader)
                {
                    ++count;
                }

                if (ShowFooter)
                {
                    ++count;
                }

                return count;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Holder that records which row kind it was created for, so OnBindViewHolder can switch on
    /// ItemType without recomputing the view type.
    /// </summary>
    public class ItemViewHolder : RecyclerView.ViewHolder
    {
        public ItemType ItemType;

        public ItemViewHolder(View itemView, ItemType itemType, Action<ItemType, View> onItemClick) : base(itemView)
        {
            ItemType = itemType;
            // Passes the current ItemType and ItemView at click time to the adapter's callback,
            // which may be null.
            itemView.Click += (sender, args) => onItemClick?.Invoke(ItemType, ItemView);
        }
    }
}
