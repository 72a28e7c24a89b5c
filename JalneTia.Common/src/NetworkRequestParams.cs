/*
 * Describes one network request: method, target, payload, timeout, attempts and progress callback.
 * It defaults to POST with default exception handling; a null Timeout or NumberOfAttempts means no
 * value was given.
 */
using System;
using System.Net.Http;

namespace JalneTia
{
    public class NetworkRequestParams
    {
        public HttpMethod RequestMethod { get; set; } = HttpMethod.Post;
        public string ControllerName { get; set; }
        public string OperationName { get; set; }
        public object Parameters { get; set; }
        public TimeSpan? Timeout { get; set; }
        public Action<float> ProgressCallback { get; set; }
        public bool HandleExceptionDefaultly { get; set; } = true;
        public Uri Uri { get; set; }
        public string RequestData { get; set; }
        public string ContentType { get; set; }
        public int? NumberOfAttempts { get; set; }
    }
}
