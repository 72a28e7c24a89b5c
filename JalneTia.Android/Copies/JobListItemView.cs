/*
 * Shows one job as a row in a list. The title, subtitle, detail and count texts are bound to
 * caption properties of the job, and the left image comes from the job status through a
 * JobStatusToImageConverter. The list calls OnBind when a row is given a job and OnUnbind when it
 * is released, and both go through the Job setter, so a reused row only ever tracks its current
 * job. Every constructor runs Initialize, which sets the right arrow and limits the detail text to
 * four lines.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Graphics;

namespace JalneTia
{
	/// <summary>
	/// Represents a list item view for a Job.
	/// </summary>
	public class JobListItemView : ListMessageView
	{
		/// <summary>
		/// The Job.
		/// </summary>
		private JobEntity _job;
		
		/// <summary>
		/// Gets or sets the job.
		/// </summary>
		/// <value>The Job.</value>
		public JobEntity Job {
			get { return _job; }
			set {
				// Assigning the job the row already shows returns early, so the bindings are not
				// rebuilt and no change notification is raised.
				if (_job == value) {
					return;
				}

				_job = value;
				// Old bindings are cleared first so that a reused row stops tracking the previous
				// job; a null value leaves the row with no bindings at all.
				Bindings.Clear ();

				if (value != null) {
					Bindings.Add ("TitleText", value, "IsNewCaption");
					Bindings.Add ("SubTitleText", value, "CustomerAndCustomerLocationCaption");
					Bindings.Add ("DetailText", value, "DetailCaption");
					Bindings.Add ("CountText", value, "AppointmentCaption");
					Bindings.Add ("LeftAccessoryImage", value, "JobStatus", new JobStatusToImageConverter (Context));

					// Widens the left accessory area to 25 dips, converted to pixels for the
					// screen density, to fit the status image.
					LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels (25);
				}

				RaisePropertyChanged ("Job");
			}
		}

		public JobListItemView (Context context) : base (context)
		{
			Initialize ();
		}

		public JobListItemView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize ();
		}

		protected JobListItemView (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
			Initialize ();
		}

		public JobListItemView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Initialize ();
		}

		private void Initialize ()
		{
			RightItemAccessoryType = ListItemAccessoryType.Arrow;
			DetailTextMaxLines = 4;
		}

		protected override void OnBind (object item)
		{
			Job = (JobEntity)item;
		}

		protected override void OnUnbind ()
		{
			// Clearing the job drops its bindings before the base unbind runs.
			Job = null;

			base.OnUnbind ();
		}
	}
}
