// Stands in for Android.Views.ViewGroup and its LayoutParams (Mono.Android): keeps its children in order, attaches them to the window with itself, routes touches to the child under the finger and finds views by id.
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Rect = Android.Graphics.Rect;

namespace Android.Views
{
    public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }

    public abstract class ViewGroup : View, IViewParent, IViewManager
    {
        readonly List<View> _children = new List<View>();
        bool _disallowIntercept;

        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal IReadOnlyList<View> Children => _children;
        public int ChildCount => _children.Count;
        public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;
        public bool ClipChildren { get; set; } = true;
        public bool ClipToPadding { get; set; } = true;
        bool _addStatesFromChildren;
        public bool AddStatesFromChildren() => _addStatesFromChildren;
        public void SetAddStatesFromChildren(bool addsStates) => _addStatesFromChildren = addsStates;
        public bool MotionEventSplittingEnabled { get; set; }
        public LayoutTransition LayoutTransition { get; set; }
        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
        public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public int IndexOfChild(View child) => _children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        /// <summary>
        /// Unlike Android, which throws for an index above ChildCount and passes params that fail
        /// CheckLayoutParams through GenerateLayoutParams, this stub appends on any out-of-range
        /// index and stores the given params unchecked.
        /// </summary>
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null)
                throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params;
            if (index < 0 || index > _children.Count)
                _children.Add(child);
            else
                _children.Insert(index, child);
            child.Parent = this;
            if (IsAttachedToWindow)
                child.DispatchAttached(true);
            OnViewAdded(child);
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
            RequestLayout();
        }

        /// <summary>
        /// This stub only assigns the params, while Android throws if the params fail
        /// CheckLayoutParams or the view is not a child of this group.
        /// </summary>
        public virtual void UpdateViewLayout(View view, LayoutParams @params) => view.LayoutParameters = @params;

        public virtual void RemoveView(View view)
        {
            var index = _children.IndexOf(view);
            if (index >= 0)
                RemoveViewAt(index);
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = _children[index];
            if (child.FindFocus() is View focused)
                focused.ClearFocus();
            _children.RemoveAt(index);
            child.Parent = null;
            if (IsAttachedToWindow)
                child.DispatchAttached(false);
            OnViewRemoved(child);
            ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, child));
            RequestLayout();
        }

        public virtual void RemoveViewInLayout(View view) => RemoveView(view);
        public void RemoveViews(int start, int count) { for (var i = 0; i < count; i++) RemoveViewAt(start); }
        public virtual void RemoveAllViews() { while (_children.Count > 0) RemoveViewAt(_children.Count - 1); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }

        /// <summary>
        /// Only the order of children changes here, while Android also requests layout and
        /// invalidates after moving the child.
        /// </summary>
        public void BringChildToFront(View child)
        {
            if (_children.Remove(child))
                _children.Add(child);
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        /// <summary>
        /// This stub returns MarginLayoutParams, where Android's ViewGroup builds a plain
        /// LayoutParams from the attributes.
        /// </summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new MarginLayoutParams(Context, attrs);
        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p) => p;
        protected virtual bool CheckLayoutParams(LayoutParams p) => p != null;

        internal override View FindViewTraversal(int id)
        {
            if (id == Id)
                return this;
            foreach (var child in _children)
            {
                var v = child.FindViewTraversal(id);
                if (v != null)
                    return v;
            }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
            => base.FindViewWithTagTraversal(tag) ?? _children.Select(c => c.FindViewWithTagTraversal(tag)).FirstOrDefault(v => v != null);

        public override View FindFocus() => IsFocused ? this : _children.Select(c => c.FindFocus()).FirstOrDefault(v => v != null);
        public override bool HasFocus => IsFocused || _children.Any(c => c.HasFocus);
        public View FocusedChild => _children.FirstOrDefault(c => c.HasFocus);

        public override void ClearFocus()
        {
            base.ClearFocus();
            foreach (var c in _children)
                if (c.HasFocus)
                    c.ClearFocus();
        }

        public virtual void ClearChildFocus(View child) => child?.ClearFocus();
        /// <summary>
        /// This empty body keeps no focused-child record and tells no parent, unlike Android, which
        /// stores the child and passes the request up the parent chain.
        /// </summary>
        public virtual void RequestChildFocus(View child, View focused) { }

        internal void DispatchVisibility(View changed, ViewStates visibility)
        {
            foreach (var c in _children)
            {
                c.DispatchVisibilityFromParent(changed, visibility);
            }
        }

        // Touch routing.
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        /// <summary>
        /// This flag is only cleared by a later call with false, while Android also resets it at
        /// the start of each new gesture on a down event.
        /// </summary>
        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            _disallowIntercept = disallowIntercept;
            Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        /// <summary>
        /// Every event is hit-tested again, with no touch target kept. Android sends the rest of a
        /// gesture to the child that took the down event, and sends a cancel to that child when the
        /// group intercepts.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (!_disallowIntercept && OnInterceptTouchEvent(ev))
                return base.DispatchTouchEvent(ev);
            for (var i = _children.Count - 1; i >= 0; i--)
            {
                var child = _children[i];
                if (child.Visibility != ViewStates.Visible)
                    continue;
                float x = ev.GetX() + ScrollX - child.GetX(), y = ev.GetY() + ScrollY - child.GetY();
                if (x < 0 || y < 0 || x >= child.Width || y >= child.Height)
                    continue;
                var local = MotionEvent.Obtain(ev);
                local.SetLocation(x, y);
                if (child.DispatchTouchEvent(local))
                    return true;
            }
            return base.DispatchTouchEvent(ev);
        }

        public virtual ActionMode StartActionModeForChild(View originalView, ActionMode.ICallback callback) => StartActionModeForChild(originalView, callback, ActionModeType.Primary);

        public virtual ActionMode StartActionModeForChild(View originalView, ActionMode.ICallback callback, ActionModeType type)
            => Parent != null ? Parent.StartActionModeForChild(originalView, callback, type) : ActionMode.Start(originalView, callback, type);

        // Measure and layout: children are measured against the group and stacked at its padding.
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int w = 0, h = 0;
            foreach (var child in _children.Where(c => c.Visibility != ViewStates.Gone))
            {
                MeasureChildWithMargins(child, widthMeasureSpec, 0, heightMeasureSpec, 0);
                var m = child.LayoutParameters as MarginLayoutParams;
                w = System.Math.Max(w, child.MeasuredWidth + (m?.LeftMargin ?? 0) + (m?.RightMargin ?? 0));
                h = System.Math.Max(h, child.MeasuredHeight + (m?.TopMargin ?? 0) + (m?.BottomMargin ?? 0));
            }
            SetMeasuredDimension(ResolveSize(System.Math.Max(w + PaddingLeft + PaddingRight, SuggestedMinimumWidth), widthMeasureSpec),
                ResolveSize(System.Math.Max(h + PaddingTop + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec));
        }

        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

        internal void LayoutStacked(int l, int t, int r, int b)
        {
            foreach (var child in _children.Where(c => c.Visibility != ViewStates.Gone))
            {
                var m = child.LayoutParameters as MarginLayoutParams;
                int left = PaddingLeft + (m?.LeftMargin ?? 0), top = PaddingTop + (m?.TopMargin ?? 0);
                child.Layout(left, top, left + child.MeasuredWidth, top + child.MeasuredHeight);
            }
        }

        protected void MeasureChildren(int widthMeasureSpec, int heightMeasureSpec)
        {
            foreach (var child in _children.Where(c => c.Visibility != ViewStates.Gone))
                MeasureChild(child, widthMeasureSpec, heightMeasureSpec);
        }

        protected virtual void MeasureChild(View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec)
        {
            var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            child.Measure(GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight, lp.Width),
                GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom, lp.Height));
        }

        protected virtual void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
        {
            var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            var m = lp as MarginLayoutParams;
            child.Measure(GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + (m?.LeftMargin ?? 0) + (m?.RightMargin ?? 0) + widthUsed, lp.Width),
                GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + (m?.TopMargin ?? 0) + (m?.BottomMargin ?? 0) + heightUsed, lp.Height));
        }

        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            var specMode = MeasureSpec.GetMode(spec);
            var size = System.Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            if (childDimension >= 0)
                return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            if (childDimension == LayoutParams.MatchParent)
                return specMode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : MeasureSpec.MakeMeasureSpec(size, specMode);
            return specMode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
        }

        public virtual bool ShouldDelayChildPressedState() => true;
        public void OffsetDescendantRectToMyCoords(View descendant, Rect rect)
        {
            // A view that is not a descendant just ends the walk, unlike Android, which throws
            // IllegalArgumentException.
            for (var v = descendant; v != null && v != this; v = v.Parent as View)
                rect.Offset(v.Left - v.ScrollX, v.Top - v.ScrollY);
        }
        public void OffsetRectIntoDescendantCoords(View descendant, Rect rect)
        {
            for (var v = descendant; v != null && v != this; v = v.Parent as View)
                rect.Offset(-(v.Left - v.ScrollX), -(v.Top - v.ScrollY));
        }

        public class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View parent, View child) { Parent = parent; Child = child; }
            public View Parent { get; }
            public View Child { get; }
        }

        public class ChildViewRemovedEventArgs : EventArgs
        {
            public ChildViewRemovedEventArgs(View parent, View child) { Parent = parent; Child = child; }
            public View Parent { get; }
            public View Child { get; }
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public LayoutParams(Context c, IAttributeSet attrs)
            {
                if (attrs is XmlAttributes x)
                {
                    Width = x.LayoutSize("layout_width");
                    Height = x.LayoutSize("layout_height");
                }
            }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m)
                    SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
            }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                if (attrs is XmlAttributes x)
                {
                    var all = x.Dim("layout_margin", 0);
                    SetMargins(x.Dim("layout_marginLeft", x.Dim("layout_marginStart", x.Dim("layout_marginHorizontal", all))), x.Dim("layout_marginTop", x.Dim("layout_marginVertical", all)),
                        x.Dim("layout_marginRight", x.Dim("layout_marginEnd", x.Dim("layout_marginHorizontal", all))), x.Dim("layout_marginBottom", x.Dim("layout_marginVertical", all)));
                }
            }
            protected MarginLayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }

            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public partial class View
    {
        internal void DispatchVisibilityFromParent(View changed, ViewStates visibility)
        {
            OnVisibilityChanged(changed, visibility);
            if (this is ViewGroup g)
                g.DispatchVisibility(changed, visibility);
        }
    }

    public interface IViewManager : IJavaObject, IDisposable
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveView(View view);
        void UpdateViewLayout(View view, ViewGroup.LayoutParams @params);
    }

    public class LayoutTransition : Java.Lang.Object
    {
        /// <summary>
        /// No transition animation ever runs in this stub, since both methods ignore their
        /// arguments.
        /// </summary>
        public void EnableTransitionType(LayoutTransitionType transitionType) { }
        public void SetDuration(long duration) { }
    }

    public enum LayoutTransitionType { ChangeAppearing = 0, ChangeDisappearing = 1, Appearing = 2, Disappearing = 3, Changing = 4 }
}
