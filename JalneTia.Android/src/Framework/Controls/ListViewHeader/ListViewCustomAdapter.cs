/*
 * Supplies a sequence of entities to an Android list as rows. Each GetView call looks up the
 * entity at the position and raises OnGetItemView so a handler can supply a view. If no handler
 * sets one, a text row showing the entity's ToString() is used, and an optional minimum height is
 * then applied. Setting Items or calling Update swaps the sequence and calls NotifyDataSetChanged
 * so the list asks again for Count and rows; the Items setter also raises PropertyChanged.
 */
namespace JalneTia.Framework.Controls.ListViewHeader
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using global::Android.Content;
    using global::Android.Views;
    using global::Android.Widget;

    public class ListViewCustomAdapter<TEntity> : BaseAdapter<TEntity>, INotifyPropertyChanged 
        where TEntity : Entity
    {
        private readonly Context _context;
        private readonly int _minItemHeight;
        private readonly bool _useMinItemHeight;
        /// <summary>
        /// Not null after construction, because a null sequence is replaced with an empty list;
        /// Update stores whatever it is given as is.
        /// </summary>
        private IEnumerable<TEntity> _items;

        public readonly LegacyBindingCollection LegacyBindings;

        public IEnumerable<TEntity> Items
        {
            get { return _items; }
            set
            {
                // Update runs before the notification, so PropertyChanged listeners see the new
                // sequence and a redraw has already been requested.
                Update(value);
                OnPropertyChanged("Items");
            }
        }

        public override int Count
        {
            get { return _items.Count(); }
        }

        public override TEntity this[int position]
        {
            get { return _items.ItemAtIndex<TEntity>(position); }
        }
        public EventHandler<ViewEventArgs> OnGetItemView;

        public ListViewCustomAdapter(Context context, IEnumerable<TEntity> items)
        {
            _context = context;
            _items = items ?? new List<TEntity>();
            LegacyBindings = new LegacyBindingCollection(this);
        }

        /// <summary>
        /// With useSameItemHeight true, every returned row gets itemHeight as its minimum height in
        /// pixels; for example, true and 120 makes each row at least 120 pixels tall. The
        /// two-argument constructor leaves this off.
        /// </summary>
        public ListViewCustomAdapter(Context context, IEnumerable<TEntity> items, bool useSameItemHeight, int itemHeight)
            : this(context, items)
        {
            _useMinItemHeight = useSameItemHeight;
            _minItemHeight = itemHeight;
        }

        public void Update(IEnumerable<TEntity> items)
        {
            _items = items;
            NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // The entity is cast through object, so this succeeds only when the entity itself is a
            // Java.Lang.Object.
            return (Java.Lang.Object)(object)_items.ItemAtIndex(position);
        }

        public override long GetItemId(int position)
        {
            // The id is the row position, so an id follows the position and not the entity when
            // the sequence changes.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var viewEventArgs = new ViewEventArgs
            {
                Item = _items.ItemAtIndex<TEntity>(position)
            };
            // Handlers run for every row, and the view they set is the one returned for it.
            OnGetItemView?.Invoke(this, viewEventArgs);

            var view = GetTypeView(convertView, viewEventArgs);
            return EditMinItemHeight(view);
        }

        private View EditMinItemHeight(View view)
        {
            if (_useMinItemHeight)
            {
                view.SetMinimumHeight(_minItemHeight);
            }
            return view;
        }

        private View GetTypeView(View convertView, ViewEventArgs viewEventArgs)
        {
            // The handler's view is used if given, or else a ListTextView (the recycled one when
            // possible) showing the item's ToString().
            var view = viewEventArgs.View;
            if (view == null)
            {
                // A recycled view is reused only if it is a ListTextView; a handler-supplied view
                // of another type that comes back as convertView causes a new ListTextView to be
                // made.
                var textView = convertView as ListTextView ?? new ListTextView(_context);
                textView.Text = viewEventArgs.Item.ToString();
                view = textView;
            }
            return view;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
