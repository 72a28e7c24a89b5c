/*
 * Sends a SubmitChangesData batch to the server and returns a tuple holding either the per-item
 * results or the failure with its reason text.
 */
namespace JalneTia;
using Network = Mellatra.Core.Infrastructure.Network;
public static class SubmitChangesRequests
{
    public static async Task<(List<SubmitChangesResult>? results, WebExceptionWithReasonText? error)> SubmitChanges(SubmitChangesData submitChangesData, bool longTimeout)
    {
        var networkRequest = new Network::Request.DownloadNetworkRequest()
        {
            ControllerName = "SubmitChanges",
            OperationName = "SubmitChanges",
            Parameters = submitChangesData
        };

        // Only longTimeout raises the timeout to one minute; otherwise the request keeps its
        // default.
        if (longTimeout)
            networkRequest.Timeout = TimeSpan.FromMinutes(1);

        return await JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<List<SubmitChangesResult>>(networkRequest);
    }
}
