/*
 * Fetches an invoice's payment links from the Invoice controller through the network service and
 * adjusts the payment URL before returning it.
 */
using Mellatra.Core.Application.Payments.Interfaces;
using Mellatra.Core.Application.Payments.Models;
using Mellatra.Core.Infrastructure.Network.Helpers;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;

namespace Mellatra.Core.Application.Payments;

public class PaymentService : IPaymentService
{
    private readonly INetworkService _networkService;

    public PaymentService(INetworkService networkService)
    {
        _networkService = networkService;
    }

    public async Task<PaymentLinkInfo> GetPaymentLinkInfo(Guid invoiceId)
    {
        var response = await _networkService.InvokeNetworkRequestAsync<PaymentLinkInfo, object>(new NetworkRequest
        {
            ControllerName = "Invoice",
            OperationName = "GetPaymentLinks",
            Parameters = new { invoiceId },
            RequestMethod = HttpMethod.Get,
        });

        var paymentLinkInfo = response.ResponseBody;
        // A non-success status or a missing body returns default, which is null for this class, so
        // callers must handle a null result.
        if (!response.IsSuccessStatusCode || paymentLinkInfo == null)
            return default;

        var paymentUrl = paymentLinkInfo.PaymentUrl;
        // A null or empty PaymentUrl is left unchanged; otherwise it must parse as an absolute
        // Uri, because new Uri throws on a relative or malformed string.
        if (!string.IsNullOrEmpty(paymentUrl))
        {
            // Add a mobile query parameter to the payment url
            var url = new Uri(paymentUrl);
            // The parsed URL goes through the AddParameter helper with "mobile" and "true", and
            // its string form replaces PaymentUrl on the returned object.
            paymentLinkInfo.PaymentUrl = url
                .AddParameter("mobile", "true")
                .ToString();
        }

        return paymentLinkInfo;
    }
}
