/*
 * Thin network layer over the app service client. Connection checks go to the network utilities,
 * and plain requests and file uploads are forwarded unchanged to the client. Downloads differ: the
 * client writes the body to a file, which is then read back into memory and returned as a byte
 * array together with the client's status and error data.
 */
using Mellatra.Core.Infrastructure.Files.Interfaces;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;

namespace JalneTia.Common.Infrastructure.Network;

public class NetworkService : INetworkService
{
    private readonly IAppServiceClientFacade _httpClient;
    private readonly INetworkUtilities _networkUtilities;
    private readonly IFileService _fileService;

    public NetworkService(
        IAppServiceClientFacade httpClient,
        INetworkUtilities networkUtilities,
        IFileService fileService
    )
    {
        _httpClient = httpClient;
        _networkUtilities = networkUtilities;
        _fileService = fileService;
    }

    public bool CheckHasConnection()
    {
        return _networkUtilities.CheckConnection();
    }

    public async Task<NetworkResponse<TSuccessResponseBody, TErrorResponseBody>> InvokeNetworkRequestAsync<TSuccessResponseBody, TErrorResponseBody>(
        NetworkRequest request
    )
        where TSuccessResponseBody : class
        where TErrorResponseBody : class
    {
        var response = await _httpClient.InvokeNetworkRequestAsync<TSuccessResponseBody, TErrorResponseBody>(request);

        return response;
    }

    public async Task<NetworkResponse<TSuccessResponseBody, TErrorResponseBody>> InvokeUploadFileRequestAsync<TSuccessResponseBody, TErrorResponseBody>(
        UploadFileRequest request
    )
        where TSuccessResponseBody : class
        where TErrorResponseBody : class
    {
        // The upload request's own ProgressCallback is passed to the client as a separate
        // argument.
        var response = await _httpClient.InvokeFileUploadRequestAsync<TSuccessResponseBody, TErrorResponseBody>(request, request.ProgressCallback);

        return response;
    }

    public async Task<NetworkResponse<byte[], TErrorResponseBody>> DownloadAsync<TErrorResponseBody>(DownloadNetworkRequest request)
        where TErrorResponseBody : class
    {
        // Using object as the success type means only the file path, status, error body and raw
        // body of the client response are used.
        var downloadResponse = await _httpClient.DownloadAsync<object, TErrorResponseBody>(request, request.ProgressCallback);

        var filePath = downloadResponse.FilePath;
        // The whole file is read with no cancellation, and this method does not delete the file
        // afterwards.
        var contentBytes = await _fileService.ReadBytesAsync(filePath, CancellationToken.None);

        // The success body is the file's bytes; status code, error body and raw body are copied
        // from the download response.
        var response = new NetworkResponse<byte[], TErrorResponseBody>()
        {
            ResponseBody = contentBytes,
            ErrorResponseBody = downloadResponse.ErrorResponseBody,
            StatusCode = downloadResponse.StatusCode,
            RawResponseBody = downloadResponse.RawResponseBody
        };

        return response;
    }
}
