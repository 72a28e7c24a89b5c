using Android.App;
using Android.Views.InputMethods;

namespace JalneTia
{
    /// <summary>
    /// Hides the soft keyboard of the activity in front. Subscribe and Unsubscribe only mark
    /// whether a caller is listening; there are no keyboard events to forward here.
    /// </summary>
    public class MonoDroidKeyboardService : IKeyboardService
    {
        private bool _isSubscribed;

        public void Subscribe()
        {
            _isSubscribed = true;
        }

        public void Unsubscribe()
        {
            _isSubscribed = false;
        }

        public void HideKeyboard()
        {
            var activity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
            var view = activity?.CurrentFocus ?? activity?.Window?.DecorView;
            if (view == null)
                return;

            var inputMethodManager = activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            view.ClearFocus();
        }
    }
}
