/*
 * Runs low-frequency location tracking whose fixes arrive as broadcasts to
 * LocationServiceBroadcastReceiver through a PendingIntent, not as a callback into this object.
 * StartLocationTracking builds a fused request through the shared LocationService and registers
 * the pending intent. StopLocationTracking removes the registration using the stored pending
 * intent. The running flag and the tracking method are mirrored onto the shared LocationService,
 * so code that reads it sees this tracker's state.
 */
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Util;
using Java.Lang;

namespace JalneTia
{
    public class BackgroundLocationService : LocationServiceInterface
    {
        private PendingIntent _locationPendingIntent;
        private readonly string _serviceIdentifier = "Background Location Service";

        private LocationService _locationService;
        /// <summary>
        /// Setting the flag also writes it to the shared LocationService when there is one.
        /// </summary>
        public bool IsLocationServiceRunning
        {
            get
            {
                return _isLocationServiceRunning;
            }
            set
            {
                if ( _locationService != null )
                {
                    _locationService.IsLocationServiceRunning = value;
                }
                _isLocationServiceRunning = value;
            }
        }
        /// <summary>
        /// Reads as Unknown when there is no shared service, and writes are dropped in that case.
        /// </summary>
        public GeoLocationTrackingMethod TrackingMethod
        {
            get
            {
                if ( _locationService != null )
                {
                    return _locationService.TrackingMethod;
                }
                return GeoLocationTrackingMethod.Unknown;
            }
            set
            {
                if ( _locationService != null )
                {
                    _locationService.TrackingMethod = value;
                }
            }
        }

        private bool _isLocationServiceRunning;
        private const long _minDistance = 10;
        /// <summary>
        /// These products come to 600000 and 300000, so the fastest interval is half the normal
        /// one.
        /// </summary>
        private const long _updateInterval = 1000 * 60 * 10;
        private const long _fastestUpdateInterval = 1000 * 60 * 5;
        
        public BackgroundLocationService(LocationService locationService)
        {
            _locationService = locationService;
        }

        public void StartLocationTracking()
        {
            // Does nothing when there is no shared service, no location authorization, or tracking
            // is already running, so repeated starts don't register twice.
            if ( _locationService == null ||
                !_locationService.HasAuthorizedLocationCompat() ||
                IsLocationServiceRunning )
            {
               return;
            }
            
            try
            {
                LocationService.LogToAndroidMonitor( $"Start {_serviceIdentifier}" );
                var locationRequest = _locationService.CreateFusedLocationRequest( _updateInterval, _fastestUpdateInterval, _minDistance );
                _locationService.GetLocationProviderClient().RequestLocationUpdates( locationRequest, GetPendingIntent() );
                IsLocationServiceRunning = true;
            }
            catch ( System.Exception e )
            {
                // A failed registration leaves the tracker marked as stopped and is only logged.
                IsLocationServiceRunning = false;
                Log.Error( LocationService.LogTag, Throwable.FromException( e ), e.Message );
            }
        }

        public void StopLocationTracking()
        {
            if ( !IsLocationServiceRunning )
            {
                return;
            }

            LocationService.LogToAndroidMonitor( $"Stop {_serviceIdentifier}" );
            StopFusedLocationProviderClient();
            // Stopping also resets the shared tracking method to Unknown.
            TrackingMethod = GeoLocationTrackingMethod.Unknown;
            IsLocationServiceRunning = false;
        }

        private PendingIntent GetPendingIntent()
        {
            var intent = new Intent( MainActivity.Instance, typeof( LocationServiceBroadcastReceiver ) );
            intent.SetAction( LocationServiceBroadcastReceiver.ActionProcessUpdate );
            // With UpdateCurrent and request code 0, the same pending intent is returned for this
            // receiver and action; the copy kept in the field is the one later passed to
            // RemoveLocationUpdates.
            _locationPendingIntent = PendingIntent.GetBroadcast( MainActivity.Instance, 0, intent, PendingIntentFlags.UpdateCurrent );
            return _locationPendingIntent;
        }

        private void StopFusedLocationProviderClient()
        {
            // If no pending intent is stored, there is no registration to remove.
            if ( _locationPendingIntent == null )
            {
                return;
            }
            var locationClient = _locationService.GetLocationProviderClient();
            locationClient?.RemoveLocationUpdates( _locationPendingIntent );
            // Cleared so that a later stop does nothing until the next start.
            _locationPendingIntent = null;
        }
    }
}
