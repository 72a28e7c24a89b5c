/*
 * Builds the Android text field behind BorderlessNumericEntry. The edit text is created under the
 * NumericEntry style, and on element change its input type, text colour, IME action and cursor are
 * set. Later property changes sync visibility and the enabled colour, then strip padding and
 * background again. Editor actions are handled only while the view is attached to a window, and
 * each one becomes an optional unfocus plus a Completed call on the element. Text uses TextColor
 * when enabled and PlaceholderColor when disabled, both here and on the enabled change.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Platform;
using System.ComponentModel;
using Java.Lang;
using Java.Util;
using Object = Java.Lang.Object;

namespace JalneTia;

/// <summary>
/// Entry with a themed numeric edit text, no background or padding, and IME action set from
/// ReturnType.
/// </summary>
public class BorderlessNumericEntryRenderer : EntryRenderer
{
    #region Constructors

    public BorderlessNumericEntryRenderer(Context context) : base(context)
    {
    }

    #endregion

    #region Overrides

    protected override FormsEditText CreateNativeControl()
    {
        // The theme wrapper applies the NumericEntry style's attributes to this one view without
        // touching the activity's theme.
        return new FormsEditText(new Android.Views.ContextThemeWrapper(Context, Resource.Style.NumericEntry));
    }

    protected override void OnAttachedToWindow()
    {
        // Wired on attach and removed on detach so the handler is added once per attachment.
        Control.EditorAction += OnEditorAction;
        base.OnAttachedToWindow();
    }

    protected override void OnDetachedFromWindow()
    {
        // Removing on detach balances the add in OnAttachedToWindow, so a view that is reattached
        // still has a single subscription.
        Control.EditorAction -= OnEditorAction;
        base.OnDetachedFromWindow();
    }

    private void OnEditorAction(object sender,
                                TextView.EditorActionEventArgs e)
    {
        // The pattern match also covers a null Element, so plain Entry elements get no
        // editor-action handling.
        if (Element is not BorderlessNumericEntry view)
            return;

        // Next keeps focus so the keyboard can move on; other actions unfocus first, then
        // Completed fires.
        if (view?.ReturnType != ReturnType.Next)
            view?.Unfocus();

        // Completed is raised for every action, Next included, so listeners see it whether or not
        // focus stayed.
        view?.InvokeCompleted();
    }

    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
    {
        base.OnElementPropertyChanged(sender, eventArgs);
        EditText editText = Control;

        if (Control == null ||
            editText == null ||
            Element == null)
        {
            return;
        }

        if (Element is BorderlessNumericEntry numericEntry)
        {
            if (eventArgs.PropertyName.Equals(VisualElement.IsVisibleProperty.PropertyName))
            {
                // Gone takes the control out of layout entirely, unlike Invisible, which would
                // keep its space.
                Control.Visibility = Element.IsVisible
                    ? Android.Views.ViewStates.Visible
                    : Android.Views.ViewStates.Gone;
            }

            if (eventArgs.PropertyName.Equals(VisualElement.IsEnabledProperty.PropertyName))
            {
                // A disabled entry shows its text in the placeholder colour, so it reads as greyed
                // out.
                var color = numericEntry.IsEnabled ? numericEntry.TextColor : numericEntry.PlaceholderColor;
                if (color != null)
                    Control.SetTextColor(color.ToAndroid());
            }
        }

        // Reapplied after every property change, since base updates can restore padding and
        // background.
        editText.SetPadding(0,
                            0,
                            0,
                            0);
        editText.Background =  new ColorDrawable(Android.Graphics.Color.Transparent);
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.Entry> eventArgs)
    {
        base.OnElementChanged(eventArgs);

        if (Control == null || Element is not BorderlessNumericEntry entry)
            return;

        // Any other keyboard keeps the input type the base renderer chose.
        if (entry.Keyboard == Keyboard.Numeric)
        {
            // Allows digits and a decimal point but not a sign.
            Control.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
        }

        var color = entry.IsEnabled ? entry.TextColor : entry.PlaceholderColor;

        // The colour may be null when unset, leaving the default text colour.
        if (color != null)
            Control.SetTextColor(color.ToAndroid());
        
        // Runs once per new element; a later change to ReturnType is not picked up by
        // OnElementPropertyChanged.
        SetReturnType(entry);
        SetEditTextCursor();
    }
    #endregion

    #region Methods

    private void SetEditTextCursor()
    {
        // Some android 11 devices are not compatible with the standard android:textCursorDrawable and setting the custom one in the style.
        if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Q)
        {
            Control.SetTextCursorDrawable(0);
        }
        else
        {
            // Below Q there is no public setter, so the int field mCursorDrawableRes on TextView
            // is looked up through JNI and written with the edittext_cursor drawable id.
            IntPtr intPtr = Android.Runtime.JNIEnv.GetFieldID(Android.Runtime.JNIEnv.FindClass(typeof(TextView)), "mCursorDrawableRes", "I");
            Android.Runtime.JNIEnv.SetField(Control.Handle, intPtr, JalneTia.Resource.Drawable.edittext_cursor);
        }
    }

    /// <summary>
    /// Each ReturnType maps to a matching IME action and button label, with Done as the fallback.
    /// For example, ReturnType.Next gives ImeAction.Next labelled "Next", which OnEditorAction
    /// treats as keeping focus.
    /// </summary>
    private void SetReturnType(BorderlessNumericEntry entry)
    {
        switch (entry.ReturnType)
        {
            case ReturnType.Go:
                {
                    Control.ImeOptions = Android.Views.InputMethods.ImeAction.Go;
                    Control.SetImeActionLabel("Go", Android.Views.InputMethods.ImeAction.Go);
                    break;
                }
            case ReturnType.Next:
                {
                    Control.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
                    Control.SetImeActionLabel("Next", Android.Views.InputMethods.ImeAction.Next);
                    break;
                }
            case ReturnType.Send:
                {
                    Control.ImeOptions = Android.Views.InputMethods.ImeAction.Send;
                    Control.SetImeActionLabel("Send", Android.Views.InputMethods.ImeAction.Send);
                    break;
                }
            case ReturnType.Search:
                {
                    Control.ImeOptions = Android.Views.InputMethods.ImeAction.Search;
                    Control.SetImeActionLabel("Search", Android.Views.InputMethods.ImeAction.Search);
                    break;
                }
            default:
                {
                    Control.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
                    Control.SetImeActionLabel("Done", Android.Views.InputMethods.ImeAction.Done);
                    break;
                }
        }
    }

    #endregion
}
