/*
 * Shows a clear icon at the end of a focused, non-empty EditText and clears the text when that
 * icon is tapped. The effect re-evaluates on each element property change. It either removes the
 * end drawable, or sets it and installs a touch listener that checks whether a finger lifted over
 * the icon's horizontal span.
 */
using System;
using System.ComponentModel;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Controls.Platform;

namespace JalneTia
{
    public class ClearEntryEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
        }

        protected override void OnDetached()
        {
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
            if (Control == null)
            {
                return;
            }
            if (!(Control is global::Android.Widget.EditText editText))
            {
                return;
            }
            // The icon is removed whenever the text is empty or the field lacks focus, and the
            // drawable padding goes back to zero at the same time.
            if (string.IsNullOrEmpty(editText.Text) || !editText.IsFocused)
            {
                editText.CompoundDrawablePadding = 0;
                editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, 0, 0);
            }
            else
            {
                editText.CompoundDrawablePadding = 10;
                editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.ic_entry_clear, 0);
                // A new listener is installed on each qualifying property change and replaces the
                // previous one, since a view holds a single touch listener.
                editText.SetOnTouchListener(new OnClearIconTouchListener());
            }             
        }
    }

    public class OnClearIconTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {
        /// <summary>
        /// Catches any actions when the user taps on the "x"
        /// Clears content of edittext if it is not empty
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            // Only finger-up events on an EditText are examined; returning false leaves the event
            // unconsumed, so the view goes on to handle the touch itself.
            if (!(v is global::Android.Widget.EditText editText) || e.Action != MotionEventActions.Up)
            {
                return false;
            }

            if (OnClearIconTouched(editText, e))
            {
                return true;
            }

            return false;
        }
        
        private bool OnClearIconTouched(global::Android.Widget.EditText editText, MotionEvent e)
        {
            if (editText == null)
            {
                return false;
            }
            var drawables = editText.GetCompoundDrawables();
            // Compound drawables come back in left, top, right, bottom order, so index 2 is the
            // right-hand icon set by the effect.
            if (drawables.Count() < 2 || drawables[2] == null)
            {
                return false;
            }
            var viewWidth = drawables[2].Bounds.Width();
            // The tap counts as on the icon when its x falls within the last icon-width of the
            // view, e.g. width 500, icon 40, x at 460 or more.
            if (e.GetX() >= (editText.Width - viewWidth))
            {
                // Returning true after clearing marks the touch as consumed.
                editText.Text = string.Empty;
                return true;
            }

            return false;
        }
    }
}
