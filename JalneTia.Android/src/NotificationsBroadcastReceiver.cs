/*
 * Forwards boot-completed broadcasts and push registration, receive and retry broadcasts to
 * NotificationsIntentService.
 */
using Android.App;
using Android.Content;

namespace JalneTia
{
    /// <summary>
    /// Only senders holding the c2dm SEND permission can deliver to this exported receiver.
    /// </summary>
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND",
        Exported = true, Enabled = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    [IntentFilter(new[] { Constants.RECEIVE_ACTION },
        Categories = new[] { "com.mellatrahq.jalnetia" })]
    [IntentFilter(new[] { Constants.REGISTRATION_ACTION },
        Categories = new[] { "com.mellatrahq.jalnetia" })]
    [IntentFilter(new[] { Constants.RETRY_ACTION },
        Categories = new[] { "com.mellatrahq.jalnetia" })]
    public class NotificationsBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Queues the intent for background work and returns at once; the broadcast result is
            // set to Ok after the hand-off.
            NotificationsIntentService.RunIntentInService(context, intent);
            SetResult(Result.Ok, null, null);
        }
    }
}
