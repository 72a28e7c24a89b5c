/*
 * Single entry point for app-server network calls: plain requests, file uploads and downloads.
 * Each call is asynchronous and is typed by separate success and error body classes.
 */
using System;
using System.Threading.Tasks;
using Mellatra.Core.Infrastructure.Network.Request;
using Mellatra.Core.Infrastructure.Network.Response;

namespace JalneTia
{
	public interface IAppServiceClientFacade
	{
		/// <summary>
		/// Both type arguments are constrained to reference types.
		/// </summary>
		Task<NetworkResponse<TSuccess, TError>> InvokeNetworkRequestAsync<TSuccess, TError>(NetworkRequest requestParams)
			where TSuccess : class
			where TError : class;

		/// <summary>
		/// The progress callback receives a float and defaults to null, so callers may leave out
		/// progress reporting.
		/// </summary>
		Task<NetworkResponse<TSuccess, TError>> InvokeFileUploadRequestAsync<TSuccess, TError>(UploadFileRequest requestParams, Action<float> progress = null)
			where TSuccess : class
			where TError : class;

		Task<NetworkDownloadResponse<TSuccessResponseBody, TErrorResponseBody>> DownloadAsync<TSuccessResponseBody, TErrorResponseBody>(NetworkRequest requestParams, Action<float> progress = null)
			where TSuccessResponseBody : class
			where TErrorResponseBody : class;
	}
}
