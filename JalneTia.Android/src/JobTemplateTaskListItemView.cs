/*
 * Shows a job template task as a list row with its name, its staff caption and a right arrow.
 * Binding and unbinding go through the JobTemplateTask property, which resets the row's visible
 * text before binding the new task.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Mellatra.Core;

namespace JalneTia
{
	public class JobTemplateTaskListItemView : ListMessageView
	{
		private JobTemplateTaskEntity _jobTemplateTask;
		public JobTemplateTaskEntity JobTemplateTask
		{
			get { return _jobTemplateTask; }
			set
			{
				// Assigning the same task again skips the reset and rebind.
				if (_jobTemplateTask == value)
					return;
				_jobTemplateTask = value;
				this.LegacyBindings.Clear();
				// The title, detail text and left image are blanked explicitly, so a recycled row
				// that is unbound shows nothing from its previous task.
				TitleText = "";
				DetailText = "";
				LeftAccessoryImage = null;
				if (value != null)
				{
					this.LegacyBindings.Add("TitleText", value, "DisplayName");
					this.LegacyBindings.Add("DetailText", value, "StaffCaption");
					// When a left accessory exists, its width is set to 25 dips, converted to
					// pixels for the current screen density.
					if (LeftAccessoryView != null)
						LeftAccessoryView.LayoutParameters.Width = base.Context.DipsToPixels(25);
				}

				RaisePropertyChanged("JobTemplateTask");
			}
		}

		public JobTemplateTaskListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public JobTemplateTaskListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected JobTemplateTaskListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public JobTemplateTaskListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			RightItemAccessoryType = ListItemAccessoryType.Arrow;
		}

		protected override void OnBind(object item)
		{
			// The cast throws if the list hands over anything other than a JobTemplateTaskEntity.
			JobTemplateTask = (JobTemplateTaskEntity)item;
		}

		protected override void OnUnbind()
		{
			// Setting the task to null clears the bindings and text before the base class finishes
			// unbinding.
			JobTemplateTask = null;

			base.OnUnbind();
		}
	}
}
