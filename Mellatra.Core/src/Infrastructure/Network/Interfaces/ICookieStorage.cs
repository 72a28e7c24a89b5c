using System;
using System.Net;

namespace Mellatra.Core.Infrastructure.Network.Interfaces;

/// <summary>
/// Cookie store shared by HTTP handlers; the clone variant returns a separate container.
/// </summary>
public interface ICookieStorage
{
    CookieContainer GetCookieStorage();

    CookieContainer CloneCookieStorage();
    
    /// <summary>
    /// Cookies are scoped by uri and keyed by name.
    /// </summary>
    string Read(Uri uri, string key);

    void Write(Uri uri, string key, string value);

    /// <summary>
    /// Delete a specific cookie
    /// </summary>
    void Delete(Uri uri, string key);

    /// <summary>
    /// Clears all the cookies in the cookie storage
    /// </summary>
    void ClearAll();
}
