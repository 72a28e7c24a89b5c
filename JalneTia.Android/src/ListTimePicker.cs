/*
 * A time-only picker row built on ListDatePickerBase. When the base calls CreatePickerView, it
 * shows a TimePickerDialog seeded with the current hour and minute. It then joins the chosen time
 * to the original day and hands the result back through the stored callback. TimeOfDay reads and
 * writes just the time part of Value, and the Value override re-announces TimeOfDay so bindings to
 * either stay in step.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
    public class ListTimePicker : ListDatePickerBase
    {
        /// <summary>
        /// Hides the base event; Initialize forwards each base click to it with the same sender and
        /// arguments.
        /// </summary>
        public event EventHandler OnClick;
        public event EventHandler<TimePickerDialog.TimeSetEventArgs> OnValueChanged;

        private Action<DateTime> _callback;
        private DateTime _date;

        private bool _is24Hour;
        public bool Is24Hour
        {
            get => _is24Hour;
            set
            {
                if(_is24Hour == value)
                {
                    return;
                }

                _is24Hour = value;
                RaisePropertyChanged(nameof(Is24Hour));
            }
        }

        public TimeSpan? TimeOfDay
        {
            // A null Value gives a null time; a Value at 14:30 gives 14:30:00.
            get => Value.HasValue ? Value.Value.TimeOfDay : (TimeSpan?) null;
            set
            {
                if (!value.HasValue)
                {
                    // Clearing the time clears the whole date value.
                    Value = null;
                    return;
                }

                Value = AppContext.Current.GetToday().Add(value.Value); //to prevent that the user changes the timezone through selecting a time with timezone, 12am can be 11pm for example
            }
        }

        public override DateTime? Value
        {
            get => base.Value;
            set
            {
                base.Value = value;
                RaisePropertyChanged(nameof(TimeOfDay));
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

        protected ListTimePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListTimePicker(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            base.OnClick += (sender, args) => OnClick?.Invoke(sender, args);
            Format = DateTimeFormat.Time;
        }

        protected override void CreatePickerView(DateTime date, Action<DateTime> callback)
        {
            // Kept for OnTimeChanged, which the dialog calls later; opening another picker before
            // the first is answered overwrites both.
            _date = date;
            _callback = callback;

            new TimePickerDialog(MainActivity.Instance, Resource.Style.DialogTheme, OnTimeChanged, date.Hour, date.Minute, _is24Hour).Show();
        }

        private void OnTimeChanged(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            var timePicker = (Android.Widget.TimePicker)sender;
            // Only the day is kept from the stored date, with hours and minutes taken from the
            // widget and seconds set to zero. A stored 09:15 and a chosen 18:40 give that day at
            // 18:40:00. OnValueChanged is raised before the callback runs.
            var date = _date.Date.Add(GetTimespan(timePicker));
            this.OnValueChanged?.Invoke(this, e);
            _callback?.Invoke(date);
        }

        private TimeSpan GetTimespan(Android.Widget.TimePicker timePicker)
        {
            return new TimeSpan(timePicker.Hour, timePicker.Minute, 0);
        }
    }
}
