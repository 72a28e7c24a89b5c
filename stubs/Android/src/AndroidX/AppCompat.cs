// Stands in for AndroidX.AppCompat.App and AndroidX.Activity (Xamarin.AndroidX.AppCompat): AppCompatActivity and the
// AppCompat AlertDialog with its Builder, on the platform Activity and Dialog stand-ins.
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using View = Android.Views.View;

namespace AndroidX.Activity
{
    /// <summary>
    /// Imitates AppCompat's activity and AlertDialog. AlertDialog.Builder collects the title,
    /// message, view, cancelability, dismiss listener and buttons (positive -1, negative -2,
    /// neutral -3). Create copies these onto a new dialog, and Show calls Create and then shows the
    /// result.
    /// </summary>
    public class ComponentActivity : Android.App.Activity
    {
        public ComponentActivity() { }
        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// The real property returns an ActionBar that wraps the toolbar given to
        /// SetSupportActionBar, whereas this stub stores and returns that Toolbar itself.
        /// </summary>
        public AndroidX.AppCompat.Widget.Toolbar SupportActionBar { get; private set; }
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) => SupportActionBar = toolbar;
    }

    /// <summary>A dialog with a title, message, optional view and up to three buttons; PerformButtonClick plays a tap.</summary>
    public class AlertDialog : Android.App.Dialog, IDialogInterface
    {
        readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context) { }
        protected AlertDialog(Context context, int themeResId) : base(context, themeResId) { }

        public string Message { get; set; }
        public View View { get; set; }
        public IReadOnlyDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons => _buttons;

        public void SetMessage(string message) => Message = message;
        public void SetView(View view) => View = view;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => _buttons[whichButton] = (text, handler);

        public void PerformButtonClick(int whichButton)
        {
            if (_buttons.TryGetValue(whichButton, out var button))
                button.Handler?.Invoke(this, new DialogClickEventArgs(whichButton));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            readonly int _theme;
            string _title, _message;
            View _view;
            bool _cancelable = true;
            IDialogInterfaceOnDismissListener _dismissListener;
            readonly List<(int Which, string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

            public Builder(Context context) : this(context, 0) { }
            public Builder(Context context, int themeResId) { _context = context; _theme = themeResId; }

            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetTitle(int titleId) { _title = _context.GetString(titleId); return this; }
            public Builder SetMessage(string message) { _message = message; return this; }
            public Builder SetView(View view) { _view = view; return this; }
            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { _dismissListener = listener; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((-1, text, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((-2, text, handler)); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((-3, text, handler)); return this; }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context, _theme) { Message = _message, View = _view };
                dialog.SetTitle(_title);
                dialog.SetCancelable(_cancelable);
                if (_dismissListener != null)
                    dialog.SetOnDismissListener(_dismissListener);
                foreach (var b in _buttons)
                    dialog.SetButton(b.Which, b.Text, b.Handler);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
