namespace Mellatra.Core.Infrastructure.Network.Request;

/// <summary>
/// class DownloadNetworkRequest.
/// </summary>
/// <seealso cref="NetworkRequest" />
public class DownloadNetworkRequest : NetworkRequest
{
    /// <summary>
    /// Receives download progress.
    /// </summary>
    public Action<float>? ProgressCallback { get; set; }
}
