/*
 * Shows one job as a status row in a list by binding the row's title, subtitle, detail, count and
 * status badge to captions on a JobEntity. The base list view calls Bind with the row's item, and
 * every binding is one-way, so the row only displays the entity.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using JalneTia.Framework;
using JalneTia.Framework.Bindings;
using JalneTia.Framework.Views;

namespace JalneTia
{
    public class JobListStatusView : ListStatusView<JobEntity>
    {
        public JobListStatusView(Context context) : base(context)
        {
        }

        public JobListStatusView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The Android runtime uses this constructor when it wraps an existing Java-side object
        /// instead of creating a new one.
        /// </summary>
        public JobListStatusView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public JobListStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void Bind(JobEntity item)
        {
            Bindings.Add("TitleText", item, "IsNewCaption", BindingMode.OneWay);
            Bindings.Add("SubTitleText", item, "CustomerAndCustomerLocationCaption", BindingMode.OneWay);
            Bindings.Add("DetailText", item, "DetailCaption", BindingMode.OneWay);
            Bindings.Add("CountText", item, "AppointmentCaption", BindingMode.OneWay);
            // JobStatusToBadgePropertiesConverter turns the JobStatus value into the properties
            // that set how the badge looks.
            Bindings.Add("StatusBadge", item, "JobStatus", BindingMode.OneWay, new JobStatusToBadgePropertiesConverter());
        }
    }
}
