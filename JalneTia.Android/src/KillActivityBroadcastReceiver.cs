/*
 * Finishes the current MAUI activity when this non-exported receiver gets the broadcast carrying
 * the action constant.
 */
using Android.App;
using Android.Content;
using Microsoft.Maui.ApplicationModel;

namespace JalneTia
{
    [BroadcastReceiver(Exported = false)]
    [IntentFilter(new[] { ActionProcessUpdate })]
    public class KillActivityBroadcastReceiver : BroadcastReceiver
    {
        public const string ActionProcessUpdate = "com.mellatrahq.jalnetia.action.KILL_ACTIVITY";
        
        public override void OnReceive(Context context, Intent intent)
        {
            // The action is checked as well as the filter, so only that broadcast closes the
            // activity.
            if (intent != null && ActionProcessUpdate.Equals(intent.Action))
            {
                Platform.CurrentActivity?.Finish();
            }
        }
    }
}
