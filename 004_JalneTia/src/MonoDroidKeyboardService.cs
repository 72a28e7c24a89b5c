namespace JalneTia
{
    /// <summary>
    /// Hides the soft keyboard of the activity in front. Subscribe and Unsubscribe have nothing to
    /// do: there are no keyboard events to forward here.
    /// </summary>
    public class MonoDroidKeyboardService : IKeyboardService
    {
        public void Subscribe()
        {
        }

        public void Unsubscribe()
        {
        }

        /// <summary>
        /// The focused view, or the window itself when nothing has focus, hides the keyboard and loses focus.
        /// </summary>
        public void HideKeyboard()
        {
            var activity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
            (activity?.CurrentFocus ?? activity?.Window?.DecorView)?.HideKeyboard();
        }
    }
}
