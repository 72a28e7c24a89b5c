/*
 * Sends HTTP requests described by request models and turns the replies into typed result objects.
 * CreateHttpClient builds a client over a handler from the factory, optionally wrapped to report
 * progress, and the caller passes that client to ExecuteAsync, UploadAsync or DownloadAsync. Each
 * of these builds the request (a query string for GET, a JSON body for other verbs, a multipart
 * file for uploads), sends it, reads the whole body as a string, calls the InterceptResponseAsync
 * hook, and then parses the body into the success or the error type according to the status code.
 * DownloadAsync also saves the body to a file. Subclasses can turn on performance logging and
 * intercept replies.
 */
using System.Net.Http.Handlers;
using System.Net.Http.Headers;
using System.Net.Mime;
using System.Web;
using Newtonsoft.Json;
using Mellatra.Core.Infrastructure.Files.Interfaces;
using Mellatra.Core.Infrastructure.Network.Helpers;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Models;
using Mellatra.Core.Infrastructure.Network.Models.Converters;
using Mellatra.Core.Infrastructure.Network.Models.Enumerations;
using Mellatra.Core.Infrastructure.Network.Models.Request;
using Mellatra.Core.Infrastructure.Network.Models.Request.Abstracts;
using Mellatra.Core.Infrastructure.Network.Models.Response;

namespace Mellatra.Core.Infrastructure.Network;

public class NetworkClient : INetworkClient
{
    private readonly INetworkClientHandlerFactory _networkClientHandlerFactory;
    private readonly IFileConfiguration _fileConfiguration;

    /// <summary>
    /// While this stays false the factory gets a null log action, so LogNetworkPerformance is not
    /// handed to the handler; a subclass must return true to receive timings.
    /// </summary>
    protected virtual bool LogPerformance => false;

    public NetworkClient(INetworkClientHandlerFactory networkClientHandlerFactory
        , IFileConfiguration fileConfiguration)
    {
        _networkClientHandlerFactory = networkClientHandlerFactory;
        _fileConfiguration = fileConfiguration;
    }

    /// <summary>
    /// The same timeout goes both to the factory's handler and to HttpClient.Timeout. When progress
    /// is given, the progress handler wraps the native one, so it sees the request before the
    /// native handler does.
    /// </summary>
    public virtual HttpClient CreateHttpClient(TimeSpan timeout, Action<NetworkProgressTracker>? progress = null)
    {
        var logAction = LogPerformance
            ? (Action<NetworkPerformanceTracker>?)LogNetworkPerformance : null;

        var httpMessageHandler = _networkClientHandlerFactory.GetNativeHttpMessageHandler(timeout, logAction);

        if (progress is not null)
        {
            httpMessageHandler = CreateProgressMessageHandler(httpMessageHandler, progress);
        }


        return new HttpClient(httpMessageHandler)
        {
            Timeout = timeout
        };
    }

    /// <summary>
    /// Only GET takes the query-string path; every other verb, DELETE included, carries Parameters
    /// as a JSON body. HttpMethod equality compares the method name, so new HttpMethod("GET") also
    /// matches.
    /// </summary>
    public async Task<NetworkClientResponse<TSuccessResponseBody, TErrorResponseBody>> ExecuteAsync<TSuccessResponseBody, TErrorResponseBody>(HttpClient httpClient, NetworkClientRequest clientRequestParams, CancellationToken cancellationToken) 
        where TSuccessResponseBody : class
        where TErrorResponseBody : class
    {
        HttpResponseMessage responseMessage;

        if (clientRequestParams.RequestMethod == HttpMethod.Get)
        {
            responseMessage = await InnerExecuteGetRequestAsync(httpClient, clientRequestParams, cancellationToken);
        }
        else
        {
            responseMessage = await InnerExecuteGenericRequestAsync(httpClient, clientRequestParams, cancellationToken);
        }

        // The body is read before the hook runs, so InterceptResponseAsync always receives the
        // same text that is later parsed.
        var rawResponseBody = responseMessage.Content is not null
            ? await responseMessage.Content.ReadAsStringAsync()
            : string.Empty;

        await InterceptResponseAsync(responseMessage, rawResponseBody);

        // Parse failures are swallowed, so a non-success reply whose body is not JSON gives null
        // ErrorResponseBody and only RawResponseBody holds the text. For example, a 404 with
        // {"message":"x"} sets IsSuccessStatusCode false, ResponseBody null and ErrorResponseBody
        // parsed from that JSON.
        return new NetworkClientResponse<TSuccessResponseBody, TErrorResponseBody>
        {
            IsSuccessStatusCode = responseMessage.IsSuccessStatusCode,
            StatusCode = responseMessage.StatusCode,
            RawResponseBody = rawResponseBody,
            ResponseBody = !responseMessage.IsSuccessStatusCode
                ? default
                : DeserializeObject<TSuccessResponseBody>(rawResponseBody),

            ErrorResponseBody = responseMessage.IsSuccessStatusCode
                ? default
                : DeserializeObject<TErrorResponseBody>(rawResponseBody)
        };
    }

