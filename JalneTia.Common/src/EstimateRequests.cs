/*
 * Builds requests for the server's "Estimate" controller and sends them through
 * JalneTiaServiceClient, with one static method per operation. Each method fills a NetworkRequest,
 * or a DownloadNetworkRequest for files, with the controller name, an operation name from
 * OperationNames and a parameter object. It then awaits the client and returns whatever the client
 * yields. The methods share no state beyond the PageSize constant, AppSettings.ServerTimeout and
 * the current staff member read from AppContext.
 */
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia;

public class EstimateRequests
{
    /// <summary>
    /// Each value comes from nameof, so it equals its own identifier; renaming a constant changes
    /// the operation string sent to the server.
    /// </summary>
    public struct OperationNames
    {
        public const string GetEstimateList = nameof(GetEstimateList);
        public const string GetNewEstimateNumber = nameof(GetNewEstimateNumber);
        public const string GetNextEstimateNumberVersion = nameof(GetNextEstimateNumberVersion);
        public const string GetEstimateDetail = nameof(GetEstimateDetail);
        public const string ReturnEstimateNumber = nameof(ReturnEstimateNumber);
        public const string GetRecentEstimateNoteNotes = nameof(GetRecentEstimateNoteNotes);
        public const string MarkAsPrinted = nameof(MarkAsPrinted);
        public const string PrintEstimate = nameof(PrintEstimate);
        public const string PreviewEstimate = nameof(PreviewEstimate);
    }

    #region file download

    /// <summary>
    /// Downloads the printed form of the estimate, chosen by estimate.Id, into filePath and reports
    /// progress through updateProgress when one is given; the bool comes straight from
    /// DownloadFile.
    /// </summary>
    public static async Task<bool> PrintEstimate(EstimateEntity estimate, string filePath, Action<float> updateProgress = null)
    {
        var networkRequest = new DownloadNetworkRequest
        {
            ControllerName = "Estimate",
            OperationName = OperationNames.PrintEstimate,
            RequestMethod = HttpMethod.Get,
            Parameters = new { Id = estimate.Id },
            Timeout = AppSettings.ServerTimeout,
            ProgressCallback = updateProgress
        };

        var result = await JalneTiaServiceClient.DownloadFile(networkRequest, filePath, false);

        return result;
    }

    /// <summary>
    /// Identical to PrintEstimate except for the operation name, so changes to one usually belong
    /// in both.
    /// </summary>
    public static async Task<bool> PreviewEstimate(EstimateEntity estimate, string filePath, Action<float> updateProgress = null)
    {
        var networkRequest = new DownloadNetworkRequest
        {
            ControllerName = "Estimate",
            OperationName = OperationNames.PreviewEstimate,
            RequestMethod = HttpMethod.Get,
            Parameters = new { Id = estimate.Id },
            Timeout = AppSettings.ServerTimeout,
            ProgressCallback = updateProgress
        };

        var result = await JalneTiaServiceClient.DownloadFile(networkRequest, filePath, false);

        return result;
    }

    #endregion file download

    /// <summary>
    /// The projected member estimate.Id gets the name Id in the anonymous object, so the server
    /// receives the same parameter name as the download calls.
    /// </summary>
    public static async Task<EstimateDetailData> GetEstimateDetail(EstimateEntity estimate)
    {
        var networkRequest = new NetworkRequest
        {
            ControllerName = "Estimate",
            OperationName = OperationNames.GetEstimateDetail,
            Parameters = new { estimate.Id }
        };

        var result = await JalneTiaServiceClient.InvokeRequest<EstimateDetailData>(networkRequest);

        return result;
    }

    /// <summary>
    /// Sent as pageSize with every list request, so each page asked for through pageIndex holds at
    /// most 20 estimates.
    /// </summary>
    public const int PageSize = 20;

    /// <summary>
    /// staffMemberId and jobId are always sent as null, so only settingsFilter, searchText and
    /// pageIndex narrow the list.
    /// </summary>
    public static async Task<EstimateListData> GetEstimateListData(EstimateListFilter settingsFilter, string searchText, int pageIndex)
    {
        var networkRequest = new NetworkRequest
        {
            ControllerName = "Estimate",
            OperationName = OperationNames.GetEstimateList,
            Parameters = new { settingsFilter, staffMemberId = (Guid?)null, jobId = (Guid?)null, searchText, pageSize = PageSize, pageIndex }
        };

        var result = await JalneTiaServiceClient.InvokeRequest<EstimateListData>(networkRequest);

        return result;
    }

    /// <summary>
    /// A null estimateSequence asks GetNewEstimateNumber for a fresh number; a value such as 42
    /// asks GetNextEstimateNumberVersion for the next version of sequence 42.
    /// </summary>
    public static async Task<VersionedSequencedNumber> GetEstimateSequenceNumber(int? estimateSequence)
    {
        var networkRequest = new NetworkRequest
        {
            ControllerName = "Estimate",
            OperationName = estimateSequence == null ? OperationNames.GetNewEstimateNumber : OperationNames.GetNextEstimateNumberVersion
        };

        // For a new number Parameters stays unset, so no parameter object goes with the request.
        if (estimateSequence != null)
        {
            networkRequest.Parameters = new { estimateSequence = estimateSequence.Value };
        }

        var result = await JalneTiaServiceClient.InvokeRequest<VersionedSequencedNumber>(networkRequest);

        return result;
    }

    /// <summary>
    /// Sends the estimate's sequence and version, with members named EstimateSequence and version,
    /// and awaits the call without reading any result.
    /// </summary>
    public static async Task ReturnEstimateNumber(EstimateEntity estimate)
    {
        var networkRequest = new NetworkRequest
        {
            ControllerName = "Estimate",
            OperationName = OperationNames.ReturnEstimateNumber,
            Parameters = new { estimate.EstimateSequence, version = estimate.EstimateVersion }
        };

        await JalneTiaServiceClient.InvokeRequest(networkRequest);
    }

    /// <summary>
    /// Reads AppContext.Current.StaffMember.Id, so a null Current or StaffMember throws before any
    /// request is made.
    /// </summary>
    public static async Task<List<string>> GetRecentNotes()
    {
        var networkRequest = new NetworkRequest
        {
            ControllerName = "Estimate",
            OperationName = OperationNames.GetRecentEstimateNoteNotes,
            Parameters = new { Id = AppContext.Current.StaffMember.Id }
        };

        var result = await JalneTiaServiceClient.InvokeRequest<List<string>>(networkRequest);

        return result;
    }

    /// <summary>
    /// Unlike the other calls, Parameters is the bare Id value rather than an object with an Id
    /// member; the reply is returned as EstimateDetailData.
    /// </summary>
    public static async Task<EstimateDetailData> MarkAsPrinted(EstimateEntity estimate)
    {
        var networkRequest = new NetworkRequest
        {
            ControllerName = "Estimate",
            OperationName = OperationNames.MarkAsPrinted,
            Parameters = estimate.Id
        };

        var result = await JalneTiaServiceClient.InvokeRequest<EstimateDetailData>(networkRequest);

        return result;
    }
}
