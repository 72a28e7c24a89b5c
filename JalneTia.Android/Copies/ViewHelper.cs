/*
 * Given a window and a touch event, this clears focus from a focused text field and hides the soft
 * keyboard when the touch lands outside that field. Touches inside the field, or any touch while a
 * non-text view holds focus, change nothing.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

namespace JalneTia
{
    public class ViewHelper
    {
        public static void ClearFocusOnTouchOutsideEditText(global::Android.Views.Window window, MotionEvent ev)
        {
            var view = window?.CurrentFocus;
            if (!(view is EditText) && !(view is FormsEditText))
            {
                // currently focused control is not an entry. 
                return;
            }
            
            if (IsTouchPositionInsideOfView(view, ev))
            {
                return;
            }

            view.ClearFocus();
            HideKeyboard(view);
        }

        static void HideKeyboard(View view)
        {

            var inputMethodManager = (InputMethodManager)view.Context.GetSystemService("input_method");
            // When no view is active in the input method, there is no keyboard to hide.
            if (!inputMethodManager.IsActive)
            {
                return;
            }

            inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        private static bool  IsTouchPositionInsideOfView(View view, MotionEvent ev)
        {
            Rect outRect = new Rect();
            view.GetGlobalVisibleRect(outRect);
            // Raw coordinates are in screen space, matching the global visible rect. For example,
            // a field spanning x 0 to 500 and y 100 to 180 contains a touch at (250, 120) but not
            // one at (250, 200).
            return outRect.Contains((int)ev.RawX, (int)ev.RawY);
        }
    }
}
