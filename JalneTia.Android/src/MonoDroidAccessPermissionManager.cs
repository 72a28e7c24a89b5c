/*
 * Turns Android runtime permission prompts for the camera, photo reading and notifications into
 * shared PermissionStatusType results, branching on whether the device runs below API level 33
 * (Tiramisu). Camera and photo requests go through GetPermissionAsync, which wraps the
 * constructor's context, taken as MainActivity, in a PermissionsRequestor and awaits its
 * true/false answer. Notification requests instead complete a TaskCompletionSource from requestor
 * callbacks, and the status check reads the current grant without prompting.
 */
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using Mellatra.Core.Infrastructure.AccessPermissions;
using Mellatra.Core.Infrastructure.AccessPermissions.Models;

namespace JalneTia
{
    public class MonoDroidAccessPermissionManager : AccessPermissionManager
    {
        private readonly Context _context;

        public MonoDroidAccessPermissionManager(Context context)
        {
            _context = context;
        }

        public override async Task<PermissionStatusType> RequestCameraPermissionAsync()
        {
            var result = await GetPermissionAsync(Android.Manifest.Permission.Camera);

            // On versions below Tiramisu a granted camera is followed by the base photo-read
            // request, and that result replaces the camera result.
            if (result && Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                return await base.RequestPhotosReadPermissionAsync();
            }

            // A refusal here maps to Disabled, whereas the notification methods report Denied.
            return result ? PermissionStatusType.Granted : PermissionStatusType.Disabled;
        }

        public override async Task<PermissionStatusType> RequestPhotosReadPermissionAsync()
        {
            // READ_MEDIA_IMAGES exists only from API 33, so older versions use the base
            // implementation.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                return await base.RequestPhotosReadPermissionAsync();
            }

            var result = await GetPermissionAsync(Android.Manifest.Permission.ReadMediaImages);
            return result ? PermissionStatusType.Granted : PermissionStatusType.Disabled;
        }

        private async Task<bool> GetPermissionAsync(string permissionKey)
        {
            var permissionsRequestor = new PermissionsRequestor(_context as MainActivity, permissionKey);

            return await permissionsRequestor.RequestPermissionAsync();
        }

        public override Task<PermissionStatusType> CheckNotificationPermissionStatusAsync()
        {
            // POST_NOTIFICATIONS is a runtime permission only from API 33, so older versions
            // report Unknown.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                return Task.FromResult(PermissionStatusType.Unknown);
            }

            // Without a MainActivity there is nothing to check against, so the status is Unknown.
            if (_context is not MainActivity mainActivity)
            {
                return Task.FromResult(PermissionStatusType.Unknown);
            }

            var result = ContextCompat.CheckSelfPermission(mainActivity, Android.Manifest.Permission.PostNotifications);
            return Task.FromResult(result == Android.Content.PM.Permission.Granted
                ? PermissionStatusType.Granted
                : PermissionStatusType.Denied);
        }

        public override async Task<PermissionStatusType> RequestNotificationPermissionAsync()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                return PermissionStatusType.Unknown;
            }

            // Bridges the requestor's callbacks to an awaitable result; either the completion
            // callback or the denial event sets it.
            var tcs = new TaskCompletionSource<PermissionStatusType>();

            var notificationPermission = new PermissionsRequestor(_context as MainActivity,
                Android.Manifest.Permission.PostNotifications);
            notificationPermission.RequestPermission(() =>
            {
                var granted = notificationPermission.IsPermissionGranted();
                tcs.SetResult(granted
                    ? PermissionStatusType.Granted
                    : PermissionStatusType.Denied);
            });

            notificationPermission.OnPermissionDenied += (s, e) =>
            {
                tcs.SetResult(PermissionStatusType.Denied);
            };

            return await tcs.Task;
        }
    }
}
