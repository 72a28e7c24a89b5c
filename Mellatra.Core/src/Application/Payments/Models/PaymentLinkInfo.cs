/*
 * Invoice and payment links that PaymentService returns for one invoice.
 */
namespace Mellatra.Core.Application.Payments.Models;

public class PaymentLinkInfo
{
    public Guid InvoiceId { get; set; }

    public string InvoiceUrl { get; set; }

    public string PaymentUrl { get; set; }
}
