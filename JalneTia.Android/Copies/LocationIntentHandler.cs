/*
 * Turns a fused-location broadcast intent into a location upload. HandleLocationIntent takes the
 * newest location carried by the intent and passes it to OnLocationChanged. That method records
 * the location on the shared location service and uploads it through the staff location updater.
 * Because the result is a task, a caller can hold the broadcast open until the upload ends.
 * GetLastLocation asks the fused provider for its last known location and sends it through the
 * same path on the thread pool.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Locations;
using Android.Util;
using Java.Lang;
using System;
using System.Linq;

namespace JalneTia
{
    public class LocationIntentHandler
    {
        private static readonly string _serviceIdentifier = "Background Location Service";
        private const int LocationServiceJobId = 1003;

        public static async Task HandleLocationIntent( Context context, Intent intent )
        {
            var location = ExtractLocationResult( context, intent );
            // Awaited, so the receiver can keep the broadcast open until the upload finishes.
            await OnLocationChanged( context, location );
        }

        private static void GetLastLocation( Context context )
        {
            LocationService.LogToAndroidMonitor( $"{_serviceIdentifier} received no location info" );
            LocationService.LogToAndroidMonitor( $"{_serviceIdentifier} trying to get last location.." );
            var fusedLocation = LocationServices.GetFusedLocationProviderClient( Application.Context );
            // The task is started but not awaited, so the method returns before the last location
            // is fetched or uploaded.
            Task.Run( async () =>
            {
                var location = await fusedLocation.GetLastLocationAsync();
                if ( location == null )
                {
                    LocationService.LogToAndroidMonitor( $"{_serviceIdentifier} could not get any last location" );
                    return;
                }

                // Also not awaited, so the upload continues after this lambda has returned.
                OnLocationChanged( context, location );
            } );
        }

        /// <summary>
        /// Returns null when the intent has no result, the result is null or it holds no locations.
        /// Otherwise it returns the location with the latest Time; for fixes stamped 100 and 250,
        /// it returns the one at 250.
        /// </summary>
        private static Location ExtractLocationResult( Context context, Intent intent )
        {
            if ( !LocationResult.HasResult( intent ) )
            {
                return null;
            }

            var locationResult = LocationResult.ExtractResult( intent );
            if ( locationResult == null )
            {
                return null;
            }

            var locations = locationResult.Locations;
            if ( !locations.Any() )
            {
                return null;
            }

            var location = locations.OrderByDescending( loc => loc.Time )
                .FirstOrDefault();

            if ( location == null )
            {
                return null;
            }

            return location;
        }

        private static async Task OnLocationChanged( Context context, Location location )
        {
            try
            {
                // Nothing happens in any of these cases: a null location, no service manager, a
                // current location service that isn't a MonoDroidLocationService, or no staff
                // updater.
                if ( location != null &&
                     ServiceManager.Current != null &&
                     ServiceManager.Current.LocationService is MonoDroidLocationService locationService &&
                     locationService != null &&
                     locationService.StaffLocationUpdater != null )
                {
                    var locService = locationService.LocationService;
                    // LastLocation is stored before the conversion, so it is updated even when no
                    // geolocation results.
                    locService.LastLocation = location;
                    var geolocation = locService?.ToGeolocation( location );
                    if ( geolocation != null )
                    {
                        await locationService.StaffLocationUpdater.UpdateLocationAsync( geolocation );
                    }
                }
            }
            catch ( System.Exception e )
            {
                // Any exception, including one thrown by the upload, ends the method without being
                // rethrown, so an awaiting caller still completes.
                return;
            }
        }
    }
}
