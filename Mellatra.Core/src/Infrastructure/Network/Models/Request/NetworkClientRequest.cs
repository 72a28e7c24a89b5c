/*
 * Adds Parameters, sent as a query string for GET and as a JSON body otherwise.
 */
using Mellatra.Core.Infrastructure.Network.Models.Request.Abstracts;

namespace Mellatra.Core.Infrastructure.Network.Models.Request;

public class NetworkClientRequest : BaseNetworkClientRequest
{
    public object Parameters { get; set; }

    public NetworkClientRequest()
    {
    }
}
