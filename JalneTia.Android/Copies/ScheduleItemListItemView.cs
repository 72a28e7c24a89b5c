/*
 * Shows one schedule item in a list row and rebinds the row's text fields whenever the
 * ScheduleItem property changes. OnBind and OnUnbind drive that property as rows are reused.
 */
using System;

namespace JalneTia
{
	public class ScheduleItemListItemView : ListMessageView
	{
		private ScheduleItemEntity _scheduleItem;

		public ScheduleItemEntity ScheduleItem
		{
			get
			{
				return _scheduleItem;
			}
			set
			{
				// Assigning the same item again keeps the existing bindings and raises no change.
				if (_scheduleItem == value)
				{
					return;
				}
				_scheduleItem = value;
				// Clearing first drops the previous item's bindings, so a reused row doesn't keep
				// updating from an old item.
				Bindings.Clear();
				if (value != null)
				{
					Bindings.Add("TitleText", value, "StaffMember.FullName", BindingMode.OneWay);
					Bindings.Add("SubTitleText", value, "StartTimeAndEndTimeCaption", BindingMode.OneWay);
					Bindings.Add("CountText", value, "NullableStartDate", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.WeekdayMonthDayAndYear));

					if (AppContext.Current.SystemOptions.UseScheduleItemsToInvoiceTime)
					{
						// The invoice-status image and its 25-dip column appear only when the
						// system option is on.
						Bindings.Add("LeftAccessoryImage", value, "InvoicedStatus", BindingMode.OneWay, new InvoicedStatusToImageConverter(Context));
						LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
					}
				}
				RaisePropertyChanged("ScheduleItem");
			}
		}

		public ScheduleItemListItemView(Android.Content.Context context)
			: base(context)
		{
			Initialize();
		}

		public ScheduleItemListItemView(Android.Content.Context context, Android.Util.IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		protected ScheduleItemListItemView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			Initialize();
		}

		public ScheduleItemListItemView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		protected override void OnBind(object item)
		{
			ScheduleItem = (ScheduleItemEntity)item;
		}

		protected override void OnUnbind()
		{
			// Setting null clears all bindings through the setter before the base unbinds.
			ScheduleItem = null;
			base.OnUnbind();
		}
	}
}
