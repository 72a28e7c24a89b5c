/*
 * Registers the device with the server and stores the device id it returns. RegisterDevice calls
 * RegisterForDeviceId, which sends the device info to the Login controller's RegisterDevice
 * operation and returns the response body on success. Only a non-empty id is stored, first as a
 * cookie and then on the shared device id provider.
 */
using System.Net.Http;
using Mellatra.Core.Application.Authentication;
using Mellatra.Core.Application.Authentication.Interfaces;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;
using JalneTia.Common.Application.Cookies.Interfaces;

namespace JalneTia.Common.Application.Authentication
{
    public class RegisterDeviceService : IRegisterDeviceService
    {
        private readonly IMellatraDeviceIdProvider _deviceIdProvider;
        private readonly ICookieService _cookieService;
        private readonly IDeviceService _deviceService;
        private readonly INetworkService _networkService;

        public RegisterDeviceService(
            ICookieService cookieService,
            IDeviceService deviceService,
            INetworkService networkService,
            IMellatraDeviceIdProvider deviceIdProvider
            )
        {
            _deviceIdProvider = deviceIdProvider;
            _cookieService = cookieService;
            _deviceService = deviceService;
            _networkService = networkService;
        }

        public async Task<bool> RegisterDevice(bool handleErrors = true)
        {
            // handleErrors is passed through as the request's HandleException flag.
            var deviceId = await RegisterForDeviceId(handleErrors);

            // An empty body counts as failure too, so neither the cookie nor the provider is
            // changed and false is returned.
            if (!string.IsNullOrEmpty(deviceId))
            {
                _cookieService.SetDeviceIdCookie(deviceId);
                _deviceIdProvider.DeviceId = deviceId;
                return true;
            }

            return false;
        }

        private async Task<string?> RegisterForDeviceId(bool handleErrors)
        {
            var registerDeviceRequest = new NetworkRequest
            {
                ControllerName = "Login",
                OperationName = "RegisterDevice",
                Parameters = new { DeviceInfo = _deviceService.DeviceInfo },
                HandleException = handleErrors
            };

            var response = await _networkService.InvokeNetworkRequestAsync<string, object>(registerDeviceRequest);
            var responseBody = response.ResponseBody;
            
            // A success status with a null body yields null, as does any non-success status.
            return response.IsSuccessStatusCode && responseBody != null ? responseBody : null;
        }
    }
}
