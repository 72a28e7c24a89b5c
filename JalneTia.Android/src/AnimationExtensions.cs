/*
 * Extension methods that set the four custom animations (enter, exit, pop-enter, pop-exit) on an
 * AndroidX fragment transaction. Both methods use the same left/right slide pair for popping the
 * back stack. They differ only in the forward pair: a horizontal slide or a bookmark flip.
 */
using Android.Views;
using AndroidX.Fragment.App;
using static Android.Views.Animations.Animation;

namespace JalneTia
{
    public static class AnimationExtensions
    {
        public static void SetSlideAnimation(this FragmentTransaction fragmentTransaction)
        {
            fragmentTransaction.SetCustomAnimations(
                Resource.Animation.slide_in_right,
                Resource.Animation.slide_out_left,
                Resource.Animation.slide_in_left,
                Resource.Animation.slide_out_right
                );
        }

        public static void SetFlipAnimation(this FragmentTransaction fragmentTransaction)
        {
            fragmentTransaction.SetCustomAnimations(
                Resource.Animation.flip_bookmark_in,
                Resource.Animation.flip_bookmark_out,
                Resource.Animation.slide_in_left,
                Resource.Animation.slide_out_right
                );
        }
    }
}
