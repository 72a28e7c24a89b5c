/*
 * Runs frequent location tracking with a callback on a dedicated handler thread, publishing each
 * fix to the shared LocationService and raising LocationUpdated. StartLocationTracking marks the
 * tracker as running and posts StartFrequentLocationUpdates to the handler thread, which registers
 * the fused request on that thread's looper. StopLocationTracking drops pending posts, quits the
 * thread and removes the callback. The callback, handler and thread are static, so all instances
 * share them. StopAfterLocationReceived turns the next fix into a one-shot request, after which
 * tracking stops.
 */
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using Android.Util;
using Android.App;
using Java.Lang;

namespace JalneTia
{
    [Service(Permission = "android.permission.BIND_JOB_SERVICE", Exported = true)]
    public class ForegroundLocationService : LocationServiceInterface
    {
        /// <summary>
        /// Reset to false after the one-shot stop, so each single-fix request has to set it again.
        /// </summary>
        public bool StopAfterLocationReceived { get; set; }

        public bool IsLocationServiceRunning
        {
            get
            {
                return _isLocationServiceRunning;
            }
            set
            {
                if (_locationService != null)
                {
                    _locationService.IsLocationServiceRunning = value;
                }
                _isLocationServiceRunning = value;
            }
        }

        private readonly string _serviceIdentifier = "Foreground Location Service";
        private LocationService _locationService;
        /// <summary>
        /// Static, so a start from a second instance replaces the callback the first one
        /// registered.
        /// </summary>
        private static LocationCallback _locationCallback;

        private static Handler _serviceHandler;
        private static HandlerThread _servicehandlerThread;
        private bool _isLocationServiceRunning;

        private const long _minDistance = 5;
        private const long _updateInterval = 1000 * 20;
        /// <summary>
        /// These products come to 20000 and 10000, so the fastest interval is half the normal one;
        /// the distance is 5 against the background tracker's 10.
        /// </summary>
        private const long _fastestUpdateInterval = 1000 * 10;

        public ForegroundLocationService( LocationService locationService)
        {
            _locationService = locationService;
        } 

        public void StartLocationTracking()
        {
            if (_locationService == null ||
                !_locationService.HasAuthorizedLocationCompat() ||
                IsLocationServiceRunning)
            {
                return;
            }

            LocationService.LogToAndroidMonitor( $"Start {_serviceIdentifier}" );
            // The flag is set before the posted registration runs; StartFrequentLocationUpdates
            // sets it back to false if registration throws.
            BeginStartFrequentLocationUpdates();
            IsLocationServiceRunning = true;
        }

        public void StopLocationTracking()
        {
            if ( !IsLocationServiceRunning )
            {
                return;
            }

            LocationService.LogToAndroidMonitor( $"Stop {_serviceIdentifier}" );

            // Pending posts are removed before the thread quits, so a start still waiting in the
            // queue cannot register after the stop.
            _serviceHandler?.RemoveCallbacksAndMessages( null );
            _servicehandlerThread?.QuitSafely();
            _serviceHandler = null;
            _servicehandlerThread = null;

            StopFusedLocationProviderClient();
            IsLocationServiceRunning = false;
        }

        public void BeginStartFrequentLocationUpdates()
        {
            // An existing live thread is reused, but a new Handler is created on its looper each
            // time.
            if ( _servicehandlerThread == null ||
                 !_servicehandlerThread.IsAlive )
            {
                _servicehandlerThread = new HandlerThread( LocationService.LogTag );
                _servicehandlerThread.Start();
            }

            _serviceHandler = new Handler( _servicehandlerThread.Looper );
            _serviceHandler.Post( StartFrequentLocationUpdates );
        }

        public void StartFrequentLocationUpdates()
        {
            try
            {
                _locationCallback = new LocationCallback();
                _locationCallback.LocationResult += OnLocationResultReceived;

                var locationRequest = _locationService.CreateFusedLocationRequest( _updateInterval, _fastestUpdateInterval, _minDistance );
                // Passing the handler thread's looper makes the callback, and so
                // OnLocationChanged, run on that thread.
                _locationService.GetLocationProviderClient().RequestLocationUpdates( locationRequest, _locationCallback, _serviceHandler.Looper );
                IsLocationServiceRunning = true;
            }
            catch ( System.Exception e )
            {
                IsLocationServiceRunning = false;
                Log.Error( LocationService.LogTag, Throwable.FromException( e ), e.Message );
            }
        }

        private void OnLocationResultReceived(object sender, LocationCallbackResultEventArgs e)
        {
           // Only the most recent location of each delivered batch is used.
           var location = e.Result.LastLocation;
           OnLocationChanged( location );
        }

        private void StopFusedLocationProviderClient()
        {
            if ( _locationCallback == null )
            {
                return;
            }

            _locationCallback.LocationResult -= OnLocationResultReceived;
            var locationClient = _locationService.GetLocationProviderClient();
            locationClient?.RemoveLocationUpdates( _locationCallback );
        }

        private void OnLocationChanged( Location location )
        {
            _locationService.LastLocation = location;
            var geolocation = _locationService.ToGeolocation( location );
            _locationService.GeoLocation = geolocation;
            ( ServiceManager.Current.LocationService as MonoDroidLocationService )?.RaiseLocationUpdated();

            if ( !StopAfterLocationReceived )
            {
                return;
            }          
            // Runs on the handler thread itself, so QuitSafely stops its own looper once this
            // callback has returned.
            StopLocationTracking();
            StopAfterLocationReceived = false;
        }
    }
}
