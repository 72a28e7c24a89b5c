// Stands in for AndroidX AppCompat, CardView, SwipeRefreshLayout, DrawerLayout and ViewPager2 widgets (Xamarin.AndroidX.*):
// each is its platform widget with the few extra members the code sets, kept on the view; nothing is drawn.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using View = Android.Views.View;
using ColorStateList = Android.Content.Res.ColorStateList;
using Color = Android.Graphics.Color;

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatButton : Android.Widget.Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AppCompatImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatSeekBar : SeekBar
    {
        public AppCompatSeekBar(Context context) : base(context) { }
        public AppCompatSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AppCompatSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwitchCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ColorStateList ThumbTintList { get; set; }
        public ColorStateList TrackTintList { get; set; }
        public Drawable ThumbDrawable { get; set; }
        public Drawable TrackDrawable { get; set; }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
        public bool ShowText { get; set; }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Title { get; set; }
        public string Subtitle { get; set; }
        public Drawable NavigationIcon { get; set; }
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public void PerformNavigationClick() => NavigationClick?.Invoke(this, new NavigationClickEventArgs(this));
        /// <summary>
        /// The color is ignored, unlike AndroidX, which applies it to the title text.
        /// </summary>
        public void SetTitleTextColor(int color) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutStacked(l, t, r, b);

        public class NavigationClickEventArgs : EventArgs
        {
            public NavigationClickEventArgs(View view) { View = view; }
            public View View { get; }
        }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public float Radius { get; set; }
        public float CardElevation { get; set; }
        public bool UseCompatPadding { get; set; }
        public bool PreventCornerOverlap { get; set; } = true;
        public ColorStateList CardBackgroundColor { get; private set; }
        public void SetCardBackgroundColor(int color) => CardBackgroundColor = ColorStateList.ValueOf(new Color(color));
        public void SetCardBackgroundColor(ColorStateList color) => CardBackgroundColor = color;
        /// <summary>
        /// The content padding becomes the view's own padding here, whereas AndroidX's CardView
        /// keeps content padding separate and ignores plain SetPadding calls.
        /// </summary>
        public void SetContentPadding(int left, int top, int right, int bottom) => SetPadding(left, top, right, bottom);
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    /// <summary>Holds one scrolling child; PerformRefresh plays the user's pull-down.</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool Refreshing { get; set; }
        public int[] ColorScheme { get; private set; }
        public event EventHandler Refresh;

        /// <summary>
        /// The colors are only kept; no progress spinner is drawn.
        /// </summary>
        public void SetColorSchemeColors(params int[] colors) => ColorScheme = colors;

        public void PerformRefresh()
        {
            if (!Enabled)
                return;
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>As AndroidX's: the layout takes the space it is offered and its content fills it.</summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
            foreach (var child in Children.Where(c => c.Visibility != ViewStates.Gone))
                child.Measure(MeasureSpec.MakeMeasureSpec(System.Math.Max(0, MeasuredWidth - PaddingLeft - PaddingRight), MeasureSpecMode.Exactly),
                    MeasureSpec.MakeMeasureSpec(System.Math.Max(0, MeasuredHeight - PaddingTop - PaddingBottom), MeasureSpecMode.Exactly));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutStacked(l, t, r, b);
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        readonly HashSet<int> _open = new HashSet<int>();

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<DrawerStateChangedEventArgs> DrawerStateChanged;

        public void OpenDrawer(int gravity) { if (_open.Add(gravity)) RaiseDrawerStateChanged(); }
        public void CloseDrawer(int gravity) { if (_open.Remove(gravity)) RaiseDrawerStateChanged(); }
        public void CloseDrawers() { if (_open.Count > 0) { _open.Clear(); RaiseDrawerStateChanged(); } }

        /// <summary>A drawer settles at once here (no dragging): the state reported is idle (0).</summary>
        void RaiseDrawerStateChanged() => DrawerStateChanged?.Invoke(this, new DrawerStateChangedEventArgs(0));

        public class DrawerStateChangedEventArgs : EventArgs
        {
            public DrawerStateChangedEventArgs(int newState) => NewState = newState;
            public int NewState { get; }
        }
        public bool IsDrawerOpen(int gravity) => _open.Contains(gravity);
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutStacked(l, t, r, b);
    }
}

namespace AndroidX.ViewPager2.Widget
{
    /// <summary>A pager that shows one page at a time: keeps the current item, orientation and swipe setting.</summary>
    public class ViewPager2 : FrameLayout
    {
        public const int OrientationHorizontal = 0;
        public const int OrientationVertical = 1;

        public ViewPager2(Context context) : base(context) { }
        public ViewPager2(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager2(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Any value is kept as given; AndroidX's ViewPager2 clamps it to the adapter's item range
        /// and ignores it when the adapter is null or empty.
        /// </summary>
        public int CurrentItem { get; set; }
        public int Orientation { get; set; }
        public bool UserInputEnabled { get; set; } = true;
        public int OffscreenPageLimit { get; set; } = -1;

        /// <summary>
        /// smoothScroll is ignored, and no page-change callback is raised.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll) => CurrentItem = item;
    }
}
