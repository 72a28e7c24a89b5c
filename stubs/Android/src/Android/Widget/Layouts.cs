// Stands in for Android.Widget layouts (Mono.Android): LinearLayout (stacks children by orientation, with weights), FrameLayout, RelativeLayout (rules kept), ScrollView, HorizontalScrollView, AbsoluteLayout, TableRow and their LayoutParams.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using View = Android.Views.View;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected internal override void ApplyAttributes(XmlAttributes attrs)
        {
            base.ApplyAttributes(attrs);
            if (attrs.Get("orientation") == "vertical")
                Orientation = Orientation.Vertical;
            if (attrs.Get("gravity") is string g)
                Gravity = attrs.Gravity(g);
            if (attrs.Get("weightSum") is string ws)
                WeightSum = float.Parse(ws, System.Globalization.CultureInfo.InvariantCulture);
        }

        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; set; } = GravityFlags.Start | GravityFlags.Top;
        public float WeightSum { get; set; } = -1;
        public bool BaselineAligned { get; set; } = true;
        /// <summary>
        /// Dividers take no space in this stub: OnMeasure and OnLayout never read DividerDrawable
        /// or ShowDividers. Android, by contrast, adds each shown divider's size between the
        /// children.
        /// </summary>
        public Android.Graphics.Drawables.Drawable DividerDrawable { get; set; }
        public ShowDividers ShowDividers { get; set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public void SetHorizontalGravity(GravityFlags horizontalGravity) => Gravity = (Gravity & GravityFlags.VerticalGravityMask) | horizontalGravity;
        public void SetVerticalGravity(GravityFlags verticalGravity) => Gravity = (Gravity & GravityFlags.HorizontalGravityMask) | verticalGravity;

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() =>
            Orientation == Orientation.Horizontal ? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) : new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var vertical = Orientation == Orientation.Vertical;
            int along = 0, across = 0;
            float totalWeight = 0;
            foreach (var child in Children.Where(c => c.Visibility != ViewStates.Gone))
            {
                var lp = child.LayoutParameters as LayoutParams;
                totalWeight += lp?.Weight ?? 0;
                MeasureChildWithMargins(child, widthMeasureSpec, vertical ? 0 : along, heightMeasureSpec, vertical ? along : 0);
                along += (vertical ? child.MeasuredHeight + (lp?.TopMargin ?? 0) + (lp?.BottomMargin ?? 0) : child.MeasuredWidth + (lp?.LeftMargin ?? 0) + (lp?.RightMargin ?? 0));
                // As Android's: a child that matches the layout across, when the layout's size there is not yet known,
                // takes the size the others give it (measured again below).
                var matches = (vertical ? child.LayoutParameters?.Width : child.LayoutParameters?.Height) == LayoutParams.MatchParent
                    && MeasureSpec.GetMode(vertical ? widthMeasureSpec : heightMeasureSpec) != MeasureSpecMode.Exactly;
                across = System.Math.Max(across, (vertical ? (matches ? 0 : child.MeasuredWidth) + (lp?.LeftMargin ?? 0) + (lp?.RightMargin ?? 0) : (matches ? 0 : child.MeasuredHeight) + (lp?.TopMargin ?? 0) + (lp?.BottomMargin ?? 0)));
            }
            var spec = vertical ? heightMeasureSpec : widthMeasureSpec;
            var padAlong = vertical ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight;
            if (totalWeight > 0 && MeasureSpec.GetMode(spec) == MeasureSpecMode.Exactly)
            {
                var remaining = MeasureSpec.GetSize(spec) - padAlong - along;
                foreach (var child in Children.Where(c => c.Visibility != ViewStates.Gone && (c.LayoutParameters as LayoutParams)?.Weight > 0))
                {
                    var lp = (LayoutParams)child.LayoutParameters;
                    var extra = (int)(remaining * lp.Weight / (WeightSum > 0 ? WeightSum : totalWeight));
                    var size = System.Math.Max(0, (vertical ? child.MeasuredHeight : child.MeasuredWidth) + extra);
                    var exact = MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
                    if (vertical)
                        child.Measure(MeasureSpec.MakeMeasureSpec(child.MeasuredWidth, MeasureSpecMode.Exactly), exact);
                    else
                        child.Measure(exact, MeasureSpec.MakeMeasureSpec(child.MeasuredHeight, MeasureSpecMode.Exactly));
                }
                along = MeasureSpec.GetSize(spec) - padAlong;
            }
            int w = vertical ? across + PaddingLeft + PaddingRight : along + padAlong, h = vertical ? along + padAlong : across + PaddingTop + PaddingBottom;
            SetMeasuredDimension(ResolveSize(System.Math.Max(w, SuggestedMinimumWidth), widthMeasureSpec), ResolveSize(System.Math.Max(h, SuggestedMinimumHeight), heightMeasureSpec));
            if (MeasureSpec.GetMode(vertical ? widthMeasureSpec : heightMeasureSpec) != MeasureSpecMode.Exactly)
                foreach (var child in Children.Where(c => c.Visibility != ViewStates.Gone && (vertical ? c.LayoutParameters?.Width : c.LayoutParameters?.Height) == LayoutParams.MatchParent))
                {
                    var lp = child.LayoutParameters as MarginLayoutParams;
                    if (vertical)
                        child.Measure(MeasureSpec.MakeMeasureSpec(System.Math.Max(0, MeasuredWidth - PaddingLeft - PaddingRight - (lp?.LeftMargin ?? 0) - (lp?.RightMargin ?? 0)), MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(child.MeasuredHeight, MeasureSpecMode.Exactly));
                    else
                        child.Measure(MeasureSpec.MakeMeasureSpec(child.MeasuredWidth, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(System.Math.Max(0, MeasuredHeight - PaddingTop - PaddingBottom - (lp?.TopMargin ?? 0) - (lp?.BottomMargin ?? 0)), MeasureSpecMode.Exactly));
                }
        }

        /// <summary>
        /// Children are placed one after another from the top or left padding edge. Gravity,
        /// BaselineAligned and each child's layout Gravity are never read here, unlike Android,
        /// which offsets children by these.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var vertical = Orientation == Orientation.Vertical;
            int pos = vertical ? PaddingTop : PaddingLeft;
            foreach (var child in Children.Where(c => c.Visibility != ViewStates.Gone))
            {
                var lp = child.LayoutParameters as MarginLayoutParams;
                if (vertical)
                {
                    pos += lp?.TopMargin ?? 0;
                    var left = PaddingLeft + (lp?.LeftMargin ?? 0);
                    child.Layout(left, pos, left + child.MeasuredWidth, pos + child.MeasuredHeight);
                    pos += child.MeasuredHeight + (lp?.BottomMargin ?? 0);
                }
                else
                {
                    pos += lp?.LeftMargin ?? 0;
                    var top = PaddingTop + (lp?.TopMargin ?? 0);
                    child.Layout(pos, top, pos + child.MeasuredWidth, top + child.MeasuredHeight);
                    pos += child.MeasuredWidth + (lp?.RightMargin ?? 0);
                }
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams p) : base(p) { if (p is LayoutParams l) { Weight = l.Weight; Gravity = l.Gravity; } }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                if (attrs is XmlAttributes x)
                {
                    if (x.Get("layout_weight") is string w)
                        Weight = float.Parse(w, System.Globalization.CultureInfo.InvariantCulture);
                    if (x.Get("layout_gravity") is string g)
                        Gravity = x.Gravity(g);
                }
            }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    [Flags]
    public enum ShowDividers { None = 0, Beginning = 1, Middle = 2, End = 4 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool MeasureAllChildren { get; set; }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutStacked(l, t, r, b);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                if (attrs is XmlAttributes x && x.Get("layout_gravity") is string g)
                    Gravity = x.Gravity(g);
            }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8, AlignParentLeft = 9,
        AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, StartOf = 16,
        EndOf = 17, AlignStart = 18, AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21, True = -1,
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Starts with no flags in this stub, unlike Android's RelativeLayout, which starts at
        /// start and top.
        /// </summary>
        public GravityFlags Gravity { get; set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutStacked(l, t, r, b);

        public new class LayoutParams : MarginLayoutParams
        {
            readonly int[] _rules = new int[22];

            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                if (attrs is not XmlAttributes x)
                    return;
                foreach (var (name, rule) in XmlRules)
                {
                    var value = x.Get(name);
                    if (value == "true")
                        AddRule(rule);
                    else if (value != null && value.StartsWith("@"))
                        AddRule(rule, x.ResolveId(value));
                }
            }

            static readonly (string, LayoutRules)[] XmlRules =
            {
                ("layout_toLeftOf", LayoutRules.LeftOf), ("layout_toRightOf", LayoutRules.RightOf), ("layout_above", LayoutRules.Above), ("layout_below", LayoutRules.Below),
                ("layout_alignBaseline", LayoutRules.AlignBaseline), ("layout_alignLeft", LayoutRules.AlignLeft), ("layout_alignTop", LayoutRules.AlignTop),
                ("layout_alignRight", LayoutRules.AlignRight), ("layout_alignBottom", LayoutRules.AlignBottom), ("layout_alignParentLeft", LayoutRules.AlignParentLeft),
                ("layout_alignParentTop", LayoutRules.AlignParentTop), ("layout_alignParentRight", LayoutRules.AlignParentRight), ("layout_alignParentBottom", LayoutRules.AlignParentBottom),
                ("layout_centerInParent", LayoutRules.CenterInParent), ("layout_centerHorizontal", LayoutRules.CenterHorizontal), ("layout_centerVertical", LayoutRules.CenterVertical),
                ("layout_toStartOf", LayoutRules.StartOf), ("layout_toEndOf", LayoutRules.EndOf), ("layout_alignStart", LayoutRules.AlignStart), ("layout_alignEnd", LayoutRules.AlignEnd),
                ("layout_alignParentStart", LayoutRules.AlignParentStart), ("layout_alignParentEnd", LayoutRules.AlignParentEnd),
            };
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public void AddRule(LayoutRules verb) => _rules[(int)verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => _rules[(int)verb] = subject;
            public void RemoveRule(LayoutRules verb) => _rules[(int)verb] = 0;
            public int GetRule(LayoutRules verb) => _rules[(int)verb];
            public int[] GetRules() => (int[])_rules.Clone();
            public bool AlignWithParent { get; set; }
        }
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsoluteLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutStacked(l, t, r, b);
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }
        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams() : base(MatchParent, WrapContent) { }
            public LayoutParams(int w, int h) : base(w, h) { }
            public LayoutParams(int w, int h, float initWeight) : base(w, h, initWeight) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            /// <summary>
            /// Column and Span are only stored: TableRow measures and lays out as a plain
            /// LinearLayout here. Android instead sizes each cell from its TableLayout's column
            /// widths.
            /// </summary>
            public int Column { get; set; } = -1;
            public int Span { get; set; } = 1;
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Only stored in this stub: nothing stretches the child to the view's height when it is
        /// set, unlike Android's ScrollView.
        /// </summary>
        public bool FillViewport { get; set; }
        public bool SmoothScrollingEnabled { get; set; } = true;
        /// <summary>
        /// Jumps at once in this stub, unlike Android, which animates while SmoothScrollingEnabled
        /// is set.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        /// <summary>
        /// Always returns true and moves no focus in this stub, unlike Android, which also moves
        /// focus to the child at the top or bottom.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction)
        {
            ScrollTo(0, direction == FocusSearchDirection.Down ? System.Math.Max(0, (GetChildAt(0)?.Height ?? 0) - Height) : 0);
            return true;
        }
        /// <summary>
        /// Goes straight to the top or bottom in this stub, unlike Android, which moves by one page
        /// (the view's height).
        /// </summary>
        public bool PageScroll(FocusSearchDirection direction) => FullScroll(direction);
        public override bool CanScrollVertically(int direction) => direction < 0 ? ScrollY > 0 : ScrollY < (GetChildAt(0)?.Height ?? 0) - Height;

        /// <summary>Its content is as tall as it needs (the scroll view shows a part of it).</summary>
        protected override void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
            => base.MeasureChildWithMargins(child, parentWidthMeasureSpec, widthUsed, MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), 0);
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Only stored, as in ScrollView: nothing stretches the child to the view's width when it
        /// is set, unlike Android.
        /// </summary>
        public bool FillViewport { get; set; }
        public bool SmoothScrollingEnabled { get; set; } = true;
        /// <summary>
        /// Jumps at once in this stub, unlike Android, which animates while SmoothScrollingEnabled
        /// is set.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        public bool FullScroll(FocusSearchDirection direction)
        {
            ScrollTo(direction == FocusSearchDirection.Right ? System.Math.Max(0, (GetChildAt(0)?.Width ?? 0) - Width) : 0, 0);
            return true;
        }
        public bool PageScroll(FocusSearchDirection direction)
        {
            ScrollTo(System.Math.Clamp(ScrollX + (direction == FocusSearchDirection.Right ? Width : -Width), 0, System.Math.Max(0, (GetChildAt(0)?.Width ?? 0) - Width)), 0);
            return true;
        }
        public override bool CanScrollHorizontally(int direction) => direction < 0 ? ScrollX > 0 : ScrollX < (GetChildAt(0)?.Width ?? 0) - Width;

        /// <summary>Its content is as wide as it needs (the scroll view shows a part of it).</summary>
        protected override void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
            => base.MeasureChildWithMargins(child, MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), 0, parentHeightMeasureSpec, heightUsed);
    }
}
