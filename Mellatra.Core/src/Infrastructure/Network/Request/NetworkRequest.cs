using System.Net.Http;

namespace Mellatra.Core.Infrastructure.Network.Request;

/// <summary>
/// NetworkRequest.
/// </summary>
/// <seealso cref="BaseNetworkRequest" />
public class NetworkRequest : BaseNetworkRequest
{
    /// <summary>
    /// Gets or sets a value indicating whether should handle exceptions.
    /// </summary>
    /// <value><c>true</c> if should handle exceptions; otherwise, <c>false</c>.</value>
    public bool ShouldHandleException
    {
        get => HandleException;
        set => HandleException = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NetworkRequest"/> class.
    /// </summary>
    public NetworkRequest()
    {
        // Unlike the client requests, these default to POST.
        RequestMethod = HttpMethod.Post;
        ShouldHandleException = true;
    }
}
