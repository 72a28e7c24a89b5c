/*
 * An Android renderer for BorderlessNumericEntry elements. It creates the native edit text under
 * an entry theme, strips its padding and background, and maps the element's keyboard, enabled
 * state, return type and visibility onto the native control. OnElementChanged does the setup when
 * an element is assigned, and OnElementPropertyChanged reapplies state as properties change. The
 * editor-action handler is wired only while the view is attached to a window. Text color follows
 * the enabled state, with the placeholder color used while disabled.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Java.Lang;
using Xamarin.Forms.Internals;
using Color = Android.Graphics.Color;

namespace JalneTia
{
    public class BorderlessNumericEntryRenderer : EntryRenderer
    {      
        public BorderlessNumericEntryRenderer(Context context) : base(context)
        {
        }

        protected override FormsEditText CreateNativeControl()
        {
            var view = new FormsEditText(new ContextThemeWrapper(Context, Resource.Style.EntryStyle));
            return view;
        }

        /// <summary>
        /// Subscribing on attach and unsubscribing on detach keeps a single handler on the native
        /// control across repeated attach and detach cycles.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            Control.EditorAction += OnEditorAction;
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            Control.EditorAction -= OnEditorAction;
            base.OnDetachedFromWindow();
        }

        private void OnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (!(Element is BorderlessNumericEntry entry))
            {
                return;
            }

            // Any keyboard action other than Next removes focus from the entry, while Next leaves
            // focus alone; Completed is raised either way.
            if (entry?.ReturnType != ReturnType.Next)
            {
                entry?.Unfocus();
            }
            entry?.InvokeCompleted();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            base.OnElementPropertyChanged(sender, eventArgs);

            var nativeEditText = Control;
            if (Control == null || nativeEditText == null || Element == null)
            {
                return;
            }
            
            if (!(Element is BorderlessNumericEntry entry))
            {
                return;
            }

            // Hiding uses Gone, so a hidden entry takes no layout space.
            if (eventArgs.PropertyName.Equals(nameof(BorderlessNumericEntry.IsVisible)))
            {
                Control.Visibility = Element.IsVisible ? ViewStates.Visible : ViewStates.Gone;
            }

            if (eventArgs.PropertyName.Equals(nameof(BorderlessNumericEntry.IsEnabled)))
            {
                // The same enabled-to-color rule as in OnElementChanged, reapplied whenever
                // IsEnabled changes.
                var color = entry.IsEnabled ?  entry.TextColor : entry.PlaceholderColor;
                Control.SetTextColor(color.ToAndroid());
            }

            // Padding and the transparent background are reset on every property change, not only
            // on the two handled above.
            nativeEditText.SetPadding(0, 0, 0, 0);
            nativeEditText.Background = new ColorDrawable(Color.Transparent);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> eventArgs)
        {
            base.OnElementChanged(eventArgs);
            var entry = Element as BorderlessNumericEntry;
            if (Control == null || entry == null)
            {
                return;
            }

            // Only the Numeric keyboard is remapped here, so that decimal numbers are allowed;
            // other keyboard types keep what the base renderer set.
            if (entry.Keyboard == Keyboard.Numeric)
            {
                Control.InputType = Android.Text.InputTypes.ClassNumber | 
                    Android.Text.InputTypes.NumberFlagDecimal;
            }

            var color = entry.IsEnabled ?  entry.TextColor : entry.PlaceholderColor;
            Control.SetTextColor(color.ToAndroid());
            SetReturnType(entry);
            SetEditTextCursor();
        }

        private void SetEditTextCursor()
        {
            // Pre v29, the drawable for the cursor does not take into account the color of the entry
            if ((int)Build.VERSION.SdkInt >= 29)
            {
                Control.SetTextCursorDrawable(0);
            } 
            else
            {
                // Versions before 29 have no public setter, so the private TextView field is
                // written through JNI to point at the app's cursor drawable resource.
                var field = JNIEnv.GetFieldID(JNIEnv.FindClass(typeof(TextView)), "mCursorDrawableRes", "I");
                JNIEnv.SetField(Control.Handle, field, Resource.Drawable.cursor);
            }
        }

        /// <summary>
        /// Maps the Forms return type to both the IME action and the label shown on the key; any
        /// value not listed, such as Default or Done, falls back to Done.
        /// </summary>
        private void SetReturnType(BorderlessNumericEntry entry)
        {
            switch (entry.ReturnType)
            {
                case ReturnType.Go:
                    Control.ImeOptions = ImeAction.Go;
                    Control.SetImeActionLabel("Go", ImeAction.Go);
                    break;
                case ReturnType.Next:
                    Control.ImeOptions = ImeAction.Next;
                    Control.SetImeActionLabel("Next", ImeAction.Next);
                    break;
                case ReturnType.Send:
                    Control.ImeOptions = ImeAction.Send;
                    Control.SetImeActionLabel("Send", ImeAction.Send);
                    break;
                case ReturnType.Search:
                    Control.ImeOptions = ImeAction.Search;
                    Control.SetImeActionLabel("Search", ImeAction.Search);
                    break;
                default:
                    Control.ImeOptions = ImeAction.Done;
                    Control.SetImeActionLabel("Done", ImeAction.Done);
                    break;
            }
        }
    }
}
