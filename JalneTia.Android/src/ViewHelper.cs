/*
 * Clears focus from a focused text field when a touch lands outside its visible area, and hides
 * the soft keyboard if the input method manager is active.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Views.Accessibility;
using Android.Views.InputMethods;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Compatibility.Platform.Android.FastRenderers;

namespace JalneTia
{
    public class ViewHelper
    {
        public static void ClearFocusOnTouchOutsideEditText(Window window, MotionEvent ev)
        {
            var view = window?.CurrentFocus;
            // Only Android EditText and FormsEditText focus is handled; a null window or no
            // focused view returns here too.
            if (!(view is global::Android.Widget.EditText || view is FormsEditText))
                return;

            var touchIsInsideOfView = IsTouchPositionInsideOfView(view, ev);
            if (touchIsInsideOfView)
                return;

            view.ClearFocus();
            HideKeyboard(view);
        }

        private static void HideKeyboard(View view)
        {
            var inputManager = (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
            if (!inputManager.IsActive)
                return;

            inputManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        private static bool IsTouchPositionInsideOfView(View view, MotionEvent ev)
        {
            var outRect = new Rect();
            view.GetGlobalVisibleRect(outRect);
            // Raw coordinates are cast to int, truncating fractions before testing against the
            // visible rectangle.
            return outRect.Contains((int)ev.RawX, (int)ev.RawY);
        }
    }
}
