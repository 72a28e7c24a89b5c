/*
 * Turns each HTTP exchange given to InterceptResponseAsync into a multi-line log entry and passes
 * it to the log service. It also writes a one-line timing entry for each tracker given to
 * LogNetworkPerformance. The transaction entry holds the method and URL, request headers with
 * sensitive values masked, and the names of cookies the shared cookie store holds for the request
 * URI. It also holds any StringContent request body, the status and the response body. Bodies that
 * parse as a JSON object or array are indented by FormatJson.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Mellatra.Core.Application.Loggers.Enumerations;
using Mellatra.Core.Application.Loggers.Interfaces;
using Mellatra.Core.Infrastructure.Files.Interfaces;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Models;
using Mellatra.Core.Utilities;

namespace Mellatra.Core.Infrastructure.Network
{
    public class LoggedNetworkClient : NetworkClient
    {
        #region Class Variables

        /// <summary>
        /// Stands in for header and cookie values so secrets never reach the log, while their names
        /// stay visible.
        /// </summary>
        private const string RedactedValue = "***";

        private readonly ICookieStorage _cookieStorage;
        private readonly ILogService _logService;

        #endregion

        #region Protected Overridden Properties

        protected override bool LogPerformance
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The cookie storage is only read here, to list cookie names, and the log service receives
        /// both the transaction and performance entries.
        /// </summary>
        public LoggedNetworkClient(INetworkClientHandlerFactory networkClientHandlerFactory, IFileConfiguration fileConfiguration, ICookieStorage cookieStorage, ILogService logService) : base(networkClientHandlerFactory, fileConfiguration)
        {
            _cookieStorage = cookieStorage;
            _logService = logService;
        }

        #endregion

        #region Protected Methods

        protected override Task InterceptResponseAsync(HttpResponseMessage response, string rawResponseBody)
        {
            return LogTransactionAsync(response, rawResponseBody);
        }

        protected async virtual Task LogTransactionAsync(HttpResponseMessage response, string rawResponseBody)
        {
            var logBuilder = new StringBuilder();

            // The request is taken from the response, so RequestMessage must be set; it is
            // dereferenced below without a null check.
            var request = response.RequestMessage;

            logBuilder.AppendLine("Network Transaction");
            logBuilder.AppendLine($"[{request.Method}] {request.RequestUri.AbsoluteUri}");

            if (request.Headers.Any())
            {
                logBuilder.AppendLine($"Headers ({request.Headers.Count()})");

                foreach (var requestHeader in request.Headers)
                {
                    // Multi-valued headers are joined with spaces, e.g. Accept with "a" and "b"
                    // logs "* Accept: a b", while X-Auth-Token logs "* X-Auth-Token: ***".
                    var headerValue = IsSensitiveHeader(requestHeader.Key) ? RedactedValue : string.Join(" ", requestHeader.Value);
                    logBuilder.AppendLine($"* {requestHeader.Key}: {headerValue}");
                }
            }

            // check cookies
            var cookies = _cookieStorage.GetCookieStorage().GetCookies(request.RequestUri).Cast<Cookie>().ToArray();

            // Only cookies the container would send to this request URI are listed.
            if (cookies.Any())
            {
                logBuilder.AppendLine("Cookies");

                foreach (var cookie in cookies)
                {
                    logBuilder.AppendLine($"* {cookie.Name}: {RedactedValue}");
                }
            }

            // get request contents
            if (request.Content is StringContent content)
            {
                // get contents as string
                var rawRequestBody = await content.ReadAsStringAsync();

                // add to request
                if (!string.IsNullOrEmpty(rawRequestBody))
                {
                    // Reached only for non-empty StringContent; other content types such as
                    // streams or byte arrays add no body section.
                    logBuilder.AppendLine("Request Body:");

                    // Text that is not a JSON object or array, e.g. "ok", is logged unchanged.
                    var pretty = rawRequestBody.FormatJson();
                    logBuilder.AppendLine(pretty);
                }
            }

            // Logs the enum name, e.g. "NotFound"; the next line is true only for 200-299.
            logBuilder.AppendLine($"Status Code: {response.StatusCode}");
            logBuilder.AppendLine($"Success Status Code: {response.IsSuccessStatusCode}");

            if (!string.IsNullOrEmpty(rawResponseBody))
            {
                logBuilder.AppendLine("Response Body:");

                var pretty = rawResponseBody.FormatJson();
                logBuilder.AppendLine(pretty);
            }

            var message = logBuilder.ToString();

            _logService.LogEvent(LogCategories.NetworkTransaction, message, new System.Collections.Generic.Dictionary<string, string>()
            {
                {"FileSuffix", request.RequestUri.LocalPath }
            });
        }

        protected override void LogNetworkPerformance(NetworkPerformanceTracker networkPerformanceTracker)
        {
            long executionTimeMilliseconds = networkPerformanceTracker.ExecutionTimeMilliseconds;
            var httpMethod = networkPerformanceTracker.HttpMethod;
            var localPath = networkPerformanceTracker.Uri.LocalPath;
            // A missing status becomes 0, so a 1250ms GET to /api/jobs without one logs "1250ms -
            // [GET] /api/jobs : 0".
            var statusCode = networkPerformanceTracker.StatusCode.GetValueOrDefault();
            var message = $"{executionTimeMilliseconds}ms - [{httpMethod}] {localPath} : {(int)statusCode}";

            _logService.LogEvent(LogCategories.NetworkPerformance, message, null);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Case-insensitive substring match, so "Set-Cookie", "X-Access-Token" and "X-Session-Id"
        /// are masked too; null or empty names are not.
        /// </summary>
        private static bool IsSensitiveHeader(string headerName)
        {
            return !string.IsNullOrEmpty(headerName)
                && (headerName.IndexOf("Authorization", StringComparison.OrdinalIgnoreCase) >= 0
                    || headerName.IndexOf("Cookie", StringComparison.OrdinalIgnoreCase) >= 0
                    || headerName.IndexOf("Token", StringComparison.OrdinalIgnoreCase) >= 0
                    || headerName.IndexOf("Session", StringComparison.OrdinalIgnoreCase) >= 0);
        }

        #endregion
    }
}
