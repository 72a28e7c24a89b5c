using System.Net.Http;
using Mellatra.Core.Infrastructure.Network.Models.Constants;
using Mellatra.Core.Infrastructure.Network.Models.Errors;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;
using Mellatra.Core.Utilities;

namespace JalneTia
{
    /// <summary>
    /// Sends the *Requests helpers' requests to the API server (ConfigurationHelper.ApiUrl) through
    /// the app's client facade, and reads the JSON answer into the type the helper asks for. A failed
    /// request gives the type's default (null) or false; the facade has already told the user.
    /// </summary>
    public static class JalneTiaServiceClient
    {
        private static IAppServiceClientFacade Facade => AppContext.GetService<IAppServiceClientFacade>();

        public static async Task<T> InvokeRequest<T>(NetworkRequest request)
        {
            var response = await Facade.InvokeNetworkRequestAsync<object, object>(request);
            return response.IsSuccessStatusCode ? Deserialize<T>(response.RawResponseBody) : default;
        }

        /// <summary>
        /// For operations that answer nothing but their status: true when the server accepted it.
        /// </summary>
        public static async Task<bool> InvokeRequest(NetworkRequest request)
        {
            var response = await Facade.InvokeNetworkRequestAsync<object, object>(request);
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// On failure the result is default and the reason says why, with the server's text for it.
        /// </summary>
        public static async Task<(T, WebExceptionWithReasonText?)> InvokeRequestExpectReasonOnFailure<T>(NetworkRequest request)
        {
            var response = await Facade.InvokeNetworkRequestAsync<object, object>(request);
            if (response.IsSuccessStatusCode)
            {
                return (Deserialize<T>(response.RawResponseBody), null);
            }

            return (default, GetReason(response));
        }

        /// <summary>
        /// Saves the downloaded file at filePath; false when the server refused or nothing came.
        /// </summary>
        public static async Task<bool> DownloadFile(DownloadNetworkRequest request, string filePath, bool logExceptions)
        {
            var downloadedPath = await Download(request, logExceptions);
            if (downloadedPath == null)
            {
                return false;
            }

            File.Move(downloadedPath, filePath, true);
            return true;
        }

        public static async Task<(bool, byte[])> DownloadFileAsByte(DownloadNetworkRequest request, bool logExceptions)
        {
            var downloadedPath = await Download(request, logExceptions);
            if (downloadedPath == null)
            {
                return (false, null);
            }

            var bytes = await File.ReadAllBytesAsync(downloadedPath);
            File.Delete(downloadedPath);
            return (true, bytes);
        }

        /// <summary>
        /// The facade writes the answer to a temporary file; its path when the download succeeded.
        /// </summary>
        private static async Task<string> Download(DownloadNetworkRequest request, bool logExceptions)
        {
            request.LogExceptions = logExceptions;
            var response = await Facade.DownloadAsync<object, object>(request, request.ProgressCallback);
            if (response.IsSuccessStatusCode && File.Exists(response.FilePath))
            {
                return response.FilePath;
            }

            if (File.Exists(response.FilePath))
            {
                File.Delete(response.FilePath);
            }
            return null;
        }

        private static T Deserialize<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json);
        }

        private static WebExceptionWithReasonText GetReason(NetworkResponse<object, object> response)
        {
            var rawBody = response.RawResponseBody;

            // The server turns away an app version it no longer serves with a 412 naming it, whose
            // custom data holds the store message and link.
            if (response.StatusCode == HttpStatusCode.PreconditionFailed && !string.IsNullOrEmpty(rawBody) && rawBody.IsValidJson())
            {
                var unsupportedVersion = JsonConvert.DeserializeObject<PreconditionFailedNetworkError[]>(rawBody)?
                    .FirstOrDefault(e => e.Error == PreconditionFailedErrorConstants.UnsupportedClientAppVersion);
                if (unsupportedVersion != null)
                {
                    return new WebExceptionWithReasonText(WebExceptionReason.UnsupportedClientAppVersion, unsupportedVersion.Message, unsupportedVersion.CustomData);
                }
            }

            var reason = response.StatusCode switch
            {
                HttpStatusCode.Unauthorized => WebExceptionReason.AuthenticationError,
                HttpStatusCode.Forbidden => WebExceptionReason.Forbidden,
                HttpStatusCode.BadRequest => WebExceptionReason.BadRequest,
                HttpStatusCode.NotFound => WebExceptionReason.NotFound,
                HttpStatusCode.InternalServerError => WebExceptionReason.ServerError,
                _ => WebExceptionReason.Unknown
            };
            return new WebExceptionWithReasonText(reason, response.ErrorMessage ?? ReadErrorMessage(rawBody));
        }

        /// <summary>
        /// The refusal's text is either plain or a JSON object holding it as ErrorMessage.
        /// </summary>
        private static string ReadErrorMessage(string reasonText)
        {
            if (!string.IsNullOrEmpty(reasonText) && reasonText.TrimStart().StartsWith("{"))
            {
                return JsonConvert.DeserializeObject<ForbiddenNetworkError>(reasonText)?.ErrorMessage ?? reasonText;
            }

            return reasonText;
        }
    }
}
