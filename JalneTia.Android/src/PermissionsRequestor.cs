/*
 * Requests one runtime permission for MainActivity and runs a callback once it is granted, or
 * raises OnPermissionDenied. The constructor subscribes to the activity's permission results,
 * which are matched on this instance's request code and permission name. Only the first request
 * goes to the system unless LoopPermissionRequest is set. If Android says a rationale should be
 * shown, the user is offered the app's settings screen instead.
 */
using Android;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace JalneTia;

public class PermissionsRequestor
{
    public event EventHandler OnPermissionDenied;

    public bool LoopPermissionRequest { get; set; }

    public bool IsPermissionGranted()
    {
        return ContextCompat.CheckSelfPermission(_activity, _permission) == Permission.Granted;
    }

    readonly MainActivity _activity;
    readonly string _permission;
    /// <summary>
    /// Next(short.MaxValue + 1) gives 0 to 32767, which fits a short, so the code is never
    /// negative; the seed is the current millisecond.
    /// </summary>
    readonly short _permissionRequestCode = Math.Abs((short)new Random(DateTime.Now.Millisecond).Next(short.MaxValue + 1));

    bool _isFirstTry;

    /// <summary>
    /// Held until a grant arrives, then cleared so it runs at most once per request.
    /// </summary>
    System.Action _callback;

    public PermissionsRequestor(MainActivity activity, string permission)
    {
        _activity = activity;
        _permission = permission;
        _activity.OnRequestPermissionResults += HandleRequestPermissionResults;
        _isFirstTry = true;
    }

    public void RequestPermission(System.Action callback)
    {
        _callback = callback;

        if (!IsPermissionGranted())
        {
            if (LoopPermissionRequest || _isFirstTry)
            {
                _isFirstTry = false;
        
                // This is true after the user has denied the request before. The dialog offers the
                // settings screen, and the caller is told of the denial at once.
                if (ActivityCompat.ShouldShowRequestPermissionRationale(_activity, _permission))
                {
                    ReRequestPermission();
                    OnPermissionDenied?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    ActivityCompat.RequestPermissions(_activity, new[] { _permission }, _permissionRequestCode);
                }
            }
            else
            {
                OnPermissionDenied?.Invoke(this, EventArgs.Empty);   
            }
        }
        else
        {
            _callback?.Invoke();
            _callback = null;
        }
    }


    void ReRequestPermission()
    {
        // Only camera and media or storage permissions have a dialog; any other permission shows
        // nothing.
        switch (_permission)
        {
            case Manifest.Permission.Camera:
                ConfirmationToNavigateToNativeSetting(Mellatra.Core.Data.Resources.AppStrings.CameraRequestPermissionTitle,
                Mellatra.Core.Data.Resources.AppStrings.CameraRequestPermissionMessage);
                break;
            case Manifest.Permission.ReadMediaImages:
            case Manifest.Permission.ReadMediaVideo:
            case Manifest.Permission.WriteExternalStorage:
            case Manifest.Permission.ReadExternalStorage:
                ConfirmationToNavigateToNativeSetting(Mellatra.Core.Data.Resources.AppStrings.GalleryRequestPermissionTitle, Mellatra.Core.Data.Resources.AppStrings.GalleryRequestPermissionMessage);
                break;
        }
    }
    

    void ConfirmationToNavigateToNativeSetting(string title, string message)
    {
        ServiceManager.Current.UserInterfaceService.Confirm(title, message, MessageBoxButtons.CancelSetting, selection =>
        {
            if (selection)
            {
                ServiceManager.Current.DeviceService.GoToNativeSetting();
            }
        });
    }


    /// <summary>
    /// Grant and denial complete the same task; TrySetResult lets whichever comes first win without
    /// throwing on a later signal.
    /// </summary>
    public async Task<bool> RequestPermissionAsync()
    {
        // Create a TaskCompletionSource to bridge between async/await and event-based pattern
        var tcs = new TaskCompletionSource<bool>();

        OnPermissionDenied += (s, e) =>
        {
            // Denied callback
            tcs.TrySetResult(false);
        };

        // Your existing RequestPermission method with callbacks
        RequestPermission(() =>
        {
            // Success callback - granted permission
            tcs.TrySetResult(true);
        });

        // Return the task that will be completed when permission callback is executed
        return await tcs.Task;
    }

    void HandleRequestPermissionResults(object sender, Tuple<int, string[], Permission[]> e)
    {
        if (e.Item1 == _permissionRequestCode)
        {
            // Results for other permissions under the same code are ignored; the index found here
            // selects the matching grant result.
            if (e.Item2.Any(p => string.Equals(p, _permission)))
            {
                var index = e.Item2.ToList().FindIndex(p => string.Equals(p, _permission));

                if (e.Item3[index] == Permission.Granted)
                {
                    _callback?.Invoke();
                    _callback = null;
                }
                else
                {
                    // On denial the request goes back through RequestPermission, which raises
                    // OnPermissionDenied unless LoopPermissionRequest is set.
                    RequestPermission(_callback);
                }
            }
        }
    }
}
