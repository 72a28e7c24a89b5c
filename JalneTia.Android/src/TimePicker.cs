/*
 * Wraps the platform time picker so data binding can treat its value as a TimeSpan. Time reads and
 * writes hour and minute through the API 23 properties or the older deprecated ones, depending on
 * the running SDK. Each constructor calls Initialize, which creates both binding collections and
 * subscribes to TimeChanged, so every "Time" notification comes from the widget's own event.
 * Is24Hour raises its notification only when the mode actually changes. Unbind disposes both
 * binding collections and then detaches the handler.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// Android TimePicker with a bindable Time property that raises PropertyChanged when the
    /// picker's time changes.
    /// </summary>
    public class TimePicker : global::Android.Widget.TimePicker, INotifyPropertyChanged, IBindings, IUnbind
    {
        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setter raises no PropertyChanged itself; listeners hear about a new value only
        /// through the TimeChanged handler.
        /// </summary>
        public TimeSpan Time
        {
            get
            {
#pragma warning disable 618
                // Hour and Minute exist from API 23. Earlier versions use the deprecated
                // CurrentHour and CurrentMinute. Seconds are always zero.
                if ((int) Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
                {
                    return new TimeSpan(Hour, Minute, 0);
                }
                // The deprecated properties return Java Integers, so IntValue unboxes them; for
                // example, 14 and 5 give 14:05:00.
                return new TimeSpan(CurrentHour.IntValue(), CurrentMinute.IntValue(), 0);
#pragma warning restore 618
            }
            set
            {
                if ((int) Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
                {
                    // Only Hours and Minutes are applied, e.g. 1.02:30:15 sets 02:30.
                    Hour = value.Hours;
                    Minute = value.Minutes;
                    return;
                }

#pragma warning disable 618
                // The deprecated setters take boxed Java Integers, so hour and minute are wrapped
                // first.
                CurrentHour = new Java.Lang.Integer(value.Hours);
                CurrentMinute = new Java.Lang.Integer(value.Minutes);
#pragma warning restore 618
            }
        }

        public bool Is24Hour
        {
            get
            {
                return Is24HourView();
            }
            set
            {
                // Setting the mode it already has returns early, so no PropertyChanged is raised.
                if (Is24HourView() == value)
                {
                    return;
                }
                SetIs24HourView(new Java.Lang.Boolean(value));
                RaisePropertyChanged("Is24Hour");
            }
        }

        public TimePicker(Context context) : base(context)
        {
            Initialize();
        }

        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object, and it still needs
        /// Initialize to create Bindings.
        /// </summary>
        protected TimePicker(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public TimePicker(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);

            SetBackgroundColor(ColorHelper.Paper);
            // Every TimeChanged from the widget is reported as a change to "Time".
            TimeChanged += TimePicker_TimeChanged;
            // Unbind clears this focus again.
            RequestFocus();
        }

        public void Unbind()
        {
            // Bindings are disposed before TimeChanged is unsubscribed.
            ClearFocus();
            OnUnbind();
            TimeChanged -= TimePicker_TimeChanged;
        }

        /// <summary>
        /// An override must call this base method, or both binding collections stay undisposed.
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
        /// Only the property name is sent, so listeners read Time again to get the new value.
        /// </summary>
        private void TimePicker_TimeChanged(object sender, TimeChangedEventArgs e)
        {
            RaisePropertyChanged("Time");
        }
    }
}
