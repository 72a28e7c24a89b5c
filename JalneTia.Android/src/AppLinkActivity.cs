/*
 * Receives verified https app links for the listed hosts and paths and forwards the link URI to
 * MainActivity as an extra; NoHistory keeps this forwarding activity off the back stack once it is
 * left.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Bundle = Android.OS.Bundle;

namespace JalneTia
{
    [Activity(NoHistory = true, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "https",
        DataHosts = new[] { "qa.tradesapp.example", "go.tradesapp.example" },
        DataPaths = new[]
        {
            "/connect",
            "/connections",
            "/connections/",
            "/scheduler",
            "/scheduler/",
            "/account/upgradetotrial",
            "/account/upgradetotrial/",
            "/account/login",
            "/account/login/"
        },
        AutoVerify = true)]
    public class AppLinkActivity : Activity
    {
        // Extra key under which MainActivity receives the link URI.
        public const string AppLinkUrl = "APP_LINK_URL";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            LaunchMainActivityWithUri();
        }
        
        private void LaunchMainActivityWithUri()
        {
            var mainActivityIntent = new Intent(this, typeof(MainActivity));
            
            // Intent.Data is the URI that matched the filter above; Android.Net.Uri is parcelable,
            // so PutExtra can carry it to MainActivity.
            var uri = Intent.Data;
            
            mainActivityIntent.PutExtra(AppLinkUrl, uri);
            
            StartActivity(mainActivityIntent);
        }
    }
}
