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

        public override async void OnReceive(Context context, Intent intent)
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

            // SetResult is legal only for ordered broadcasts; calling it otherwise throws.
            if (IsOrderedBroadcast)
            {
                SetResult(Result.Ok, null, null);
            }

            // GoAsync keeps the broadcast, and with it the process, alive until the location has
            // been reported; the result above is set before it, as GoAsync requires.
            var pendingResult = GoAsync();
            await LocationIntentHandler.HandleLocationIntent(context, intent);
            pendingResult.Finish();
        }
    }
}
