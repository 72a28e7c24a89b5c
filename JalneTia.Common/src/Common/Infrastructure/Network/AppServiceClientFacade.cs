using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mindscape.Raygun4Net.Breadcrumbs;
using Newtonsoft.Json;
using Mellatra.Core;
using Mellatra.Core.Application.Common.Helpers.Dictionary;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Network;
using Mellatra.Core.Infrastructure.Configurations.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Interfaces;
using Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs;
using Mellatra.Core.Infrastructure.Network.Models;
using Mellatra.Core.Infrastructure.Network.Models.Errors;
using Mellatra.Core.Infrastructure.Network.Models.Request;
using Mellatra.Core.Infrastructure.Network.Models.Request.Abstracts;
using Mellatra.Core.Infrastructure.Network.Models.Response;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Response;
using Mellatra.Core.Utilities;
using JalneTia.Common.Infrastructure.Network.Exceptions;

namespace JalneTia.Common.Infrastructure.Network
{
    /// <summary>
    /// Client facade that provides an interface to access client networking services
    /// </summary>
    public class AppServiceClientFacade : IAppServiceClientFacade
    {        
        readonly IAppConfigurationProvider _appConfigurationProvider;
        readonly INetworkClient _networkClient;
        readonly IUserAgentService _userAgentService;
        readonly IApplicationInfoService _applicationInfoService;
        readonly IMessagingService _messagingService;
        readonly IExceptionService _exceptionService;
        readonly INetworkUtilities _networkUtilities;
        /// <summary>
        /// Fallback timeouts, used only when the request's own Timeout is null.
        /// </summary>
        readonly TimeSpan _defaultTimeout = TimeSpan.FromSeconds(20);
        readonly TimeSpan _uploadTimeout = TimeSpan.FromMinutes(1);
        readonly TimeSpan _downloadTimeout = TimeSpan.FromMinutes(1);

        const string ExceptionTag = nameof(HttpClient);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configurationProvider">The configuration provider instance</param>
        /// <param name="networkClient">The network access client instance</param>
        /// <param name="userAgentService">The user agent service instance</param>
        /// <param name="applicationInfoService">The application info service instance</param>
        /// <param name="messagingService">The messaging service instance</param>
        /// <param name="exceptionService">The exception service instance</param>
        /// <param name="networkUtilities">The network utilities instance</param>
        public AppServiceClientFacade(
            IAppConfigurationProvider configurationProvider,
            INetworkClient networkClient,
            IUserAgentService userAgentService,
            IApplicationInfoService applicationInfoService,
            IMessagingService messagingService,
            IExceptionService exceptionService,
            INetworkUtilities networkUtilities)
        {
            _appConfigurationProvider = configurationProvider;
            _networkClient = networkClient;
            _userAgentService = userAgentService;
            _applicationInfoService = applicationInfoService;
            _messagingService = messagingService;
            _exceptionService = exceptionService;
            _networkUtilities = networkUtilities;
        }

        /// <summary>
        /// Execute HTTP request
        /// </summary>
        /// <typeparam name="TSuccess">Expected successful response type</typeparam>
        /// <typeparam name="TError">Expected error response type</typeparam>
        /// <param name="requestParams">HTTP request parameters</param>
        /// <returns>The network response</returns>
        public async Task<NetworkResponse<TSuccess, TError>> InvokeNetworkRequestAsync<TSuccess, TError>(NetworkRequest requestParams)
           where TSuccess : class where TError : class
        {
            // HandleException is not copied onto this request. Failure messaging for this path is
            // decided by the check that follows, using the caller's flag, rather than inside
            // ExecuteAsync.
            var networkClientRequest = new NetworkRequest()
            {
                RequestMethod = requestParams.RequestMethod,
                Uri = requestParams.Uri,
                ControllerName = requestParams.ControllerName,
                OperationName = requestParams.OperationName,
                Parameters = requestParams.Parameters,
                Timeout = requestParams.Timeout,
                LogExceptions = requestParams.LogExceptions,
                ExceptionTags = requestParams.ExceptionTags
            };

            var response = await ExecuteAsync<TSuccess, TError>(networkClientRequest);

            // If ExecuteAsync caught an exception, the response carries status 0 and
            // IsSuccessStatusCode false. With HandleException set, HandleFailedRequest then takes
            // its default branch and sends another general error message, after the one already
            // sent from HandleException.
            if (requestParams.HandleException && !response.IsSuccessStatusCode)
            {
                HandleFailedRequest(response.StatusCode, response.RawResponseBody);
            }

            // This runs for successful responses too. It returns a message only for a 403 whose
            // raw body is non-empty valid JSON with a non-empty ErrorMessage; in every other case
            // it returns null.
            var errorMessage = GetErrorFromFailedRequest(response.StatusCode, response.RawResponseBody);

            return new NetworkResponse<TSuccess, TError>
            {
                IsSuccessStatusCode = response.IsSuccessStatusCode,
                ResponseBody = response.ResponseBody,
                StatusCode = response.StatusCode,
                ErrorResponseBody = response.ErrorResponseBody,
                RawResponseBody = response.RawResponseBody,
                ErrorMessage = errorMessage
            };
        }

