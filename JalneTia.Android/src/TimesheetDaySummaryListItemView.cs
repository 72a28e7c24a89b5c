/*
 * Shows one day's timesheet summary as a row with its title, total duration and an arrow. Today's
 * row has its title in a different colour.
 */
using System;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace JalneTia
{
	public class TimesheetDaySummaryListItemView : ListMessageView
	{
		TimesheetDaySummary _timesheetDaySummary;

		public TimesheetDaySummary TimesheetDaySummary
		{
			get
			{
				return _timesheetDaySummary;
			}
			set
			{
				// Assigning the same summary again is a no-op. Otherwise the old bindings are
				// cleared and rebuilt for the new summary.
				if (_timesheetDaySummary == value)
				{
					return;
				}

				_timesheetDaySummary = value;

				LegacyBindings.Clear();

				if (value != null)
				{
					// The title is bound two-way, while the total goes one-way through a
					// duration-to-text converter.
					LegacyBindings.Add("TitleText", value, "Title", LegacyBindingMode.TwoWay);
					LegacyBindings.Add("CountText", value, "Total", LegacyBindingMode.OneWay, new DurationToStringTypeConverter());
					// The colour is set once at bind time by comparing the date with AppContext's
					// today. A row that stays bound past midnight keeps its old colour until it is
					// bound again.
					TitleTextView.SetTextColor(value.Date == AppContext.Current.GetToday() ? ColorHelper.Blueprint : ColorHelper.Coal);
				}

				RaisePropertyChanged("TimesheetDaySummary");
			}
		}

		public TimesheetDaySummaryListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public TimesheetDaySummaryListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected TimesheetDaySummaryListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public TimesheetDaySummaryListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{
			// Enforces a 50 dp minimum height and vertically centres the left-aligned title.
			TitleTextView.SetMinimumHeight(Context.DipsToPixels(50));
			TitleTextView.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
			RightItemAccessoryType = ListItemAccessoryType.Arrow;
            // Automation ids give the date label and the day total fixed names.
            TitleTextView.SetAutomationId("DateLabel");
            CountTextView.SetAutomationId("DayTotal");
		}

		protected override void OnBind(object item)
		{
			TimesheetDaySummary = (TimesheetDaySummary)item;
		}

		protected override void OnUnbind()
		{
			TimesheetDaySummary = null;
			base.OnUnbind();
		}
	}
}
