// Stands in for Android.Widget controls (Mono.Android): ImageView, the checkable buttons (CompoundButton, CheckBox, RadioButton, Switch, ToggleButton), RadioGroup, ProgressBar, SeekBar, Toast, DatePicker, TimePicker and SearchView keep their state and raise their change events.
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace Android.Widget
{
    public interface ICheckable : IJavaObject, IDisposable
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected internal override void ApplyAttributes(XmlAttributes attrs)
        {
            base.ApplyAttributes(attrs);
            if ((attrs.Get("src") ?? attrs.Get("srcCompat")) is string src)
                Drawable = attrs.Drawable(src);
            if (attrs.Get("scaleType") is string st)
                _scaleType = st switch { "centerCrop" => ScaleType.CenterCrop, "centerInside" => ScaleType.CenterInside, "fitXY" => ScaleType.FitXy, "center" => ScaleType.Center, "fitStart" => ScaleType.FitStart, "fitEnd" => ScaleType.FitEnd, "matrix" => ScaleType.Matrix, _ => ScaleType.FitCenter };
        }

        ScaleType _scaleType = ScaleType.FitCenter;

        public Drawable Drawable { get; private set; }
        public int ImageResource { get; private set; }
        public ColorStateList ImageTintList { get; set; }
        public ColorFilter ColorFilter { get; private set; }
        public bool AdjustViewBounds { get; set; }
        public Matrix ImageMatrix { get; set; } = new Matrix();
        public int ImageAlpha { get; set; } = 255;

        public virtual void SetImageDrawable(Drawable drawable) { Drawable = drawable; ImageResource = 0; }
        public virtual void SetImageResource(int resId) { Drawable = resId == 0 ? null : Resources.GetDrawable(resId); ImageResource = resId; }
        public virtual void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(Resources, bm));
        public virtual void SetImageURI(Android.Net.Uri uri) => SetImageBitmap(BitmapFactory.DecodeFile(Android.Content.ContentResolver.PathOf(uri)));
        public void SetScaleType(ScaleType scaleType) => _scaleType = scaleType;
        public ScaleType GetScaleType() => _scaleType;
        public void SetColorFilter(ColorFilter cf) => ColorFilter = cf;
        public void SetColorFilter(Color color) => ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void SetColorFilter(int color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(new Color(color), mode);
        public void ClearColorFilter() => ColorFilter = null;
        /// <summary>
        /// Both setters are ignored in this stub, unlike Android, where a maximum caps the measured
        /// size when AdjustViewBounds is set. OnMeasure here also never keeps the drawable's aspect
        /// ratio.
        /// </summary>
        public void SetMaxWidth(int maxWidth) { }
        public void SetMaxHeight(int maxHeight) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            => SetMeasuredDimension(ResolveSize(System.Math.Max(System.Math.Max(0, Drawable?.IntrinsicWidth ?? 0) + PaddingLeft + PaddingRight, SuggestedMinimumWidth), widthMeasureSpec),
                ResolveSize(System.Math.Max(System.Math.Max(0, Drawable?.IntrinsicHeight ?? 0) + PaddingTop + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec));

        public sealed class ScaleType : Java.Lang.Object
        {
            readonly string _name;
            ScaleType(string name) { _name = name; }
            public static ScaleType Center { get; } = new ScaleType("CENTER");
            public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");
            public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
            public static ScaleType FitEnd { get; } = new ScaleType("FIT_END");
            public static ScaleType FitStart { get; } = new ScaleType("FIT_START");
            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");
            public static ScaleType Matrix { get; } = new ScaleType("MATRIX");
            public override string ToString() => _name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; Focusable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; Focusable = true; }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; Focusable = true; }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public abstract class CompoundButton : Button, ICheckable
    {
        bool _checked;
        bool _broadcasting;
        IOnCheckedChangeListener _listener;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected internal override void ApplyAttributes(XmlAttributes attrs)
        {
            base.ApplyAttributes(attrs);
            _checked = attrs.Get("checked") == "true";
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        internal event EventHandler<CheckedChangeEventArgs> CheckedChangeForGroup;

        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                RefreshDrawableState();
                if (_broadcasting)
                    return;
                _broadcasting = true;
                var args = new CheckedChangeEventArgs(value);
                CheckedChange?.Invoke(this, args);
                _listener?.OnCheckedChanged(this, value);
                CheckedChangeForGroup?.Invoke(this, args);
                _broadcasting = false;
            }
        }

        public virtual void Toggle() => Checked = !Checked;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;
        public Drawable ButtonDrawable { get; private set; }
        public ColorStateList ButtonTintList { get; set; }
        public void SetButtonDrawable(Drawable drawable) => ButtonDrawable = drawable;
        public void SetButtonDrawable(int resId) => ButtonDrawable = resId == 0 ? null : Resources.GetDrawable(resId);

        /// <summary>
        /// Always returns true in this stub, unlike Android, which returns what the base click
        /// returns (whether a click listener ran).
        /// </summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick() || true;
        }

        public interface IOnCheckedChangeListener : IJavaObject, IDisposable
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // A radio button is checked by a tap but not unchecked by one.
        public override void Toggle()
        {
            if (!Checked)
                base.Toggle();
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ToggleButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Checking never changes Text here, unlike Android's ToggleButton, which shows TextOn or
        /// TextOff as Checked changes.
        /// </summary>
        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    /// <summary>Keeps one of its RadioButton children checked and reports the checked id.</summary>
    public class RadioGroup : LinearLayout
    {
        int _checkedId = -1;
        IOnCheckedChangeListener _listener;

        public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }
        /// <summary>
        /// Orientation stays horizontal here unless the XML says vertical, unlike Android's
        /// RadioGroup, which is vertical by default from either constructor.
        /// </summary>
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public int CheckedRadioButtonId => _checkedId;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            if (child is RadioButton rb)
            {
                if (rb.Id == -1)
                    rb.Id = GenerateViewId();
                rb.CheckedChangeForGroup += OnChildChecked;
                if (rb.Checked)
                    SetChecked(rb.Id);
            }
            base.AddView(child, index, @params);
        }

        void OnChildChecked(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
                SetChecked(((View)sender).Id);
        }

        public void Check(int id)
        {
            if (id != -1 && id == _checkedId)
                return;
            if (id != -1 && FindViewById(id) is RadioButton rb)
                rb.Checked = true;
            else
                SetChecked(id);
        }

        public void ClearCheck() => Check(-1);

        void SetChecked(int id)
        {
            if (id == _checkedId)
                return;
            var previous = _checkedId;
            _checkedId = id;
            if (previous != -1 && FindViewById(previous) is RadioButton old)
                old.Checked = false;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
            _listener?.OnCheckedChanged(this, id);
        }

        public interface IOnCheckedChangeListener : IJavaObject, IDisposable
        {
            void OnCheckedChanged(RadioGroup group, int checkedId);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public LayoutParams(int w, int h, float initWeight) : base(w, h, initWeight) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public LayoutParams(ViewGroup.LayoutParams p) : base(p) { }
        }
    }

    public class ProgressBar : View
    {
        int _progress;

        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { _indeterminate = defStyleAttr != Android.Resource.Attribute.ProgressBarStyleHorizontal; }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        bool _indeterminate = true;
        public virtual bool Indeterminate { get => _indeterminate; set => _indeterminate = value; }
        /// <summary>
        /// Setting Max leaves Progress as it is in this stub, unlike Android, which clamps Progress
        /// to the new maximum.
        /// </summary>
        public int Max { get; set; } = 100;
        public int Min { get; set; }
        public virtual int Progress { get => _progress; set => SetProgress(value, false); }
        public int SecondaryProgress { get; set; }
        public Drawable IndeterminateDrawable { get; set; }
        public Drawable ProgressDrawable { get; set; }
        public ColorStateList ProgressTintList { get; set; }
        public ColorStateList IndeterminateTintList { get; set; }
        /// <summary>
        /// Stores the value and notifies even while Indeterminate is set or when the value is
        /// unchanged, so SeekBar raises ProgressChanged on every call. Android ignores progress
        /// while indeterminate and reports no change for an unchanged value.
        /// </summary>
        public virtual void SetProgress(int progress, bool animate) { _progress = System.Math.Clamp(progress, Min, Max); OnProgressChanged(); }
        internal virtual void OnProgressChanged() { }
        public void IncrementProgressBy(int diff) => Progress += diff;
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context) { Indeterminate = false; }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { Indeterminate = false; }
        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;
        internal override void OnProgressChanged() => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, false));

        /// <summary>The user dragging the thumb to a value.</summary>
        public void Drag(int progress)
        {
            StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
            SetProgress(progress, false);
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, true));
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }

        public class StartTrackingTouchEventArgs : EventArgs
        {
            public StartTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
            public StopTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A toast: Show puts it on the device's list of shown toasts (ShownToasts) for a host to print.</summary>
    public class Toast : Java.Lang.Object
    {
        public static List<Toast> ShownToasts { get; } = new List<Toast>();

        public Toast(Context context) { Context = context; }

        public Context Context { get; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public View View { get; set; }
        public GravityFlags Gravity { get; private set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);
        public void SetText(string s) => Text = s;
        public void SetText(int resId) => Text = Context.GetString(resId);
        /// <summary>
        /// Both offsets are dropped in this stub, unlike Android, which keeps them and returns them
        /// as XOffset and YOffset.
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;
        public void Show() { lock (ShownToasts) ShownToasts.Add(this); }
        public void Cancel() { lock (ShownToasts) ShownToasts.Remove(this); }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DatePicker(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public DatePicker(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected DatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int Year { get; private set; } = DateTime.Today.Year;
        /// <summary>Zero-based month, as Android's.</summary>
        public int Month { get; private set; } = DateTime.Today.Month - 1;
        public int DayOfMonth { get; private set; } = DateTime.Today.Day;
        public DateTime DateTime
        {
            get => new DateTime(Year, Month + 1, DayOfMonth);
            set => UpdateDate(value.Year, value.Month - 1, value.Day);
        }
        /// <summary>
        /// Both start at 0 in this stub, unlike Android, whose default range runs from 1900 to
        /// 2100; UpdateDate here also never clamps the date to them.
        /// </summary>
        public long MinDate { get; set; }
        public long MaxDate { get; set; }
        public bool CalendarViewShown { get; set; }
        public bool SpinnersShown { get; set; } = true;
        public event EventHandler<DateChangedEventArgs> DateChanged;

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year; Month = month; DayOfMonth = dayOfMonth;
            DateChanged?.Invoke(this, new DateChangedEventArgs(year, month, dayOfMonth));
        }

        /// <summary>
        /// Each call adds one more handler to DateChanged in this stub, unlike Android, where Init
        /// replaces the listener.
        /// </summary>
        public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener)
        {
            Year = year; Month = monthOfYear; DayOfMonth = dayOfMonth;
            if (onDateChangedListener != null)
                DateChanged += (s, e) => onDateChangedListener.OnDateChanged(this, e.Year, e.MonthOfYear, e.DayOfMonth);
        }

        public interface IOnDateChangedListener : IJavaObject, IDisposable
        {
            void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }

        public class DateChangedEventArgs : EventArgs
        {
            public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
        }
    }

    public class TimePicker : FrameLayout
    {
        int _hour = DateTime.Now.Hour, _minute = DateTime.Now.Minute;

        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TimePicker(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TimePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TimeChangedEventArgs> TimeChanged;
        public int Hour { get => _hour; set { _hour = value; TimeChanged?.Invoke(this, new TimeChangedEventArgs(_hour, _minute)); } }
        public int Minute { get => _minute; set { _minute = value; TimeChanged?.Invoke(this, new TimeChangedEventArgs(_hour, _minute)); } }
        [Obsolete] public Java.Lang.Integer CurrentHour { get => new Java.Lang.Integer(Hour); set => Hour = value.IntValue(); }
        [Obsolete] public Java.Lang.Integer CurrentMinute { get => new Java.Lang.Integer(Minute); set => Minute = value.IntValue(); }
        bool _is24HourView;
        /// <summary>
        /// Starts false in this stub, unlike Android, which starts from the device's 24-hour time
        /// setting.
        /// </summary>
        public bool Is24HourView() => _is24HourView;
        public void SetIs24HourView(Java.Lang.Boolean is24HourView) => _is24HourView = is24HourView.BooleanValue();

        public class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    /// <summary>A search box: keeps its query and raises QueryTextChange and QueryTextSubmit.</summary>
    public class SearchView : LinearLayout
    {
        string _query = "";

        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public event EventHandler<CloseEventArgs> Close;
        public string Query => _query;
        public Java.Lang.ICharSequence QueryFormatted => new Java.Lang.String(_query);
        public string QueryHint { get; set; }
        public bool Iconified { get; set; } = true;
        public bool IconifiedByDefault { get; set; } = true;
        public bool SubmitButtonEnabled { get; set; }
        public int MaxWidth { get; set; }
        public void SetIconifiedByDefault(bool iconified) => IconifiedByDefault = iconified;

        public void SetQuery(string query, bool submit)
        {
            _query = query ?? "";
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, _query));
            if (submit)
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, _query));
        }

        public void SetQuery(Java.Lang.ICharSequence query, bool submit) => SetQuery(query?.ToString(), submit);

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }

        public class CloseEventArgs : EventArgs
        {
            public bool Handled { get; set; }
        }
    }
}
