/*
 * A list row that shows a JobServiceReportEntity through bindings: the report number as title, the
 * staff member's full name as subtitle, the creation date as detail and the status as a badge.
 * Binding and unbinding the row both set the JobServiceReport property, which resets the bindings
 * and makes the title visible. TitleText is redeclared so that it reads and writes the title
 * TextView directly.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class JobServiceReportListItemView : ListItemMessageView
    {
        private JobServiceReportEntity _jobServiceReport;
        public new JobServiceReportEntity JobServiceReport
        {
            get => _jobServiceReport;
            set
            {
                if (_jobServiceReport == value)
                {
                    return;
                }

                _jobServiceReport = value;
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add(nameof(TitleText), value, nameof(value.ReportNumber));
                    // The subtitle binds to the StaffMember object rather than the report, so it
                    // follows that object's FullName.
                    Bindings.Add(nameof(SubTitleText), value.StaffMember, nameof(value.StaffMember.FullName));
                    Bindings.Add(nameof(DetailText), value, nameof(value.CreatedOn), new DateTimeToStringTypeConverter(DateTimeFormat.DateDetails));
                    // The status is turned into badge text by a converter specific to job service
                    // report statuses.
                    Bindings.Add(nameof(StatusBadge), value, nameof(value.Status), new JobServiceReportStatusToStringConverter());
                }

                // The title is made visible on every assignment, including null.
                TitleTextView.Visibility = ViewStates.Visible;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Hides the base TitleText and reads and writes TitleTextView directly, raising a change
        /// notification only when the text actually differs.
        /// </summary>
        public new string TitleText
        {
            get => TitleTextView.Text;
            set
            {
                if (TitleTextView.Text == value)
                {
                    return;
                }
                TitleTextView.Text = value;
                RaisePropertyChanged();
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
            // Every row of this type shows an arrow accessory on its right.
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            JobServiceReport = (JobServiceReportEntity)item;
        }

        protected override void OnUnbind()
        {
            JobServiceReport = null;
            base.OnUnbind();
        }
    }
}
