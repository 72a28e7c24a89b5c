/*
 * List row for a schedule item. Setting ScheduleItem replaces the row's bindings so that the
 * title, subtitle and count show the item's staff name, time caption and start date. The list
 * assigns and clears ScheduleItem through OnBind and OnUnbind, and clearing it drops every
 * binding.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class ScheduleItemListItemView : ListMessageView
    {
        private ScheduleItemEntity _scheduleItem;

        public ScheduleItemEntity ScheduleItem
        {
            get { return _scheduleItem; }
            set
            {
                // Assigning the same item again keeps the existing bindings and raises no change
                // notification.
                if (_scheduleItem == value)
                {
                    return;
                }

                _scheduleItem = value;

                // Bindings to the previous item are cleared before any new ones are added, and a
                // null value leaves the row with no bindings.
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add("TitleText", value, "StaffMember.FullName", LegacyBindingMode.OneWayToSource);
                    LegacyBindings.Add("SubTitleText", value, "StartTimeAndEndTimeCaption", LegacyBindingMode.OneWayToSource);
                    LegacyBindings.Add("CountText", value, "NullableStartDate", LegacyBindingMode.OneWayToSource, new DateTimeToStringTypeConverter(DateTimeFormat.Date));

                    // The invoice status icon is only bound when schedule items are used to
                    // invoice time. In that case the left accessory is widened to 25 dips.
                    if(AppContext.Current.SystemOptions.UseScheduleItemsToInvoiceTime)
                    {
                        LegacyBindings.Add("LeftAccessoryImage", value, "InvoicedStatus", LegacyBindingMode.OneWayToSource, new InvoicedStatusToImageConverter(Context));
                        LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                    }
                }

                RaisePropertyChanged("ScheduleItem");
            }
        }

        public ScheduleItemListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public ScheduleItemListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ScheduleItemListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }


        public ScheduleItemListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            // The cast throws InvalidCastException for any non-null item that is not a
            // ScheduleItemEntity.
            ScheduleItem = (ScheduleItemEntity) item;
        }

        protected override void OnUnbind()
        {
            // Setting the item to null removes its bindings before the base unbind runs.
            ScheduleItem = null;
            base.OnUnbind();
        }
    }
}
