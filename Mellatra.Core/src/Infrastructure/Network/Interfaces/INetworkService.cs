using System.Threading.Tasks;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;

namespace Mellatra.Core.Infrastructure.Network.Interfaces;

/// <summary>
/// Higher-level network service built on requests, with connectivity checks.
/// </summary>
public interface INetworkService
{
    /// <summary>
    /// Check this before invoking requests that need connectivity.
    /// </summary>
    bool CheckHasConnection();

    /// <summary>
    /// Invokes an async network request with raw JSON response.
    /// </summary>
    /// <typeparam name="TSuccessResponseBody">Success response model.</typeparam>
    /// <typeparam name="TErrorResponseBody">Error response model.</typeparam>
    /// <param name="request"><see cref="NetworkRequest"/></param>
    /// <returns>Network response with raw json response.</returns>
    Task<NetworkResponse<TSuccessResponseBody, TErrorResponseBody>> InvokeNetworkRequestAsync<TSuccessResponseBody, TErrorResponseBody>(NetworkRequest request) where TSuccessResponseBody : class
                                                                                                                                           where TErrorResponseBody : class;

    /// <summary>
    /// Invokes an async upload network request with raw JSON response.
    /// </summary>
    /// <typeparam name="TSuccessResponseBody">Success response model.</typeparam>
    /// <typeparam name="TErrorResponseBody">Error response model.</typeparam>
    /// <param name="request"><see cref="UploadFileRequest"/></param>
    /// <returns>Network response with raw json response.</returns>
    Task<NetworkResponse<TSuccessResponseBody, TErrorResponseBody>> InvokeUploadFileRequestAsync<TSuccessResponseBody, TErrorResponseBody>(UploadFileRequest request) where TSuccessResponseBody : class
                                                                                                                                                  where TErrorResponseBody : class;

    /// <summary>
    /// Invokes an async download network request.
    /// </summary>
    /// <typeparam name="TErrorResponseBody">Error response model.</typeparam>
    /// <param name="request"><see cref="DownloadNetworkRequest"/></param>
    /// <returns>Network response with the downloaded bytes.</returns>
    Task<NetworkResponse<byte[], TErrorResponseBody>> DownloadAsync<TErrorResponseBody>(DownloadNetworkRequest request) where TErrorResponseBody : class;
}
