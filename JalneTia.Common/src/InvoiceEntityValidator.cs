/*
 * Produces validation results for an invoice. Its one rule flags DueDate when it is earlier than
 * InvoiceDate; an invoice that passes gets an empty list, and equal dates pass.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    public class InvoiceEntityValidator
    {
        public static IEnumerable<ValidationResult> Validate(InvoiceEntity invoice, ValidationContext validationContext)
        {
            var validationResults = new List<ValidationResult>();

            if (invoice.DueDate < invoice.InvoiceDate)
            {
                var message = AppStrings.DueDateBeforeInvoiceDateMessage;
                validationResults.Add(new ValidationResult(message, new string[] { "DueDate" }));
            }


            return validationResults;
        }
    }
}
