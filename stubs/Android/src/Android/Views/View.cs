// Stands in for Android.Views.View (Mono.Android): keeps what is set on it (id, visibility, enabled, padding, background, tags, listeners), raises its events (Click via PerformClick, Touch, FocusChange, LayoutChange) and measures and lays out plainly; nothing is drawn.
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;
using Color = Android.Graphics.Color;
using Paint = Android.Graphics.Paint;
using Rect = Android.Graphics.Rect;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }

    public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }

    public enum SoundEffects { Click = 0, NavigationLeft = 1, NavigationUp = 2, NavigationRight = 3, NavigationDown = 4 }

    public enum ImportantForAccessibility { Auto = 0, Yes = 1, No = 2, NoHideDescendants = 4 }

    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    [Flags]
    public enum SystemUiFlags { Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 256, LayoutHideNavigation = 512, LayoutFullscreen = 1024, Immersive = 2048, ImmersiveSticky = 4096, LightStatusBar = 8192 }

    [Flags]
    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

    public interface IViewParent : IJavaObject, IDisposable
    {
        IViewParent Parent { get; }
        void RequestLayout();
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
        void ClearChildFocus(View child);
        void RequestChildFocus(View child, View focused);
        ActionMode StartActionModeForChild(View originalView, ActionMode.ICallback callback);
        ActionMode StartActionModeForChild(View originalView, ActionMode.ICallback callback, ActionModeType type);
    }

    public partial class View : Java.Lang.Object, Drawable.ICallback
    {
        static int _nextGeneratedId = 1;
        Context _context;
        Drawable _background;
        ViewStates _visibility;
        bool _enabled = true;
        bool _focused;
        bool _attached;
        readonly Dictionary<int, Java.Lang.Object> _keyedTags = new Dictionary<int, Java.Lang.Object>();
        readonly List<IOnLayoutChangeListener> _layoutListeners = new List<IOnLayoutChangeListener>();
        IOnClickListener _clickListener;
        IOnLongClickListener _longClickListener;
        IOnTouchListener _touchListener;
        IOnFocusChangeListener _focusListener;
        IOnKeyListener _keyListener;
        ViewTreeObserver _treeObserver;

        public View(Context context) { _context = context; }
        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            _context = context;
            if (attrs is XmlAttributes xml)
                ApplyAttributes(xml);
        }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>Takes the attributes of an inflated layout element (android:id, text, visibility ...).</summary>
        protected internal virtual void ApplyAttributes(XmlAttributes attrs)
        {
            if (attrs.Get("id") is string id)
                Id = attrs.ResolveId(id);
            if (attrs.Get("visibility") is string v)
                _visibility = v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (attrs.Get("enabled") is string e)
                _enabled = e != "false";
            if (attrs.Get("tag") is string tag)
                Tag = new Java.Lang.String(attrs.ResolveString(tag));
            if (attrs.Get("contentDescription") is string cd)
                ContentDescription = attrs.ResolveString(cd);
            if (attrs.Get("clickable") is string c)
                Clickable = c == "true";
            if (attrs.Get("focusable") is string f)
                Focusable = f == "true";
            if (attrs.Get("alpha") is string a)
                Alpha = float.Parse(a, System.Globalization.CultureInfo.InvariantCulture);
            if (attrs.Get("minHeight") is string mh)
                MinimumHeight = attrs.Dimension(mh);
            if (attrs.Get("minWidth") is string mw)
                MinimumWidth = attrs.Dimension(mw);
            if (attrs.Get("background") is string bg)
                _background = attrs.Drawable(bg);
            var p = attrs.Get("padding") is string pad ? attrs.Dimension(pad) : -1;
            SetPadding(attrs.Dim("paddingLeft", attrs.Dim("paddingStart", attrs.Dim("paddingHorizontal", p))), attrs.Dim("paddingTop", attrs.Dim("paddingVertical", p)),
                attrs.Dim("paddingRight", attrs.Dim("paddingEnd", attrs.Dim("paddingHorizontal", p))), attrs.Dim("paddingBottom", attrs.Dim("paddingVertical", p)));
        }

        public Context Context => _context ??= Android.App.Application.Context;
        public Resources Resources => Context?.Resources ?? Resources.System;
        public virtual int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public virtual string ContentDescription { get; set; }
        public IViewParent Parent { get; internal set; }
        public View RootView { get { var v = this; while (v.Parent is View p) v = p; return v; } }
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        /// <summary>
        /// A new Handler on the main looper is returned on every call, whether the view is attached
        /// or not. Android returns the window's handler, and null while the view is detached.
        /// </summary>
        public Handler Handler => new Handler(Looper.MainLooper);
        /// <summary>
        /// While attached, each call returns a new Binder, so two tokens of one window are never
        /// the same object. Android returns one token for every view of a window.
        /// </summary>
        public IBinder WindowToken => _attached ? new Binder() : null;
        public bool IsAttachedToWindow => _attached;
        /// <summary>An attached view shares its window's observer, as on Android.</summary>
        public ViewTreeObserver ViewTreeObserver => _attached && RootView != this ? RootView.ViewTreeObserver : _treeObserver ??= new ViewTreeObserver();
        /// <summary>The insets of the window this view is attached to: the device's soft keyboard shown or not.</summary>
        public WindowInsets RootWindowInsets => _attached
            ? new WindowInsets((Context?.GetSystemService(Android.Content.Context.InputMethodService) as InputMethods.InputMethodManager)?.IsSoftInputShown == true)
            : null;

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility == value)
                    return;
                _visibility = value;
                OnVisibilityChanged(this, value);
                if (this is ViewGroup g)
                    g.DispatchVisibility(this, value);
            }
        }

        public virtual bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                RefreshDrawableState();
            }
        }

        /// <summary>
        /// Only the visibility chain up to the topmost parent is checked, so a detached view whose
        /// chain is all Visible counts as shown. On Android, IsShown is false for a view not
        /// attached to a window.
        /// </summary>
        public bool IsShown
        {
            get
            {
                for (View v = this; v != null; v = v.Parent as View)
                    if (v._visibility != ViewStates.Visible)
                        return false;
                return true;
            }
        }

        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool IsFocused => _focused;
        public virtual bool HasFocus => _focused;
        public bool Selected { get => _selected; set { _selected = value; RefreshDrawableState(); } }
        bool _selected;
        public bool Activated { get => _activated; set { _activated = value; RefreshDrawableState(); } }
        bool _activated;
        public bool Pressed { get => _pressed; set { _pressed = value; RefreshDrawableState(); } }
        bool _pressed;
        public bool SoundEffectsEnabled { get; set; } = true;
        public bool HapticFeedbackEnabled { get; set; } = true;
        public bool Focused => _focused;
        public bool Hovered { get; set; }
        public float Alpha { get; set; } = 1f;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float TranslationZ { get; set; }
        public float Elevation { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float Rotation { get; set; }
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public int MinimumHeight { get; private set; }
        public int MinimumWidth { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        /// <summary>
        /// Start and end padding always map to left and right, whatever the LayoutDirection. On
        /// Android they swap in right-to-left layouts.
        /// </summary>
        public int PaddingStart => PaddingLeft;
        public int PaddingEnd => PaddingRight;
        public TextAlignment TextAlignment { get; set; }
        public LayoutDirection LayoutDirection { get; set; }
        public ImportantForAccessibility ImportantForAccessibility { get; set; }
        public bool ClipToOutline { get; set; }
        public Drawable Foreground { get; set; }
        public ColorStateList ForegroundTintList { get; set; }
        public GravityFlags ForegroundGravity { get; set; }
        public void SetForegroundGravity(GravityFlags gravity) => ForegroundGravity = gravity;
        public Bitmap DrawingCache => GetDrawingCache(false);

        /// <summary>The view as a bitmap: its size, blank (nothing is drawn) but for what Draw paints on a bitmap canvas.</summary>
        public Bitmap GetDrawingCache(bool autoScale)
        {
            // A zero-size view still yields a 1x1 bitmap here. Android's drawing cache is null for
            // a view with no width or height.
            var bitmap = Bitmap.CreateBitmap(System.Math.Max(1, Width), System.Math.Max(1, Height), Bitmap.Config.Argb8888);
            Draw(new Canvas(bitmap));
            return bitmap;
        }
        public void BuildDrawingCache() { }
        public void DestroyDrawingCache() { }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool FitsSystemWindows { get; private set; }
        public ViewOutlineProvider OutlineProvider { get; set; }
        public LayerType LayerType { get; private set; }
        public bool DrawingCacheEnabled { get; set; }
        public Android.Views.Animations.Animation Animation { get; private set; }
        public bool KeepScreenOn { get; set; }
        public bool WillNotDraw { get; private set; }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        /// <summary>
        /// These carry no measured-state bits and equal the plain size. Android packs
        /// MEASURED_STATE_TOO_SMALL into the high bits of the AndState values.
        /// </summary>
        public int MeasuredWidthAndState => MeasuredWidth;
        public int MeasuredHeightAndState => MeasuredHeight;

        public virtual float GetX() => Left + TranslationX;
        public virtual float GetY() => Top + TranslationY;
        public virtual float GetZ() => Elevation + TranslationZ;
        public virtual void SetX(float x) => TranslationX = x - Left;
        public virtual void SetY(float y) => TranslationY = y - Top;
        public virtual void SetZ(float z) => TranslationZ = z - Elevation;

        public Drawable Background { get => _background; set => SetBackgroundDrawable(value); }
        public virtual void SetBackgroundColor(Color color) => SetBackgroundDrawable(new ColorDrawable(color));
        public virtual void SetBackgroundResource(int resid) => SetBackgroundDrawable(resid == 0 ? null : Resources.GetDrawable(resid));
        public virtual void SetBackgroundDrawable(Drawable d)
        {
            // The replaced background keeps this view as its callback. Android clears the callback
            // of the drawable it replaces.
            _background = d;
            if (d != null)
            {
                d.Callback = this;
                d.SetState(GetDrawableState());
            }
        }
        public ColorStateList BackgroundTintList { get; set; }

        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public virtual void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);
        public void SetMinimumHeight(int minHeight) { MinimumHeight = minHeight; RequestLayout(); }
        public void SetMinimumWidth(int minWidth) { MinimumWidth = minWidth; RequestLayout(); }
        public void SetFitsSystemWindows(bool fitSystemWindows) => FitsSystemWindows = fitSystemWindows;
        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;
        public void SetWillNotDraw(bool willNotDraw) => WillNotDraw = willNotDraw;
        public void SetTag(int key, Java.Lang.Object tag) => _keyedTags[key] = tag;
        public Java.Lang.Object GetTag(int key) => _keyedTags.TryGetValue(key, out var t) ? t : null;
        public void SetOutlineProvider(ViewOutlineProvider provider) => OutlineProvider = provider;

        /// <summary>
        /// With the counter starting at 1, the first id handed out is 2, and the count never wraps.
        /// Android hands out 1 first and wraps back to 1 after 0x00FFFFFF.
        /// </summary>
        public static int GenerateViewId() => Interlocked.Increment(ref _nextGeneratedId);

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;
        /// <summary>
        /// A view whose Id is still -1 matches a search for -1 here. Android's FindViewById returns
        /// null at once for View.NoId (-1).
        /// </summary>
        internal virtual View FindViewTraversal(int id) => id == Id ? this : null;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => tag != null && Equals(tag, Tag) ? this : null;

        // Clicks, long clicks and touches.
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;
        public event EventHandler<ViewDetachedFromWindowEventArgs> ViewDetachedFromWindow;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        public void SetOnClickListener(IOnClickListener l) { _clickListener = l; Clickable = true; }
        public void SetOnLongClickListener(IOnLongClickListener l) { _longClickListener = l; LongClickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) => _touchListener = l;
        public void SetOnFocusChangeListener(IOnFocusChangeListener l) => _focusListener = l;
        public void SetOnKeyListener(IOnKeyListener l) => _keyListener = l;
        public IOnFocusChangeListener OnFocusChangeListener { get => _focusListener; set => _focusListener = value; }
        public void AddOnLayoutChangeListener(IOnLayoutChangeListener l) => _layoutListeners.Add(l);
        public void RemoveOnLayoutChangeListener(IOnLayoutChangeListener l) => _layoutListeners.Remove(l);
        public bool HasOnClickListeners => _clickListener != null || Click != null;

        public virtual bool PerformClick()
        {
            var handled = false;
            // Click handlers and a listener from SetOnClickListener both run, handlers first, and
            // only the listener plays the click sound. In Mono.Android the Click event is itself
            // carried by the single OnClickListener, so setting one replaces the other.
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
                handled = true;
            }
            if (_clickListener != null)
            {
                PlaySoundEffect(SoundEffects.Click);
                _clickListener.OnClick(this);
                handled = true;
            }
            return handled;
        }

        public bool CallOnClick() => PerformClick();

        public virtual bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            if (LongClick != null)
            {
                LongClick(this, args);
                return args.Handled;
            }
            return _longClickListener?.OnLongClick(this) ?? false;
        }

        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => HapticFeedbackEnabled;
        public void PlaySoundEffect(SoundEffects soundConstant) { }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (!_enabled)
                return Clickable;
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                    return true;
            }
            else if (_touchListener != null && _touchListener.OnTouch(this, e))
            {
                return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!_enabled || !(Clickable || LongClickable || HasOnClickListeners))
                return false;
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    Pressed = true;
                    break;
                // Move events are not handled and the pointer position is never checked, so
                // lifting outside the view after pressing still clicks. Android cancels the press
                // once the pointer leaves the view.
                case MotionEventActions.Up:
                    if (Pressed)
                    {
                        Pressed = false;
                        PerformClick();
                    }
                    break;
                case MotionEventActions.Cancel:
                    Pressed = false;
                    break;
            }
            return true;
        }

        public virtual bool OnGenericMotionEvent(MotionEvent e) => false;

        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (KeyPress != null)
            {
                var args = new KeyEventArgs(true, e.KeyCode, e);
                KeyPress(this, args);
                if (args.Handled)
                    return true;
            }
            if (_keyListener != null && _keyListener.OnKey(this, e.KeyCode, e))
                return true;
            return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e) => false;
        public virtual bool DispatchKeyEventPreIme(KeyEvent e) => OnKeyPreIme(e.KeyCode, e);

        // Focus.
        public bool RequestFocus() => RequestFocus(FocusSearchDirection.Down, null);
        public bool RequestFocus(FocusSearchDirection direction) => RequestFocus(direction, null);
        public virtual bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            // Focusable, FocusableInTouchMode and the ancestors' visibility are not checked, so
            // any visible, enabled view takes focus here. Android refuses focus to a view that is
            // not focusable.
            if (_visibility != ViewStates.Visible || !_enabled)
                return false;
            if (this is ViewGroup g && g.DescendantFocusability == DescendantFocusability.BlockDescendants)
                return SetFocused(true);
            var current = RootView.FindFocus();
            if (current == this)
                return true;
            current?.SetFocused(false);
            return SetFocused(true);
        }

        public virtual void ClearFocus() => SetFocused(false);
        public virtual View FindFocus() => _focused ? this : null;
        /// <summary>
        /// No next view is searched for, unlike Android, which finds the nearest focusable view in
        /// that direction.
        /// </summary>
        public View FocusSearch(FocusSearchDirection direction) => null;

        bool SetFocused(bool focused)
        {
            if (_focused == focused)
                return true;
            _focused = focused;
            RefreshDrawableState();
            // The direction passed is always Forward, whereas Android passes the direction of the
            // focus request.
            OnFocusChanged(focused, FocusSearchDirection.Forward, null);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(focused));
            _focusListener?.OnFocusChange(this, focused);
            return true;
        }

        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect) { }

        // Drawable state.
        public int[] GetDrawableState() => OnCreateDrawableState(0);

        protected virtual int[] OnCreateDrawableState(int extraSpace)
        {
            var states = new List<int>();
            if (_enabled) states.Add(Android.Resource.Attribute.StateEnabled);
            if (_focused) states.Add(Android.Resource.Attribute.StateFocused);
            if (_pressed) states.Add(Android.Resource.Attribute.StatePressed);
            if (_selected) states.Add(Android.Resource.Attribute.StateSelected);
            if (_activated) states.Add(Android.Resource.Attribute.StateActivated);
            if (this is Android.Widget.ICheckable c && c.Checked) states.Add(Android.Resource.Attribute.StateChecked);
            return states.Concat(new int[extraSpace]).ToArray();
        }

        /// <summary>
        /// The extra states are written from the first 0 entry onward, and those that don't fit are
        /// dropped, where Android throws. Example: base {enabled, 0} with additional {checked,
        /// selected} gives {enabled, checked}.
        /// </summary>
        protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
        {
            var i = Array.IndexOf(baseState, 0);
            if (i < 0)
                i = baseState.Length;
            var result = baseState.Take(i).Concat(additionalState).ToArray();
            Array.Copy(result, baseState, System.Math.Min(result.Length, baseState.Length));
            return baseState;
        }

        public void RefreshDrawableState() => DrawableStateChanged();
        protected virtual void DrawableStateChanged() => _background?.SetState(GetDrawableState());
        public virtual void InvalidateDrawable(Drawable who) { }

        // Measure and layout.
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            => SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));

        protected int SuggestedMinimumWidth => System.Math.Max(MinimumWidth, _background?.IntrinsicWidth ?? 0);
        protected int SuggestedMinimumHeight => System.Math.Max(MinimumHeight, _background?.IntrinsicHeight ?? 0);

        public static int GetDefaultSize(int size, int measureSpec) => MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);

        public static int ResolveSize(int size, int measureSpec)
        {
            var specSize = MeasureSpec.GetSize(measureSpec);
            return MeasureSpec.GetMode(measureSpec) switch
            {
                MeasureSpecMode.AtMost => System.Math.Min(size, specSize),
                MeasureSpecMode.Exactly => specSize,
                _ => size,
            };
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }

        public void Layout(int l, int t, int r, int b)
        {
            int oldL = Left, oldT = Top, oldR = Right, oldB = Bottom;
            var changed = l != oldL || t != oldT || r != oldR || b != oldB;
            Left = l; Top = t; Right = r; Bottom = b;
            if (changed && (r - l != oldR - oldL || b - t != oldB - oldT))
                OnSizeChanged(r - l, b - t, oldR - oldL, oldB - oldT);
            // OnLayout, the LayoutChange event and every layout-change listener run on each call,
            // even when the bounds are unchanged. Android runs them only when the bounds changed
            // or a layout was requested.
            OnLayout(changed, l, t, r, b);
            LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, t, r, b, oldL, oldT, oldR, oldB));
            foreach (var listener in _layoutListeners.ToList())
                listener.OnLayoutChange(this, l, t, r, b, oldL, oldT, oldR, oldB);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        public virtual void RequestLayout() => Parent?.RequestLayout();
        public bool IsLayoutRequested => false;
        public void ForceLayout() { }
        public void Invalidate() { }
        public void Invalidate(Rect dirty) { }
        public void PostInvalidate() { }
        public void PostInvalidateOnAnimation() { }
        public virtual void Draw(Canvas canvas)
        {
            _background?.Draw(canvas);
            OnDraw(canvas);
            DispatchDraw(canvas);
        }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void DispatchDraw(Canvas canvas) { }
        protected virtual void OnFinishInflate() { }
        internal void FinishInflate() => OnFinishInflate();
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }
        protected virtual void OnConfigurationChanged(Configuration newConfig) { }
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) => ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, l, t, oldl, oldt));

        /// <summary>
        /// Screen and window positions are the same here. Android adds the window's own offset on
        /// screen.
        /// </summary>
        public void GetLocationOnScreen(int[] location) => GetLocationInWindow(location);
        public void GetLocationInWindow(int[] location)
        {
            float x = 0, y = 0;
            for (View v = this; v != null; v = v.Parent as View)
            {
                x += v.GetX() - (v == this ? 0 : v.ScrollX);
                y += v.GetY() - (v == this ? 0 : v.ScrollY);
            }
            location[0] = (int)x;
            location[1] = (int)y;
        }
        public bool GetGlobalVisibleRect(Rect r)
        {
            var loc = new int[2];
            GetLocationInWindow(loc);
            r.Set(loc[0], loc[1], loc[0] + Width, loc[1] + Height);
            // The rectangle is the view's full bounds in window coordinates, not clipped by its
            // parents as on Android, so a view scrolled out of its parent still reports itself
            // visible.
            return IsShown && Width > 0 && Height > 0;
        }
        public bool GetLocalVisibleRect(Rect r) { r.Set(0, 0, Width, Height); return IsShown; }
        public void GetDrawingRect(Rect outRect) => outRect.Set(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height);
        public void GetHitRect(Rect outRect) => outRect.Set(Left, Top, Right, Bottom);

        // Scrolling.
        public virtual void ScrollTo(int x, int y)
        {
            if (x == ScrollX && y == ScrollY)
                return;
            int oldX = ScrollX, oldY = ScrollY;
            ScrollX = x;
            ScrollY = y;
            OnScrollChanged(x, y, oldX, oldY);
        }
        public void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);
        public virtual bool CanScrollVertically(int direction) => false;
        public virtual bool CanScrollHorizontally(int direction) => false;

        // Attach / detach.
        internal void DispatchAttached(bool attached)
        {
            if (_attached == attached)
                return;
            _attached = attached;
            if (attached)
            {
                OnAttachedToWindow();
                ViewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs(this));
            }
            else
            {
                OnDetachedFromWindow();
                ViewDetachedFromWindow?.Invoke(this, new ViewDetachedFromWindowEventArgs(this));
            }
            if (this is ViewGroup g)
                foreach (var child in g.Children.ToList())
                    child.DispatchAttached(attached);
        }

        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }

        // Posting work to the UI thread.
        public bool Post(Action action) => Handler.Post(action);
        public bool Post(Java.Lang.IRunnable action) => Handler.Post(action);
        public bool PostDelayed(Action action, long delayMillis) => Handler.PostDelayed(action, delayMillis);
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) => Handler.PostDelayed(action, delayMillis);
        public bool RemoveCallbacks(Action action) { Looper.MainLooper.Remove(action); return true; }
        public bool RemoveCallbacks(Java.Lang.IRunnable action) { Looper.MainLooper.Remove(action); return true; }
        public void PostOnAnimation(Action action) => Post(action);

        // Animation.
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Animation = animation;
            animation?.Run(this);
        }
        public void ClearAnimation() => Animation = null;
        public void SetAnimation(Android.Views.Animations.Animation animation) => Animation = animation;

        public virtual void BringToFront() => (Parent as ViewGroup)?.BringChildToFront(this);

        public virtual ActionMode StartActionMode(ActionMode.ICallback callback) => StartActionMode(callback, ActionModeType.Primary);
        public virtual ActionMode StartActionMode(ActionMode.ICallback callback, ActionModeType type) => Parent?.StartActionModeForChild(this, callback, type);

        public virtual void OnWindowFocusChanged(bool hasWindowFocus) { }
        public virtual bool OnCheckIsTextEditor() => false;
        public virtual void OnInitializeAccessibilityNodeInfo(Android.Views.Accessibility.AccessibilityNodeInfo info) { }
        public void SendAccessibilityEvent(Android.Views.Accessibility.EventTypes eventType) { }
        public void AnnounceForAccessibility(string text) { }
        public void SetAccessibilityDelegate(AccessibilityDelegate @delegate) { }

        public override string ToString() => $"{GetType().Name}{{id={Id}}}";

        public interface IOnClickListener : IJavaObject, IDisposable
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener : IJavaObject, IDisposable
        {
            bool OnLongClick(View v);
        }

        public interface IOnTouchListener : IJavaObject, IDisposable
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnFocusChangeListener : IJavaObject, IDisposable
        {
            void OnFocusChange(View v, bool hasFocus);
        }

        public interface IOnKeyListener : IJavaObject, IDisposable
        {
            bool OnKey(View v, Keycode keyCode, KeyEvent e);
        }

        public interface IOnLayoutChangeListener : IJavaObject, IDisposable
        {
            void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
        }

        public class AccessibilityDelegate : Java.Lang.Object
        {
            public virtual void OnInitializeAccessibilityNodeInfo(View host, Android.Views.Accessibility.AccessibilityNodeInfo info) { }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        public class LayoutChangeEventArgs : EventArgs
        {
            public LayoutChangeEventArgs(int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
            {
                Left = left; Top = top; Right = right; Bottom = bottom; OldLeft = oldLeft; OldTop = oldTop; OldRight = oldRight; OldBottom = oldBottom;
            }
            public int Left { get; }
            public int Top { get; }
            public int Right { get; }
            public int Bottom { get; }
            public int OldLeft { get; }
            public int OldTop { get; }
            public int OldRight { get; }
            public int OldBottom { get; }
        }

        public class ViewAttachedToWindowEventArgs : EventArgs
        {
            public ViewAttachedToWindowEventArgs(View attachedView) { AttachedView = attachedView; }
            public View AttachedView { get; }
        }

        public class ViewDetachedFromWindowEventArgs : EventArgs
        {
            public ViewDetachedFromWindowEventArgs(View detachedView) { DetachedView = detachedView; }
            public View DetachedView { get; }
        }

        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY) { V = v; ScrollX = scrollX; ScrollY = scrollY; OldScrollX = oldScrollX; OldScrollY = oldScrollY; }
            public View V { get; }
            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
        }
    }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

    public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3, ContextClick = 6 }

    public class ViewOutlineProvider : Java.Lang.Object
    {
        /// <summary>
        /// Both shared providers have an empty GetOutline, so views that use them get no outline.
        /// Android's providers fill the outline from the background drawable or the view bounds.
        /// </summary>
        public static ViewOutlineProvider Background { get; } = new ViewOutlineProvider();
        public static ViewOutlineProvider Bounds { get; } = new ViewOutlineProvider();
        public virtual void GetOutline(View view, Outline outline) { }
    }

    public class Outline : Java.Lang.Object
    {
        public void SetRoundRect(int left, int top, int right, int bottom, float radius) { }
        public void SetOval(int left, int top, int right, int bottom) { }
    }

    /// <summary>View.animate(): applies the end values at once (nothing is drawn, so there is nothing to tween) and runs the end action on the UI thread.</summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View _view;
        readonly List<Action<View>> _changes = new List<Action<View>>();
        Action _endAction;
        Action _startAction;
        Android.Animation.Animator.IAnimatorListener _listener;

        internal ViewPropertyAnimator(View view) { _view = view; Looper.MainLooper.Post(Start); }

        ViewPropertyAnimator Change(Action<View> a) { _changes.Add(a); return this; }
        public ViewPropertyAnimator Alpha(float value) => Change(v => v.Alpha = value);
        public ViewPropertyAnimator TranslationX(float value) => Change(v => v.TranslationX = value);
        public ViewPropertyAnimator TranslationY(float value) => Change(v => v.TranslationY = value);
        public ViewPropertyAnimator TranslationYBy(float value) => Change(v => v.TranslationY += value);
        public ViewPropertyAnimator X(float value) => Change(v => v.SetX(value));
        public ViewPropertyAnimator Y(float value) => Change(v => v.SetY(value));
        public ViewPropertyAnimator ScaleX(float value) => Change(v => v.ScaleX = value);
        public ViewPropertyAnimator ScaleY(float value) => Change(v => v.ScaleY = value);
        public ViewPropertyAnimator Rotation(float value) => Change(v => v.Rotation = value);
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(Android.Animation.ITimeInterpolator interpolator) => this;
        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener) { _listener = listener; return this; }
        public ViewPropertyAnimator WithEndAction(Action action) { _endAction = action; return this; }
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable action) { _endAction = action.Run; return this; }
        public ViewPropertyAnimator WithStartAction(Action action) { _startAction = action; return this; }
        public ViewPropertyAnimator WithLayer() => this;

        bool _started;

        public void Start()
        {
            if (_started)
                return;
            _started = true;
            _startAction?.Invoke();
            // Listeners receive null as the animator, whereas Android passes the running Animator.
            _listener?.OnAnimationStart(null);
            foreach (var c in _changes)
                c(_view);
            _listener?.OnAnimationEnd(null);
            _endAction?.Invoke();
        }

        public void Cancel() => _started = true;
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public bool IsAlive => true;
        public event EventHandler GlobalLayout;
        public event EventHandler<PreDrawEventArgs> PreDraw;
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Add(listener);
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Remove(listener);
        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Remove(listener);
        readonly List<IOnGlobalLayoutListener> _globalLayout = new List<IOnGlobalLayoutListener>();

        public void DispatchOnGlobalLayout()
        {
            GlobalLayout?.Invoke(this, EventArgs.Empty);
            foreach (var l in _globalLayout.ToList())
                l.OnGlobalLayout();
        }

        public interface IOnGlobalLayoutListener : IJavaObject, IDisposable
        {
            void OnGlobalLayout();
        }

        public class PreDrawEventArgs : EventArgs
        {
            public bool Handled { get; set; } = true;
        }
    }
}

namespace Android.Views.Accessibility
{
    public enum EventTypes { ViewClicked = 1, ViewFocused = 8, ViewSelected = 4, Announcement = 16384 }

    public class AccessibilityNodeInfo : Java.Lang.Object
    {
        public string ClassName { get; set; }
        public string ContentDescription { get; set; }
        public bool Clickable { get; set; }
    }

    public class AccessibilityManager : Java.Lang.Object
    {
        /// <summary>
        /// Accessibility always reports off here, whatever the device settings.
        /// </summary>
        public bool IsEnabled => false;
        public bool IsTouchExplorationEnabled => false;
    }
}
