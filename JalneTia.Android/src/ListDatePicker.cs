/*
 * A list row that opens a DatePickerDialog for the date given by ListDatePickerBase. The chosen
 * date is returned through the stored callback, and the row displays its value in the DateLong
 * format.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
    public class ListDatePicker : ListDatePickerBase
    {
        private Action<DateTime> _callback;

        public ListDatePicker(Context context, string labelText) : base(context, labelText)
        {
            Initialize();
        }

        public ListDatePicker(Context context) : base(context)
        {
            Initialize();
        }

        public ListDatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListDatePicker(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListDatePicker(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            Format = DateTimeFormat.DateLong;
        }

        protected override void CreatePickerView(DateTime date, Action<DateTime> callback)
        {
            _callback = callback;
            DatePickerDialog datePickerDialog;
            // Android counts months from zero, hence Month - 1. Up to API level M, one theme is
            // used with a transparent window background; newer versions use DialogTheme.
            if ((int) Build.VERSION.SdkInt <= (int)BuildVersionCodes.M)
            {
                datePickerDialog = new DatePickerDialog(Context, Resource.Style.DialogThemeMellatraFlatToolbar, OnDataSetChange, date.Year, date.Month - 1, date.Day);
                datePickerDialog.Window.SetBackgroundDrawableResource(Android.Resource.Color.Transparent);
            }
            else
            {
                datePickerDialog = new DatePickerDialog(Context, Resource.Style.DialogTheme, OnDataSetChange, date.Year, date.Month - 1, date.Day);
            }
            datePickerDialog.Show();
        }

        private void OnDataSetChange(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Passes the dialog's chosen date to the callback, which writes it into Value.
            _callback?.Invoke(e.Date);
        }
    }
}
