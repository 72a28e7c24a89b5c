/*
 * Receives ACTION_SEND shares of any MIME type and forwards the shared stream URI to MainActivity.
 * NoHistory keeps this relay activity off the back stack.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Java.Lang;
using AndroidUri = Android.Net.Uri;

namespace JalneTia;

[Activity(Exported = true, NoHistory = true)]
[IntentFilter(new[] { Intent.ActionSend }, Categories = new[] { Intent.CategoryDefault }, DataMimeType = "*/*")]
public class SendToActivity : Activity
{
    // MainActivity reads the shared URI under this same extra key.
    public const string SharedFileUri = "SHARED_FILE_URI";

    protected override void OnCreate(Bundle? bundle)
    {
        base.OnCreate(bundle);
        LaunchMainActivityWithUri();
    }

    private void LaunchMainActivityWithUri()
    {
        var intent = new Intent(this, typeof(MainActivity));
        // A missing or non-Uri stream becomes null and is forwarded as null.
        var uri = OperatingSystem.IsAndroidVersionAtLeast(33) ? Intent.GetParcelableExtra(Intent.ExtraStream, Class.FromType(typeof(AndroidUri))) as AndroidUri : Intent.GetParcelableExtra(Intent.ExtraStream) as AndroidUri;

        intent.PutExtra(SharedFileUri, uri);
        StartActivity(intent);
    }
}
