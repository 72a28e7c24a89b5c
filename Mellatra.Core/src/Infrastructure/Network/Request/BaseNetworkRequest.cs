namespace Mellatra.Core.Infrastructure.Network.Request;

using System.Net.Http;

/// <summary>
/// Class BaseNetworkRequest. This class is abstract.
/// </summary>
public abstract class BaseNetworkRequest
{
    /// <summary>
    /// Gets or sets the request method.
    /// </summary>
    /// <value>The request method.</value>
    public HttpMethod? RequestMethod { get; set; }

    /// <summary>
    /// Gets or sets the name of the controller.
    /// </summary>
    /// <value>The name of the controller.</value>
    public string? ControllerName { get; set; }

    /// <summary>
    /// Gets or sets the name of the operation.
    /// </summary>
    /// <value>The name of the operation.</value>
    public string? OperationName { get; set; }

    /// <summary>
    /// Gets or sets the parameters.
    /// </summary>
    /// <value>The parameters.</value>
    public object? Parameters { get; set; }

    /// <summary>
    /// Gets or sets the timeout.
    /// </summary>
    /// <value>The timeout.</value>
    public TimeSpan? Timeout { get; set; }

    /// <summary>
    /// Gets or sets the URI.
    /// </summary>
    /// <value>The URI.</value>
    public Uri? Uri { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the network call should retried or not.
    /// </summary>
    /// <value><c>true</c> if should retry; otherwise, <c>false</c>.</value>
    public bool HandleException { get; set; }

    /// <summary>
    /// Gets or sets the number of retries.
    /// </summary>
    /// <value>The number of retries.</value>
    public int? NumberOfAttempts { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [log exceptions].
    /// </summary>
    /// <value><c>true</c> if [log exceptions]; otherwise, <c>false</c>.</value>
    public bool LogExceptions { get; set; }

    /// <summary>
    /// Gets or sets the exception tags list to write in the log.
    /// </summary>
    /// <value>The exception tags.</value>
    public IEnumerable<string> ExceptionTags { get; set; } = new List<string>();
}
