using System;
using System.Linq;
using System.Net;
using Mellatra.Core.Infrastructure.Network.Interfaces;

namespace Mellatra.Core.Infrastructure.Network
{
    /// <summary>
    /// Cookie storage.
    /// </summary>
    /// <remarks> Based on: http://stackoverflow.com/questions/14902469/cookie-management-in-windows-phone-8-httpwebrequest </remarks>
    public class CookieStorage : ICookieStorage
    {
        /// <summary>
        /// Not readonly because ClearAll swaps in a new container; anyone holding the container
        /// from GetCookieStorage keeps the old cookies after a clear.
        /// </summary>
        private CookieContainer _cookieContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="CookieStorage"/> class.
        /// </summary>
        public CookieStorage()
        {
            _cookieContainer = CreateCookieContainer();
        }

        private CookieContainer CreateCookieContainer()
        {
            return new CookieContainer();
        }

        /// <summary>
        /// Get the internal cookie store
        /// </summary>
        /// <returns>The cookie storage.</returns>
        public CookieContainer GetCookieStorage()
        {
            return _cookieContainer;
        }

        /// <summary>
        /// Create a copy of the internal cookie store
        /// </summary>
        /// <returns>The cookie storage.</returns>
        public CookieContainer CloneCookieStorage()
        {
            CookieContainer cookieContainer = new CookieContainer();

            // Copies every cookie into a new container, so changes to the copy do not touch this
            // store's container; the Cookie objects themselves are added as they are.
            foreach (var existingCookie in _cookieContainer.GetAllCookies().OfType<Cookie>().ToArray())
            {
                cookieContainer.Add(existingCookie);
            }

            return cookieContainer;
        }

        /// <summary>
        /// Read the given cookie
        /// </summary>
        /// <param name="uri">Uri.</param>
        /// <param name="key">Key.</param>
        public string Read(Uri uri, string key)
        {
            var cookie = GetCookie(uri, key);

            return cookie?.Value;
        }

        /// <summary>
        /// Write the given cookie
        /// </summary>
        /// <remarks>Unable to write a path so Uri.PathAndQuery will have to do</remarks>
        /// <param name="uri">Uri.</param>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public void Write(Uri uri, string key, string value)
        {
            // Any earlier cookie of the same name for this Uri is marked expired first, so Read
            // afterwards does not return a stale value.
            Delete(uri, key);

            string hostname = uri.Host;

            // The cookie path is the Uri's path and query, so it is matched only for requests
            // whose path starts with that text.
            var cookie = new Cookie(key, value, uri.PathAndQuery, hostname);

            _cookieContainer.Add(cookie);
        }

        /// <summary>
        /// Delete the given cookie
        /// </summary>
        /// <param name="uri">Uri.</param>
        /// <param name="key">Key.</param>
        public void Delete(Uri uri, string key)
        {
            var cookie = GetCookie(uri, key);
            if (cookie != null)
            {
                // Marking the cookie expired stops the container returning it for later lookups;
                // nothing is removed directly.
                cookie.Expired = true;
            }
        }

        /// <summary>
        /// Deletes all the cookies in the internal cookie store
        /// </summary>
        public void ClearAll()
        {
            _cookieContainer = CreateCookieContainer();
        }

        private Cookie GetCookie(Uri uri, string key)
        {
            var cookies = _cookieContainer.GetCookies(uri);
            Cookie cookie = null;
            // If several cookies of the same name match, the last one enumerated wins.
            foreach (Cookie c in cookies)
            {
                if (c.Name == key)
                {
                    cookie = c;
                }
            }
            return cookie;
        }
    }
}
