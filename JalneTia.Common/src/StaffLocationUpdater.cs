/*
 * Passes device location fixes to a listener and decides when to send them to the server.
 * UpdateLocationAsync raises the caller's event only when the position changes. It then throttles
 * server logging by the time since the last logged fix, the distance from it and any gain in
 * accuracy, checks the session, and posts through MappingRequests. The three last-location fields
 * are the only state, and StopLocationUpdates clears them so the next fix is handled as the first
 * one.
 */
using Mellatra.Core.Application.Loggers.Enumerations;
using Mellatra.Core.Application.Loggers.Interfaces;
using JalneTia.Common.Application.Cookies.Interfaces;
using JalneTia.Common.Application.Loggers;

namespace JalneTia;

public class StaffLocationUpdater
{
    /// <summary>
    /// These are the throttling limits read by ShouldLogLocation. Off Android, a fix is not logged
    /// within a minute of the previous one and is always logged after fifteen minutes. The distance
    /// is in whatever unit GeoLocation.DistanceTo returns.
    /// </summary>
    private readonly TimeSpan _logLocationMinInterval = TimeSpan.FromMinutes(1);
    private readonly TimeSpan _logLocationMaxInterval = TimeSpan.FromMinutes(15);
    private readonly double _logLocationMinDistanceThreshold = 20;

    private GeoLocation _lastUpdatedLocation;
    private GeoLocation _lastLoggedLocation;
    private DateTime? _lastLoggedLocationAt;

    public async Task UpdateLocationAsync(GeoLocation location, Action<GeoLocation> eventAction, Guid? staffMemberLoginId = default,
        bool isForegroundUpdater = true)
    {
        if (location == null)
            return;

        GeoLocation currentLocation = location;
        // Equals decides whether the fix is new, so an identical repeated fix does not raise
        // eventAction again. The event still fires when logging is skipped further down.
        if (_lastUpdatedLocation == null || !_lastUpdatedLocation.Equals(currentLocation))
        {
            eventAction?.Invoke(currentLocation);
            _lastUpdatedLocation = currentLocation;
        }

        // On the first call after construction or StopLocationUpdates, both values are MaxValue,
        // so the interval, distance and fifteen-minute checks all pass and the fix is logged.
        TimeSpan timeSinceLastLoggedLocation = GetTimeLasLoggedLocation();
        double distanceFromLastLoggedLocation = GetDistanceFromLastLocation(currentLocation);
        if (!ShouldLogLocation(timeSinceLastLoggedLocation, distanceFromLastLoggedLocation, currentLocation))
            return;
        if (!EnsureUserStillLoggedIn())
            return;

        // Log the location intact. This location is ashared between the bg task and forrground one.
        // It is the bg task that does a logging if both of them are shoould log the location at very roughly the same time
        // The race condition is not a big deal. These are just very similar locations logged twice within very short intervals
        _lastLoggedLocation = currentLocation;
        // The last-logged state is stamped before DoLogStaffMemberLocationAsync runs. A fix it
        // then skips, because there is no staff member or no usable login id, still restarts the
        // one- and fifteen-minute windows.
        _lastLoggedLocationAt = DateTime.UtcNow;
        await DoLogStaffMemberLocationAsync(location, staffMemberLoginId, isForegroundUpdater);
    }

    private double GetDistanceFromLastLocation(GeoLocation newLocation)
    {
        double distanceFromLastLoggedLocation = double.MaxValue;
        if (_lastLoggedLocation != null)
            distanceFromLastLoggedLocation = newLocation.DistanceTo(_lastLoggedLocation);
        return distanceFromLastLoggedLocation;
    }

    private async Task DoLogStaffMemberLocationAsync(GeoLocation location, Guid? staffMemberLoginId, bool isForegroundUpdater = true)
    {
        if (AppContext.Current.StaffMember == null)
            return;

        // A non-empty id passed in wins. Otherwise the current staff member's LoginId is used, and
        // an empty result stops the request.
        Guid loginId = GetLoginId(staffMemberLoginId);
        if (!IsStaffMemberLoginIdValid(loginId))
            return;

        await MappingRequests.UpdateStaffMemberLocation(loginId, location);
    }

