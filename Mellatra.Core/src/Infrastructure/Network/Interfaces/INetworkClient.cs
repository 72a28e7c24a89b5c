/*
 * Low-level HTTP layer that builds HttpClient instances with a timeout and an optional progress
 * callback. It then runs plain, upload and download requests through a client that the caller
 * passes in. Every request method is generic over separate success and error body types, so one
 * response type can carry either shape. Every request method also takes a CancellationToken.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Mellatra.Core.Infrastructure.Network.Models;
using Mellatra.Core.Infrastructure.Network.Models.Request;
using Mellatra.Core.Infrastructure.Network.Models.Response;

namespace Mellatra.Core.Infrastructure.Network.Interfaces;

public interface INetworkClient
{
    /// <summary>
    /// Progress defaults to null, so callers that do not track transfers can leave it out.
    /// </summary>
    HttpClient CreateHttpClient(TimeSpan timeout, Action<NetworkProgressTracker> progress = null);

    /// <summary>
    /// The client is a parameter, so one client from CreateHttpClient can serve several calls.
    /// </summary>
    Task<NetworkClientResponse<TSuccessResponseBody, TErrorResponseBody>> ExecuteAsync<TSuccessResponseBody, TErrorResponseBody>(HttpClient httpClient, NetworkClientRequest clientRequestParams, CancellationToken cancellationToken) where TSuccessResponseBody : class
                                                                                                                                                                                                                             where TErrorResponseBody : class;

    /// <summary>
    /// Uploads take their own request type but return the same response type as ExecuteAsync.
    /// </summary>
    Task<NetworkClientResponse<TSuccessResponseBody, TErrorResponseBody>> UploadAsync<TSuccessResponseBody, TErrorResponseBody>(HttpClient httpClient, NetworkClientUploadRequest clientRequestParams, CancellationToken cancellationToken) where TSuccessResponseBody : class
                                                                                                                                                                                                                               where TErrorResponseBody : class;

    /// <summary>
    /// Downloads return a different response type from ExecuteAsync and UploadAsync but keep the
    /// same two body type parameters.
    /// </summary>
    Task<NetworkClientDownloadResponse<TSuccessResponseBody, TErrorResponseBody>> DownloadAsync<TSuccessResponseBody, TErrorResponseBody>(HttpClient httpClient, NetworkClientRequest clientRequestParams, CancellationToken cancellationToken) where TSuccessResponseBody : class
                                                                                                                                                                                                                                   where TErrorResponseBody : class;
}
