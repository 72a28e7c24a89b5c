/*
 * Renders a Forms time picker on Android with no background, margins or padding, and opens its
 * dialog with a theme chosen by API level. OnElementChanged strips the native control's
 * decoration. CreateTimePickerDialog builds the dialog, whose callback writes the picked time back
 * to the element and clears its focus.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using TimePickerRenderer = Xamarin.Forms.Platform.Android.TimePickerRenderer;

namespace JalneTia
{
	public class BorderlessTimePickerRenderer : TimePickerRenderer
	{
		public BorderlessTimePickerRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> e)
		{
			base.OnElementChanged(e);

			// When an earlier element is being replaced or detached, the styling is skipped, so it
			// runs only when there was no previous element.
			if (e.OldElement != null)
			{
				return;
			}

			Control.Background = null;
			// The same zero-margin parameters go to both the renderer and the native control, so
			// neither adds spacing around the picker.
			var lp = new MarginLayoutParams(Control.LayoutParameters);
			lp.SetMargins(0, 0, 0, 0);
			LayoutParameters = lp;
			Control.LayoutParameters = lp;
			Control.SetPadding(0,0,0,0);
			this.SetPadding(0, 0, 0, 0);
		}

		protected override Android.App.TimePickerDialog CreateTimePickerDialog(int hours, int minutes)
		{
			var view = Element;

			// API 23 and below get a title-showing dialog theme, and newer levels get the
			// time-picker style; the same API check decides the transparent window below.
			int theme = ((int)Build.VERSION.SdkInt <= 23) ? Resource.Style.AppTheme_Dialog_ShowTitle : Resource.Style.AppTheme_TimePickerStyle;

			var dialog = new Android.App.TimePickerDialog(Context, theme, (o, e) =>
			{
				// Seconds are always set to zero, and the false passed after the minutes selects a
				// 12-hour clock.
				view.Time = new TimeSpan(e.HourOfDay, e.Minute, 0);
				((Xamarin.Forms.IElementController)view).SetValueFromRenderer(Xamarin.Forms.VisualElement.IsFocusedPropertyKey, false);
			}, hours, minutes, false);

			if ((int)Build.VERSION.SdkInt <= 23)
			{
				dialog.Window.SetBackgroundDrawableResource(Android.Resource.Color.Transparent);
			}

			return dialog;
		}
	}
}