        /// <summary>
        /// Execute HTTP file upload request
        /// </summary>
        /// <typeparam name="TSuccess">Expected successful response type</typeparam>
        /// <typeparam name="TError">Expected error response type</typeparam>
        /// <param name="requestParams">HTTP request parameters</param>
        /// <param name="progress">Action to track the upload progress</param>
        /// <returns>The upload file response</returns>
        public async Task<NetworkResponse<TSuccess, TError>> InvokeFileUploadRequestAsync<TSuccess, TError>(
            UploadFileRequest requestParams,
            Action<float> progress = null)
            where TSuccess : class where TError : class
        {
            var cancellationToken = CancellationToken.None;

            // The breadcrumb is recorded before the try block. It is therefore logged even when
            // building the client or sending the file throws.
            RaygunBreadcrumbs.Record(RaygunRequestBreadcrumb.CreateUploadBreadcrumb(
                    requestParams.RequestMethod.ToString(),
                    requestParams.ControllerName,
                    requestParams.OperationName,
                    requestParams.FileUploadData.FileName));

            try
            {
                var timeout = requestParams.Timeout ?? _uploadTimeout;
                var baseUrl = _appConfigurationProvider.ApiUrl;
                var headers = GenerateDefaultHeaders();
                // The client is built per call so each request gets its own timeout and progress
                // callback. Progress is converted to float before it is passed on, and a null
                // progress action is simply skipped.
                var httpClient = _networkClient.CreateHttpClient(timeout,
                    tracker => progress?.Invoke(Convert.ToSingle(tracker.Progress)));

                var response = await _networkClient.UploadAsync<TSuccess, TError>(httpClient,
                    new NetworkClientUploadRequest
                    {
                        RequestMethod = requestParams.RequestMethod,
                        Headers = headers,
                        Uri = requestParams.Uri,
                        BaseUrl = baseUrl,
                        ControllerName = requestParams.ControllerName,
                        OperationName = requestParams.OperationName,
                        Parameters = requestParams.Parameters,
                        FileName = requestParams.FileUploadData.FileName,
                        FilePath = requestParams.FileUploadData.FilePath,
                        MimeType = requestParams.FileUploadData.MimeType
                    },
                    cancellationToken);

                // Failure messages are only raised for responses that actually came back.
                // Exceptions go through HandleException instead, so a single failure is not
                // messaged twice here.
                if (requestParams.HandleException && !response.IsSuccessStatusCode)
                {
                    HandleFailedRequest(response.StatusCode, response.RawResponseBody);
                }

                return new NetworkResponse<TSuccess, TError>
                {
                    IsSuccessStatusCode = response.IsSuccessStatusCode,
                    ResponseBody = response.ResponseBody,
                    StatusCode = response.StatusCode,
                    ErrorResponseBody = response.ErrorResponseBody,
                    RawResponseBody = response.RawResponseBody
                };
            }
            catch (Exception ex)
            {
                // On an exception the caller gets status 0 (default HttpStatusCode) and no bodies.
                // Callers must check IsSuccessStatusCode rather than rely on ResponseBody being
                // set.
                HandleException(requestParams, ex, cancellationToken);

                return new NetworkResponse<TSuccess, TError>
                {
                    StatusCode = default(HttpStatusCode),
                    IsSuccessStatusCode = false
                };
            }
        }

