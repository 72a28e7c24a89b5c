/*
 * Shows one timesheet entry as a list row. OnBind casts the bound item and assigns it to
 * TimesheetEntry, whose setter clears and rebuilds the row's one-way bindings and raises a change
 * notification. OnUnbind assigns null first, which clears those bindings, and then runs the base
 * unbind.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class JobTimesheetListItemView : ListMessageView
    {
        TimesheetEntryEntity _timesheetEntry;

        public TimesheetEntryEntity TimesheetEntry
        {
            get { return _timesheetEntry; }
            set
            {
                // Assigning the same entry again skips both the rebuild and the change
                // notification.
                if (_timesheetEntry == value)
                    return;

                _timesheetEntry = value;

                // Bindings are cleared before the null check, so a null entry leaves the row with
                // no bindings at all.
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("TitleText", value, "StaffMember.FullName", BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value, "StartTime", BindingMode.OneWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.ShortDayWithShortMonthAndYear));
                    Bindings.Add("DetailText", value, "Notes", BindingMode.OneWay);
                    Bindings.Add("CountText", value, "DurationCaption", BindingMode.OneWay);
                    // The invoiced-status image is bound only when the system option
                    // UseScheduleItemsToInvoiceTime is off. In that case the left accessory view's
                    // width is also set to 25 dips, converted to pixels.
                    if (!AppContext.Current.SystemOptions.UseScheduleItemsToInvoiceTime)
                    {
                        Bindings.Add("LeftAccessoryImage", value, "InvoicedStatus", BindingMode.OneWay, converter: new InvoicedStatusToImageConverter(Context));
                        LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                    }
                }

                RaisePropertyChanged("TimesheetEntry");
            }
        }

        public JobTimesheetListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        public JobTimesheetListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected JobTimesheetListItemView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public JobTimesheetListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            // A non-null item of another type makes this cast throw InvalidCastException.
            TimesheetEntry = (TimesheetEntryEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null before calling the base method means the bindings are already cleared
            // when the base unbind runs.
            TimesheetEntry = null;
            base.OnUnbind();
        }
    }
}
