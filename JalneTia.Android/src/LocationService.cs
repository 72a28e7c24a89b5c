/*
 * Chooses and runs Android location tracking and converts its fixes for the app. StartService
 * refreshes the permission state and picks GPS or cell-tower tracking. Only when fine or coarse
 * location is granted does it start the foreground or background tracker, depending on whether
 * MainActivity is active; UpdateLocationServiceMode restarts it when that state has changed. Both
 * trackers receive this instance at construction, and ToGeolocation tags each converted fix with
 * the current TrackingMethod. Authorization changes are forwarded to MonoDroidLocationService,
 * which raises its change notification.
 */
using System.Timers;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Gms.Common;
using Android.Gms.Location;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Java.Util.Concurrent;

namespace JalneTia
{
    public class LocationService
    {
        /// <summary>
        /// Whichever of the two trackers StartService last chose; StopService stops only this one,
        /// and it stays null until tracking has started once with permission.
        /// </summary>
        private LocationServiceInterface _currentLocationService;
        /// <summary>
        /// To be used when not running in foreground
        /// </summary>
        private BackgroundLocationService _backgroundLocationService;
        /// <summary>
        /// To be used when running in foreground
        /// </summary>
        private ForegroundLocationService _foregroundLocationService;
        
        public readonly static string LogTag = "Mellatra LocationService";
        /// <summary>
        /// Starts as true and is updated only by a StartService call that gets past the permission
        /// check; UpdateLocationServiceMode compares it with the live state.
        /// </summary>
        private bool _serviceRunningInForeground = true;
        private GeoLocation _geoLocation;
        /// <summary>
        /// Null until IsAuthorized is first assigned, so until then the getter checks the
        /// permissions live.
        /// </summary>
        private bool? _isAuthorized;

        public bool IsLocationServiceRunning { get; set; }

        /// <summary>
        /// StaffLocationUpdater for Location Manager Service
        /// </summary>
        public StaffLocationUpdater StaffLocationUpdater { get; set; }
            
        public bool ConserveBatteryPowerWhenInBackground { get; set; }

        public GeoLocationTrackingMethod TrackingMethod { get; set; }

        /// <summary>
        /// Last location acquired by the service
        /// </summary>
        public Location LastLocation { get; set; }

        /// <summary>
        /// Gets the geolocation of the last location acquired
        /// </summary>
        /// 
        public GeoLocation GeoLocation
        {
            get
            {
                // Hides the stored value while neither location permission is granted, even if one
                // was stored earlier.
                if (!HasAuthorizedLocationCompat())
                {
                    return null;
                }
                return _geoLocation;
            }
            set => _geoLocation = value;
        }

        /// <summary>
        /// Gets a value indicating whether the location can be authorized for the current platform.
        /// </summary>
        /// <value><c>true</c> if instance have authorized location; otherwise, <c>false</c>.</value>
        public bool IsAuthorized
        {
            get => _isAuthorized ?? HasAuthorizedLocationCompat();
            private set
            {
                // Only an actual change raises the event: repeated refreshes with the same
                // permission state stay silent, while the first assignment from null always counts
                // as a change.
                if (_isAuthorized == value)
                {
                    return;
                }

                _isAuthorized = value;
                (ServiceManager.Current.LocationService 
                                                    as MonoDroidLocationService)?.RaiseAuthorizationChanged();
            }
        }

        #region Constructors
        
        public LocationService()
        {
            _backgroundLocationService = new BackgroundLocationService(this);
            _foregroundLocationService = new ForegroundLocationService(this);
        }

        #endregion
        
        #region Methods

        public void RefreshLocationAuthorization()
        {
            IsAuthorized = HasAuthorizedLocationCompat();
        }
        
        /// <summary>
        /// Starts the location tracking.
        /// </summary>
        public void StartService()
        {
            // Authorization and TrackingMethod are refreshed before the early return, so
            // TrackingMethod changes even when tracking does not start.
            IsAuthorized = HasAuthorizedLocationCompat();
            TrackingMethod = GetTrackingMethodToUse();
            
            if (!IsAuthorized)
            {
                return;
            }
            
            _serviceRunningInForeground = IsRunningInForeground();

            if (_serviceRunningInForeground)
            {
                _currentLocationService = _foregroundLocationService;
            }
            else
            {
                _currentLocationService = _backgroundLocationService;
            }

            _currentLocationService?.StartLocationTracking();
        }

        /// <summary>
        /// Stops location tracking.
        /// </summary>
        public void StopService()
        {
            // Only the last chosen tracker is stopped; TrackingMethod goes back to Unknown, so
            // ToGeolocation tags later conversions as Unknown until the next start.
            _currentLocationService?.StopLocationTracking();
            TrackingMethod = GeoLocationTrackingMethod.Unknown;
        }

        public void RestartService()
        {
            StopService();
            StartService();
        }

