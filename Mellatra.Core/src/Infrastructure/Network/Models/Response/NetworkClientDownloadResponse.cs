/*
 * Download result: FilePath is where the body was saved in the temporary folder, and ResponseBody
 * stays null.
 */
namespace Mellatra.Core.Infrastructure.Network.Models.Response;

public class NetworkClientDownloadResponse<TSuccessResponseBody, TErrorResponseBody>
    : NetworkClientResponse<TSuccessResponseBody, TErrorResponseBody>
    where TSuccessResponseBody : class
    where TErrorResponseBody : class
{
    public string FilePath { get; set; }
}
