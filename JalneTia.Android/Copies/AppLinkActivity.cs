/*
 * Receives verified https app links for a fixed set of hosts and paths and relays them to
 * MainActivity. The incoming intent's data URI is copied into an extra keyed by AppLinkURL, and
 * NoHistory keeps this relay activity off the back stack.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace JalneTia
{
	[Activity(NoHistory = true)]
	[IntentFilter(new[] { Intent.ActionView },
		AutoVerify = true,
		Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
		DataScheme = "https",
		DataHosts = new[] { "dev.app.example", "qa.app.example", "go.app.example" },
		DataPaths = new[] { "/connect", "/connections", "/connections/", "/scheduler", "/scheduler/" })]
	public class AppLinkActivity : Activity
	{
		public static String AppLinkURL = "APP_LINK_URL";

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			LaunchMainActivityWithURI();
		}

		private void LaunchMainActivityWithURI()
		{
			var intent = new Intent(this, typeof(MainActivity));
			var data = Intent.Data;
			// The link is passed as the parcelable Uri itself, so a missing Data value is
			// forwarded as null.
			intent.PutExtra(AppLinkURL, data);
			StartActivity(intent);
		}
	}
}