    /// <summary>
    /// Uploads always use the multipart path with the verb from RequestMethod, which is GET unless
    /// it is set; Parameters go into the query string rather than the body.
    /// </summary>
    public async Task<NetworkClientResponse<TSuccessResponseBody, TErrorResponseBody>>
        UploadAsync<TSuccessResponseBody, TErrorResponseBody>(HttpClient httpClient
            , NetworkClientUploadRequest clientRequestParams
            , CancellationToken cancellationToken)
        where TSuccessResponseBody : class
        where TErrorResponseBody : class
    {
        var responseMessage =
            await InnerExecuteGenericUploadRequestAsync(httpClient, clientRequestParams, cancellationToken);

        var rawResponseBody = responseMessage.Content is not null
            ? await responseMessage.Content.ReadAsStringAsync()
            : string.Empty;

        await InterceptResponseAsync(responseMessage, rawResponseBody);

        return new NetworkClientResponse<TSuccessResponseBody, TErrorResponseBody>
        {
            IsSuccessStatusCode = responseMessage.IsSuccessStatusCode,
            StatusCode = responseMessage.StatusCode,
            RawResponseBody = rawResponseBody,
            ResponseBody = !responseMessage.IsSuccessStatusCode
                ? default
                : DeserializeObject<TSuccessResponseBody>(rawResponseBody),

            ErrorResponseBody = responseMessage.IsSuccessStatusCode
                ? default
                : DeserializeObject<TErrorResponseBody>(rawResponseBody)
        };
    }


    /// <summary>
    /// The body is saved to a file whatever the status code, so FilePath is set for error replies
    /// too, and ResponseBody is never filled.
    /// </summary>
    public async Task<NetworkClientDownloadResponse<TSuccessResponseBody, TErrorResponseBody>> DownloadAsync<TSuccessResponseBody, TErrorResponseBody>(HttpClient httpClient, NetworkClientRequest clientRequestParams, CancellationToken cancellationToken)
        where TSuccessResponseBody : class
        where TErrorResponseBody : class
    {
        HttpResponseMessage responseMessage;

        if (clientRequestParams.RequestMethod == HttpMethod.Get)
        {
            responseMessage = await InnerExecuteGetRequestAsync(httpClient, clientRequestParams, cancellationToken);
        }
        else
        {
            responseMessage = await InnerExecuteGenericRequestAsync(httpClient, clientRequestParams, cancellationToken);
        }

        var rawResponseBody = responseMessage.Content is not null
            ? await responseMessage.Content.ReadAsStringAsync()
            : string.Empty;

        await InterceptResponseAsync(responseMessage, rawResponseBody);

        // ReadAsStringAsync has already buffered the content, so the stream read while saving
        // returns those same bytes.
        var filePath = await ProcessDownloadFileAsync(responseMessage);
        return new NetworkClientDownloadResponse<TSuccessResponseBody, TErrorResponseBody>()
        {
            IsSuccessStatusCode = responseMessage.IsSuccessStatusCode,
            StatusCode = responseMessage.StatusCode,
            RawResponseBody = rawResponseBody,
            ResponseBody = default,
            FilePath = filePath,
            ErrorResponseBody = responseMessage.IsSuccessStatusCode
                ? default
                : DeserializeObject<TErrorResponseBody>(rawResponseBody)
        };
    }

