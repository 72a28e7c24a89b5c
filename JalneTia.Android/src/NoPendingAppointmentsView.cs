/*
 * Provides a full-size scrolling placeholder for when there are no pending appointments. It
 * inflates a layout resource, fills the title, description and button with fixed strings, and runs
 * ViewSchedulerCommand when the button is pressed. Dispose removes the click handler.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Windows.Input;

namespace JalneTia
{
	public class NoPendingAppointmentsView : ScrollView
	{
		TextView _titleLabel;
		TextView _descriptionLabel;
		Button _button;

		public NoPendingAppointmentsView(Context context) : base(context)
		{
			SetupView();
		}
            
		public ICommand ViewSchedulerCommand { get; set; }

		void SetupView()
		{
			LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			// The layout is inflated with no parent, so the root element's layout_* attributes in
			// the XML are not applied; the ScrollView's own LayoutParameters are set to fill the
			// parent.
			View v = LoadLayout(Resource.Layout.NoPendingAppointmentsDetailsView);

			AddView(v);

			_titleLabel = v.FindViewById<TextView>(Resource.Id.no_pending_appointments_title);
			_descriptionLabel = v.FindViewById<TextView>(Resource.Id.no_pending_appointments_description);
			_button = v.FindViewById<Button>(Resource.Id.no_pending_appointments_button);

			_titleLabel.Text = AppStrings.SchedulerNoPendingAppointments;
			_descriptionLabel.Text = AppStrings.SchedulerNoPendingAppointmentsDescription;
			_button.Text = AppStrings.SchedulerViewScheduler;

			_button.Click += OnViewSchedulerButtonClick;
		}

		void OnViewSchedulerButtonClick(object sender, EventArgs e)
		{
			// The command gets a null parameter; if no command has been set, the click does
			// nothing.
			ViewSchedulerCommand?.Execute(null);
		}

		View LoadLayout(int resource)
		{
			var inflater = (LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService);
			View layout = inflater.Inflate(resource, null);

			return layout;
		}

		bool _disposed;

		protected override void Dispose(bool disposing)
		{
			// The _disposed flag makes the handler removal happen at most once, while base.Dispose
			// is called on every call.
			if (!this._disposed)
			{
				if (disposing)
				{
					_button.Click -= OnViewSchedulerButtonClick;
				}

				_disposed = true;
			}

			base.Dispose(disposing);
		}
	}
}
