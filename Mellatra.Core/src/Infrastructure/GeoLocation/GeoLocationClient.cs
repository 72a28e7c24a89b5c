/*
 * Reads the device position through MAUI Geolocation and reduces it to plain latitude and
 * longitude coordinates. Both methods return null instead of throwing, whether no location is
 * available or an error occurs. Errors are reported to the exception service. The last known
 * position is read from the cache, while a fresh position is requested at medium accuracy with a
 * ten-second timeout.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using Mellatra.Core.Application.GeoLocation.Models;
using Mellatra.Core.Infrastructure.Configurations.Interfaces;

namespace Mellatra.Core.Infrastructure.GeoLocation
{
    public class GeoLocationClient : IGeoLocationClient
    {
        private readonly IExceptionService _exceptionService;
        /// <summary>
        /// Time limit passed to each fresh location request.
        /// </summary>
        private readonly TimeSpan _timeout = TimeSpan.FromSeconds(10);

        public GeoLocationClient(IExceptionService exceptionService)
        {
            _exceptionService = exceptionService;
        }

        public async Task<Coordinates> GetLastKnownLocationAsync()
        {
            try
            {
                var location = await Geolocation.GetLastKnownLocationAsync();
                return ConvertLocation(location);
            }
            catch (FeatureNotEnabledException)
            {
                return null;
            }
            catch (Exception exception)
            {
                _exceptionService.SendExceptionInBackground(exception);
                return null;
            }
        }

        /// <summary>
        /// Unlike GetLastKnownLocationAsync, every exception here is reported before null is
        /// returned, FeatureNotEnabledException included.
        /// </summary>
        public async Task<Coordinates> GetLocationAsync()
        {
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.Medium, _timeout);
                var location = await Geolocation.GetLocationAsync(request);
                return ConvertLocation(location);
            }
            catch (Exception exception)
            {
                _exceptionService.SendExceptionInBackground(exception);
                return null;
            }
        }

        /// <summary>
        /// A null location maps to null. Otherwise only latitude and longitude are kept, and fields
        /// such as altitude and accuracy are dropped.
        /// </summary>
        private Coordinates ConvertLocation(Location location)
        {
            if (location == null)
            {
                return null;
            }

            return new Coordinates
            {
                Latitude = location.Latitude,
                Longitude = location.Longitude
            };
        }
    }
}
