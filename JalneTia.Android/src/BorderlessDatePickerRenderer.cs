/*
 * Renders a date picker with no background, margins or padding, and opens its dialog with a theme
 * chosen by Android version. A picked date is written back to the element, which is then marked as
 * not focused.
 */
using Android.App;
using Android.Content;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Platform;

namespace JalneTia;

public class BorderlessDatePickerRenderer : DatePickerRenderer
{
    #region Constructors

    public BorderlessDatePickerRenderer(Context context) : base(context)
    {
    }

    #endregion

    #region Overrides

    protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.DatePicker> e)
    {
        base.OnElementChanged(e);

        // Styling is applied only when the renderer first receives an element, not when one
        // element replaces another.
        if (e.OldElement != null)
            return;

        Control.Background = null;
        Android.Views.ViewGroup.MarginLayoutParams layoutParams = new Android.Views.ViewGroup.MarginLayoutParams(Control.LayoutParameters);
        layoutParams.SetMargins(0, 0, 0, 0);
        // The same zero-margin parameters go on both the renderer view and its native control.
        LayoutParameters = layoutParams;
        Control.LayoutParameters = layoutParams;
        Control.SetPadding(0, 0, 0, 0);
        this.SetPadding(0, 0, 0, 0);
    }

    protected override DatePickerDialog CreateDatePickerDialog(int year,
                                                               int month,
                                                               int day)
    {
        var datePicker = Element;
        // API 23 (M) and below use one dialog theme and newer versions the other; the same cutoff
        // decides the transparent window background below.
        int resourceId = Android.OS.Build.VERSION.SdkInt <= Android.OS.BuildVersionCodes.M ? Resource.Style.MyDatePickerDialogTheme : Resource.Style.MyDatePickerDialogTheme1;
        DatePickerDialog dialog = new DatePickerDialog(Context, resourceId, (o, e) => {
            // Writes the chosen date to the captured element, then clears IsFocused so the picker
            // leaves its focused state.
            datePicker.Date = e.Date;
            ((Microsoft.Maui.Controls.IElementController)datePicker).SetValueFromRenderer(Microsoft.Maui.Controls.VisualElement.IsFocusedPropertyKey, false);
        }, year, month, day);
        if (Android.OS.Build.VERSION.SdkInt <= Android.OS.BuildVersionCodes.M)
        {
            dialog.Window.SetBackgroundDrawableResource(Android.Resource.Color.Transparent);
        }

        return dialog;
    }
    #endregion
}
