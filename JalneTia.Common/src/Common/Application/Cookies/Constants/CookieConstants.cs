/*
 * Cookie key names, each set by nameof to its own identifier's text.
 */
namespace JalneTia.Common.Application.Cookies.Constants
{
    public class CookieConstants
    {
        public const string SessionId = nameof(SessionId);

        public const string DeviceId = nameof(DeviceId);
    }
}
