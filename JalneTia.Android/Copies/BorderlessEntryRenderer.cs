/*
 * Renders a BorderlessEntry on Android as an edit text with no padding and a transparent
 * background. It maps the entry's keyboard, return type, enabled state and visibility onto the
 * native control. When the element is set, the input type, text colour, IME action and cursor are
 * configured once. Later property changes re-apply visibility or colour, and strip padding and
 * background again each time. While the control is attached to a window, the renderer listens for
 * the keyboard's action key so it can unfocus the entry and raise its Completed event.
 */
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Graphics.Drawables;
using Color = Android.Graphics.Color;
using Android.Text;
using Android.OS;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

namespace JalneTia
{
    public class BorderlessEntryRenderer : EntryRenderer
    {
        public BorderlessEntryRenderer(Context context) : base(context)
        {
        }

        protected override FormsEditText CreateNativeControl()
        {
            // The native control is built with its context wrapped in the theme given by the
            // integer literal, so it takes its styling from that theme rather than from the plain
            // activity context.
            return new FormsEditText(new ContextThemeWrapper(Context, 2131689669));
        }

        protected override void OnAttachedToWindow()
        {
            // This pairs with the removal in OnDetachedFromWindow, so repeated attach and detach
            // cycles never stack extra handlers or raise Completed more than once per key press.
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
            if (!(Element is BorderlessEntry entry))
            {
                return;
            }

            // Only a Next return type keeps focus on the entry; every other type unfocuses it.
            // Completed is raised whatever the return type.
            if (entry?.ReturnType != ReturnType.Next)
            {
                entry?.Unfocus();
            }

            entry?.InvokeCompleted();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs eventArgs)
        {
            base.OnElementPropertyChanged(sender, eventArgs);

            var editText = Control;

            if (Control == null || editText == null || Element == null)
            {
                return;
            }

            if (Element is BorderlessEntry borderlessEntry)
            {
                if (eventArgs.PropertyName.Equals(VisualElement.IsVisibleProperty.PropertyName))
                {
                    // A hidden entry uses Gone rather than Invisible, so it also gives up its
                    // layout space.
                    Control.Visibility = borderlessEntry.IsVisible ? ViewStates.Visible : ViewStates.Gone;
                }

                if (eventArgs.PropertyName.Equals(VisualElement.IsEnabledProperty.PropertyName))
                {
                    // A disabled entry shows its text in the placeholder colour, the same choice
                    // OnElementChanged makes when the element is first set.
                    var color = borderlessEntry.IsEnabled ? borderlessEntry.TextColor : borderlessEntry.PlaceholderColor;
                    Control.SetTextColor(color.ToAndroid());
                }
            }

            // This runs on every property change, even for elements that are not a
            // BorderlessEntry, so padding and background stay removed after each update.
            editText.SetPadding(0, 0, 0, 0);
            editText.Background = new ColorDrawable(Color.Transparent);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> eventArgs)
        {
            base.OnElementChanged(eventArgs);

            if (!(Element is BorderlessEntry entry))
            {
                return;
            }

            if (Control == null || entry == null)
            {
                return;
            }

            // Only the Numeric keyboard is mapped here; any other keyboard keeps whatever input
            // type the base renderer applied.
            if (entry.Keyboard == Keyboard.Numeric)
            {
                Control.InputType = InputTypes.ClassNumber;
            }

            var color = entry.IsEnabled ? entry.TextColor : entry.PlaceholderColor;
            Control.SetTextColor(color.ToAndroid());

            SetReturnType(entry);

            SetEditTextCursor();
        }

        /// <summary>
        /// On Android 10 (Q) and later the public setter is called with resource id 0. Earlier
        /// versions have no such setter, so the private TextView field mCursorDrawableRes is
        /// written through JNI with an integer resource literal.
        /// </summary>
        private void SetEditTextCursor()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                Control.SetTextCursorDrawable(0);
            }
            else
            {
                var fieldId = Android.Runtime.JNIEnv.GetFieldID(Android.Runtime.JNIEnv.FindClass(typeof(TextView)), "mCursorDrawableRes", "I");
                Android.Runtime.JNIEnv.SetField(Control.Handle, fieldId, 2131165427);
            }
        }
        
        private void SetReturnType(BorderlessEntry entry)
        {
            // Each listed ReturnType sets both the IME action and the matching key label. Default,
            // and any value not listed, falls through to Done.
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
