/*
 * Fetches payment link information for an invoice id.
 */
using Mellatra.Core.Application.Payments.Models;

namespace Mellatra.Core.Application.Payments.Interfaces;

public interface IPaymentService
{
    Task<PaymentLinkInfo> GetPaymentLinkInfo(Guid invoiceId);
}