        /// <summary>
        /// Download HTTP file request
        /// </summary>
        /// <typeparam name="TSuccess">Expected successful response type</typeparam>
        /// <typeparam name="TError">Expected error response type</typeparam>
        /// <param name="requestParams">HTTP request parameters</param>
        /// <param name="progress">Action to track the download progress</param>
        /// <returns>The network download response</returns>
        public async Task<NetworkDownloadResponse<TSuccess, TError>> DownloadAsync<TSuccess, TError>(
            NetworkRequest requestParams,
            Action<float> progress = null)
            where TSuccess : class where TError : class
        {
            var cancellationToken = CancellationToken.None;

            RaygunBreadcrumbs.Record(RaygunRequestBreadcrumb.CreateDownloadBreadcrumb(
                    requestParams.RequestMethod,
                    requestParams.ControllerName,
                    requestParams.OperationName,
                    requestParams.Uri));

            try
            {
                var timeout = requestParams.Timeout ?? _downloadTimeout;
                var baseUrl = _appConfigurationProvider.ApiUrl;
                var headers = GenerateDefaultHeaders();
                // Same per-call client as uploads: the download timeout defaults to one minute and
                // progress reports are converted to float.
                var httpClient = _networkClient.CreateHttpClient(timeout,
                    tracker => progress?.Invoke(Convert.ToSingle(tracker.Progress)));

                var response = await _networkClient.DownloadAsync<TSuccess, TError>(httpClient,
                    new NetworkClientRequest
                    {
                        RequestMethod = requestParams.RequestMethod,
                        Headers = headers,
                        Uri = requestParams.Uri,
                        BaseUrl = baseUrl,
                        ControllerName = requestParams.ControllerName,
                        OperationName = requestParams.OperationName,
                        Parameters = requestParams.Parameters
                    },
                    cancellationToken);

                if (requestParams.HandleException && !response.IsSuccessStatusCode)
                {
                    HandleFailedRequest(response.StatusCode, response.RawResponseBody);
                }

                return new NetworkDownloadResponse<TSuccess, TError>
                {
                    IsSuccessStatusCode = response.IsSuccessStatusCode,
                    ResponseBody = response.ResponseBody,
                    StatusCode = response.StatusCode,
                    ErrorResponseBody = response.ErrorResponseBody,
                    RawResponseBody = response.RawResponseBody,
                    FilePath = response.FilePath
                };
            }
            catch (Exception ex)
            {
                // As with uploads, a caught exception turns into a failed response with status 0,
                // no bodies and a null FilePath.
                HandleException(requestParams, ex, cancellationToken);

                return new NetworkDownloadResponse<TSuccess, TError>
                {
                    StatusCode = default(HttpStatusCode),
                    IsSuccessStatusCode = false
                };
            }
        }

