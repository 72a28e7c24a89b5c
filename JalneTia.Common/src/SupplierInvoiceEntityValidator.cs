using System.Collections.Generic;

namespace JalneTia
{
    public class SupplierInvoiceEntityValidator
    {
        public static IEnumerable<ValidationResult> Validate(SupplierInvoiceEntity supplierInvoice, ValidationContext validationContext)
        {
            var validationResults = new List<ValidationResult>();

            // As for sales invoices, only a due date strictly before the invoice date fails.
            if (supplierInvoice.DueDate < supplierInvoice.InvoiceDate)
            {
                validationResults.Add(new ValidationResult(AppStrings.DueDateBeforeInvoiceDateMessage, new[] { nameof(SupplierInvoiceEntity.DueDate) }));
            }

            return validationResults;
        }
    }
}
