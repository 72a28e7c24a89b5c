/*
 * Spinner-style, indeterminate progress dialog; it inherits being non-cancelable from the local
 * ProgressDialog base.
 */
using Android.App;
using Android.Content;

namespace JalneTia
{
    public class ProgressSpinnerDialog : ProgressDialog
    {
        // Initializes an instance
        public ProgressSpinnerDialog(Context context)
            : base(context)
        {
            SetProgressStyle(ProgressDialogStyle.Spinner);
            Indeterminate = true;
        }
    }
}
