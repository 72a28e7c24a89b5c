using Android.App;
using Android.Content;
using Android.OS;

namespace JalneTia
{
    [BroadcastReceiver(Exported = false)]
    [IntentFilter( new string[] { ActionProcessUpdate } )]
    public class LocationServiceBroadcastReceiver : BroadcastReceiver
    {
        public const string ActionProcessUpdate = "com.mellatrahq.jalnetia.action.PROCESS_UPDATES";

        public override async void OnReceive( Context context, Intent intent )
        {
            // Anything other than this app's update action is ignored.
            if ( intent == null )
            {
                return;
            }

            var action = intent.Action;
            if ( !ActionProcessUpdate.Equals( action ) )
            {
                return;
            }

            // Ok is reported first; GoAsync then keeps the broadcast, and with it the process,
            // alive until the upload has finished.
            base.SetResult( Result.Ok, null, null );
            var pendingResult = GoAsync();
            await LocationIntentHandler.HandleLocationIntent( context, intent );
            pendingResult.Finish();
        }
    }
}
