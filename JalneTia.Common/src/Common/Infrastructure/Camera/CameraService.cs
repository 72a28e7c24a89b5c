/*
 * Takes a photo with the device camera after requesting camera permission, and copies it into a
 * temporary folder under a timestamped name, returning the new file's path. A permission that is
 * not granted, a capture that returns no file, or any exception yields null; exceptions are also
 * reported in the background.
 */
using NativeMedia;
using Mellatra.Core;
using Mellatra.Core.Infrastructure.AccessPermissions.Interfaces;
using Mellatra.Core.Infrastructure.AccessPermissions.Models;
using Mellatra.Core.Infrastructure.Camera.Interfaces;
using Mellatra.Core.Infrastructure.Files.Interfaces;

namespace JalneTia.Common.Infrastructure.Camera;

public class CameraService : ICameraService
{
    private const string PhotoFileNameFormat = "IMG_{0}.jpg";

    private readonly IAccessPermissionManager _accessPermissionManager;
    private readonly ISystemDirectoryService _systemDirectoryService;

    private readonly IExceptionService _exceptionService;

    public CameraService(
        IAccessPermissionManager accessPermissionManager,
        ISystemDirectoryService systemDirectoryService,
        IExceptionService exceptionService
    )
    {
        _accessPermissionManager = accessPermissionManager;
        _systemDirectoryService = systemDirectoryService;
        _exceptionService = exceptionService;
    }

    public async Task<string> TakePhotoAsync()
    {
        try
        {
            var hasPermission = await _accessPermissionManager.RequestCameraPermissionAsync();

            // Any status other than Granted, not only an outright denial, ends the call with null.
            if (hasPermission != PermissionStatusType.Granted)
            {
                return null;
            }

            // The name is PhotoFileNameFormat filled with the local time to the second, giving
            // IMG_ followed by the yyyy-MM-dd-hh-mm-ss text and .jpg; the path is computed before
            // the capture starts.
            var dateTimeString = DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
            var fileName = string.Format(PhotoFileNameFormat, dateTimeString);
            var filePath = Path.Combine(_systemDirectoryService.GetCameraPhotoTemporaryFolder(), fileName);

            using var photoFile = await MediaGallery.CapturePhotoAsync();

            if (photoFile == null)
            {
                return null;
            }

            // Both streams are disposed when the method exits after the copy, so the written file
            // is closed before the returned task completes.
            await using var photoStream = await photoFile.OpenReadAsync();
            await using var newStream = File.OpenWrite(filePath);

            await photoStream.CopyToAsync(newStream);

            return filePath;
        }
        catch (Exception ex)
        {
            _exceptionService.SendExceptionInBackground(ex);
            return null;
        }
    }
}
