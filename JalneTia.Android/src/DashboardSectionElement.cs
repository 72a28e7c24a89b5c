/*
 * Builds a dashboard section from an inflated layout holding a caption and an action button. The
 * constructor sets both texts, marks the button as an add-item button, and forwards its clicks to
 * the supplied action.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
	public class DashboardSectionElement : FrameLayout
	{
		Action _onButtonTapped;

		public Button ActionButton { get; private set; }
		public TextView CaptionText { get; private set; }

		public DashboardSectionElement(Context context, string actionButtonText, string labelText, Action click) : base(context)
		{
			_onButtonTapped = click;

			var view = LoadLayout(Resource.Layout.dashboard_section_view_layout);
			AddView(view);

			view.FindViewById<Android.Widget.TextView>(Resource.Id.captionText).Text = labelText;
			ActionButton = view.FindViewById<Button>(Resource.Id.actionButton);
			ActionButton.Text = actionButtonText;
			ActionButton.SystemButtonType = SystemButtonType.AddItem;
			// The field is read at click time, so a null action makes a tap do nothing.
			ActionButton.Click += (sender, e) => _onButtonTapped?.Invoke();
		}

		private Android.Views.View LoadLayout(int resource)
		{
			// Inflating with a null root means the layout's own root layout_ attributes are not
			// applied; AddView then gives it default parameters.
			return ((Android.Views.LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(resource, null);
		}
	}
}
