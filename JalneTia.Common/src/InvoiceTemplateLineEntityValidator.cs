/*
 * Applies the same cross-field rules as the invoice line validator to a template line. It returns
 * each broken rule as its own ValidationResult, and an empty list when every rule passes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    public class InvoiceTemplateLineEntityValidator
    {
        public static IEnumerable<ValidationResult> Validate(InvoiceTemplateLineEntity invoiceTemplateLine, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            // Which reference is required depends on the cost type: 1 needs Product and 2 needs
            // WorkType.
            if (invoiceTemplateLine.CostType == 1 && invoiceTemplateLine.Product == null)
            {
                var errorString = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.Product);
                results.Add(new ValidationResult(errorString, new[] { "Product" }));
            }
            if (invoiceTemplateLine.CostType == 2 && invoiceTemplateLine.WorkType == null)
            {
                var errorString = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.WorkType);
                results.Add(new ValidationResult(errorString, new[] { "WorkType" }));
            }
            // The range runs from 0.0 to 1.0 inclusive, so 0.1 passes and 10 is rejected.
            if (invoiceTemplateLine.DiscountPercentage < 0.0m || invoiceTemplateLine.DiscountPercentage > 1.0m)
            {
                var errorString = AppStrings.DiscountPercentageRangeError;
                results.Add(new ValidationResult(errorString, new[] { "DiscountPercentage" }));
            }
            // The error lists both TaxRateDescription and TaxRate, so it is attached to both
            // members.
            if (invoiceTemplateLine.TaxRateDescription == null)
            {
                var errorString = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.TaxRate);
                results.Add(new ValidationResult(errorString, new[] { "TaxRateDescription", "TaxRate" }));
            }

            return results;
        }
    }
}
