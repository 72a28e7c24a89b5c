/*
 * Extension helpers for Android views: walking parents and children, focus and soft-keyboard
 * handling, a throttled click sound, coordinate conversion between views, and measuring a view's
 * height at a given width. The methods are independent, except that the click throttle keeps its
 * last-played time in static fields shared by every view, and ClearCurrentFocus and
 * GetLocationInView build on HideKeyboard and GetLocationOnScreen.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Android.App;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;


using static Android.Views.View;

namespace JalneTia
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Shared by all views; starting at MinValue makes the first click always play.
        /// </summary>
        static System.DateTime _lastClickSoundEffectOccuredAt = System.DateTime.MinValue;
        static System.TimeSpan _minTimeBetweenClickSoundEffects = System.TimeSpan.FromMilliseconds(100); // not sure what value would be best

        public static void RemoveFromParent(this Android.Views.View view)
        {
            if (view.Parent is ViewGroup viewGroup)
                viewGroup.RemoveView(view);
        }

        /// <summary>
        /// Copies the children into a new list, so callers can add or remove children while
        /// iterating the result.
        /// </summary>
        public static IEnumerable<View> GetChildViews(this ViewGroup viewGroup)
        {
            List<View> list = new List<View>();
            for (int i = 0; i < viewGroup.ChildCount; i++)
            {
                list.Add(viewGroup.GetChildAt(i));
            }
            return list;
        }

        /// <summary>
        /// Direct children only; FindChildViewsOfType searches the whole subtree.
        /// </summary>
        public static IEnumerable<T> GetChildViewsOfType<T>(this ViewGroup viewGroup) where T : View
        {
            return viewGroup.GetChildViews().OfType<T>();
        }

        /// <summary>
        /// Starts from the parent, so the view itself is never returned even if it is a T; yields
        /// null when no ancestor matches.
        /// </summary>
        public static T FindParentOfType<T>(this View view) where T : View
        {
            var parent = view.Parent;
            while (parent != null)
            {
                if (parent is T)
                    return ((T)parent);
                parent = parent.Parent;
            }
            return null;
        }

        public static List<T> FindChildViewsOfType<T>(this ViewGroup viewGroup) where T : View
        {
            var results = new List<T>();
            FindChildViewsOfType(viewGroup, results);
            return results;
        }

        private static void FindChildViewsOfType<T>(ViewGroup viewGroup, List<T> results) where T : View
        {
            foreach (var childView in viewGroup.GetChildViews())
            {
                // Views of type T or derived from it are collected; the
                // search is depth first in child order.
                if (childView is T)
                    results.Add((T)childView);

                if (childView is ViewGroup childViewGroup)
                    FindChildViewsOfType(childViewGroup, results);
            }
        }

        /// <summary>
        /// Blocking descendants makes RequestFocus give focus to the group itself rather than to a
        /// focusable child; the previous setting is restored afterwards.
        /// </summary>
        public static void RequestFocusBlockDescendants(this ViewGroup viewGroup)
        {
            var previousFocusability = viewGroup.DescendantFocusability;
            viewGroup.DescendantFocusability = DescendantFocusability.BlockDescendants;
            viewGroup.RequestFocus();
            viewGroup.DescendantFocusability = previousFocusability;
        }

        public static void PlayClickSoundEffect(this View view)
        {
            // seeing crashes from multiple calls in quick succession (Android.Views.ViewRootImpl$CalledFromWrongThreadException)
            if ((System.DateTime.Now - _lastClickSoundEffectOccuredAt) < _minTimeBetweenClickSoundEffects)
                return;

            _lastClickSoundEffectOccuredAt = System.DateTime.Now;
            // The view's Context must be an Activity, otherwise the cast throws.
            var decorView = ((Activity)view.Context).Window.DecorView;
            // Enabled first because PlaySoundEffect does nothing on a view whose sound effects are
            // disabled.
            decorView.SoundEffectsEnabled = true;
            decorView.PlaySoundEffect(SoundEffects.Click);
        }

        public static void ShowKeyboardForView(this View view)
        {
            var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)view.Context.GetSystemService(Android.Content.Context.InputMethodService);
            inputMethodManager.ShowSoftInput(view, Android.Views.InputMethods.ShowFlags.Implicit);
        }

        public static void HideKeyboard(this View view)
        {
            // When the context is not an Activity or nothing has focus, the keyboard is hidden
            // with this view's own window token; otherwise the focused view's token is used and
            // that view loses focus.
            var softKeyboardContainer = view.Context as Activity;
            if (softKeyboardContainer?.CurrentFocus == null)
            {
                var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)view.Context.GetSystemService(Android.Content.Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
                view.ClearFocus();
            }
            else
            {
                var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)softKeyboardContainer.GetSystemService(Android.Content.Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(softKeyboardContainer.CurrentFocus.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
                softKeyboardContainer.CurrentFocus.ClearFocus();
            }
        }

        public static void ClearCurrentFocus(this View view)
        {
            // Does nothing for views whose context is not an Activity.
            if (!(view.Context is Activity activity))
                return;

            HideKeyboard(view);

            if (activity.Window.CurrentFocus != null)
                activity.Window.CurrentFocus.ClearFocus();
        }

        public static Point GetLocationOnScreen(this View view, Point location)
        {
            var androidLocation = new int[2];
            view.GetLocationOnScreen(androidLocation);

            var locationOnScreenX = androidLocation[0];
            var locationOnScreenY = androidLocation[1];

            // Adds the offset to the view's on-screen origin: a view at (100, 200) with location
            // (10, 5) yields (110, 205).
            var locationInViewX = locationOnScreenX + location.X;
            var locationInViewY = locationOnScreenY + location.Y;
            var absoluteLocation = new Point(locationInViewX, locationInViewY);

            return absoluteLocation;
        }

        // returns location from target view's perspective.
        public static Point GetLocationInView(this View sourceView, View targetView, Point sourceViewLocation)
        {
            var targetViewAbsoluteSourceViewLocation = sourceView.GetLocationOnScreen(sourceViewLocation);
            var targetViewAbsoluteTargetViewLocation = targetView.GetLocationOnScreen(new Point(0, 0));
            // Example: a source point at screen (110, 205) and a target view at screen (50, 80)
            // give (60, 125).
            var relativeX = targetViewAbsoluteSourceViewLocation.X - targetViewAbsoluteTargetViewLocation.X;
            var realativeY = targetViewAbsoluteSourceViewLocation.Y - targetViewAbsoluteTargetViewLocation.Y;

            return new Point(relativeX, realativeY);
        }

        /// <summary>
        /// Attaches the view to a temporary container of the given width, measures it and returns
        /// the height, then detaches the view again; the view must not already have a parent, since
        /// AddView throws in that case.
        /// </summary>
        public static int GetMeasuredHeight(this View view, int width)
        {
            var parentContainer = new FrameLayout(view.Context);
            var containerToMeasure = new FrameLayout(view.Context);
            containerToMeasure.LayoutParameters = new ViewGroup.LayoutParams(width, ViewGroup.LayoutParams.MatchParent);
            parentContainer.AddView(containerToMeasure);
            containerToMeasure.AddView(view);
            // A measure spec of 0 means unspecified size with no limit, so the result is the
            // height the content wants at that width.
            parentContainer.Measure(0, 0);
            var measuredHeight = parentContainer.MeasuredHeight;
            containerToMeasure.RemoveView(view);
            return measuredHeight;
        }
    }
}
