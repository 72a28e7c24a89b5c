/*
 * A Xamarin.Forms platform effect that adds an eye icon at the end of an Android EditText and
 * toggles password masking when that icon is tapped. OnAttached sets the initial icon and installs
 * OnDrawableTouchListener; OnDetached removes the listener but leaves the icon. The listener keeps
 * its only state in the EditText's TransformationMethod, where null means the text is visible.
 */
using Android.Widget;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using RelativeLayoutParams = Android.Widget.RelativeLayout.LayoutParams;

namespace JalneTia
{
    public class ShowHidePasswordEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            if (Control == null) return; // Nothing to do, no native control found

            var editText = Control as EditText;
            if (editText == null) return; // Not an edit text

            // Only the end drawable is set; the touch listener later reads it as index 2 of
            // GetCompoundDrawables.
            editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, ContextCompat.GetDrawable(editText.Context, Resource.Drawable.icon_eye_on), null);
            editText.SetOnTouchListener(new OnDrawableTouchListener());
        }

        protected override void OnDetached()
        {
            if (Control == null) return; // Nothing to do, no native control found
            var editText = Control as EditText;
            if (editText == null) return; // Not an edit text
            editText.SetOnTouchListener(null);
        }
    }

    public class OnDrawableTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public bool OnTouch(View v, MotionEvent e)
        {
            if (v is EditText && e.Action == MotionEventActions.Up)
            {
                var editText = v as EditText;
                // A tap counts only on finger-up, and only when its x position falls within the
                // end icon's width of the view's right edge, so taps elsewhere leave the masking
                // alone.
                if (e.RawX >= (editText.Right - editText.GetCompoundDrawables()[2].Bounds.Width()))
                {
                    if (editText.TransformationMethod == null)
                    {
                        // hide password
                        editText.TransformationMethod = Android.Text.Method.PasswordTransformationMethod.Instance;
                        // change the icon
                        editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, ContextCompat.GetDrawable(v.Context, Resource.Drawable.icon_eye_on), null);
                    }
                    else
                    {
                        // show password
                        editText.TransformationMethod = null;
                        // change the icon
                        editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, ContextCompat.GetDrawable(v.Context, Resource.Drawable.icon_eye_off), null);
                    }
                    // move cursor to the end of the text
                    editText.RequestFocus();
                    editText.SetSelection(editText.Length());
                }
            }
            // Returning false lets the EditText handle the touch as usual, so normal text handling
            // still runs.
            return false;
        }
    }
}