        /// <summary>
        /// Executes the HTTP request uses the INetworkClient mechanism
        /// </summary>
        /// <typeparam name="TSuccessResponseBody">Expected successful response type</typeparam>
        /// <typeparam name="TErrorResponseBody">Expected error response type</typeparam>
        /// <param name="requestParams">The HTTP request parameters</param>
        /// <returns>The network client response</returns>
        async Task<NetworkClientResponse<TSuccessResponseBody,TErrorResponseBody>> ExecuteAsync<TSuccessResponseBody, TErrorResponseBody>(NetworkRequest requestParams)
            where TSuccessResponseBody : class where TErrorResponseBody : class
        {
            var cancellationToken = CancellationToken.None;

            // Requests for this operation record no breadcrumb; every other operation made through
            // ExecuteAsync records one before sending.
            if (requestParams.OperationName != "UpdateStaffMemberLocation")
            {
                // Track breadcrumbs as key events the user performs while navigating in the app.
                // This allows us see what an end user was doing in the app before experiencing a crash.
                RaygunBreadcrumbs.Record(RaygunRequestBreadcrumb.CreateRequestBreadcrumb(
                    requestParams.RequestMethod.ToString(),
                    requestParams.ControllerName,
                    requestParams.OperationName));
            }

            try
            {
                // If the caller gives no timeout, plain requests use the 20 second default.
                // Uploads and downloads fall back to one minute instead.
                var timeout = requestParams.Timeout ?? _defaultTimeout;
                var baseUrl = _appConfigurationProvider.ApiUrl;
                var headers = GenerateDefaultHeaders();
                // No progress callback is given here, unlike uploads and downloads, so plain
                // requests report no progress.
                var httpClient = _networkClient.CreateHttpClient(timeout, null);

                return await _networkClient.ExecuteAsync<TSuccessResponseBody, TErrorResponseBody>(
                    httpClient, 
                    new NetworkClientRequest
                    {
                        RequestMethod = requestParams.RequestMethod,
                        Headers = headers,
                        Uri = requestParams.Uri,
                        BaseUrl = baseUrl,
                        ControllerName = requestParams.ControllerName,
                        OperationName = requestParams.OperationName,
                        Parameters = requestParams.Parameters
                    }, 
                    cancellationToken);
            }
            catch (Exception ex)
            {
                HandleException(requestParams, ex, cancellationToken);

                return new NetworkClientResponse<TSuccessResponseBody, TErrorResponseBody>
                {
                    StatusCode = default(HttpStatusCode),
                    IsSuccessStatusCode = false
                };
            }
        }

        /// <summary>
        /// Generates HTTP headers that are used in all HTTP request calls
        /// </summary>
        /// <returns>The dictionary of HTTP headers</returns>
        Dictionary<string, string> GenerateDefaultHeaders()
        {
            // The headers are rebuilt for every request. A changed user agent or app version
            // therefore takes effect on the next call.
            var headers = new Dictionary<string, string>
            {
                { "User-Agent", _userAgentService.UserAgent },
                { "version", _applicationInfoService.AppVersion }
            };
            return headers;
        }

        /// <summary>
        /// Try to track and log the exception that has occurred during the executed HTTP rquest.
        /// If the exception is type of OperationCanceledException, the request is cancelable (not CancellationToken.None)
        /// and the exception was raised by that token - the exception will be thrown and will not be handled inside the function
        /// </summary>
        /// <param name="networkRequest">The HTTP rquest</param>
        /// <param name="exception">The exception that occured</param>
        /// <param name="token">The cancellation token passed from the HTTP request execution</param>
        void HandleException(BaseNetworkRequest networkRequest, Exception exception, CancellationToken token)
        {
            // The HttpClient tag comes first, then the connection state, then the request's own
            // tags, so every report carries the connection details.
            var tags = new List<string> { ExceptionTag };

            // Connection state is read at the moment the exception is handled, not when the
            // request started.
            var isConnected = _networkUtilities.CheckConnection();
            var connectionTypes = _networkUtilities.GetConnectionTypes();
            var connectionStatus = _networkUtilities.GetConnectionStatus();

            // Add connection tags
            tags.Add(isConnected ? "HasConnection" : "NoConnection");
            tags.Add($"Connection Status {connectionStatus}");
            // Each connection type becomes its own tag with a "Connection_" prefix. With no types
            // present, no such tag is added.
            if (connectionTypes.Any())
            {
                tags.AddRange(connectionTypes
                    .Select(type => $"Connection_{type.ToString()}"));
            }

            // Add network request exception tags
            tags.AddRange(networkRequest.ExceptionTags);

            // Whichever branch runs, except the rethrow, HandleException ends by sending a
            // GenericErrorNetworkMessage. Every caught exception therefore shows the user a
            // general error.
            switch (exception)
            {
                case OperationCanceledException operationCanceledException:
                    HandleTaskCanceledException(networkRequest, operationCanceledException, token, tags);
                    break;

                case HttpRequestException httpRequestException:
                    HandleHttpRequestException(networkRequest, httpRequestException, tags);
                    break;

                // Timeouts are never sent to the exception service. The general error message
                // after the switch is still sent.
                case TimeoutException timeoutException:
                    break;

                case WebException webException:
                    // A WebException whose message is exactly "Socket closed" is reported only
                    // when the request opts in through LogExceptions. Any other WebException is
                    // always reported, whatever that flag says.
                    if (webException.Message != "Socket closed" || networkRequest.LogExceptions)
                    {
                        var webRequestException = new NetworkServiceException(
                            exception.GetType().ToString(),
                            exception);

                        var requestExceptionData = ComposeNetworkExceptionData(networkRequest);

                        webRequestException.Data.AddRange(requestExceptionData);
                        _exceptionService.SendExceptionInBackground(webRequestException, tags);
                    }
                    break;

                default:
                    {
                        var genericException = new NetworkServiceException(
                            exception.GetType().ToString(),
                            exception);

                        var requestExceptionData = ComposeNetworkExceptionData(networkRequest);
                        genericException.Data.AddRange(requestExceptionData);
                        _exceptionService.SendExceptionInBackground(genericException, tags);
                    }
                    break;
            }

            // Send message about general error
            _messagingService.Send(new GenericErrorNetworkMessage());
        }