    /// <summary>
    /// Creates the progress message handler.
    /// </summary>
    /// <param name="innerHttpMessageHandler">The inner http message handler.</param>
    /// <param name="progress">The progress action.</param>
    protected DelegatingHandler CreateProgressMessageHandler(HttpMessageHandler innerHttpMessageHandler, Action<NetworkProgressTracker> progress)
    {
        // ProgressPercentage is an int from 0 to 100. Send events are reported as Upstream and
        // receive events as Downstream, both through the same callback.
        var progressMessageHandler = new ProgressMessageHandler(innerHttpMessageHandler);
        progressMessageHandler.HttpSendProgress += (_, args) =>
        {
            progress.Invoke(new NetworkProgressTracker
            {
                ProgressType = NetworkProgressType.Upstream,
                Progress = args.ProgressPercentage
            });
        };
        progressMessageHandler.HttpReceiveProgress += (_, args) =>
        {
            progress.Invoke(new NetworkProgressTracker
            {
                ProgressType = NetworkProgressType.Downstream,
                Progress = args.ProgressPercentage
            });
        };

        return progressMessageHandler;
    }

    /// <summary>
    /// Executes the GET request flow.
    /// </summary>
    /// <param name="httpClient">The HTTP client.</param>
    /// <param name="clientRequestParams">The client request parameters.</param>
    /// <returns>Task.</returns>
    private async Task<HttpResponseMessage> InnerExecuteGetRequestAsync(HttpClient httpClient, NetworkClientRequest clientRequestParams, CancellationToken cancellationToken)
    {
        // A set Uri wins. Otherwise, for example, Controller "users", Operation "list" and
        // Parameters new { Page = 2 } give {BaseUrl}/api/users/list?Page=2.
        var uri = clientRequestParams.Uri
                  ?? UriProcessor.SetupUri(clientRequestParams.BaseUrl, clientRequestParams.ControllerName,
                      clientRequestParams.OperationName, clientRequestParams.Parameters);

        var requestMessage =
            ProcessRequestMessage(HttpMethod.Get, uri, clientRequestParams.Headers);

        return await httpClient.SendAsync(requestMessage, cancellationToken);
    }

    /// <summary>
    /// Executes the generic request flow.
    /// </summary>
    /// <param name="httpClient">The HTTP client.</param>
    /// <param name="clientRequestParams">The client request parameters.</param>
    /// <returns>Task.</returns>
    private async Task<HttpResponseMessage> InnerExecuteGenericRequestAsync(HttpClient httpClient, NetworkClientRequest clientRequestParams, CancellationToken cancellationToken)
    {
        // No query object is passed here, so the built URI has no query string and Parameters
        // travel only in the body.
        var uri = clientRequestParams.Uri
                  ?? UriProcessor.SetupUri<object>(clientRequestParams.BaseUrl, clientRequestParams.ControllerName,
                      clientRequestParams.OperationName);

        var requestMessage = ProcessRequestMessage(clientRequestParams.RequestMethod, uri, clientRequestParams.Headers);
        var httpContent = GetHttpContent(clientRequestParams.Parameters);

        // With null Parameters the request goes out with no content at all.
        if (httpContent != null)
        {
            requestMessage.Content = httpContent;
        }

        return await httpClient.SendAsync(requestMessage, cancellationToken);
    }

    private async Task<HttpResponseMessage> InnerExecuteGenericUploadRequestAsync(HttpClient httpClient,
        NetworkClientUploadRequest clientRequestParams, CancellationToken cancellationToken)
    {
        // Unlike the generic path, upload Parameters become the query string, because the body is
        // taken by the file.
        var uri = clientRequestParams.Uri
                  ?? UriProcessor.SetupUri(clientRequestParams.BaseUrl, clientRequestParams.ControllerName,
                      clientRequestParams.OperationName, clientRequestParams.Parameters);

        var requestMessage = ProcessRequestMessage(clientRequestParams.RequestMethod, uri, clientRequestParams.Headers);

        var filePath = clientRequestParams.FilePath;
        var mimeType = clientRequestParams.MimeType;
        var fileName = clientRequestParams.FileName;
        var httpContent = CreateUploadFileHttpContent(filePath, mimeType, fileName);

        if (httpContent != null)
        {
            requestMessage.Content = httpContent;
        }

        return await httpClient.SendAsync(requestMessage, cancellationToken);
    }

    /// <summary>
    /// Creates the HTTP content.
    /// </summary>
    /// <returns>HTTP content.</returns>
    private static HttpContent CreateUploadFileHttpContent(string filePath, string mimeType, string fileName)
    {
        // File.Exists is also false for a null or empty path, so a missing FilePath throws here
        // before anything is sent.
        if (!File.Exists(filePath))
        {
            throw new Exception($"File not found : {filePath}");
        }

        var multipartFormDataContent = new MultipartFormDataContent();
        // StreamContent owns the opened file stream and disposes it when the content is disposed.
        var streamContent = new StreamContent(File.OpenRead(filePath));
        // The name is URL-encoded as UTF-8, so "résumé.pdf" is sent as "r%c3%a9sum%c3%a9.pdf" and
        // spaces become "+"; the form field is always named "file".
        var fileNameUrl = HttpUtility.UrlEncode(fileName, System.Text.Encoding.UTF8);
        // MediaTypeHeaderValue throws when mimeType is null, empty or not a valid media type.
        streamContent.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
        multipartFormDataContent.Add(streamContent, "file", fileNameUrl);

        return multipartFormDataContent;
    }

