/*
 * Wraps the MAUI permissions API behind app-level methods that return the app's own
 * PermissionStatusType. Every request goes through RequestPermissionAsync, which checks the
 * current status first and only prompts when the permission is not already granted, and every MAUI
 * status is translated by ConvertPermissionStatus. Platform subclasses must supply the
 * notification methods and may override the camera, photos-read and generic request paths.
 */
using Microsoft.Maui.ApplicationModel;
using Mellatra.Core.Infrastructure.AccessPermissions.Interfaces;
using Mellatra.Core.Infrastructure.AccessPermissions.Models;

namespace Mellatra.Core.Infrastructure.AccessPermissions;

public abstract class AccessPermissionManager : IAccessPermissionManager
{
    public virtual async Task<PermissionStatusType> RequestCameraPermissionAsync()
    {
        return await RequestPermissionAsync<Permissions.Camera>();
    }

    public async Task<PermissionStatusType> RequestMediaPermissionAsync()
    {
        return await RequestPermissionAsync<Permissions.Media>();
    }

    public async Task<PermissionStatusType> RequestPhotosPermissionAsync()
    {
        return await RequestPermissionAsync<Permissions.Photos>();
    }

    /// <summary>
    /// Reports the photos status without ever showing a prompt.
    /// </summary>
    public async Task<PermissionStatusType> CheckPhotosPermissionAsync()
    {
        return await CheckPermissionStatusAsync<Permissions.Photos>();
    }

    public async Task<PermissionStatusType> RequestMicrophonePermissionAsync()
    {
        return await RequestPermissionAsync<Permissions.Microphone>();
    }

    public async Task<PermissionStatusType> RequestStorageReadPermissionAsync()
    {
        return await RequestPermissionAsync<Permissions.StorageRead>();
    }

    public async Task<PermissionStatusType> RequestStorageWritePermissionAsync()
    {
        return await RequestPermissionAsync<Permissions.StorageWrite>();
    }

    /// <summary>
    /// Photo reading is requested as storage read permission unless a subclass overrides this.
    /// </summary>
    public virtual async Task<PermissionStatusType> RequestPhotosReadPermissionAsync()
    {
        return await RequestStorageReadPermissionAsync();
    }

    public async Task<PermissionStatusType> RequestLocationPermissionAsync()
    {
        return await RequestPermissionAsync<Permissions.LocationWhenInUse>();
    }

    public async Task<PermissionStatusType> CheckLocationPermissionStatusAsync()
    {
        return await CheckPermissionStatusAsync<Permissions.LocationWhenInUse>();
    }

    /// <summary>
    /// Each concrete subclass must implement both notification methods; this class gives no
    /// default.
    /// </summary>
    public abstract Task<PermissionStatusType> RequestNotificationPermissionAsync();

    public abstract Task<PermissionStatusType> CheckNotificationPermissionStatusAsync();

    /// <summary>
    /// Example: a status of Denied leads to RequestAsync showing the prompt, and its result, say
    /// Granted, is converted and returned; a status already Granted returns at once with no prompt.
    /// </summary>
    protected virtual async Task<PermissionStatusType> RequestPermissionAsync<TPermission>()
        where TPermission : Permissions.BasePermission, new()
    {
        if (await CheckPermissionStatusAsync<TPermission>() == PermissionStatusType.Granted)
            return PermissionStatusType.Granted;
        return ConvertPermissionStatus(await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<TPermission>());
    }

    /// <summary>
    /// Only checks the status and never prompts the user.
    /// </summary>
    private async Task<PermissionStatusType> CheckPermissionStatusAsync<TPermission>()
        where TPermission : Permissions.BasePermission, new()
    {
        return ConvertPermissionStatus(await Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<TPermission>());
    }

    /// <summary>
    /// Maps each named MAUI status to the matching app value; any other value, including
    /// PermissionStatus.Unknown, leaves the default Unknown.
    /// </summary>
    private static PermissionStatusType ConvertPermissionStatus(PermissionStatus permissionStatus)
    {
        var permission = PermissionStatusType.Unknown;
        switch (permissionStatus)
        {
            case PermissionStatus.Denied:
                permission = PermissionStatusType.Denied;
                break;
            case PermissionStatus.Disabled:
                permission = PermissionStatusType.Disabled;
                break;
            case PermissionStatus.Granted:
                permission = PermissionStatusType.Granted;
                break;
            case PermissionStatus.Restricted:
                permission = PermissionStatusType.Restricted;
                break;
            case PermissionStatus.Limited:
                permission = PermissionStatusType.Limited;
                break;
        }

        return permission;
    }
}
