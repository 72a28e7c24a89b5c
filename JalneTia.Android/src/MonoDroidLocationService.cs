/*
 * Exposes the location features to shared code through a LocationService and a
 * StaffLocationUpdater, both created in the constructor and linked together. Start and Stop are
 * guarded by IsActive, so repeated calls have no effect. The battery-saving setting is remembered
 * here and passed on to the service, while the Raise methods let platform code fire the update and
 * authorization events.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using JalneTia.Common;
using JalneTia.Implementations;
using Xamarin.Essentials;

namespace JalneTia
{
    public class MonoDroidLocationService : ILocationService
    {
        private readonly MainActivity _mainActivity;
        private readonly StaffLocationUpdater _staffLocationUpdater;
        private readonly LocationService _locationService;
        /// <summary>
        /// Defaults to true; the setter mirrors every new value onto the running service.
        /// </summary>
        private bool _conserveBatteryPowerWhenInBackground = true;

        public event EventHandler LocationUpdated;
        public event EventHandler AuthorizationChanged;

        public StaffLocationUpdater StaffLocationUpdater => _staffLocationUpdater;

        public LocationService LocationService => _locationService;

        public GeoLocation Location => _locationService?.GeoLocation;

        public bool IsAuthorized => _locationService?.IsAuthorized ?? false;

        public bool ConserveBatteryPowerWhenInBackground
        {
            get => _conserveBatteryPowerWhenInBackground;
            set
            {
                _conserveBatteryPowerWhenInBackground = value;

                if (_locationService != null)
                {
                    _locationService.ConserveBatteryPowerWhenInBackground = value;
                }
            }
        }

        /// <summary>
        /// Active only while the wrapped service reports it is running.
        /// </summary>
        public bool IsActive => _locationService != null && _locationService.IsLocationServiceRunning;

        public MonoDroidLocationService(MainActivity mainActivity)
        {
            _staffLocationUpdater = new StaffLocationUpdater();
            _locationService = new LocationService
            {
                StaffLocationUpdater = _staffLocationUpdater,
            };

            _mainActivity = mainActivity;
        }

        public void Start()
        {
            if (IsActive)
            {
                return;
            }

            // Only starts the service; location updates are begun elsewhere.
            _locationService.StartService();
        }

        public void Stop()
        {
            if (!IsActive)
            {
                return;
            }

            // Stops the updater's updates before the service itself.
            _staffLocationUpdater?.StopLocationUpdates();
            _locationService?.StopService();
        }

        public void RaiseLocationUpdated()
        {
            LocationUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseAuthorizationChanged()
        {
            AuthorizationChanged?.Invoke(this, EventArgs.Empty);
        }

        public async Task UpdateAsync(GeoLocation position, Action<GeoLocation> callback)
        {
            await _staffLocationUpdater?.UpdateLocationAsync(position, callback);
        }

        public void UpdateLocationServiceMode()
        {
            // Runs on the thread pool without being awaited, so callers return before the mode
            // changes.
            Task.Run(() => _locationService?.UpdateLocationServiceMode());
        }

        public void RefreshLocationAuthorization()
        {
            _locationService?.RefreshLocationAuthorization();
        }
    }
}
