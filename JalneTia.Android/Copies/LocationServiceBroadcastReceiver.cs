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

        public override void OnReceive( Context context, Intent intent )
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

            LocationIntentHandler.HandleLocationIntent( context, intent );
            // Ok is reported once the handler has been started, even though the upload may still
            // be running.
            base.SetResult( Result.Ok, null, null );
        }
    }
}
