/*
 * Renders a Xamarin.Forms DatePicker on Android without the default background, margins or
 * padding, and opens its date dialog with a style chosen by Android version. When the dialog
 * reports a date, the date is written back to the Forms element and its focus flag is cleared.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using JalneTia;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JalneTia
{
    public class BorderlessDatePickerRenderer : DatePickerRenderer
    {

        public BorderlessDatePickerRenderer(Context context) : base(context)
        {
        }
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            // Styling runs only when there is no previous element; when an element is being
            // replaced, the method stops after the base call.
            if (e.OldElement != null)
            {
                return;
            }
            
            Control.Background = null;
            var datepickerMargins = new MarginLayoutParams(Control.LayoutParameters);
            datepickerMargins.SetMargins(0, 0, 0, 0);
            LayoutParameters = datepickerMargins;
            Control.LayoutParameters = datepickerMargins;
            Control.SetPadding(0, 0, 0, 0);
            SetPadding(0, 0, 0, 0);
        }

        protected override Android.App.DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
        {
            var view = Element;
            // API level 23 and below get their own dialog style; newer versions use the no-title
            // style.
            var style = (int)Build.VERSION.SdkInt <= 23 ? Resource.Style.DatePickerDialogStyleV23 : Resource.Style.DatePickerDialogStyleNoTitle;
            var dialog = new DatePickerDialog(Context, style, (o, e) =>
            {
                view.Date = e.Date;
                ((IElementController)view).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }, year, month, day);
            // On those same older versions the dialog window also gets a transparent background.
            if ((int)Build.VERSION.SdkInt <= 23)
            {
                dialog.Window.SetBackgroundDrawableResource(Android.Resource.Color.Transparent);
            }

            return dialog;
        }

    }
}
