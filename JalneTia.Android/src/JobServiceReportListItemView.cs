/*
 * Shows one job service report as a list row. Setting JobServiceReport rebuilds one-way bindings
 * for the report number, the staff member's full name, the creation date and a status badge. The
 * row also defines TitleText, which writes straight to the title text view and raises a change
 * only when the text differs. OnBind and OnUnbind set and clear the report as rows are recycled.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Mellatra.Core.Models;

namespace JalneTia
{
    public class JobServiceReportListItemView : ListItemMessageView
    {
        private JobServiceReportEntity _jobServiceReport;

        public JobServiceReportEntity JobServiceReport
        {
            get
            {
                return _jobServiceReport;
            }
            set
            {
                // Assigning the same report again returns early, so it neither rebinds nor raises
                // a change.
                if (_jobServiceReport == value)
                {
                    return;
                }

                _jobServiceReport = value;

                this.LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add("TitleText", value, "ReportNumber", mode: LegacyBindingMode.OneWay);
                    // The staff name binds to the StaffMember object the report holds now. If the
                    // report's StaffMember is replaced later, the row keeps showing the old staff
                    // member until it is rebound.
                    LegacyBindings.Add("SubTitleText", value.StaffMember, "FullName", mode: LegacyBindingMode.OneWay);
                    // The creation date is shown with its weekday, using the default-time format
                    // through the converter.
                    LegacyBindings.Add("DetailText", value, "CreatedOn", mode: LegacyBindingMode.OneWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.DateWithWeekdayAndDefaultTime));
                    LegacyBindings.Add("StatusBadge", value, "Status", mode: LegacyBindingMode.OneWay, converter: new JobServiceReportStatusToStringConverter());
                }

                // The title view is made visible on every real change, including when the report
                // is cleared to null.
                this.TitleTextView.Visibility = Android.Views.ViewStates.Visible;

                RaisePropertyChanged("JobServiceReport");
            }
        }

        /// <summary>
        /// This is the target of the "TitleText" binding. Setting text equal to what the view
        /// already shows returns early, which avoids raising redundant change events.
        /// </summary>
        public string TitleText
        {
            get
            {
                return TitleTextView.Text;
            }
            set
            {
                if (this.TitleTextView.Text == value)
                {
                    return;
                }

                TitleTextView.Text = value;
                RaisePropertyChanged("TitleText");
            }
        }
        
        public JobServiceReportListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public JobServiceReportListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected JobServiceReportListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public JobServiceReportListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            JobServiceReport = (JobServiceReportEntity)item;
        }

        protected override void OnUnbind()
        {
            JobServiceReport = null;
            base.OnUnbind();
            return;
        }
    }
}
