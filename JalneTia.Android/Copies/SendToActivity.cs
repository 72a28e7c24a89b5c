/*
 * Accepts send shares of any MIME type and relays the shared stream URI to MainActivity under the
 * SharedFileURI extra, staying out of history through NoHistory.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;

namespace JalneTia
{
	[Activity(NoHistory = true)]
	[IntentFilter(new[] { Android.Content.Intent.ActionSend },
		Categories = new[] { Android.Content.Intent.CategoryDefault },
		DataMimeType = "*/*")]
	public class SendToActivity : Activity
	{
		public static string SharedFileURI = "SHARED_FILE_URI";

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			LaunchMainActivityWithURI();
		}

		private void LaunchMainActivityWithURI()
		{
			var intent = new Intent(this, typeof(MainActivity));
			// If the share carries no ExtraStream, or it is not a Uri, the cast yields null and
			// null is forwarded.
			var uri = Intent.GetParcelableExtra(Android.Content.Intent.ExtraStream) as Uri;
			intent.PutExtra(SharedFileURI, uri);
			StartActivity(intent);
		}
	}
}