    /// <summary>
    /// Creates the HTTP content.
    /// </summary>
    /// <param name="requestParams">The request params.</param>
    /// <returns>HTTP content.</returns>
    private HttpContent? GetHttpContent(object? requestParams)
    {
        if (requestParams == null) return null;

        // The converter is applied only to values of type DateTime?, which are written in
        // Microsoft date format with their clock time unchanged.
        var json = JsonConvert.SerializeObject(requestParams,
            new DateTimeIgnoreTimeZoneJsonConverter());

        return new StringContent(json, System.Text.Encoding.UTF8, "application/json");
    }

    /// <summary>
    /// Processes the request message.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <param name="headers">The headers.</param>
    /// <returns>The request message.</returns>
    private HttpRequestMessage ProcessRequestMessage(HttpMethod httpMethod, Uri uri, Dictionary<string, string> headers)
    {
        var httpRequestMessage = new HttpRequestMessage(httpMethod, uri);
        foreach (var header in headers)
        {
            // User-Agent skips validation because the typed parser rejects some product strings.
            // Keys are compared case-sensitively, so "user-agent" goes through Add, which throws
            // on malformed values or on content headers such as Content-Type.
            if (header.Key == "User-Agent")
            {
                httpRequestMessage.Headers.TryAddWithoutValidation("User-Agent", header.Value);
            }
            else
            {
                httpRequestMessage.Headers.Add(header.Key, header.Value);
            }
        }

        return httpRequestMessage;
    }

    /// <summary>
    /// Process the download file and get the file Path.
    /// </summary>
    private async Task<string?> ProcessDownloadFileAsync(HttpResponseMessage responseMessage)
    {
        string? fileName = null;
        var destinationFolder = _fileConfiguration.TempFolderPath;

        // Header lookup ignores case. ContentDisposition throws FormatException if the header
        // value cannot be parsed.
        if (responseMessage.Content.Headers.TryGetValues("content-disposition", out var headerValues))
        {
            // Path.GetFileName strips any directory part, so "../x/report.pdf" becomes
            // "report.pdf" and the file stays in the temporary folder.
            fileName = Path.GetFileName(new ContentDisposition(headerValues.First()).FileName);
        }

        // A missing name, or one reduced to "." or "..", is replaced with a unique name such as
        // file_ followed by a new GUID.
        if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
        {
            fileName = $"file_{Guid.NewGuid()}";
        }

        var filePath = Path.Combine(destinationFolder, fileName);

        await using (var content = await responseMessage.Content.ReadAsStreamAsync())
        {
            // FileMode.Create overwrites an existing file, so two downloads that report the same
            // name replace each other.
            await using var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            await content.CopyToAsync(fileStream);
        }

        return filePath;
    }

    /// <summary>
    /// Deserializes the object.
    /// </summary>
    /// <typeparam name="TObject">The type of the object.</typeparam>
    /// <param name="stringValue">The string value.</param>
    /// <returns>The deserialized object.</returns>
    private TObject? DeserializeObject<TObject>(string stringValue) where TObject : class
    {
        // An empty body gives null, and any parse error also gives null instead of throwing, so
        // callers must check for null either way.
        try
        {
            return JsonConvert.DeserializeObject<TObject>(stringValue);
        }
        catch
        {
            return default;
        }
    }

    /// <summary>
    /// Meant for Intercepting Response behaviour in child classes
    /// </summary>
    /// <param name="response"></param>
    /// <param name="rawResponseBody"></param>
    protected virtual Task InterceptResponseAsync(HttpResponseMessage response, string rawResponseBody)
    {
        // Runs after the body is read and before it is parsed. An exception thrown by an override
        // propagates out of ExecuteAsync, UploadAsync and DownloadAsync.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Overridable Method to log Network performance as intended
    /// </summary>
    /// <param name="networkPerformanceTracker"></param>
    protected virtual void LogNetworkPerformance(NetworkPerformanceTracker networkPerformanceTracker)
    {
    }
}
