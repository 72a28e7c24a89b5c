/*
 * Row base class built on ContentHolder. The platform Click is routed into PerformItemClick, which
 * applies its checks and then calls OnItemClick before ItemClick. Every state setter except
 * BackgroundColor compares before assigning, so those change events and property notifications
 * fire only on real changes. The native background is recomputed whenever either colour or the
 * enabled state changes. SetDataErrors keeps the error list, the ErrorView text and HasErrors in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// Base of every list row: binds to an item (Bind calls OnBind), reports taps through
    /// OnItemClick, carries enabled and visible state with change events, and holds the data
    /// errors that bindings pass on from the bound source (shown in ErrorView when a row has one).
    /// A row that is not clickable, or tapped again within DoubleClickInterval while
    /// ShouldPreventDoubleClick is on, ignores the tap. The background shows BackgroundColor while
    /// enabled and DisabledBackgroundColor while disabled, once either is set.
    /// </summary>
    public class ListItemView : ContentHolder, IBind, IEnable, IVisibile, IDataErrorInfoState, IUserActionView, IPerformItemClick
    {
        /// <summary>
        /// Measured from the last accepted tap. For example, taps at 0 ms and 300 ms run once, and
        /// a third tap at 600 ms runs again, because 600 − 0 ≥ 500.
        /// </summary>
        static readonly TimeSpan DoubleClickInterval = TimeSpan.FromMilliseconds(500);

        List<string> _dataErrors = new List<string>();
        bool _isClickable = true;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first tap always passes the interval check.
        /// </summary>
        DateTime _lastClickTime;
        Color? _backgroundColor;
        Color? _disabledBackgroundColor;

        public event EventHandler IsClickableChanged;
        public event EventHandler IsEnabledChanged;
        public event EventHandler IsVisibleChanged;
        public event EventHandler ItemClick;

        protected ErrorView ErrorView { get; set; }

        public ListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public ListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListItemView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            // Wired in every constructor, including the JNI one, so a row created by the runtime
            // also forwards taps.
            Click += (sender, e) => PerformItemClick();
        }

        public virtual bool IsEnabled
        {
            get { return Enabled; }
            set
            {
                if (Enabled == value)
                    return;

                Enabled = value;
                // The background is updated before IsEnabledChanged is raised, so handlers see the
                // new colour.
                OnEnabledStateChanged();
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        public virtual bool IsVisible
        {
            get { return Visibility == ViewStates.Visible; }
            set
            {
                if (IsVisible == value)
                    return;

                // Hidden rows use Gone rather than Invisible, so they take no space in the layout.
                Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                IsVisibleChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsClickable
        {
            get { return _isClickable; }
            set
            {
                if (_isClickable == value)
                    return;

                _isClickable = value;
                IsClickableChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged(nameof(IsClickable));
            }
        }

        public bool ShouldPreventDoubleClick { get; set; } = true;

        /// <summary>
        /// Type of the item last bound; list adapters make a new row when the next item's type differs.
        /// </summary>
        public Type DataType { get; private set; }

        public Color BackgroundColor
        {
            // Transparent is only the reported value. Until a colour is set, UpdateBackgroundColor
            // leaves the native background untouched.
            get { return _backgroundColor ?? Color.Transparent; }
            set
            {
                _backgroundColor = value;
                UpdateBackgroundColor();
                // Notified on every set, even when the colour is the same.
                RaisePropertyChanged(nameof(BackgroundColor));
            }
        }

        public Color DisabledBackgroundColor
        {
            // Falls back to BackgroundColor, so setting only BackgroundColor gives the same colour
            // in both states.
            get { return _disabledBackgroundColor ?? BackgroundColor; }
            set
            {
                _disabledBackgroundColor = value;
                UpdateBackgroundColor();
            }
        }

        public bool HasErrors
        {
            get { return _dataErrors.Count > 0; }
        }

        public virtual string ViewName
        {
            get { return GetType().Name; }
        }

        public void Bind(object item)
        {
            // Set before OnBind so overrides can read it; a null item leaves DataType null.
            DataType = item?.GetType();
            OnBind(item);
        }

        protected virtual void OnBind(object item)
        {
        }

        public void PerformItemClick()
        {
            if (!IsClickable || (ShouldPreventDoubleClick && DateTime.UtcNow - _lastClickTime < DoubleClickInterval))
                return;

            // Only accepted taps move the timestamp, so dropped taps do not extend the blocking
            // window.
            _lastClickTime = DateTime.UtcNow;
            OnItemClick();
            ItemClick?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnItemClick()
        {
        }

        protected virtual void OnEnabledStateChanged()
        {
            UpdateBackgroundColor();
            IsEnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        void UpdateBackgroundColor()
        {
            if (_backgroundColor != null || _disabledBackgroundColor != null)
                SetBackgroundColor(IsEnabled ? BackgroundColor : DisabledBackgroundColor);
        }

        public void SetDataErrors(IEnumerable<string> errors)
        {
            // Null input clears the errors. Null or empty strings are dropped, so a list of only
            // blanks leaves HasErrors false.
            _dataErrors = errors?.Where(error => !string.IsNullOrEmpty(error)).ToList() ?? new List<string>();

            if (ErrorView != null)
                ErrorView.Errors = HasErrors ? string.Join("\n", _dataErrors) : null;

            // Raised on every call, even when the error list is unchanged.
            RaisePropertyChanged(nameof(HasErrors));
        }

        public void LogAction()
        {
            // The screen name may be null when the view-model stack has nothing on top.
            UserActionLog.Instance.LogAction(UserAction.Create(AppContext.Current.ViewModelStack.PeekFromViewModelStack()?.ScreenName, ViewName));
        }
    }
}
