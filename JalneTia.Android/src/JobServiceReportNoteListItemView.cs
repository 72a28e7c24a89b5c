/*
 * A list row that shows one job service report note. OnBind sets the note property, and the setter
 * drops the old bindings and then binds the row's title, subtitle and count texts one-way to the
 * note's creator, description and creation time. OnUnbind sets the note to null before the base
 * unbind runs, so the row holds no bindings to its last note.
 */
using System;

using Android.Content;
using Android.Util;


using JalneTia.Common;
namespace JalneTia
{
	public class JobServiceReportNoteListItemView : ListMessageView
	{
		private JobServiceReportNoteEntity _JobServiceReportNote;
		public JobServiceReportNoteEntity JobServiceReportNote
		{
			get
			{
				return _JobServiceReportNote;
			}
			set
			{
				if (_JobServiceReportNote == value)
				{
					return;
				}

				_JobServiceReportNote = value;
				// Clearing first stops a reused row from still following the previous note; a null
				// value leaves the row with no bindings at all.
				LegacyBindings.Clear();
				if (value != null)
				{
					LegacyBindings.Add("TitleText", value, "CreatedBy", LegacyBindingMode.OneWay);
					LegacyBindings.Add("SubTitleText", value, "Description", LegacyBindingMode.OneWay);
					// The creation time passes through a converter in the long date-and-time
					// format before it reaches the count text.
					LegacyBindings.Add("CountText", value, "CreatedOn", LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.DateLongTime));
				}

				RaisePropertyChanged("JobServiceReportNote");
			}
		}

		public JobServiceReportNoteListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public JobServiceReportNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected JobServiceReportNoteListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public JobServiceReportNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		protected override void OnBind(object item)
		{
			JobServiceReportNote = (JobServiceReportNoteEntity)item;
		}

		protected override void OnUnbind()
		{
			// Going through the setter, not the field, is what runs the bindings clear.
			JobServiceReportNote = null;
			base.OnUnbind();
		}
	}
}