        /// <summary>
        /// Handle and log Http request exception
        /// </summary>
        /// <param name="networkRequest">The network request that was executed</param>
        /// <param name="httpRequestException">The exception that occured</param>
        /// <param name="tags">The list of tags that go along with the sent exception</param>
        void HandleHttpRequestException(
            BaseNetworkRequest networkRequest,
            HttpRequestException httpRequestException,  
            List<string> tags)
        {
            // HttpRequestExceptions are only reported when the request opts in. The user still
            // receives the general error message from HandleException.
            if (!networkRequest.LogExceptions)
            {
                return;
            }

            var monitorException = new MonitorNetworkServiceException(
                httpRequestException.GetType().ToString(),
                httpRequestException);

            var exceptionData = ComposeNetworkExceptionData(networkRequest);
            monitorException.Data.AddRange(exceptionData);
            _exceptionService.SendExceptionInBackground(monitorException, tags);
        }

        /// <summary>
        /// Handle and log Task cancellation exception
        /// </summary>
        /// <param name="networkRequest">The network request that was executed</param>
        /// <param name="operationCanceledException">The operation cancelation exception that occured</param>
        /// <param name="cancellationToken">The cancellation token that was used in the http request</param>
        /// <param name="tags">The list of tags that go along with the sent exception</param>
        void HandleTaskCanceledException(
            BaseNetworkRequest networkRequest,
            OperationCanceledException operationCanceledException,
            CancellationToken cancellationToken,
            List<string> tags)
        {
            // Rethrow when the executed request could be canceled (not CancellationToken.None) and
            // the cancellationToken that was passed is matching the cancellationToken in OperationCanceledException
            var requestCouldNotBeCanceled = cancellationToken != CancellationToken.None;
            var isCancellationTokenMatching = operationCanceledException.CancellationToken == cancellationToken;
            // Every caller in this class passes CancellationToken.None, so this condition is never
            // true for them and cancellations fall through to logging. The rethrow only matters if
            // a real token is passed in.
            if (requestCouldNotBeCanceled && isCancellationTokenMatching)
            {
                // Rethrowing here escapes HandleException before the general error message is
                // sent, so a deliberately cancelled request produces no user message.
                throw operationCanceledException;
            }

            // Cancellations that were not rethrown are reported only when the request opts in
            // through LogExceptions.
            if (!networkRequest.LogExceptions)
            {
                return;
            }

            var monitorException = new MonitorNetworkServiceException(
                    operationCanceledException.GetType().ToString(),
                    operationCanceledException);

            var exceptionData = ComposeNetworkExceptionData(networkRequest);
            monitorException.Data.AddRange(exceptionData);
            _exceptionService.SendExceptionInBackground(monitorException, tags);
        }

