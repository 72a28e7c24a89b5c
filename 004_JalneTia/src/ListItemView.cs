using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// Base of every list row: binds to an item (Bind calls OnBind), reports taps through
    /// OnItemClick, carries enabled and visible state with change events, and holds the data
    /// errors that bindings pass on from the bound source (shown in ErrorView when a row has one).
    /// </summary>
    public class ListItemView : ContentHolder, IBind, IEnable, IVisibile, IDataErrorInfoState, IUserActionView
    {
        List<string> _dataErrors = new List<string>();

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
            Click += (sender, e) =>
            {
                OnItemClick();
                ItemClick?.Invoke(this, EventArgs.Empty);
            };
        }

        public virtual bool IsEnabled
        {
            get { return Enabled; }
            set
            {
                if (Enabled == value)
                    return;

                Enabled = value;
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

                Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                IsVisibleChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged(nameof(IsVisible));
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
            OnBind(item);
        }

        protected virtual void OnBind(object item)
        {
        }

        protected virtual void OnItemClick()
        {
        }

        protected virtual void OnEnabledStateChanged()
        {
            IsEnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetDataErrors(IEnumerable<string> errors)
        {
            _dataErrors = errors?.Where(error => !string.IsNullOrEmpty(error)).ToList() ?? new List<string>();

            if (ErrorView != null)
                ErrorView.Errors = HasErrors ? string.Join("\n", _dataErrors) : null;

            RaisePropertyChanged(nameof(HasErrors));
        }

        public void LogAction()
        {
            UserActionLog.Instance.LogAction(UserAction.Create(AppContext.Current.ViewModelStack.PeekFromViewModelStack()?.ScreenName, ViewName));
        }
    }
}
