/*
 * A list row that picks a time of day through a TimePickerDialog. ListDatePickerBase calls
 * CreatePickerView with the current or default date. The dialog's handler joins the picked hour
 * and minute to that date's day and hands the result back through the stored callback, which sets
 * Value. TimeOfDay presents Value as a time placed on today's date.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Java.Lang;
using Math = Java.Lang.Math;
using TimeSpan = System.TimeSpan;

namespace JalneTia
{
    public class ListTimePicker : ListDatePickerBase
    {
        /// <summary>
        /// Both fields are overwritten on each CreatePickerView call, so the handler always works
        /// with the date and callback of the most recent dialog.
        /// </summary>
        private Action<DateTime> _callback;
        private DateTime _date;
        private bool _is24Hour;

        public event EventHandler OnClick;

        public event EventHandler<TimePickerDialog.TimeSetEventArgs> OnValueChanged;

        public bool Is24Hour
        {
            get
            {
                return _is24Hour;
            }
            set
            {
                if (_is24Hour == value)
                {
                    return;
                }
                _is24Hour = value;
                RaisePropertyChanged("Is24Hour");
            }
        }

        /// <summary>
        /// A null time clears Value. Otherwise the time is added to today, so 09:30 becomes today
        /// at 09:30.
        /// </summary>
        public TimeSpan? TimeOfDay
        {
            get
            {
                if (!Value.HasValue)
                {
                    return null;
                }
                return Value.Value.TimeOfDay;
            }
            set
            {
                if (!value.HasValue)
                {
                    Value = null;
                    return;
                }

                Value = AppContext.Current.GetToday().Add(value.Value);
            }
        }

        public override DateTime? Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
                // TimeOfDay is derived from Value, so its notification is raised on every
                // assignment, even when the base setter ignores an equal value.
                RaisePropertyChanged("TimeOfDay");
            }
        }

        public ListTimePicker(Context context, string labelText) : base(context, labelText)
        {
            Initialize();
        }

        public ListTimePicker(Context context) : base(context)
        {
            Initialize();
        }

        public ListTimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListTimePicker(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListTimePicker(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Forwards the base class's protected OnClick as this class's public OnClick event.
            base.OnClick += (object sender, EventArgs args) =>
            {
                OnClick?.Invoke(sender, args);
            };

            Format = DateTimeFormat.Time;
        }

        protected override void CreatePickerView(DateTime date, Action<DateTime> callback)
        {
            _date = date;
            _callback = callback;
            TimePickerDialog timePickerDialog;
            // SDK 23 and below use one dialog theme plus a transparent window background; newer
            // versions use another theme.
            if ((int)Build.VERSION.SdkInt <= 23)
            {
                timePickerDialog = new TimePickerDialog(Context, Resource.Style.DialogThemeMellatraFlatToolbar, OnTimeChanged, date.Hour, date.Minute, _is24Hour);
                timePickerDialog.Window.SetBackgroundDrawableResource(Android.Resource.Color.Transparent);
            }
            else
            {
                timePickerDialog = new TimePickerDialog(Context, Resource.Style.DialogThemeWhiteMonthHeader17Down, OnTimeChanged, date.Hour, date.Minute, _is24Hour);
            }

            timePickerDialog.Show();
        }

        private void OnTimeChanged(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            var newDate = _date;
            var timePicker = (Android.Widget.TimePicker)sender;
            // Keeps the day of the date given to the dialog and replaces its time with the picked
            // one, with seconds set to 0.
            newDate = newDate.Date.Add(GetTimespan(timePicker));
            OnValueChanged?.Invoke(this, e);
            _callback?.Invoke(newDate);
        }

        private TimeSpan GetTimespan(Android.Widget.TimePicker timePicker)
        {
            // From SDK 23 the Hour and Minute properties are read. Older versions read CurrentHour
            // and CurrentMinute, which are Java Integer objects unboxed with IntValue.
            if ((int) Build.VERSION.SdkInt >= 23)
            {
                return new TimeSpan(timePicker.Hour, timePicker.Minute, 0);
            }
            return new TimeSpan(((Integer)timePicker.CurrentHour).IntValue(), ((Integer)timePicker.CurrentMinute).IntValue(), 0);
        }
    }
}