        /// <summary>
        /// Composes the Exception Catalogue data for the Network exception, depend on the controller name and request method
        /// </summary>
        /// <param name="networkRequest">The network request parameters</param>
        /// <returns>The dictionary of the Exception Catalogue data</returns>
        IDictionary ComposeNetworkExceptionData(BaseNetworkRequest networkRequest)
        {
            var requestExceptionData = new Dictionary<string, string>();
            // A null request yields an empty dictionary, so the report is still sent, just without
            // request data.
            if (networkRequest == null)
            {
                return requestExceptionData;
            }

            requestExceptionData.Add(nameof(networkRequest.RequestMethod), networkRequest.RequestMethod.ToString());

            // Without a Uri, the request is identified by controller and operation. With one, only
            // its LocalPath is recorded, so the host and query string are left out of the report.
            if (networkRequest.Uri == null)
            {
                requestExceptionData.Add(nameof(networkRequest.ControllerName), networkRequest.ControllerName);
                requestExceptionData.Add(nameof(networkRequest.OperationName), networkRequest.OperationName);
            }
            else
            {
                requestExceptionData.Add(nameof(networkRequest.Uri), networkRequest.Uri.LocalPath);
            }

            return requestExceptionData;
        }

        /// <summary>
        /// Handles failed network request and sends messages depend on the status code.
        /// </summary>
        /// <param name="statusCode">The status code that was returned from the network request response</param>
        /// <param name="errorRawResponseBody">The error raw response body if it occured in the network response</param>
        void HandleFailedRequest(HttpStatusCode? statusCode, string errorRawResponseBody)
        {
            // Only 401, 403, 412 and 500 get specific messages. Any other status, including 0 from
            // a caught exception, sends the general error message.
            switch (statusCode)
            {
                case HttpStatusCode.Unauthorized:
                    _messagingService.Send(new UnauthorizedNetworkMessage());
                    break;

                case HttpStatusCode.Forbidden:
                    // A 403 is treated as a device verification request only when the body is
                    // valid JSON with RequireDeviceVerification set. Any other 403 gets the
                    // general error message.
                    if (!String.IsNullOrEmpty(errorRawResponseBody) && errorRawResponseBody.IsValidJson())
                    {
                        var forbiddenResponseError = JsonConvert.DeserializeObject<DeviceVerificationRequiredError>(errorRawResponseBody);
                        if (forbiddenResponseError != null && forbiddenResponseError.RequireDeviceVerification)
                        {
                            _messagingService.Send(new DeviceVerificationRequiredNetworkMessage());
                        }
                        else
                        {
                            _messagingService.Send(new GenericErrorNetworkMessage());
                        }
                    }
                    else
                    {
                        _messagingService.Send(new GenericErrorNetworkMessage());
                    }
                    break;

                case HttpStatusCode.PreconditionFailed:
                    // A 412 with a JSON body is passed on as the deserialized error list. Without
                    // a valid JSON body it falls back to the general error message.
                    if (!String.IsNullOrEmpty(errorRawResponseBody) && errorRawResponseBody.IsValidJson())
                    {
                        var preconditionFailedResponseError = JsonConvert.DeserializeObject<PreconditionFailedNetworkError[]>(errorRawResponseBody);
                        _messagingService.Send(new PreconditionFailedNetworkMessage(preconditionFailedResponseError));
                    }
                    else
                    {
                        _messagingService.Send(new GenericErrorNetworkMessage());
                    }
                    break;

                case HttpStatusCode.InternalServerError:
                    _messagingService.Send(new ServerErrorNetworkMessage());
                    break;

                default:
                    _messagingService.Send(new GenericErrorNetworkMessage());
                    break;
            }
        }

        /// <summary>
        /// Returns the error string that could be occur when the network request failed
        /// </summary>
        /// <param name="statusCode">The network response status code</param>
        /// <param name="errorRawResponseBody">The network response body that could contains the error information</param>
        /// <returns>The error message, or null if there is none</returns>
        string GetErrorFromFailedRequest(HttpStatusCode? statusCode, string errorRawResponseBody)
        {
            // An empty body or one that is not valid JSON yields no message, and no
            // deserialization is attempted.
            if (String.IsNullOrEmpty(errorRawResponseBody) || !errorRawResponseBody.IsValidJson())
            {
                return null;
            }

            // Only 403 bodies are read for an error message. For any other status this method
            // returns null even if the body is valid JSON.
            if (statusCode == HttpStatusCode.Forbidden)
            {
                var responseError = JsonConvert.DeserializeObject<ForbiddenNetworkError>(errorRawResponseBody);
                if (!String.IsNullOrEmpty(responseError.ErrorMessage))
                {
                    return responseError.ErrorMessage;
                }
            }

            return null;
        }
    }
}
