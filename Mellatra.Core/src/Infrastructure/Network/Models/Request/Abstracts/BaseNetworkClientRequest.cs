/*
 * Shared request settings: a set Uri overrides building the address from BaseUrl, ControllerName
 * and OperationName; the method defaults to GET.
 */
namespace Mellatra.Core.Infrastructure.Network.Models.Request.Abstracts;

public abstract class BaseNetworkClientRequest
{
    public Uri Uri { get; set; }
    public string BaseUrl { get; set; }
    public string ControllerName { get; set; }
    public string OperationName { get; set; }
    public HttpMethod RequestMethod { get; set; } = HttpMethod.Get;
    public Dictionary<string, string> Headers { get; set; } = new();
}
