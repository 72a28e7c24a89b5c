using Android.Views;

namespace JalneTia
{
    public static class ViewGroupExtensions
    {
        /// <summary>
        /// Takes the focus on the group itself so that no field inside it gets focus (and opens the
        /// keyboard) when the screen is shown.
        /// </summary>
        public static void RequestFocusBlockDescendants(this ViewGroup viewGroup)
        {
            viewGroup.DescendantFocusability = DescendantFocusability.BlockDescendants;
            viewGroup.Focusable = true;
            viewGroup.FocusableInTouchMode = true;
            viewGroup.RequestFocus();
        }
    }
}
