// Stands in for Android.Widget adapters and adapter views (Mono.Android): BaseAdapter, BaseAdapter<T>, ArrayAdapter; ListView builds a child view for each adapter item (no recycling, nothing is drawn) and raises ItemClick through PerformItemClick.
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;
using View = Android.Views.View;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject, IDisposable
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int ViewTypeCount { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual void RegisterDataSetObserver(DataSetObserver observer) => _observers.Add(observer);
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in _observers.ToList()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in _observers.ToList()) o.OnInvalidated(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object ?? (this[position] is object o ? new JavaHolder(o) : null);
    }

    /// <summary>A managed value handed through Java's Object (as Mono.Android's JavaObject wrapper).</summary>
    public sealed class JavaHolder : Java.Lang.Object
    {
        public JavaHolder(object instance) { Instance = instance; }
        public object Instance { get; }
        public override string ToString() => Instance?.ToString();
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly List<object> _items;
        readonly int _resource;
        readonly int _textViewResourceId;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, new List<object>()) { }
        public ArrayAdapter(Context context, int resource, System.Collections.IList objects) : this(context, resource, 0, objects.Cast<object>().ToList()) { }
        ArrayAdapter(Context context, int resource, int textViewResourceId, List<object> objects) { Context = context; _resource = resource; _textViewResourceId = textViewResourceId; _items = objects; }

        public Context Context { get; }
        public override int Count => _items.Count;
        public override Java.Lang.Object GetItem(int position) => _items[position] as Java.Lang.Object ?? new Java.Lang.String(_items[position]?.ToString());
        public override long GetItemId(int position) => position;
        public void Add(Java.Lang.Object item) { _items.Add(item); NotifyDataSetChanged(); }
        public void Clear() { _items.Clear(); NotifyDataSetChanged(); }
        /// <summary>
        /// This empty body means GetDropDownView keeps using GetView, while Android inflates the
        /// given layout for drop-down rows.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }

        /// <summary>
        /// The stored resource and text view id are never used: every row is a bare TextView built
        /// in code, while Android inflates the given layout resource and writes the text into the
        /// TextView it finds there.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TextView ?? new TextView(Context);
            view.Text = _items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects) { }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public const int InvalidPosition = -1;

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
            public bool Handled { get; set; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { Handled = handled; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public interface IOnItemClickListener : IJavaObject, IDisposable
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public interface IOnItemLongClickListener : IJavaObject, IDisposable
        {
            bool OnItemLongClick(AdapterView parent, View view, int position, long id);
        }

        public interface IOnItemSelectedListener : IJavaObject, IDisposable
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        IOnItemClickListener _clickListener;
        IOnItemLongClickListener _longClickListener;
        IOnItemSelectedListener _selectedListener;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract T Adapter { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public IOnItemClickListener OnItemClickListener { get => _clickListener; set => _clickListener = value; }
        public IOnItemLongClickListener OnItemLongClickListener { get => _longClickListener; set => _longClickListener = value; }
        public IOnItemSelectedListener OnItemSelectedListener { get => _selectedListener; set => _selectedListener = value; }
        public int Count => Adapter?.Count ?? 0;
        public int SelectedItemPosition { get; private set; } = InvalidPosition;
        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 ? Adapter?.GetItem(SelectedItemPosition) : null;
        public View EmptyView { get; set; }
        /// <summary>
        /// These two fixed values treat every item as visible, while Android reports only the range
        /// of rows currently on screen.
        /// </summary>
        public int FirstVisiblePosition => 0;
        public int LastVisiblePosition => Count - 1;
        public Java.Lang.Object GetItemAtPosition(int position) => Adapter?.GetItem(position);
        public long GetItemIdAtPosition(int position) => Adapter?.GetItemId(position) ?? -1;
        public int GetPositionForView(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
                if (v.Parent == this)
                    return IndexOfChild(v);
            return InvalidPosition;
        }

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            var handled = false;
            if (ItemClick != null)
            {
                ItemClick(this, new ItemClickEventArgs(this, view, position, id));
                handled = true;
            }
            if (_clickListener != null)
            {
                view?.PlaySoundEffect(SoundEffects.Click);
                _clickListener.OnItemClick(this, view, position, id);
                handled = true;
            }
            return handled;
        }

        public bool PerformItemLongClick(View view, int position, long id)
        {
            var args = new ItemLongClickEventArgs(true, this, view, position, id);
            ItemLongClick?.Invoke(this, args);
            return _longClickListener?.OnItemLongClick(this, view, position, id) ?? args.Handled;
        }

        public virtual void SetSelection(int position)
        {
            SelectedItemPosition = position;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(position), position, GetItemIdAtPosition(position)));
            _selectedListener?.OnItemSelected(this, GetChildAt(position), position, GetItemIdAtPosition(position));
        }
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2, MultipleModal = 3 }

    public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        IListAdapter _adapter;
        readonly Observer _observer;

        protected AbsListView(Context context) : base(context) { _observer = new Observer(this); }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { _observer = new Observer(this); }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { _observer = new Observer(this); }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _observer = new Observer(this); }

        public override IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter?.UnregisterDataSetObserver(_observer);
                _adapter = value;
                _adapter?.RegisterDataSetObserver(_observer);
                Populate();
            }
        }

        public ChoiceMode ChoiceMode { get; set; }
        public Android.Graphics.Drawables.Drawable Selector { get; set; }
        public bool FastScrollEnabled { get; set; }
        public bool SmoothScrollbarEnabled { get; set; } = true;
        public bool StackFromBottom { get; set; }
        public TranscriptMode TranscriptMode { get; set; }
        public Android.Graphics.Color CacheColorHint { get; set; }
        public bool ScrollingCacheEnabled { get; set; }
        /// <summary>
        /// Neither event is raised anywhere in this class, while Android's AbsListView reports
        /// scrolling and scroll-state changes through them.
        /// </summary>
        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
        public void SetSelector(int resID) => Selector = Resources.GetDrawable(resID);
        /// <summary>
        /// These calls jump straight to the target and SmoothScrollBy ignores its duration, where
        /// Android animates the scroll.
        /// </summary>
        public void SmoothScrollToPosition(int position) => SetSelectionFromTop(position, 0);
        public void SmoothScrollToPositionFromTop(int position, int offset) => SetSelectionFromTop(position, offset);
        public void SmoothScrollBy(int distance, int duration) => ScrollBy(0, distance);
        public void SetSelectionFromTop(int position, int y) => ScrollTo(0, System.Math.Max(0, (GetChildAt(position)?.Top ?? 0) - y));
        /// <summary>
        /// This always gives false, so ChoiceMode has no effect, while Android tracks checked rows
        /// when a choice mode is set.
        /// </summary>
        public bool IsItemChecked(int position) => false;

        /// <summary>Builds one child per adapter item, reusing the old child of the same position as convertView.</summary>
        internal void Populate()
        {
            var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
            RemoveAllViews();
            if (_adapter == null)
                return;
            for (var i = 0; i < _adapter.Count; i++)
            {
                var convert = i < old.Count && _adapter.ViewTypeCount > 0 ? old[i] : null;
                var child = _adapter.GetView(i, convert, this);
                if (child == null)
                    continue;
                if (child.Parent is ViewGroup p)
                    p.RemoveView(child);
                var position = i;
                AddView(child, -1, child.LayoutParameters ?? new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent));
            }
            if (EmptyView != null)
                EmptyView.Visibility = _adapter.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            RequestLayout();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var y = PaddingTop;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                child.Layout(PaddingLeft, y, PaddingLeft + child.MeasuredWidth, y + child.MeasuredHeight);
                y += child.MeasuredHeight;
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var h = PaddingTop + PaddingBottom;
            var w = 0;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                MeasureChild(child, widthMeasureSpec, MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                h += child.MeasuredHeight;
                w = System.Math.Max(w, child.MeasuredWidth);
            }
            SetMeasuredDimension(ResolveSize(w + PaddingLeft + PaddingRight, widthMeasureSpec), ResolveSize(h, heightMeasureSpec));
        }

        // A tap on a row is an item click.
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (base.DispatchTouchEvent(ev))
                return true;
            if (ev.Action != MotionEventActions.Up)
                return ev.Action == MotionEventActions.Down;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (ev.GetY() + ScrollY >= child.Top && ev.GetY() + ScrollY < child.Bottom)
                    return PerformItemClick(child, i, Adapter?.GetItemId(i) ?? i);
            }
            return false;
        }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            /// <summary>
            /// The viewType argument is dropped here, while Android keeps it on the params.
            /// </summary>
            public LayoutParams(int w, int h, int viewType) : base(w, h) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
        }

        sealed class Observer : DataSetObserver
        {
            readonly AbsListView _owner;
            public Observer(AbsListView owner) { _owner = owner; }
            public override void OnChanged() => _owner.Populate();
            public override void OnInvalidated() => _owner.Populate();
        }
    }

    public enum TranscriptMode { Disabled = 0, Normal = 1, AlwaysScroll = 2 }

    public class ListView : AbsListView
    {
        readonly List<View> _headers = new List<View>();
        readonly List<View> _footers = new List<View>();

        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// The divider and its height are only stored: OnLayout stacks rows with no gap, where
        /// Android spaces rows by the divider height.
        /// </summary>
        public Android.Graphics.Drawables.Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public bool ItemsCanFocus { get; set; }
        public int HeaderViewsCount => _headers.Count;
        public int FooterViewsCount => _footers.Count;
        /// <summary>
        /// Headers and footers are only recorded in their own lists; they never become child rows
        /// or shift item positions, unlike Android, which shows them as list rows around the
        /// adapter's items.
        /// </summary>
        public void AddHeaderView(View v) => _headers.Add(v);
        public void AddFooterView(View v) => _footers.Add(v);
        public bool RemoveHeaderView(View v) => _headers.Remove(v);
        public bool RemoveFooterView(View v) => _footers.Remove(v);
        public override void SetSelection(int position) { base.SetSelection(position); SetSelectionFromTop(position, 0); }
    }
}
