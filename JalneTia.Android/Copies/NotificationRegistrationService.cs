/*
 * Fetches a push-notification token in a background job and passes it to subscribers. Register
 * stores the context and intent in static fields and enqueues the work under fixed job id 1001.
 * OnHandleWork checks Google Play services, asks FirebaseInstanceId for a token for SenderId with
 * scope "FCM", and raises TokenRefreshed. If services are unavailable or any exception is thrown,
 * no event is raised.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Util;
using AndroidX.Core.App;
using Firebase.Iid;
using Java.Lang;

namespace JalneTia
{
	[Service(Exported = true, Permission = "android.permission.BIND_JOB_SERVICE")]
	public class NotificationRegistrationService : JobIntentService
	{
		private const int NotificationRegistrationServiceId = 1001;
		private const string SenderId = "YOUR_FCM_SENDER_ID";

		private static Context _context;
		private static Intent _intent;

		/// <summary>
		/// Static, so handlers must be attached before the enqueued work runs. It is raised from
		/// OnHandleWork, which JobIntentService runs on a background thread.
		/// </summary>
		public static event Action<string> TokenRefreshed;

		public static void Register(Context context)
		{
			_context = context;
			_intent = new Intent(context, typeof(NotificationRegistrationService));

			var jobServiceById = Class.FromType(typeof(NotificationRegistrationService));

			JobIntentService.EnqueueWork(context, jobServiceById, NotificationRegistrationServiceId, _intent);
		}

		protected override void OnHandleWork(Intent intentReceived)
		{
			try
			{
				var googlePlayServicesStatus = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Application.Context);
				if (googlePlayServicesStatus != ConnectionResult.Success)
				{
					return;
				}

				var idInstance = FirebaseInstanceId.Instance;
				if (idInstance is null)
				{
					return;
				}

				var token = idInstance.GetToken(SenderId, "FCM");
				TokenRefreshed?.Invoke(token);
			}
			catch
			{
			}
		}
	}
}
