/*
 * Reads, writes and deletes the session-id and device-id cookies through ICookieStorage, passing
 * the server URI from IAppSettings with every call. The public methods only choose a key from
 * CookieConstants and delegate to the three private helpers. Each helper fetches the URI anew on
 * every call rather than keeping it in a field. Setting the device id to null or empty turns into
 * a delete.
 */
using JalneTia.Common.Application.Cookies.Interfaces;
using Mellatra.Core.Infrastructure.Network.Interfaces;

namespace JalneTia.Common.Application.Cookies
{
        public class CookieService : ICookieService
    {
        private readonly IAppSettings _appSettings;
        private readonly ICookieStorage _cookieStorage;

        public CookieService(IAppSettings appSettings
            , ICookieStorage cookieStorage)
        {
            _appSettings = appSettings;
            _cookieStorage = cookieStorage;
        }

        public string GetSessionIdCookie()
        {
            return Read(Constants.CookieConstants.SessionId);
        }

        public void SetSessionIdCookie(string sessionId)
        {
            Write(Constants.CookieConstants.SessionId, sessionId);
        }

        public void ClearSessionIdCookie()
        {
            Delete(Constants.CookieConstants.SessionId);
        }

        public string GetDeviceIdCookie()
        {
            return Read(Constants.CookieConstants.DeviceId);
        }

        public void SetDeviceIdCookie(string deviceId)
        {
            // A null or empty device id deletes the cookie instead of storing an empty value; the
            // session-id setter has no such check and writes whatever it is given.
            if (string.IsNullOrEmpty(deviceId))
            {
                ClearDeviceIdCookie();
                return;
            }

            Write(Constants.CookieConstants.DeviceId, deviceId);
        }

        public void ClearDeviceIdCookie()
        {
            Delete(Constants.CookieConstants.DeviceId);
        }


        /// <summary>
        /// Read, Write and Delete share one shape: fetch the server URI, then pass it with the key
        /// to the storage call of the same name.
        /// </summary>
        private string Read(string key)
        {
            var url = _appSettings.GetServerUri();

            return _cookieStorage.Read(url, key);
        }

        private void Write(string key, string value)
        {
            var url = _appSettings.GetServerUri();
            
            _cookieStorage.Write(url, key, value);
        }

        private void Delete(string key)
        {
            var url = _appSettings.GetServerUri();
            
            _cookieStorage.Delete(url, key);
        }
    }
}