    private TimeSpan GetTimeLasLoggedLocation()
    {
        DateTime now = DateTime.UtcNow;
        TimeSpan timeSinceLastLoggedLocation = TimeSpan.MaxValue;
        if (_lastLoggedLocationAt.HasValue)
            timeSinceLastLoggedLocation = now - _lastLoggedLocationAt.Value;
        return timeSinceLastLoggedLocation;
    }

    private bool EnsureUserStillLoggedIn()
    {
        try
        {
            // An empty session id stops logging. When the session cookie is missing, it is
            // restored from the settings before the request is sent.
            string sessionId = AppContext.Current.UserSettings.SessionID;
            if (string.IsNullOrEmpty(sessionId))
                return false;
            ICookieService cookieService = AppContext.GetService<ICookieService>();
            if (string.IsNullOrEmpty(cookieService.GetSessionIdCookie()))
                cookieService.SetSessionIdCookie(sessionId);

            return true;
        }
        catch (Exception e)
        {
            e.HandleException();

            // An exception here is to do with something related to Cookies so do not stop logging the location
            return true;
        }
    }

    private bool ShouldLogLocation(TimeSpan timeSinceLastLoggedLocation, double distanceFromLastLoggedLocation,
        GeoLocation newLocation)
    {
        if (ServiceManager.Current.DeviceService.ClientType == ClientType.Android)
            return true;
        // Example off Android: three minutes after the last log and 5 units away, distanceOK is
        // false, yet a new Accuracy of 10 against a logged 30 still logs. A stationary fix with no
        // better accuracy logs once 15 minutes have passed.
        bool intervalOK = timeSinceLastLoggedLocation >= _logLocationMinInterval;
        bool distanceOK = distanceFromLastLoggedLocation >= _logLocationMinDistanceThreshold;
        //The location maybe within the same threshold but the accruacy has become better
        bool lastLocationHasBeterAccuracy =
            _lastLoggedLocation is not null && newLocation.Accuracy < _lastLoggedLocation.Accuracy;

        bool maxIntervalReached = timeSinceLastLoggedLocation >= _logLocationMaxInterval;
        return (intervalOK && distanceOK) || (intervalOK && lastLocationHasBeterAccuracy) || maxIntervalReached;
    }

    public void StopLocationUpdates()
    {
        // Clearing these makes the next UpdateLocationAsync raise eventAction again and log at
        // once.
        _lastUpdatedLocation = null;
        _lastLoggedLocation = null;
        _lastLoggedLocationAt = null;
    }

    private void LogLocationUpdates(bool result, GeoLocation location, bool isForegroundUpdater = true)
    {
        MapLogger.LogEvent(location.Latitude, location.Longitude, result);
        LogCategories category = isForegroundUpdater ? LogCategories.LocationForegroundUpdate : LogCategories.LocationBackgroundUpdate;
        string logEvent = $"API UPDATE result: {result} Location: {location.Latitude} {location.Longitude}";
        AppContext.GetService<ILogService>().LogEvent(category, logEvent);
    }

    private void CastOnDifferentThread(Action action)
    {
        ServiceManager.Current?.ThreadingService?.InvokeOnNewThread(action);
    }

    private Guid GetLoginId(Guid? staffMemberLoginId)
    {
        if (!IsStaffMemberLoginIdValid(staffMemberLoginId))
        {
            return AppContext.Current?.StaffMember?.LoginId ?? Guid.Empty;
        }

        return staffMemberLoginId.Value;
    }

    private bool IsStaffMemberLoginIdValid(Guid? staffMemberLoginId)
    {
        return staffMemberLoginId != null && staffMemberLoginId.Value != Guid.Empty;
    }

}
