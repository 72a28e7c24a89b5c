/*
 * Wraps the "Mapping" controller for three tasks: turning an address into a location, reporting a
 * staff member's position, and getting the distance from the device's current location to an
 * address. When the position report's request fails, the caller gets false rather than an
 * exception. The distance call depends on LocationService having a fix and answers locally when it
 * has none.
 */
using Microsoft.Maui.Devices.Sensors;
using System;
using System.Threading.Tasks;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;

namespace JalneTia
{
    public static class MappingRequests
    {
        public struct OperationNames
        {
            public const string GetAddressLocation = "GetAddressLocation";
            public const string UpdateStaffMemberLocation = "UpdateStaffMemberLocation";
            public const string GetDistance = "GetDistance";
        }

        public static async Task<GeoLocation> GetAddressLocationAsync(string formattedAddress)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Mapping",
                OperationName = OperationNames.GetAddressLocation,
                Parameters = new { formattedAddress }
            };

            return await JalneTiaServiceClient.InvokeRequest<GeoLocation>(networkRequest);
        }

        /// <summary>
        /// Speed, Course and Accuracy that the location lacks are sent as -1, the mark of an unknown
        /// value, as LocationService gives them.
        /// </summary>
        public static async Task<bool> UpdateStaffMemberLocation(Guid loginId, GeoLocation location)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Mapping",
                OperationName = OperationNames.UpdateStaffMemberLocation,
                ShouldHandleException = false,
                Parameters = new
                {
                    loginId,
                    location.Latitude,
                    location.Longitude,
                    Speed = location.Speed ?? -1,
                    Course = location.Course ?? -1,
                    Accuracy = location.Accuracy ?? -1
                }
            };
            // Web errors of type MellatraWebException are dropped quietly, while any other
            // exception is passed to ExceptionHelper first. In both cases the caller only gets
            // false.
            try
            {
                return await JalneTiaServiceClient.InvokeRequest(networkRequest);
            }
            catch (Exception ex)
            {
                if (!(ex is MellatraWebException))
                {
                    ExceptionHelper.HandleException(ex);
                }
                return false;
            }
        }

        public static async Task<DistanceInfo> GetDistanceInfo(string destinationAddress)
        {
            // The location is read once, so both coordinates come from the same reading.
            var location = ServiceManager.LocationService.Location;
            // With no fix, no request is made. The caller gets a non-null result whose only set
            // field is Status "INVALID_REQUEST".
            if (location == null)
                return new DistanceInfo()
                {
                    Status = "INVALID_REQUEST"
                };

            var networkRequest = new NetworkRequest
            {
                ControllerName = "Mapping",
                OperationName = OperationNames.GetDistance,
                Parameters = new
                {
                    startLat = location.Latitude,
                    startLong = location.Longitude,
                    endAddress = destinationAddress
                }
            };
            return await JalneTiaServiceClient.InvokeRequest<DistanceInfo>(networkRequest);
        }
    }
}
