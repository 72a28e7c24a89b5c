/*
 * Extends the platform DatePicker with binding collections and property-change notification.
 * During initialization it starts at today and registers itself as its own date-changed listener.
 * From then on, every date change raises PropertyChanged for "DateTime" and then DateTimeChanged.
 * Unbind disposes both binding collections.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using DatePickerWidget = Android.Widget.DatePicker;

namespace JalneTia
{
    public class DatePicker : DatePickerWidget, INotifyPropertyChanged, IBindings, IUnbind, DatePickerWidget.IOnDateChangedListener
    {
        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }

        public event EventHandler DateTimeChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public DatePicker(Context context) : base(context)
        {
            Initialize();
        }

        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected DatePicker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public DatePicker(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public DatePicker(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        private void Initialize()
        {
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);

            var dateTime = AppContext.Current.GetToday();
            // The Android picker counts months from zero, so March (3) is passed as 2.
            Init(dateTime.Year, dateTime.Month - 1, dateTime.Day, this);
        }

        public void Unbind()
        {
            OnUnbind();
        }

        /// <summary>
        /// Virtual so subclasses can add cleanup; an override that skips base leaves both
        /// collections undisposed.
        /// </summary>
        protected virtual void OnUnbind()
        {
            Bindings.Dispose();
            LegacyBindings.Dispose();
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The year, month and day arguments are not used; listeners are only told that the date
        /// changed.
        /// </summary>
        public void OnDateChanged(DatePickerWidget view, int year, int monthOfYear, int dayOfMonth)
        {
            RaisePropertyChanged("DateTime");
            RaiseDateTimeChanged();
        }

        private void RaiseDateTimeChanged()
        {
            DateTimeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
