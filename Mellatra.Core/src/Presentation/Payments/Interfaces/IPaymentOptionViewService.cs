/*
 * Shows onsite payment options for the invoice with the given id.
 */
using System;

namespace Mellatra.Core.Presentation.Payments.Interfaces;

public interface IPaymentOptionViewService
{
    void PresentOnsitePaymentOptions(Guid invoiceId);
}
