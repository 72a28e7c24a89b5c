/*
 * Shows one timesheet entry as a list row with a trailing arrow. Binding an item through OnBind
 * hands it to the TimesheetEntry setter, which rebuilds the row's bindings to the entry's staff
 * name, start time, notes and duration caption. The setter also adds an invoiced-status image when
 * the system options call for one. OnUnbind sets the entry to null, which clears those bindings
 * before the base class unbinds.
 */
using System;
using Android.Util;

namespace JalneTia
{
	public class JobTimesheetListItemView : ListMessageView
	{
		TimesheetEntryEntity _timesheetEntry;

		public TimesheetEntryEntity TimesheetEntry
		{
			get
			{
				return _timesheetEntry;
			}
			set
			{
				// Assigning the same entry again is a no-op, so its bindings are not rebuilt.
				if (_timesheetEntry == value)
				{
					return;
				}
				
				_timesheetEntry = value;

				// Drops bindings to the previous entry so a reused row does not keep tracking it;
				// with a null value the row is left with no bindings at all.
				LegacyBindings.Clear();

				if (value != null)
				{
					LegacyBindings.Add("TitleText", value, "StaffMember.FullName");
					// Shows only the time-of-day part of StartTime, and the binding is one-way
					// because the converter formats for display.
					LegacyBindings.Add("SubTitleText", value, "StartTime", LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter (DateTimeFormat.TimeOfDay));
					LegacyBindings.Add("DetailText", value, "Notes");
					LegacyBindings.Add("CountText", value, "DurationCaption");

					// The system options are read at bind time, so a change to this setting
					// affects rows only when they are next bound.
					if (!AppContext.Current.SystemOptions.UseScheduleItemsToInvoiceTime)
					{
						LegacyBindings.Add("LeftAccessoryImage", value, "InvoicedStatus", LegacyBindingMode.OneWay, new InvoicedStatusToImageConverter (Context));
						// Gives the left accessory a fixed 25 dp width so the status image has
						// room.
						LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels (25);
					}
				}

				RaisePropertyChanged("TimesheetEntry");
			}
		}

		public JobTimesheetListItemView (Android.Content.Context context) : base(context)
		{
			Initialize ();
		}

		public JobTimesheetListItemView (Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize ();
		}

		protected JobTimesheetListItemView (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{ 
			Initialize ();
		}

		public JobTimesheetListItemView (Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{ 
			Initialize ();
		}

		void Initialize ()
		{
			RightItemAccessoryType = ListItemAccessoryType.Arrow;
		}

		protected override void OnBind (object item)
		{
			TimesheetEntry = (TimesheetEntryEntity)item;
		}

		protected override void OnUnbind()
		{
			TimesheetEntry = null;
			base.OnUnbind();
		}
	}
}
