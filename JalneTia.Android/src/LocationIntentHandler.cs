/*
 * Turns a location-update broadcast into a staff location update. HandleLocationIntent takes the
 * newest location from a fused LocationResult in the intent; when there is none, it asks the fused
 * provider for its last known location instead. Either way the location goes to OnLocationChanged,
 * which stores it on the app's location service and, when a StaffLocationUpdater is set, sends it
 * on as a GeoLocation. Every step is awaited, so a caller awaiting HandleLocationIntent resumes
 * only after the update has been sent or skipped.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Locations;

namespace JalneTia
{
    /// <summary>
    /// Handles intents comning from LocationServiceBroadcastReceiver, could come from FusedLocationProviderClient or from LocationManager
    /// </summary>
    public class LocationIntentHandler
    {
        static readonly string _serviceIdentifier = "Background Location Service";
        private const int LocationServiceJobId = 1003;

        /// <summary>
        /// Takes an intent that contains provider updates, which will be taken as location changed / updated from location manager
        /// </summary>
        public static async Task HandleLocationIntent(Context context, Intent intent)
        {
            // Null covers an intent with no LocationResult, a null result or an empty locations
            // list.
            var location = ExtractLocationResult(context, intent);
            if (location == null)
            {
                await GetLastLocation(context);
            }
            else
            {
                await OnLocationChanged(context, location);
            }
            
        }
        
        private static Task GetLastLocation(Context context)
        {
            LocationService.LogToAndroidMonitor($"{_serviceIdentifier} received no location info");
            LocationService.LogToAndroidMonitor($"{_serviceIdentifier} trying to get last location..");
            IFusedLocationProviderClient fusedLocation = LocationServices
                .GetFusedLocationProviderClient(Android.App.Application.Context);
            // The lookup runs on a pool thread; HandleLocationIntent awaits it, so the broadcast
            // stays open until the last location is reported.
            return Task.Run(async () =>
            {
                // A null last location means the provider has none to give; the update is then
                // skipped with only a log call.
                var location = await fusedLocation.GetLastLocationAsync();
                if (location == null)
                {
                    LocationService.LogToAndroidMonitor($"{_serviceIdentifier} could not get any last location");
                    return;
                }
                
                await OnLocationChanged(context, location);
            });
            
        }
        
        /// <summary>
        /// Convenience function to extract Location from location intent
        /// </summary>
        private static Location ExtractLocationResult(Context context, Intent intent)
        {
            if (!LocationResult.HasResult(intent))
            {
                return null;
            }

            var result = LocationResult.ExtractResult(intent);
            if (result == null)
            {
                return null;
            }

            var locationsList = result.Locations;
            if (!locationsList.Any())
            {
                return null;
            }

            // The newest fix wins when several arrive together: for fixes with times 1000, 3000
            // and 2000, the one at 3000 is returned.
            var location = locationsList.OrderByDescending(location => location.Time)
                .FirstOrDefault();
            if (location == null)
            {
                return null;
            }

            return location;
        }
        
        private static async Task OnLocationChanged(Context context, Location location)
        {
            // Returns without doing anything when the app's ServiceManager has not been created.
            if (location is null || ServiceManager.Current == null)
            {
                return;
            }

            // The update goes on only when the location service is a MonoDroidLocationService and
            // an updater has been assigned; the pattern match also binds locationService for the
            // lines below.
            if (!(ServiceManager.Current.LocationService is MonoDroidLocationService locationService 
                  && locationService.StaffLocationUpdater != null))
            {
                return;
            }

            // LastLocation is recorded before conversion, so it is kept even when no GeoLocation
            // is produced.
            locationService.LocationService.LastLocation = location;
            var geoLocation = locationService.LocationService?.ToGeolocation(location);
            if (geoLocation == null)
            {
                return;
            }
            await locationService.StaffLocationUpdater.UpdateLocationAsync(geoLocation, null);
        }
        
        private static void ShowLocationUpdate(Context context, Location upToDateLocation)
        {
            // Builds a notification on the location_notification channel whose text is the
            // latitude, longitude and current local time separated by commas.
            var notificationHelper = new NotificationHelper(context);
            var notificationData = new NotificationData
            {
                TickerText = "update",
                Title = "Location Update",
                Text = $"{upToDateLocation.Latitude} , {upToDateLocation.Longitude} , {DateTime.Now.ToString()}",
                ChannelId = "location_notification"
            };
            notificationHelper.ShowNotification(notificationData);
        }
    }
}
