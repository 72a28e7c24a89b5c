/*
 * Platform progress dialog made non-cancelable; the bar and spinner dialogs build on it.
 */
using Android.Content;

namespace JalneTia
{
    public class ProgressDialog : Android.App.ProgressDialog
    {
        // Initializes an instance
        public ProgressDialog(Context context)
            : base(context)
        {
            SetCancelable(false);
        }
    }
}
