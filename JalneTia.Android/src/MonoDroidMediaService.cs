/*
 * Gives shared code camera, gallery and signature capture on Android by wrapping helpers built
 * around the main activity. Camera actions first go through a camera-then-storage permission
 * chain, gallery picks through the storage request alone, and signature capture goes straight to
 * its helper with no permission request. Results reach callers through callbacks taking a string
 * and a byte array, or as a tuple on the async signature path. A separate check tells whether an
 * image exists as a bundled drawable.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;

namespace JalneTia
{
    public class MonoDroidMediaService : IMediaService
    {
        private readonly MediaHelper _mediaHelper;
        private readonly SignatureCaptureHelper _signatureCaptureHelper;
        private readonly MainActivity _mainActivity;
        /// <summary>
        /// Each requestor is bound to one permission, so the camera chain in CheckForPermissions
        /// needs both of these.
        /// </summary>
        private readonly PermissionsRequestor _cameraPermissionHelper;
        private readonly PermissionsRequestor _storagePermissionHelper;

        public MonoDroidMediaService(MainActivity mainActivity)
        {
            _mainActivity = mainActivity;
            _mediaHelper = new MediaHelper(mainActivity);
            _signatureCaptureHelper = new SignatureCaptureHelper(mainActivity);
            _cameraPermissionHelper = new PermissionsRequestor(_mainActivity, Manifest.Permission.Camera);
            _storagePermissionHelper = new PermissionsRequestor(_mainActivity, Manifest.Permission.WriteExternalStorage);
        }

        public void TakePhoto(Action<string, byte[]> callback)
        {
            // Photos and videos need camera and storage, so the capture is deferred until both
            // grants have called back.
            CheckForPermissions(() =>
            {
                _mediaHelper.TakePhoto(callback);
            });
        }

        public void TakeVideo(Action<string, byte[]> callback)
        {
            CheckForPermissions(() =>
            {
                _mediaHelper.TakeVideo(callback);
            });
        }

        public void PickPhotoFromLibrary(Action<string, byte[]> callback)
        {
            // Picking from the library only reads storage, so the camera permission is not
            // requested.
            CheckForStoragePermissions(() =>
            {
                _mediaHelper.PickPhotoFromLibrary(callback);
            });
        }

        public void PickLogoFromLibrary(bool presentAtLastTouchLocation, bool isAnimated, Action<string, byte[]> callback)
        {
            // The presentation flags are not used here; only the callback reaches the helper.
            CheckForStoragePermissions(() =>
            {
                _mediaHelper.PickLogoFromLibrary(callback);
            });
        }

        public void CaptureSignature(bool presentAtLastTouchLocation, bool isAnimated, string name, Action<string, byte[]> callback)
        {
            // No permission is requested before signature capture.
            _signatureCaptureHelper.CaptureSignature(name, callback);
        }

        public async Task<(bool, string, byte[])> CaptureSignatureAsync(bool presentAtLastTouchLocation, bool isAnimated, string name)
        {
            // The tuple comes unchanged from the helper.
            return await _signatureCaptureHelper.CaptureSignatureAsync(name);
        }

        private void UpdateStatusBarStyle()
        {
        }

        /// <summary>
        /// Camera permission is requested first, then storage. The action runs only if the helper
        /// calls back, which happens on each grant.
        /// </summary>
        public void CheckForPermissions(Action action)
        {
            _cameraPermissionHelper.RequestPermission(() =>
            {
                _storagePermissionHelper.RequestPermission(() =>
                {
                    action?.Invoke();
                });
            });
        }

        public void CheckForStoragePermissions(Action action)
        {
            _storagePermissionHelper.RequestPermission(() =>
            {
                action?.Invoke();
            });
        }

        /// <summary>
        /// Looks up a drawable by the lower-cased file name without extension; a resource id of 0
        /// means it was not found.
        /// </summary>
        public bool DoesImageExist(string image)
        {
            // Uses the application context rather than the stored activity, so it does not depend
            // on the activity.
            var context = Android.App.Application.Context;
            var rs = context.Resources;
            // For example, "images/Logo.png" gives "Logo", which is then looked up as "logo".
            var filename = Path.GetFileNameWithoutExtension(image);
            var id = rs.GetIdentifier(filename.ToLower(), "drawable", context.PackageName);
            return id != 0;
        }
    }
}
