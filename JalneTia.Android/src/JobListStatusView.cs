/*
 * Status-style list row for a job. It binds the same four caption properties as the job list item,
 * plus a status badge whose properties a converter derives from JobStatus.
 */
using Android.Content;
using Android.Util;
using System;

namespace JalneTia
{
    public class JobListStatusView : ListStatusView<JobEntity>
    {
        public JobListStatusView(Context context) 
            : base(context)
        {
        }

        public JobListStatusView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
        }

        public JobListStatusView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
        }

        public JobListStatusView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Bindings are only added here; nothing in this class removes them.
        /// </summary>
        protected override void Bind(JobEntity item)
        {
            this.LegacyBindings.Add("TitleText", item, "IsNewCaption", LegacyBindingMode.OneWay);
            this.LegacyBindings.Add("SubTitleText", item, "CustomerAndCustomerLocationCaption", LegacyBindingMode.OneWay);
            this.LegacyBindings.Add("DetailText", item, "DetailCaption", LegacyBindingMode.OneWay);
            this.LegacyBindings.Add("CountText", item, "AppointmentCaption", LegacyBindingMode.OneWay);

            // A new badge converter is created for each bound item.
            this.LegacyBindings.Add("StatusBadge", item, "JobStatus", LegacyBindingMode.OneWay, new JobStatusToBadgePropertiesConverter());
        }
    }
}
