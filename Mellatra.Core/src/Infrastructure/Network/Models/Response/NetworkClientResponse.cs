/*
 * Result of one call: on success only ResponseBody can be set, otherwise only ErrorResponseBody;
 * either is null when the body fails to parse, while RawResponseBody keeps the text.
 */
using System.Net;

namespace Mellatra.Core.Infrastructure.Network.Models.Response;

/// <typeparam name="TSuccessResponseBody"></typeparam>
/// <typeparam name="TErrorResponseBody"></typeparam>
public class NetworkClientResponse<TSuccessResponseBody, TErrorResponseBody>
    where TSuccessResponseBody : class
    where TErrorResponseBody : class
{
    public bool IsSuccessStatusCode { get; set; }

    public TSuccessResponseBody? ResponseBody { get; set; }

    public TErrorResponseBody? ErrorResponseBody { get; set; }

    public HttpStatusCode? StatusCode { get; set; }

    public string RawResponseBody { get; set; }
}
