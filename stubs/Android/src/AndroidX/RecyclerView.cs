// Stands in for AndroidX.RecyclerView (Xamarin.AndroidX.RecyclerView): RecyclerView with its Adapter, ViewHolder,
// LinearLayoutManager and DividerItemDecoration. Nothing scrolls or recycles: a new adapter or data change asks for a
// layout, as on a phone, and the next layout pass creates and binds a holder for each item and keeps the item views as
// its children.
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using View = Android.Views.View;
using Rect = Android.Graphics.Rect;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        Adapter _adapter;
        bool _changed;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public LayoutManager GetLayoutManager() => Layout;
        public LayoutManager Layout { get; private set; }
        public IReadOnlyList<ViewHolder> ViewHolders { get; private set; } = new List<ViewHolder>();

        public Adapter GetAdapter() => _adapter;

        public virtual void SetAdapter(Adapter adapter)
        {
            _adapter?.Detach(this);
            _adapter = adapter;
            _adapter?.Attach(this);
            Changed();
        }

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            Layout = layout;
            if (layout != null)
                layout.RecyclerView = this;
        }

        /// <summary>
        /// Decorations are only stored: they add no item offsets and draw nothing, unlike AndroidX,
        /// which applies GetItemOffsets and calls OnDraw for each one.
        /// </summary>
        public virtual void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);
        /// <summary>
        /// Only records the position on the layout manager; no child is moved or scrolled.
        /// </summary>
        public virtual void ScrollToPosition(int position) => Layout?.ScrollToPosition(position);
        /// <summary>
        /// Same as ScrollToPosition, with no animation.
        /// </summary>
        public virtual void SmoothScrollToPosition(int position) => Layout?.ScrollToPosition(position);

        /// <summary>Items stand one after another, down or (a horizontal LinearLayoutManager's) across.</summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The layout pass makes the rows: after a change, or for items the adapter has without having said so.
            if (_changed || _adapter != null && _adapter.ItemCount != ViewHolders.Count)
                Populate();
            var across = (Layout as LinearLayoutManager)?.Orientation == LinearLayoutManager.Horizontal;
            int w = 0, h = 0;
            foreach (var child in Children.Where(c => c.Visibility != ViewStates.Gone))
            {
                MeasureChild(child, across ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : widthMeasureSpec, across ? heightMeasureSpec : MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                w = across ? w + child.MeasuredWidth : System.Math.Max(w, child.MeasuredWidth);
                h = across ? System.Math.Max(h, child.MeasuredHeight) : h + child.MeasuredHeight;
            }
            SetMeasuredDimension(ResolveSize(w + PaddingLeft + PaddingRight, widthMeasureSpec), ResolveSize(h + PaddingTop + PaddingBottom, heightMeasureSpec));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var across = (Layout as LinearLayoutManager)?.Orientation == LinearLayoutManager.Horizontal;
            int x = PaddingLeft, y = PaddingTop;
            foreach (var child in Children.Where(c => c.Visibility != ViewStates.Gone))
            {
                child.Layout(x, y, x + child.MeasuredWidth, y + child.MeasuredHeight);
                if (across)
                    x += child.MeasuredWidth;
                else
                    y += child.MeasuredHeight;
            }
        }

        /// <summary>Creates and binds a holder for every item the adapter reports (in the layout pass).</summary>
        internal void Populate()
        {
            _changed = false;
            RemoveAllViews();
            var holders = new List<ViewHolder>();
            if (_adapter != null)
            {
                for (int position = 0; position < _adapter.ItemCount; position++)
                {
                    var holder = _adapter.OnCreateViewHolder(this, _adapter.GetItemViewType(position));
                    holder.Position = position;
                    _adapter.OnBindViewHolder(holder, position);
                    holders.Add(holder);
                    AddView(holder.ItemView);
                }
            }
            ViewHolders = holders;
        }

        internal void Changed() { _changed = true; RequestLayout(); }

        internal void Rebind(int position)
        {
            if (position >= 0 && position < ViewHolders.Count)
                _adapter.OnBindViewHolder(ViewHolders[position], position);
        }

        public abstract class Adapter : Java.Lang.Object
        {
            readonly List<RecyclerView> _views = new List<RecyclerView>();

            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;

            internal void Attach(RecyclerView view) => _views.Add(view);
            internal void Detach(RecyclerView view) => _views.Remove(view);

            public void NotifyDataSetChanged() => _views.ToList().ForEach(v => v.Changed());
            /// <summary>
            /// Rebinds the existing holder right away, in place; AndroidX only marks the item and
            /// rebinds it on the next layout pass.
            /// </summary>
            public void NotifyItemChanged(int position) => _views.ToList().ForEach(v => v.Rebind(position));
            /// <summary>
            /// Inserts, removals and range changes rebuild every holder on the next layout, with no
            /// item animation.
            /// </summary>
            public void NotifyItemInserted(int position) => NotifyDataSetChanged();
            public void NotifyItemRemoved(int position) => NotifyDataSetChanged();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => NotifyDataSetChanged();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public View ItemView { get; set; }
            internal int Position { get; set; } = -1;
            public int AdapterPosition => Position;
            public int BindingAdapterPosition => Position;
            public int LayoutPosition => Position;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView { get; set; }
            public int FirstVisiblePosition { get; protected set; }
            public virtual void ScrollToPosition(int position) => FirstVisiblePosition = position;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state) { }
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state) { }
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) { }
        }

        public class State : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
        public int ScrollOffset { get; private set; }

        public virtual void ScrollToPositionWithOffset(int position, int offset)
        {
            ScrollToPosition(position);
            ScrollOffset = offset;
        }

        public int FindFirstVisibleItemPosition() => FirstVisiblePosition;
        public int FindLastVisibleItemPosition() => (RecyclerView?.ViewHolders.Count ?? 0) - 1;
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public DividerItemDecoration(Context context, int orientation) { Orientation = orientation; }

        public int Orientation { get; set; }
        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }
        public void SetDrawable(Android.Graphics.Drawables.Drawable drawable) => Drawable = drawable;
    }
}
