/*
 * Horizontal, determinate progress dialog; cancelling is already turned off by the local
 * ProgressDialog base.
 */
using Android.App;
using Android.Content;

namespace JalneTia
{
    public class ProgressBarDialog : ProgressDialog
    {
        // Initializes an instance
        public ProgressBarDialog(Context context)
            : base(context)
        {
            SetProgressStyle(ProgressDialogStyle.Horizontal);
            Indeterminate = false;
        }
    }
}
