/*
 * Base class for list rows that show a date or time as text and open a picker when tapped. Value
 * holds a nullable date, and its text, in the current Format, is written to the row; null shows as
 * empty. A tap raises OnClick, fills an empty Value with DefaultValue, then has the subclass show
 * a picker whose callback writes the chosen date back into Value. The right arrow accessory is
 * shown only while the row is enabled.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;

namespace JalneTia
{
    public abstract class ListDatePickerBase : ListLabelledTextView
    {
        private DateTimeFormat _format = DateTimeFormat.DateShort;
        private DateTime? _value;
        /// <summary>
        /// Set when the field initializer runs, so the default is the construction time with
        /// seconds dropped: 14:05:37 becomes 14:05:00.
        /// </summary>
        private DateTime _defaultValue = RemoveSecondsFromDateTime(AppContext.Current.GetNow());

        protected event EventHandler OnClick;

        public DateTimeFormat Format
        {
            get
            {
                return _format;
            }
            set
            {
                if (_format == value)
                {
                    return;
                }
                _format = value;
                // The text is rebuilt from the current value, so changing the format updates the
                // display immediately.
                Text = FormatValue(_value);
                RaisePropertyChanged("Format");
            }
        }

        public virtual DateTime? Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value == value)
                {
                    return;
                }
                _value = value;
                Text = FormatValue(value);
                RaisePropertyChanged("Value");
            }
        }

        public DateTime DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                // The equality check compares the unrounded value, but the stored value has its
                // seconds removed.
                if (_defaultValue == value)
                {
                    return;
                }
                _defaultValue = RemoveSecondsFromDateTime(value);
                RaisePropertyChanged("DefaultValue");
            }
        }

        public ListDatePickerBase(Context context, string labelText) : base(context, labelText)
        {
            Initialize();
        }

        public ListDatePickerBase(Context context) : base(context)
        {
            Initialize();
        }

        public ListDatePickerBase(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListDatePickerBase(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListDatePickerBase(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            UpdateRightItemAccessoryType();
        }

        protected void UpdateRightItemAccessoryType()
        {
            // A disabled row shows no arrow, signalling that it cannot be tapped.
            RightItemAccessoryType = IsEnabled ? ListItemAccessoryType.Arrow : ListItemAccessoryType.Gone;
        }

        protected override void OnItemClick()
        {
            OnClick?.Invoke(this, null);

            if (!Value.HasValue)
            {
                // Assigning the default here updates the row's text before the picker opens, so
                // the default becomes the real value even if nothing is picked.
                Value = DefaultValue;
            }
            CreatePickerView(Value.Value, (DateTime newValue) =>
            {
                Value = newValue;
            });
            // Runs after the picker has been requested.
            base.OnItemClick();
        }

        protected abstract void CreatePickerView(DateTime date, Action<DateTime> callback);

        private string FormatValue(DateTime? date)
        {
            if (!date.HasValue)
            {
                return "";
            }
            return DateTimeHelper.Format(date.Value, _format);
        }

        private static DateTime RemoveSecondsFromDateTime(DateTime dateTime)
        {
            // Drops seconds and any fraction of a second. The new DateTime has an unspecified
            // Kind.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0);
        }

        protected override void OnEnabledStateChanged()
        {
            base.OnEnabledStateChanged();
            UpdateRightItemAccessoryType();
        }
    }
}
