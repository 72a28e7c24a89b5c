/*
 * List row for a schedule item: Bind shows the start time in 24-hour short format as the title,
 * the start-and-end caption as the subtitle, the notes as the detail and the staff member's name
 * as extra detail.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class ScheduleListStatusView : ListStatusView<ScheduleItemEntity>
    {
        public ScheduleListStatusView(Context context) : base(context)
        {
        }

        public ScheduleListStatusView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ScheduleListStatusView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ScheduleListStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// All four bindings are one-way, so nothing typed into the row flows back to the item.
        /// </summary>
        protected override void Bind(ScheduleItemEntity item)
        {
            Bindings.Add("TitleText", item, "StartTime", BindingMode.OneWay,
                new DateTimeToStringTypeConverter(DateTimeFormat.ShortTime24));
            Bindings.Add("SubTitleText", item, "StartTimeAndEndTimeCaption", BindingMode.OneWay);
            Bindings.Add("DetailText", item, "Notes", BindingMode.OneWay);
            Bindings.Add("ExtraDetailText", item, "StaffMemberName", BindingMode.OneWay);
        }
    }
}
