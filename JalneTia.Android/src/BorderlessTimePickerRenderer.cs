/*
 * Renders a time picker with no background, margins or padding, and opens its dialog with one of
 * two app themes depending on the Android version. Picking a time writes the hours and minutes
 * back to the element and clears its focus.
 */
using System;
using Android;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Platform;

namespace JalneTia
{
    public class BorderlessTimePickerRenderer : TimePickerRenderer
    {
        public BorderlessTimePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.TimePicker> e)
        {
            base.OnElementChanged(e);

            // The layout changes are made only when no previous element is being replaced.
            if (e.OldElement != null) return;

            base.Control.Background = null;
            ViewGroup.MarginLayoutParams layoutParams = new ViewGroup.MarginLayoutParams(base.Control.LayoutParameters);
            layoutParams.SetMargins(0, 0, 0, 0);
            this.LayoutParameters = layoutParams;
            base.Control.LayoutParameters = layoutParams;
            base.Control.SetPadding(0, 0, 0, 0);
            this.SetPadding(0, 0, 0, 0);
        }

        protected override Android.App.TimePickerDialog CreateTimePickerDialog(int hours, int minutes)
        {
            var time = base.Element;
            // API level 23 (M) and below use AlertDialogCustom with a transparent window
            // background, and newer versions use DateTimePickerDialogTheme.
            var themeResourceId = (int)Build.VERSION.SdkInt <= (int)BuildVersionCodes.M ? Resource.Style.AlertDialogCustom : Resource.Style.DateTimePickerDialogTheme;
            var dialog = new Android.App.TimePickerDialog(base.Context, themeResourceId, (o, e) =>
            {
                // Seconds are always set to zero, and the final false argument to the dialog shows
                // a 12-hour clock.
                time.Time = new TimeSpan(e.HourOfDay, e.Minute, 0);
                ((Microsoft.Maui.Controls.IElementController)time).SetValueFromRenderer(Microsoft.Maui.Controls.VisualElement.IsFocusedPropertyKey, false);
            }, hours, minutes, false);
            if ((int)Build.VERSION.SdkInt <= (int)BuildVersionCodes.M)
                dialog.Window.SetBackgroundDrawableResource(Android.Resource.Color.Transparent);
            return dialog;
        }
    }
}
