using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Models;

namespace JalneTia
{
    /// <summary>
    /// Builds the HTTP handler for the network client: it sends the cookies of the shared cookie
    /// storage (the session cookie among them) and keeps the ones the server sets there.
    /// </summary>
    public class NetworkClientHandlerFactory : INetworkClientHandlerFactory
    {
        private readonly ICookieStorage _cookieStorage;

        public NetworkClientHandlerFactory(ICookieStorage cookieStorage)
        {
            _cookieStorage = cookieStorage;
        }

        /// <summary>
        /// The timeout is left to the HttpClient, which the network client gives the same value.
        /// </summary>
        public HttpMessageHandler GetNativeHttpMessageHandler(TimeSpan timeout, Action<NetworkPerformanceTracker> performanceTracker = null)
        {
            var handler = new HttpClientHandler
            {
                CookieContainer = _cookieStorage.GetCookieStorage(),
                UseCookies = true
            };

            return performanceTracker is null ? handler : new PerformanceTrackingHandler(handler, performanceTracker);
        }

        /// <summary>
        /// Times each request and hands method, address, duration and status (null when it failed)
        /// to the tracker.
        /// </summary>
        private class PerformanceTrackingHandler : DelegatingHandler
        {
            private readonly Action<NetworkPerformanceTracker> _performanceTracker;

            public PerformanceTrackingHandler(HttpMessageHandler innerHandler, Action<NetworkPerformanceTracker> performanceTracker) : base(innerHandler)
            {
                _performanceTracker = performanceTracker;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var stopwatch = Stopwatch.StartNew();
                HttpResponseMessage response = null;
                try
                {
                    response = await base.SendAsync(request, cancellationToken);
                    return response;
                }
                finally
                {
                    _performanceTracker(new NetworkPerformanceTracker(request.Method, request.RequestUri, stopwatch.ElapsedMilliseconds, response?.StatusCode));
                }
            }
        }
    }
}
