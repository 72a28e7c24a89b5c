namespace JalneTia;

using System;
using System.Net;
using Mellatra.Core.Infrastructure.Network.Interfaces;

public static class CookieHelper
{
    static ICookieStorage CookieStorage => AppContext.GetService<ICookieStorage>();

    /// <summary>
    /// Returns the stored value, or null when the storage has no cookie for this uri and key.
    /// </summary>
    public static string Read(Uri uri, string key)
    {
        var value = CookieStorage.Read(uri, key);

        if (value != null)
            return value;

        return null;
    }

    public static void Write(Uri uri, string key, string value)
    {
        new Cookie(key, value, uri.PathAndQuery, GetDomain(uri));
        CookieStorage.Write(uri, key, value);
    }

    public static void Delete(Uri uri, string key)
    {
        CookieStorage.Delete(uri, key);
    }

    /// <summary>
    /// Set or remove the cookie on the client from the deviceId value.
    /// </summary>
	public static void SetDeviceIdCookie(string deviceId)
    {
        if (!string.IsNullOrEmpty(deviceId))
            CookieHelper.Write(AppSettings.ServerUri, "DeviceId", deviceId);
        else CookieHelper.Delete(AppSettings.ServerUri, "DeviceId");
    }

    /// <summary>
    /// Only iOS gets a leading dot, so "api.example.org" becomes ".api.example.org" there and stays
    /// as is elsewhere.
    /// </summary>
    static string GetDomain(Uri uri)
    {
        if (ServiceManager.DeviceService.ClientType != ClientType.IOS)
            return uri.Host;

        // Add a dot to the cookie's domain for IOS only 
        return "." + uri.Host;
    }
}
