/*
 * Opens an email composer by starting a send intent from the main activity, filled with the
 * recipient addresses, subject and body, handled by whichever app answers that intent.
 */
using Android.Content;
using Android.OS;

namespace JalneTia.Implementations
{
	public class DeviceEmailClient : IDeviceEmailClient
	{
		private readonly MainActivity _mainActivity;
		private const string IntentType = "plain/text";

		public DeviceEmailClient(MainActivity mainActivity)
		{
			_mainActivity = mainActivity;
		}

		public void Open(string[] to, string subject, string body) 
		{
		    var email = new Intent(Intent.ActionSend);
		    email.SetType(IntentType);
		    email.PutExtra(Intent.ExtraEmail, to);
		    email.PutExtra(Intent.ExtraSubject, subject);
		    email.PutExtra(Intent.ExtraText, body);

		    _mainActivity.StartActivity(email);
		}
	}
}
