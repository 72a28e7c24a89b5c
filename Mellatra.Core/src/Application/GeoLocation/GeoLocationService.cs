/*
 * Gates location lookups behind the location permission. Each public method first runs the shared
 * permission check and returns null when it fails; otherwise it asks the geolocation client for
 * either the last known fix or a fresh one. The check can make the permission manager send a
 * permission request, so either call may do so.
 */
using Mellatra.Core.Application.GeoLocation.Models;
using Mellatra.Core.Infrastructure.AccessPermissions.Interfaces;
using Mellatra.Core.Infrastructure.AccessPermissions.Models;
using Mellatra.Core.Infrastructure.GeoLocation;

namespace Mellatra.Core.Application.GeoLocation;

public class GeoLocationService : IGeoLocationService
{
    #region Private Members

    private readonly IGeoLocationClient _geoLocationClient;
    private readonly IAccessPermissionManager _accessPermissionManager;
    
    #endregion
    
    #region Constructors

    public GeoLocationService(IGeoLocationClient geoLocationClient, IAccessPermissionManager accessPermissionManager)
    {
        _geoLocationClient = geoLocationClient;
        _accessPermissionManager = accessPermissionManager;
    }

    #endregion

    #region Service Methods

    /// <summary>
    /// A null result means either permission was not obtained or the client returned null, and
    /// callers cannot tell the two apart.
    /// </summary>
    public async Task<Coordinates?> GetLastKnownLocationAsync()
    {
        var hasPermission = await CheckLocationPermissionAsync();
        if (!hasPermission)
        {
            return null;
        }

        return await _geoLocationClient.GetLastKnownLocationAsync();
    }

    public async Task<Coordinates?> GetCurrentLocationAsync()
    {
        var hasPermission = await CheckLocationPermissionAsync();
        if (!hasPermission)
        {
            return null;
        }
        
        return await _geoLocationClient.GetLocationAsync();
    }

    /// <summary>
    /// Denied returns false without asking again. Unknown triggers one request and passes only if
    /// that request returns Granted. Any other status, including Granted, passes straight through
    /// as true.
    /// </summary>
    private async Task<bool> CheckLocationPermissionAsync()
    {
        var status = await _accessPermissionManager.CheckLocationPermissionStatusAsync();
        if (status == PermissionStatusType.Denied)
        {
            return false;
        }

        if (status == PermissionStatusType.Unknown)
        {
            var result = await _accessPermissionManager.RequestLocationPermissionAsync();
            if (result != PermissionStatusType.Granted)
            {
                return false;
            }
        }

        return true;
    }
    
    #endregion
}
