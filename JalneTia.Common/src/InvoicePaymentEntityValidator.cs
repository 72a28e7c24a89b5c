using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    public class InvoicePaymentEntityValidator
    {
        /// <summary>
        /// An empty result means the payment is accepted. Invoice must be set, or this throws.
        /// </summary>
        public static IEnumerable<ValidationResult> Validate(InvoicePaymentEntity invoicePayment, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            // This runs after the payment is already counted in Due, so the over-paid figure is
            // what Due falls below zero. For example, Due -20 and Amount 120 report 20.
            if (invoicePayment.Invoice.Due < 0)
            {
                var overPaidAmount = CurrencyHelper.Format(-invoicePayment.Invoice.Due);
                var errorString = string.Format(AppStrings.InvoiceOverPaymentError, overPaidAmount);
                results.Add(new ValidationResult(errorString, new[] { "Amount" }));
            }

            return results;
        }
    }
}
