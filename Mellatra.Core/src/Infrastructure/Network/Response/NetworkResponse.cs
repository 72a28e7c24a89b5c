using System.Net;

namespace Mellatra.Core.Infrastructure.Network.Response;

/// <summary>
/// Network response.
/// </summary>
/// <typeparam name="TSuccessResponseBody"></typeparam>
/// <typeparam name="TErrorResponseBody"></typeparam>
public class NetworkResponse<TSuccessResponseBody, TErrorResponseBody> 
    where TSuccessResponseBody : class
    where TErrorResponseBody : class
{
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="NetworkResponse{TSuccessResponseBody, TErrorResponseBody}" /> is success.
    /// </summary>
    /// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
    public bool IsSuccessStatusCode { get; set; }

    /// <summary>
    /// Gets or sets the response body.
    /// </summary>
    /// <value>The response body.</value>
    public TSuccessResponseBody? ResponseBody { get; set; }

    /// <summary>
    /// Gets or sets the error response body.
    /// </summary>
    /// <value>The error response body.</value>
    public TErrorResponseBody? ErrorResponseBody { get; set; }

    /// <summary>
    /// Gets or sets the status code.
    /// </summary>
    /// <value>The status code.</value>
    public HttpStatusCode? StatusCode { get; set; }

    /// <summary>
    /// Gets or sets the raw response body.
    /// </summary>
    /// <value>The raw response body.</value>
    public string RawResponseBody { get; set; }

    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    /// <value>The error message.</value>
    // ReSharper disable once InconsistentNaming
    public string ErrorMessage { get; set; }
}
