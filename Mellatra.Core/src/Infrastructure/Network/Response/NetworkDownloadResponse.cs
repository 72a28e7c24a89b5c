namespace Mellatra.Core.Infrastructure.Network.Response;

/// <summary>
/// class NetworkDownloadResponse.
/// </summary>
/// <typeparam name="TSuccessResponseBody"></typeparam>
/// <typeparam name="TErrorResponseBody"></typeparam>
/// <seealso cref="NetworkResponse{TSuccessResponseBody, TErrorResponseBody}" />
public class NetworkDownloadResponse<TSuccessResponseBody, TErrorResponseBody>
    : NetworkResponse<TSuccessResponseBody, TErrorResponseBody>
    where TSuccessResponseBody : class
    where TErrorResponseBody : class
{
    /// <summary>
    /// Local path of the saved file.
    /// </summary>
    public string FilePath { get; set; }
}
