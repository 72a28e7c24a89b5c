// Stands in for Android.App dialogs (Mono.Android): Dialog, AlertDialog with its Builder, ProgressDialog, DatePickerDialog and TimePickerDialog keep their content views, buttons and listeners; Show/Dismiss/Cancel raise what Android raises, and the showing dialogs are listed for a host.
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Button = Android.Widget.Button;
using DatePicker = Android.Widget.DatePicker;
using ListView = Android.Widget.ListView;
using TimePicker = Android.Widget.TimePicker;
using View = Android.Views.View;
using Window = Android.Views.Window;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        static readonly List<Dialog> ShowingDialogs = new List<Dialog>();
        bool _created;
        IDialogInterfaceOnShowListener _showListener;
        IDialogInterfaceOnDismissListener _dismissListener;
        IDialogInterfaceOnCancelListener _cancelListener;
        IDialogInterfaceOnKeyListener _keyListener;

        public Dialog(Context context) : this(context, 0) { }
        public Dialog(Context context, int themeResId) { Context = context; ThemeResId = themeResId; Window = new Window(context); }
        protected Dialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : this(context) { Cancelable = cancelable; _cancelListener = cancelListener; }
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Context = Application.Context; Window = new Window(Context); }

        /// <summary>Dialogs on screen, oldest first.</summary>
        public static IReadOnlyList<Dialog> Showing => ShowingDialogs;

        public Context Context { get; }
        public int ThemeResId { get; }
        public Window Window { get; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public bool CanceledOnTouchOutside { get; private set; } = true;
        public string Title { get; private set; }
        public View CurrentFocus => Window.CurrentFocus;
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);
        public Activity OwnerActivity { get; set; }
        public View ContentView => ((ViewGroup)Window.DecorView).ChildCount > 0 ? ((ViewGroup)Window.DecorView).GetChildAt(0) : null;

        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler<KeyEventArgs> KeyPress;

        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public virtual void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) => Window.SetContentView(view, @params);
        public void AddContentView(View view, ViewGroup.LayoutParams @params) => Window.AddContentView(view, @params);
        public View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.FindViewById<T>(id);
        public virtual void SetTitle(int titleId) => Title = Context.GetString(titleId);
        public virtual void SetTitle(string title) => Title = title;
        public virtual void SetTitle(Java.Lang.ICharSequence title) => Title = title?.ToString();
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;
        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => _showListener = listener;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => _dismissListener = listener;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => _cancelListener = listener;
        public void SetOnKeyListener(IDialogInterfaceOnKeyListener listener) => _keyListener = listener;
        public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);
        public bool RequestWindowFeature(int featureId) => Window.RequestFeature((WindowFeatures)featureId);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnDetachedFromWindow() { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }

        public void Create() => EnsureCreated();

        void EnsureCreated()
        {
            if (_created)
                return;
            _created = true;
            OnCreate(null);
        }

        /// <summary>
        /// A second Show returns at once, so a dialog put away with Hide stays Gone, while
        /// Android's show on a showing dialog makes its decor view visible again. The show event
        /// and listener also run inline here, where Android posts its show message to the dialog's
        /// handler.
        /// </summary>
        public virtual void Show()
        {
            if (IsShowing)
                return;
            EnsureCreated();
            OnStart();
            IsShowing = true;
            ShowingDialogs.Add(this);
            Window.Attach();
            OnAttachedToWindow();
            ShowEvent?.Invoke(this, EventArgs.Empty);
            _showListener?.OnShow(this);
        }

        /// <summary>
        /// Dismiss listeners are called inline before Dismiss returns, while Android posts the
        /// dismiss message and they run later on the handler.
        /// </summary>
        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            ShowingDialogs.Remove(this);
            OnStop();
            Window.Detach();
            OnDetachedFromWindow();
            DismissEvent?.Invoke(this, EventArgs.Empty);
            _dismissListener?.OnDismiss(this);
        }

        /// <summary>
        /// Cancel listeners run inline on every call, even when the dialog is not showing, while
        /// Android posts a cancel message rather than calling them directly.
        /// </summary>
        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            _cancelListener?.OnCancel(this);
            Dismiss();
        }

        public void Hide() => Window.DecorView.Visibility = ViewStates.Gone;

        public virtual void OnBackPressed()
        {
            if (Cancelable)
                Cancel();
        }

        /// <summary>
        /// The key listener and Back handling sit in OnKeyDown here, and Back cancels on key down.
        /// Android checks the key listener in dispatchKeyEvent and, for Back, only starts tracking
        /// on key down and calls OnBackPressed on the key up.
        /// </summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (KeyPress != null)
            {
                var args = new KeyEventArgs(true, keyCode, e);
                KeyPress(this, args);
                if (args.Handled)
                    return true;
            }
            if (_keyListener != null && _keyListener.OnKey(this, keyCode, e))
                return true;
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Touches go only to the decor view, so CanceledOnTouchOutside has no effect here.
        /// Android's onTouchEvent cancels a cancelable dialog on a touch outside when that flag is
        /// set.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.DecorView.DispatchTouchEvent(ev);

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        readonly Dictionary<int, Button> _buttonViews = new Dictionary<int, Button>();
        View _customView;
        string[] _items;
        EventHandler<DialogClickEventArgs> _itemHandler;
        TextView _messageView;

        protected internal AlertDialog(Context context) : this(context, 0) { }
        protected internal AlertDialog(Context context, int themeResId) : base(context, themeResId) { }
        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Message { get; private set; }
        public IReadOnlyList<string> Items => _items;
        public ListView ListView { get; private set; }

        public void SetMessage(string message) { Message = message; if (_messageView != null) _messageView.Text = message; }
        public void SetMessage(Java.Lang.ICharSequence message) => SetMessage(message?.ToString());
        public void SetView(View view) => _customView = view;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => _buttons[whichButton] = (text, handler);
        /// <summary>
        /// Ignored here, as is the Builder's SetIcon, so no icon is ever shown, while Android puts
        /// the icon beside the title.
        /// </summary>
        public void SetIcon(int resId) { }

        /// <summary>The positive (-1), negative (-2) or neutral (-3) button; clicking it runs its handler and dismisses the dialog.</summary>
        public Button GetButton(int whichButton)
        {
            EnsureContent();
            return _buttonViews.TryGetValue(whichButton, out var b) ? b : null;
        }

        /// <summary>Picks a list item as a tap on it would.</summary>
        public void SelectItem(int which)
        {
            _itemHandler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        public override void Show()
        {
            EnsureContent();
            base.Show();
        }

        bool _built;

        void EnsureContent()
        {
            if (_built)
                return;
            _built = true;
            var root = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            // The title is read once, when the content is first built, so SetTitle after GetButton
            // or Show changes Title but not the shown text. Android's AlertDialog updates its
            // title view.
            if (Title != null)
                root.AddView(new TextView(Context) { Text = Title });
            _messageView = new TextView(Context) { Id = Android.Resource.Id.Message, Text = Message, Visibility = Message == null ? ViewStates.Gone : ViewStates.Visible };
            root.AddView(_messageView);
            if (_items != null)
            {
                foreach (var (item, index) in _items.Select((s, i) => (s, i)))
                {
                    var row = new TextView(Context) { Text = item };
                    row.Click += (s, e) => SelectItem(index);
                    root.AddView(row);
                }
            }
            if (_customView != null)
                root.AddView(_customView);
            var ids = new Dictionary<int, int> { [DialogInterface.ButtonPositive] = Android.Resource.Id.Button1, [DialogInterface.ButtonNegative] = Android.Resource.Id.Button2, [DialogInterface.ButtonNeutral] = Android.Resource.Id.Button3 };
            foreach (var which in new[] { DialogInterface.ButtonNeutral, DialogInterface.ButtonNegative, DialogInterface.ButtonPositive })
            {
                var button = new Button(Context) { Id = ids[which] };
                if (_buttons.TryGetValue(which, out var b))
                {
                    button.Text = b.Text;
                    button.Click += (s, e) =>
                    {
                        b.Handler?.Invoke(this, new DialogClickEventArgs(which));
                        Dismiss();
                    };
                }
                else
                {
                    button.Visibility = ViewStates.Gone;
                }
                _buttonViews[which] = button;
                root.AddView(button);
            }
            SetContentView(root);
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            readonly int _theme;
            string _title, _message;
            View _view;
            bool _cancelable = true;
            string[] _items;
            EventHandler<DialogClickEventArgs> _itemHandler;
            readonly Dictionary<int, (string, EventHandler<DialogClickEventArgs>)> _buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
            IDialogInterfaceOnDismissListener _dismiss;
            IDialogInterfaceOnCancelListener _cancel;
            IDialogInterfaceOnKeyListener _key;

            public Builder(Context context) : this(context, 0) { }
            public Builder(Context context, int themeResId) { _context = context; _theme = themeResId; }

            public Context Context => _context;

            string Text(int id) => _context.GetString(id);
            static EventHandler<DialogClickEventArgs> Wrap(IDialogInterfaceOnClickListener l) => l == null ? null : (s, e) => l.OnClick((IDialogInterface)s, e.Which);

            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(Text(titleId));
            public Builder SetTitle(Java.Lang.ICharSequence title) => SetTitle(title?.ToString());
            public Builder SetMessage(string message) { _message = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(Text(messageId));
            public Builder SetMessage(Java.Lang.ICharSequence message) => SetMessage(message?.ToString());
            public Builder SetView(View view) { _view = view; return this; }
            public Builder SetView(int layoutResId) => SetView(LayoutInflater.From(_context).Inflate(layoutResId, null));
            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }
            public Builder SetIcon(int iconId) => this;
            public Builder SetIcon(Android.Graphics.Drawables.Drawable icon) => this;
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[DialogInterface.ButtonPositive] = (text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(Text(textId), handler);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => SetPositiveButton(text, Wrap(listener));
            public Builder SetPositiveButton(Java.Lang.ICharSequence text, IDialogInterfaceOnClickListener listener) => SetPositiveButton(text?.ToString(), Wrap(listener));
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[DialogInterface.ButtonNegative] = (text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(Text(textId), handler);
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => SetNegativeButton(text, Wrap(listener));
            public Builder SetNegativeButton(Java.Lang.ICharSequence text, IDialogInterfaceOnClickListener listener) => SetNegativeButton(text?.ToString(), Wrap(listener));
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[DialogInterface.ButtonNeutral] = (text, handler); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(Text(textId), handler);
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => SetNeutralButton(text, Wrap(listener));
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _items = items; _itemHandler = handler; return this; }
            public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener) => SetItems(items, Wrap(listener));
            public Builder SetItems(Java.Lang.ICharSequence[] items, IDialogInterfaceOnClickListener listener) => SetItems(items.Select(i => i.ToString()).ToArray(), Wrap(listener));
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { _dismiss = listener; return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { _cancel = listener; return this; }
            public Builder SetOnKeyListener(IDialogInterfaceOnKeyListener listener) { _key = listener; return this; }

            public AlertDialog Create()
            {
                var d = new AlertDialog(_context, _theme);
                d.SetTitle(_title);
                d.SetMessage(_message);
                d.SetView(_view);
                d.SetCancelable(_cancelable);
                d._items = _items;
                d._itemHandler = _itemHandler;
                foreach (var b in _buttons)
                    d._buttons[b.Key] = b.Value;
                if (_dismiss != null) d.SetOnDismissListener(_dismiss);
                if (_cancel != null) d.SetOnCancelListener(_cancel);
                if (_key != null) d.SetOnKeyListener(_key);
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public ProgressDialog(Context context, int theme) : base(context, theme) { }

        public ProgressDialogStyle Style { get; private set; }
        public int Progress { get; private set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;
        public void SetProgress(int value) => Progress = value;
        public void IncrementProgressBy(int diff) => Progress += diff;
        public void SetMax(int max) => Max = max;
        public void SetIndeterminate(bool indeterminate) => Indeterminate = indeterminate;

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate = false, bool cancelable = false)
        {
            var d = new ProgressDialog(context);
            d.SetTitle(title);
            d.SetMessage(message);
            d.Indeterminate = indeterminate;
            d.SetCancelable(cancelable);
            d.Show();
            return d;
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        EventHandler<DateSetEventArgs> _handler;

        public DatePickerDialog(Context context) : this(context, null, DateTime.Today.Year, DateTime.Today.Month - 1, DateTime.Today.Day) { }
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : this(context, 0, callBack, year, monthOfYear, dayOfMonth) { }
        public DatePickerDialog(Context context, int theme, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context, theme)
        {
            _handler = callBack;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            SetView(DatePicker);
            // Fixed English labels, where Android takes the OK and Cancel texts from its localized
            // resources.
            SetButton(DialogInterface.ButtonPositive, "OK", (s, e) => Confirm());
            SetButton(DialogInterface.ButtonNegative, "Cancel", null);
        }
        protected DatePickerDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { DatePicker = new DatePicker(Context); }

        public DatePicker DatePicker { get; }
        public event EventHandler<DateSetEventArgs> DateSet { add => _handler += value; remove => _handler -= value; }

        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);
        public void UpdateDate(DateTime date) => DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day);

        void Confirm() => _handler?.Invoke(this, new DateSetEventArgs(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth) { View = view; Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public DatePicker View { get; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        EventHandler<TimeSetEventArgs> _handler;
        readonly TimePicker _picker;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : this(context, 0, callBack, hourOfDay, minute, is24HourView) { }
        public TimePickerDialog(Context context, int theme, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context, theme)
        {
            _handler = callBack;
            _picker = new TimePicker(context) { Hour = hourOfDay, Minute = minute };
            _picker.SetIs24HourView(new Java.Lang.Boolean(is24HourView));
            SetView(_picker);
            // As on Android, the listener hears of the time from the dialog's picker view.
            SetButton(DialogInterface.ButtonPositive, "OK", (s, e) => _handler?.Invoke(_picker, new TimeSetEventArgs(_picker, _picker.Hour, _picker.Minute)));
            SetButton(DialogInterface.ButtonNegative, "Cancel", null);
        }
        protected TimePickerDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _picker = new TimePicker(Context); }

        public event EventHandler<TimeSetEventArgs> TimeSet { add => _handler += value; remove => _handler -= value; }
        public void UpdateTime(int hourOfDay, int minuteOfHour) { _picker.Hour = hourOfDay; _picker.Minute = minuteOfHour; }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(TimePicker view, int hourOfDay, int minute) { View = view; HourOfDay = hourOfDay; Minute = minute; }
            public TimePicker View { get; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }
}
