/*
 * Fetches a Firebase push token on a JobIntentService worker and publishes it through the static
 * TokenRefreshed event. Register enqueues work for this service. OnHandleWork returns without
 * raising the event when Google Play Services is unavailable or no Firebase instance exists.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using AndroidX.Core.App;
using Firebase.Iid;
using Java.Lang;

namespace JalneTia
{
    [Service(Exported = true, Permission = "android.permission.BIND_JOB_SERVICE")]
    public class NotificationRegistrationService : JobIntentService
    {
        /// <summary>
        /// Job id passed to EnqueueWork, which schedules this service's queued work under it; it
        /// differs from the ids 1002 and 1003 used elsewhere.
        /// </summary>
        private const int NotificationRegistrationServiceId = 1001;
        static Android.Content.Context _context;
        static Intent _intent;

        private const string SenderId = "YOUR_FCM_SENDER_ID";

        public static event Action<string> TokenRefreshed;


        public static void Register(Android.Content.Context context)
        {
            _context = context;
            _intent = new Intent(context, typeof(NotificationRegistrationService));
            Class serviceClass = Class.FromType(typeof(NotificationRegistrationService));
            EnqueueWork(context, serviceClass, NotificationRegistrationServiceId, _intent);
        }

        protected override void OnHandleWork(Intent intentReceived)
        {
            try
            {
                // Device does not have Google Play Services installed
                if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Application.Context) !=
                    ConnectionResult.Success)
                {
                    return;
                }

                var instanceID = FirebaseInstanceId.Instance;

                if (instanceID == null)
                {
                    return;
                }

                // GetToken is a blocking call; here it runs on JobIntentService's background
                // thread, not the UI thread.
                var token = instanceID.GetToken(SenderId, "FCM");

                // Subscribers run on that same background thread.
                TokenRefreshed?.Invoke(token);                
            }
            catch (System.Exception ex)
            {
            }
        }
    }
}
