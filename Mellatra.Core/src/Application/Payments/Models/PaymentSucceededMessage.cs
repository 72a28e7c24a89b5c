/*
 * Message, built on BaseMessage, naming the invoice whose payment succeeded.
 */
using Mellatra.Core.Application.Messaging.Models;

namespace Mellatra.Core.Application.Payments.Models;

public class PaymentSucceededMessage : BaseMessage
{
    public Guid InvoiceId { get; set; }
}
