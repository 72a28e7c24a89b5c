/*
 * Status list row for a schedule item. Bind attaches four one-way bindings: the start time in the
 * TimeNoMinutes format as the title, the start-to-end caption as the subtitle, the notes as
 * detail, and the assigned staff member's name as extra detail.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class ScheduleListStatusView : ListStatusView<ScheduleItemEntity>
    {
        public ScheduleListStatusView(Context context)
            : base(context)
        {
        }

        public ScheduleListStatusView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public ScheduleListStatusView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public ScheduleListStatusView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        protected override void Bind(ScheduleItemEntity item)
        {
            LegacyBindings.Add("TitleText", item, "StartTime", LegacyBindingMode.OneWayToSource, new DateTimeToStringTypeConverter(DateTimeFormat.TimeNoMinutes));
            LegacyBindings.Add("SubTitleText", item, "StartTimeAndEndTimeCaption", LegacyBindingMode.OneWayToSource);
            LegacyBindings.Add("DetailText", item, "Notes", LegacyBindingMode.OneWayToSource);
            LegacyBindings.Add("ExtraDetailText", item, "StaffMemberName", LegacyBindingMode.OneWayToSource);
        }
    }
}
