using Android.App;
using Android.Content;

namespace JalneTia
{
    /// <summary>
    /// Receives broadcast from ForegroundServiceBackgroundLocationService and BackgroundLocationService
    /// </summary>
    [BroadcastReceiver(Exported = false)]
    [IntentFilter(new[] { ActionProcessUpdate })]
    public class LocationServiceBroadcastReceiver : BroadcastReceiver
    {
        // Must match the action the trackers put on their pending intents; other actions are
        // ignored.
        public const string ActionProcessUpdate = "com.mellatrahq.jalnetia.action.PROCESS_UPDATES";

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent == null)
            {
                return;
            }

            string action = intent.Action;
            if (!ActionProcessUpdate.Equals(action))
            {
                return;
            }
           
            // The handler is async void, so the broadcast finishes before the location is
            // reported.
            LocationIntentHandler.HandleLocationIntent(context, intent);

            // SetResult is legal only for ordered broadcasts; calling it otherwise throws.
            if (IsOrderedBroadcast)
            {
                SetResult(Result.Ok, null, null);
            }
        }
    }
}