        public void UpdateLocationServiceMode()
        {
            // Restarts only when the foreground state differs from the one recorded at the last
            // start, for example after the app moved to the background, so the other tracker takes
            // over.
            if (_serviceRunningInForeground == IsRunningInForeground())
            {
                return;
            }
            RestartService();
        }

        public IFusedLocationProviderClient GetLocationProviderClient()
        {
            return LocationServices.GetFusedLocationProviderClient(MainActivity.Instance);
        }

        public LocationRequest CreateFusedLocationRequest(long updateInterval,
                                                                long fastestUpdateInterval, long minimumDistance)
        {
            // With updateInterval 10000 and fastestUpdateInterval 5000, updates come about every
            // 10 s and no faster than every 5 s, and may be batched for up to 20000 ms, twice the
            // interval; minimumDistance is in metres.
            var locationRequestBuilder = new LocationRequest.Builder(updateInterval);
            locationRequestBuilder.SetIntervalMillis(updateInterval);
            locationRequestBuilder.SetMinUpdateIntervalMillis(fastestUpdateInterval);
            locationRequestBuilder.SetPriority(GetGpsPriority());
            locationRequestBuilder.SetMaxUpdateDelayMillis(updateInterval * 2);
            locationRequestBuilder.SetMinUpdateDistanceMeters(minimumDistance);
            LocationRequest locationRequest = locationRequestBuilder.Build();
            return locationRequest;
        }

        public bool HasGrantedFineLocation()
        {
            return ContextCompat.CheckSelfPermission(Android.App.Application.Context, Manifest.Permission.AccessFineLocation) ==
                   Permission.Granted;
        }
        
        public bool HasGrantedCoarseLocation()
        {
            return ContextCompat.CheckSelfPermission(Android.App.Application.Context, Manifest.Permission.AccessCoarseLocation) ==
                   Permission.Granted;
        }

        public bool HasAuthorizedLocationCompat()
        {
            // Coarse permission alone is enough to count as authorized.
            return HasGrantedFineLocation() || HasGrantedCoarseLocation();
        }
        
        public int GetGpsPriority()
        {
            // High accuracy needs both a GPS decision from UseGpsTracking and fine permission;
            // with only coarse permission the priority is balanced power accuracy.
            if (!UseGpsTracking() || !HasGrantedFineLocation())
            {
                return LocationRequest.PriorityBalancedPowerAccuracy;
            }

            return LocationRequest.PriorityHighAccuracy;
        }
        
        #endregion
        
        #region Private Methods
        
        private GeoLocationTrackingMethod GetTrackingMethodToUse()
        {
            // Uses the same UseGpsTracking decision that GetGpsPriority checks.
            if (!UseGpsTracking())
            {
                return GeoLocationTrackingMethod.CellTowers;
            }

            return GeoLocationTrackingMethod.GPS;
        }

        // Determines when to use fine location or coarse location based on Application state
        //  * if the app is running in foreground or is connected to external power use gps
        //  * otherwise depends on ConserveBatteryPowerWhenInBackground
        private bool UseGpsTracking()
        {
            if (IsRunningInForeground() || IsConnectedToExternalPower())
            {
                return true;
            }

            // In background without external power GPS is used only when the
            // ConserveBatteryPowerWhenInBackground flag is not set.
            return !ConserveBatteryPowerWhenInBackground;
        }

        private bool IsRunningInForeground()
        {
            return MainActivity.IsActive;
        }

        private bool IsConnectedToExternalPower()
        {
            // Registering a null receiver for the sticky ACTION_BATTERY_CHANGED broadcast returns
            // its last intent without keeping a registration.
            IntentFilter ifilter = new IntentFilter(Intent.ActionBatteryChanged);
            var batteryStatus = ContextCompat.RegisterReceiver(
                MainActivity.Instance,
                receiver: null,
                ifilter,
                ContextCompat.ReceiverNotExported
            );
            // A missing status gives -1 and a null intent gives null; neither matches charging or
            // full, so the result is false.
            var batteryStatusFlags = batteryStatus?.GetIntExtra(BatteryManager.ExtraStatus, -1);
            return batteryStatusFlags is BatteryManager.BatteryStatusCharging 
                                     or BatteryManager.BatteryStatusFull;
        }
        
        #endregion

        public GeoLocation ToGeolocation(Location location)
        {
            if (location == null)
            {
                return null;
            }

            // Negative speed, bearing or accuracy values are replaced with -1 before the
            // GeoLocation is built.
            var speed = location.Speed >= 0 ? location.Speed : -1;
            var heading = location.Bearing >= 0 ? location.Bearing : -1;
            var accuracy = location.Accuracy >= 0 ? location.Accuracy  : -1;
            
            var geoLocation = new GeoLocation(location.Latitude, location.Longitude, 
                speed, heading, accuracy, TrackingMethod);

            return geoLocation;
        }

        public static void LogToAndroidMonitor(string message)
        {
        }
    }
}
