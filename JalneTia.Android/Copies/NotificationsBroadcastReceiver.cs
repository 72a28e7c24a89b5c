/*
 * Receives push messages, registration results, retry signals and boot-completed broadcasts, and
 * hands each intent unchanged to NotificationsIntentService as queued background work.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace JalneTia
{
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND", Exported = true, Enabled = true)]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new string[] { "com.dravaro.jalnetia" })]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new string[] { "com.dravaro.jalnetia" })]
    [IntentFilter(new string[] { "com.google.android.gcm.intent.RETRY" }, Categories = new string[] { "com.dravaro.jalnetia" })]
    [IntentFilter(new string[] { Intent.ActionBootCompleted })]
    public class NotificationsBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // The work is only queued here, and the result is reported as OK at once.
            NotificationsIntentService.RunIntentInService(context, intent);
            SetResult(Result.Ok, null, null);
        }
    }
}
