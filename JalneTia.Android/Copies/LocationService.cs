/*
 * Tracks the device location through one of two tracking services, both built here with this
 * object passed in. The foreground service is picked while MainActivity is active and the
 * background service otherwise. StartService checks for fine or coarse location permission,
 * chooses GPS or passive tracking, and starts the chosen service. StopService stops that service
 * and marks tracking off, and UpdateLocationServiceMode restarts only when the foreground state
 * has changed since the last start. GPS is used in the foreground, while charging or full, or in
 * the background when ConserveBatteryPowerWhenInBackground is off, and the same rule sets the
 * fused request priority.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Gms.Location;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.Content;

namespace JalneTia
{
	public class LocationService
	{
        public static readonly string LogTag = "Mellatra LocationService";

		/// <summary>
		/// Holds whichever service StartService last chose. It stays null until an authorized
		/// start, so StopService before that only resets TrackingMethod.
		/// </summary>
		private LocationServiceInterface _currentLocationService;
		private BackgroundLocationService _backgroundLocationService;
		private ForegroundLocationService _foregroundLocationService;

		public bool IsLocationServiceRunning { get; set; }
		public StaffLocationUpdater StaffLocationUpdater { get; set; }
		public bool ConserveBatteryPowerWhenInBackground { get; set; }
		public GeoLocationTrackingMethod TrackingMethod { get; set; }
		/// <summary>
		/// Foreground state recorded at the last authorized start, starting as true;
		/// UpdateLocationServiceMode compares it with the current state to decide on a restart.
		/// </summary>
		private bool _serviceRunningInForeground = true;

		public Location LastLocation { get; set; }

		private GeoLocation _geoLocation;
		public GeoLocation GeoLocation 
		{
			get
			{ 
				// Permission is checked on every read, so once permission is revoked a stored
				// location is no longer returned.
				if(!HasAuthorizedLocationCompat())
				{
					return null;
				}

				return _geoLocation;
			}

			set => _geoLocation = value;
		}

		/// <summary>
		/// Null until the first set, and until then the getter runs the permission check live. The
		/// first set always counts as a change because null equals neither true nor false, so it
		/// always raises AuthorizationChanged.
		/// </summary>
		private bool? _isAuthorized = null;
		public bool IsAuthorized
		{
			get => _isAuthorized ?? HasAuthorizedLocationCompat();
			private set 
			{ 
				if(_isAuthorized == value)
				{
					return;
				}

				_isAuthorized = value;
				(ServiceManager.Current.LocationService as MonoDroidLocationService)?.RaiseAuthorizationChanged();
			}
		}

		public LocationService()
		{
			_backgroundLocationService = new BackgroundLocationService(this);
			_foregroundLocationService = new ForegroundLocationService(this);
		}

		public void RefreshLocationAuthorization()
		{
			IsAuthorized = HasAuthorizedLocationCompat();
		}

		public void StartService()
		{
			IsAuthorized = HasAuthorizedLocationCompat();
			// TrackingMethod is updated even when permission is missing and nothing is started.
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

		public void StopService()
		{
			_currentLocationService?.StopLocationTracking();
			TrackingMethod = GeoLocationTrackingMethod.NoTracking;
		}

		public void RestartService()
		{
			StopService();
			StartService();
		}

		public void UpdateLocationServiceMode()
		{
			// For example, a start while the activity is active stores true; once the app goes to
			// the background this check fails, and the restart switches to the background service
			// and may switch to passive tracking.
			if (_serviceRunningInForeground == IsRunningInForeground())
			{
				return;
			}

			RestartService();
		}


		public Android.Gms.Location.FusedLocationProviderClient GetLocationProviderClient()
		{
			return LocationServices.GetFusedLocationProviderClient(MainActivity.Instance);
		}

		public LocationRequest CreateFusedLocationRequest(long updateInterval, long fastestUpdateInterval, long minimumDistance)
		{
			var request = LocationRequest.Create();
			request.SetInterval(updateInterval);
			request.SetFastestInterval(fastestUpdateInterval);
			request.SetPriority(GetGpsPriority());
			// The maximum wait is twice the interval, so a 10000 ms interval lets updates be
			// batched for up to 20000 ms.
			request.SetMaxWaitTime(updateInterval * 2);
			request.SetSmallestDisplacement(minimumDistance);
			return request;
		}
		
		public bool HasGrantedFineLocation()
		{
			return ContextCompat.CheckSelfPermission(Android.App.Application.Context, Manifest.Permission.AccessFineLocation) == Permission.Granted;
		}

		public bool HasGrantedCoarseLocation()
		{
			return ContextCompat.CheckSelfPermission(Android.App.Application.Context, Manifest.Permission.AccessCoarseLocation) == Permission.Granted;
		}

		public bool HasAuthorizedLocationCompat()
		{
			return HasGrantedFineLocation() || HasGrantedCoarseLocation();
		}

		public int GetGpsPriority()
		{
			// High accuracy needs both the GPS rule and fine permission; with only coarse
			// permission the balanced priority is used even in the foreground.
			if(!UseGpsTracking() || !HasGrantedFineLocation())
			{
				return LocationRequest.PriorityBalancedPowerAccuracy;
			}
			else
			{
				return LocationRequest.PriorityHighAccuracy;
			}
		}

		private GeoLocationTrackingMethod GetTrackingMethodToUse()
		{
			if (UseGpsTracking())
			{
				return GeoLocationTrackingMethod.Gps;
			}

			return GeoLocationTrackingMethod.Passive;
		}

		private bool UseGpsTracking()
		{
			if (IsRunningInForeground() || IsConnectedToExternalPower())
			{
				return true;
			}

			// In the background without charging, GPS is used only when this flag is not set.
			return !ConserveBatteryPowerWhenInBackground;
		}

		private bool IsRunningInForeground()
		{
			return MainActivity.IsActive;
		}

		private bool IsConnectedToExternalPower()
		{
			var ifilter = new IntentFilter(Intent.ActionBatteryChanged);
			// A null receiver returns the sticky battery-changed intent without registering a
			// listener, so there is nothing to unregister later.
			var batteryStatus = MainActivity.Instance.ApplicationContext.RegisterReceiver(null, ifilter);

			// The default of -1 matches neither Charging nor Full, so a missing extra counts as
			// not on external power.
			int status = batteryStatus.GetIntExtra(BatteryManager.ExtraStatus, -1);

			return status == (int)BatteryStatus.Charging || status == (int)BatteryStatus.Full;
		}

		public GeoLocation ToGeolocation(Location location)
		{
			if(location == null)
			{
				return null;
			}

			// Negative readings become -1 while zero is kept, so a Speed of 0 stays 0.
			var speed = location.Speed >= 0 ? location.Speed : -1;
			var course = location.Bearing >= 0 ? location.Bearing : -1;
			var accuracy = location.Accuracy >= 0 ? location.Accuracy : -1;

			return new GeoLocation(location.Latitude, location.Longitude, speed, course, accuracy, TrackingMethod);
		}

		public static void LogToAndroidMonitor(string message)
		{
		}
	}
}
