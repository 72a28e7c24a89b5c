// Stands in for Android.Views input and window types (Mono.Android): MotionEvent, KeyEvent, Keycode, GravityFlags, ActionMode, IMenu/IMenuItem, Window, WindowInsets, WindowManager, Display, GestureDetector and ContextThemeWrapper.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Color = Android.Graphics.Color;
using Point = Android.Graphics.Point;
using Rect = Android.Graphics.Rect;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android.Views input and window types for a single-pointer touch screen. A Window
    /// owns a DecorFrame that holds the content view; once attached, a layout request posts one
    /// traversal to the main looper, which measures and lays out the tree at the size of the
    /// context's DisplayMetrics and then fires the global-layout observers. ActionMode.Start runs
    /// the callback's create and prepare steps over a plain Menu, and GestureDetector turns fed
    /// MotionEvents into down, scroll, tap and fling calls.
    /// </summary>
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterHorizontal = 1, CenterVertical = 16, Center = 17,
        FillHorizontal = 7, FillVertical = 112, Fill = 119, Start = 8388611, End = 8388613, ClipHorizontal = 8, ClipVertical = 128,
        HorizontalGravityMask = 7, VerticalGravityMask = 112, RelativeLayoutDirection = 8388608,
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, HoverMove = 7, Scroll = 8, HoverEnter = 9, HoverExit = 10, Mask = 255 }

    public sealed class MotionEvent : InputEvent
    {
        float _x, _y;

        MotionEvent(long downTime, long eventTime, MotionEventActions action, float x, float y, float rawX, float rawY)
        {
            DownTime = downTime; EventTime = eventTime; Action = action; _x = x; _y = y; RawX = rawX; RawY = rawY;
        }

        public MotionEventActions Action { get; set; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public int ActionIndex => 0;
        public long DownTime { get; }
        public long EventTime { get; }
        public float RawX { get; }
        public float RawY { get; }
        public float X => _x;
        public float Y => _y;
        /// <summary>
        /// Only one pointer exists here: its count is 1, its id 0, and every pointer index gives
        /// the same coordinates, unlike Android's multi-touch events.
        /// </summary>
        public int PointerCount => 1;
        public MetaKeyStates MetaState => 0;

        public float GetX() => _x;
        public float GetY() => _y;
        public float GetX(int pointerIndex) => _x;
        public float GetY(int pointerIndex) => _y;
        public int GetPointerId(int pointerIndex) => 0;
        public void SetLocation(float x, float y) { _x = x; _y = y; }
        public void OffsetLocation(float deltaX, float deltaY) { _x += deltaX; _y += deltaY; }
        public void Recycle() { }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) => new MotionEvent(downTime, eventTime, action, x, y, x, y);
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(downTime, eventTime, action, x, y, x, y);
        public static MotionEvent Obtain(MotionEvent o) => new MotionEvent(o.DownTime, o.EventTime, o.Action, o._x, o._y, o.RawX, o.RawY);
    }

    public abstract class InputEvent : Java.Lang.Object
    {
        public int DeviceId => 0;
        /// <summary>
        /// Every event, key events included, reports device 0 and a touchscreen source here, unlike
        /// Android, where both come from the sending device.
        /// </summary>
        public InputSourceType Source => InputSourceType.Touchscreen;
    }

    [Flags]
    public enum InputSourceType { Keyboard = 257, Touchscreen = 4098, Mouse = 8194 }

    [Flags]
    public enum MetaKeyStates { None = 0, ShiftOn = 1, AltOn = 2, CtrlOn = 4096 }

    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    public enum Keycode
    {
        Unknown = 0, Back = 4, Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
        DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22, DpadCenter = 23, A = 29, Comma = 55, Period = 56, Tab = 61, Space = 62,
        Enter = 66, Del = 67, Minus = 69, Menu = 82, Search = 84, Escape = 111, ForwardDel = 112, NumpadEnter = 160,
    }

    public class KeyEvent : InputEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public int RepeatCount => 0;
        public MetaKeyStates MetaState => MetaKeyStates.None;
        /// <summary>
        /// Maps only letter and digit codes, so A + 2 gives 'c' (99) and Num5 gives '5'; every
        /// other key, Space included, gives 0 here, unlike Android's key map, which gives 32 for
        /// Space.
        /// </summary>
        public int UnicodeChar => KeyCode >= Keycode.A && KeyCode < Keycode.A + 26 ? 'a' + (KeyCode - Keycode.A) : KeyCode >= Keycode.Num0 && KeyCode <= Keycode.Num9 ? '0' + (KeyCode - Keycode.Num0) : 0;
        public bool IsShiftPressed => false;
        public bool IsCanceled => false;
        public bool IsTracking => false;
        public bool IsLongPress => false;
        public KeyEventDispatcherState DispatcherState => null;
        public void StartTracking() { }
    }

    public class KeyEventDispatcherState : Java.Lang.Object
    {
        public void StartTracking(KeyEvent e, Java.Lang.Object target) { }
    }

    public enum ActionModeType { Primary = 0, Floating = 1 }

    public abstract class ActionMode : Java.Lang.Object
    {
        public abstract IMenu Menu { get; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ActionModeType Type { get; set; }
        public abstract void Finish();
        public virtual void Invalidate() { }
        public virtual void InvalidateContentRect() { }
        public MenuInflater MenuInflater => new MenuInflater();

        /// <summary>Starts an action mode for a view: the callback builds the menu; a host or test picks an item with Click.</summary>
        internal static ActionMode Start(View view, ICallback callback, ActionModeType type)
        {
            var mode = new SimpleActionMode(callback) { Type = type };
            if (!callback.OnCreateActionMode(mode, mode.Menu))
                return null;
            callback.OnPrepareActionMode(mode, mode.Menu);
            return mode;
        }

        public interface ICallback : IJavaObject, IDisposable
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);
            bool OnCreateActionMode(ActionMode mode, IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }

        public abstract class Callback2 : Java.Lang.Object, ICallback
        {
            public abstract bool OnActionItemClicked(ActionMode mode, IMenuItem item);
            public abstract bool OnCreateActionMode(ActionMode mode, IMenu menu);
            public abstract void OnDestroyActionMode(ActionMode mode);
            public abstract bool OnPrepareActionMode(ActionMode mode, IMenu menu);
            public virtual void OnGetContentRect(ActionMode mode, View view, Rect outRect) => outRect.Set(0, 0, view.Width, view.Height);
        }

        sealed class SimpleActionMode : ActionMode
        {
            readonly ICallback _callback;
            readonly Menu _menu = new Menu();

            public SimpleActionMode(ICallback callback) { _callback = callback; }

            public override IMenu Menu => _menu;
            public override void Finish() => _callback.OnDestroyActionMode(this);
            public bool Click(IMenuItem item) => _callback.OnActionItemClicked(this, item);
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing here, so the menu is left as it was, unlike Android, which adds the items
        /// of the menu resource.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu) { }
    }

    public interface IMenu : IJavaObject, IDisposable
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(string title);
        IMenuItem Add(Java.Lang.ICharSequence title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);
        void RemoveItem(int id);
        void RemoveGroup(int groupId);
        void Clear();
        bool HasVisibleItems { get; }
    }

    public interface IMenuItem : IJavaObject, IDisposable
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        Drawable Icon { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum);
        void SetShowAsAction(ShowAsAction actionEnum);
    }

    [Flags]
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    /// <summary>A plain menu: items in order of addition, kept with their titles, ids and states.</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        readonly List<MenuItem> _items = new List<MenuItem>();

        public int Size() => _items.Count;
        public IMenuItem GetItem(int index) => _items[index];
        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(Java.Lang.ICharSequence title) => Add(0, 0, 0, title?.ToString());
        public IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title) => Add(groupId, itemId, order, title?.ToString());
        /// <summary>
        /// Items keep the order in which they were added, and the order argument is only stored,
        /// unlike Android, which places items by their order value.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(groupId, itemId, order, title);
            _items.Add(item);
            return item;
        }
        public void RemoveItem(int id) => _items.RemoveAll(i => i.ItemId == id);
        public void RemoveGroup(int groupId) => _items.RemoveAll(i => i.GroupId == groupId);
        public void Clear() => _items.Clear();
        public bool HasVisibleItems => _items.Any(i => i.IsVisible);
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int groupId, int itemId, int order, string title) { GroupId = groupId; ItemId = itemId; Order = order; Title = title; }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string Title { get; private set; }
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(Title ?? "");
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public Drawable Icon { get; private set; }
        public ShowAsAction ShowAsAction { get; private set; }
        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence title) { Title = title?.ToString(); return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = Android.App.Application.Context?.Resources.GetDrawable(iconRes); return this; }
        public IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum) { ShowAsAction = actionEnum; return this; }
        public void SetShowAsAction(ShowAsAction actionEnum) => ShowAsAction = actionEnum;
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2, NotFocusable = 8, NotTouchable = 16, NotTouchModal = 32, KeepScreenOn = 128, LayoutNoLimits = 512, Fullscreen = 1024,
        ForceNotFullscreen = 2048, Secure = 8192, TranslucentStatus = 67108864, TranslucentNavigation = 134217728, DrawsSystemBarBackgrounds = int.MinValue,
        AltFocusableIm = 131072, ShowWhenLocked = 524288, TurnScreenOn = 2097152,
    }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

    public enum WindowFeatures { NoTitle = 1, ActionBar = 8, ActionBarOverlay = 9 }

    [Flags]
    public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

    /// <summary>An activity's or dialog's window: its decor view holds the content view.</summary>
    public class Window : Java.Lang.Object
    {
        readonly DecorFrame _decor;

        public Window(Context context)
        {
            Context = context;
            _decor = new DecorFrame(context, this);
        }

        public Context Context { get; }
        public View DecorView => _decor;
        public View CurrentFocus => _decor.FindFocus();
        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public Color StatusBarColor { get; private set; }
        public Color NavigationBarColor { get; private set; }
        public Drawable BackgroundDrawable { get; private set; }
        public IWindowManager WindowManager => (IWindowManager)Context.GetSystemService(Android.Content.Context.WindowService);
        public ICallback Callback { get; set; }
        internal ViewGroup ContentParent => _decor;

        public View FindViewById(int id) => _decor.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => _decor.FindViewById<T>(id);
        public void SetContentView(View view) { _decor.RemoveAllViews(); if (view != null) _decor.AddView(view, new ViewGroup.LayoutParams(-1, -1)); }
        public void SetContentView(View view, ViewGroup.LayoutParams @params) { _decor.RemoveAllViews(); _decor.AddView(view, @params); }
        public void SetContentView(int layoutResID) => SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null));
        public void AddContentView(View view, ViewGroup.LayoutParams @params) => _decor.AddView(view, @params);
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;
        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;
        public void SetBackgroundDrawableResource(int resId) => BackgroundDrawable = Context.Resources.GetDrawable(resId);
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;
        public void SetDimAmount(float amount) => Attributes.DimAmount = amount;
        public bool RequestFeature(WindowFeatures featureId) => true;
        public void SetWindowAnimations(int resId) { }
        public void SetElevation(float elevation) { }
        public void SetDecorFitsSystemWindows(bool decorFitsSystemWindows) { }
        public WindowInsetsController InsetsController { get; } = new WindowInsetsController();

        internal void Attach() { _decor.DispatchAttached(true); _decor.RequestLayout(); }
        internal void Detach() => _decor.DispatchAttached(false);

        public interface ICallback : IJavaObject, IDisposable
        {
            bool DispatchTouchEvent(MotionEvent e);
        }

        sealed class DecorFrame : ViewGroup
        {
            readonly Window _window;

            bool _scheduled, _traversing;
            int _chained;

            public DecorFrame(Context context, Window window) : base(context) { _window = window; }

            protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutStacked(l, t, r, b);

            /// <summary>As the window's view root does: a layout asked for while attached runs as one pass on the main
            /// looper, measuring and laying the views out at the phone's screen size, then telling the tree observer. A view
            /// that asks again from inside each pass gets a few more, not endless ones.</summary>
            public override void RequestLayout()
            {
                if (!IsAttachedToWindow || _scheduled || Looper.MainLooper == null)
                    return;
                // Counts requests made in a row during traversals and resets to 0 otherwise: a
                // first request posts a pass, requests from inside the following passes reach
                // counts 1 to 4 and post more, and the fifth in a row is dropped, unlike Android,
                // which schedules a traversal for each request.
                _chained = _traversing ? _chained + 1 : 0;
                if (_chained > 4)
                    return;
                _scheduled = true;
                new Handler(Looper.MainLooper).Post(Traverse);
            }

            void Traverse()
            {
                _scheduled = false;
                if (!IsAttachedToWindow)
                    return;
                var screen = Resources.DisplayMetrics;
                _traversing = true;
                try
                {
                    Measure(MeasureSpec.MakeMeasureSpec(screen.WidthPixels, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(screen.HeightPixels, MeasureSpecMode.Exactly));
                    Layout(0, 0, screen.WidthPixels, screen.HeightPixels);
                    ViewTreeObserver.DispatchOnGlobalLayout();
                }
                finally
                {
                    _traversing = false;
                }
            }

            public override ActionMode StartActionModeForChild(View originalView, ActionMode.ICallback callback, ActionModeType type) => ActionMode.Start(originalView, callback, type);
        }
    }

    /// <summary>A window's insets: of them, whether the soft keyboard (IME) is shown over it.</summary>
    public class WindowInsets : Java.Lang.Object
    {
        readonly bool _imeVisible;

        public WindowInsets(bool imeVisible) { _imeVisible = imeVisible; }

        /// <summary>
        /// Only the IME type can be reported visible; any other mask gives false here, unlike
        /// Android, where status and navigation bars usually count as visible.
        /// </summary>
        public bool IsVisible(int typeMask) => (typeMask & Type.Ime()) != 0 && _imeVisible;

        public static class Type
        {
            public static int Ime() => 8;
        }
    }

    public class WindowInsetsController : Java.Lang.Object
    {
        public void SetSystemBarsAppearance(int appearance, int mask) { }
        public void Hide(int types) { }
        public void Show(int types) { }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public WindowManagerLayoutParams(int w, int h) : base(w, h) { }

        public GravityFlags Gravity { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public float DimAmount { get; set; }
        public float Alpha { get; set; } = 1f;
        public WindowManagerFlags Flags { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public int WindowAnimations { get; set; }
        public WindowManagerTypes Type { get; set; }
        public string Title { get; set; }
    }

    public enum WindowManagerTypes { ApplicationPanel = 1000, Application = 2, ApplicationOverlay = 2038 }

    public interface IWindowManager : IViewManager
    {
        Display DefaultDisplay { get; }
        WindowMetrics CurrentWindowMetrics { get; }
    }

    public class WindowManager : Java.Lang.Object, IWindowManager
    {
        readonly List<View> _views = new List<View>();

        public Display DefaultDisplay { get; } = new Display();
        public WindowMetrics CurrentWindowMetrics => new WindowMetrics(new Rect(0, 0, DefaultDisplay.Width, DefaultDisplay.Height));
        public IReadOnlyList<View> Views => _views;
        public void AddView(View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; _views.Add(view); view.DispatchAttached(true); }
        /// <summary>
        /// A view that was never added is ignored here, unlike Android, which throws
        /// IllegalArgumentException.
        /// </summary>
        public void RemoveView(View view) { if (_views.Remove(view)) view.DispatchAttached(false); }
        public void RemoveViewImmediate(View view) => RemoveView(view);
        public void UpdateViewLayout(View view, ViewGroup.LayoutParams @params) => view.LayoutParameters = @params;
    }

    public class WindowMetrics : Java.Lang.Object
    {
        public WindowMetrics(Rect bounds) { Bounds = bounds; }
        public Rect Bounds { get; }
    }

    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    /// <summary>The device's screen: size in pixels from the system DisplayMetrics.</summary>
    public class Display : Java.Lang.Object
    {
        Android.Util.DisplayMetrics M => Android.Content.Res.Resources.System.DisplayMetrics;

        public int Width => M.WidthPixels;
        public int Height => M.HeightPixels;
        /// <summary>
        /// Guessed from the metrics, with a screen wider than tall giving Rotation90, unlike
        /// Android, which reports the turn from the display's natural orientation.
        /// </summary>
        public SurfaceOrientation Rotation => M.WidthPixels > M.HeightPixels ? SurfaceOrientation.Rotation90 : SurfaceOrientation.Rotation0;
        public int DisplayId => 0;
        public float RefreshRate => 60f;
        public void GetSize(Point outSize) => outSize.Set(Width, Height);
        public void GetRealSize(Point outSize) => outSize.Set(Width, Height);
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) => outMetrics.SetTo(M);
        public void GetRealMetrics(Android.Util.DisplayMetrics outMetrics) => outMetrics.SetTo(M);
        public void GetRectSize(Rect outSize) => outSize.Set(0, 0, Width, Height);
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() : base(null) { }
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { ThemeResId = themeResId; }
        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ThemeResId { get; private set; }
        public virtual void SetTheme(int resid) => ThemeResId = resid;
    }

    /// <summary>Detects taps, long presses, scrolls and flings from the touch events fed to OnTouchEvent.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener _listener;
        MotionEvent _down;
        bool _scrolling;

        public GestureDetector(IOnGestureListener listener) { _listener = listener; }
        public GestureDetector(Context context, IOnGestureListener listener) { _listener = listener; }
        public GestureDetector(Context context, IOnGestureListener listener, Android.OS.Handler handler) { _listener = listener; }

        public bool IsLongpressEnabled { get; set; } = true;

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _down = MotionEvent.Obtain(e);
                    _scrolling = false;
                    return _listener.OnDown(e);
                case MotionEventActions.Move when _down != null:
                    // Distances run from the down event to this one, not from the previous move as
                    // in Android, so each OnScroll call gets the total so far.
                    float dx = _down.GetX() - e.GetX(), dy = _down.GetY() - e.GetY();
                    // The fixed threshold of 8 pixels on |dx| + |dy| stands in for Android's touch
                    // slop from ViewConfiguration: moving 5 right and 2 down sums to 7 and gives
                    // false.
                    if (!_scrolling && System.Math.Abs(dx) + System.Math.Abs(dy) < 8)
                        return false;
                    _scrolling = true;
                    return _listener.OnScroll(_down, e, dx, dy);
                case MotionEventActions.Up when _down != null:
                    var handled = false;
                    if (!_scrolling)
                    {
                        handled = _listener.OnSingleTapUp(e);
                        // The tap is confirmed right at the up event, without Android's wait for a
                        // second tap; OnLongPress, OnShowPress and the double-tap calls never fire
                        // here.
                        if (_listener is IOnDoubleTapListener d)
                            handled |= d.OnSingleTapConfirmed(e);
                    }
                    else
                    {
                        // Velocity is the average over the whole gesture, with at least 1 ms: a
                        // down at x 100, time 1000, and an up at x 400, time 1250, give 0.25 s and
                        // 1200 px/s. Any up after a scroll calls OnFling, unlike Android, which
                        // tracks recent motion and skips slow flings.
                        var seconds = System.Math.Max(1, e.EventTime - _down.EventTime) / 1000f;
                        handled = _listener.OnFling(_down, e, (e.GetX() - _down.GetX()) / seconds, (e.GetY() - _down.GetY()) / seconds);
                    }
                    _down = null;
                    return handled;
            }
            return false;
        }

        public interface IOnGestureListener : IJavaObject, IDisposable
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener : IJavaObject, IDisposable
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
        }
    }
}
