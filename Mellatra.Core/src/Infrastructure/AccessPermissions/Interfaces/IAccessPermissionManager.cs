/*
 * Asynchronous permission gateway for camera, media, photos, microphone, storage, location and
 * notifications. Every method returns a PermissionStatusType.
 */
using System.Threading.Tasks;

using Mellatra.Core.Infrastructure.AccessPermissions.Models;

namespace Mellatra.Core.Infrastructure.AccessPermissions.Interfaces;

public interface IAccessPermissionManager
{
    Task<PermissionStatusType> RequestCameraPermissionAsync();

    Task<PermissionStatusType> RequestMediaPermissionAsync();

    Task<PermissionStatusType> RequestPhotosPermissionAsync();

    /// <summary>
    /// Photos, location and notifications have both a request and a separate check method, while
    /// the other permissions have only a request.
    /// </summary>
    Task<PermissionStatusType> CheckPhotosPermissionAsync();

    Task<PermissionStatusType> RequestMicrophonePermissionAsync();

    Task<PermissionStatusType> RequestStorageReadPermissionAsync();

    Task<PermissionStatusType> RequestPhotosReadPermissionAsync();

    Task<PermissionStatusType> RequestStorageWritePermissionAsync();

    Task<PermissionStatusType> RequestLocationPermissionAsync();

    Task<PermissionStatusType> CheckLocationPermissionStatusAsync();

    Task<PermissionStatusType> RequestNotificationPermissionAsync();

    Task<PermissionStatusType> CheckNotificationPermissionStatusAsync();
}
