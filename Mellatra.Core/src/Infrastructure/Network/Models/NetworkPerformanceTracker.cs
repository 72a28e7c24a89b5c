/*
 * Immutable record of one HTTP call's method, URI, elapsed milliseconds and status, handed to the
 * performance log callback; StatusCode is nullable, allowing a record without one.
 */
using System.Net;

namespace Mellatra.Core.Infrastructure.Network.Models;

public class NetworkPerformanceTracker
{
    public HttpMethod HttpMethod { get; }
    public Uri Uri { get; }
    public long ExecutionTimeMilliseconds { get; }
    public HttpStatusCode? StatusCode { get; }

    public NetworkPerformanceTracker(HttpMethod httpMethod, Uri uri, long executionTimeMilliseconds,
        HttpStatusCode? statusCode)
    {
        HttpMethod = httpMethod;
        Uri = uri;
        ExecutionTimeMilliseconds = executionTimeMilliseconds;
        StatusCode = statusCode;
    }
}
