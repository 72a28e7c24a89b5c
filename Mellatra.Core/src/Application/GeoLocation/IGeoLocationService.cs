/*
 * Returns device coordinates, either the last known location or the current location.
 */
using Microsoft.Maui.Devices.Sensors;
using Mellatra.Core.Application.GeoLocation.Models;

namespace Mellatra.Core.Application.GeoLocation
{
    public interface IGeoLocationService
    {
        Task<Coordinates> GetLastKnownLocationAsync();
        Task<Coordinates> GetCurrentLocationAsync();
    }
}
