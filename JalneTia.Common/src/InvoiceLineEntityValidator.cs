/*
 * Checks an invoice line against rules that single-property attributes can't express, and returns
 * one ValidationResult for each broken rule, naming the members it belongs to. The checks are
 * independent, so several errors can come back together, and a valid line gives an empty list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    public class InvoiceLineEntityValidator
    {
        public static IEnumerable<ValidationResult> Validate(InvoiceLineEntity invoiceLine, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            // Cost type 1 needs a product and cost type 2 needs a work type; any other cost type
            // skips both checks.
            if (invoiceLine.CostType == 1 && invoiceLine.Product == null)
            {
                var errorString = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.Product);
                results.Add(new ValidationResult(errorString, new[] { "Product" }));
            }
            if (invoiceLine.CostType == 2 && invoiceLine.WorkType == null)
            {
                var errorString = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.WorkType);
                results.Add(new ValidationResult(errorString, new[] { "WorkType" }));
            }
            // The bounds are inclusive and the value is a fraction: 0.25 passes and 25 fails.
            if (invoiceLine.DiscountPercentage < 0.0m || invoiceLine.DiscountPercentage > 1.0m)
            {
                var errorString = AppStrings.DiscountPercentageRangeError;
                results.Add(new ValidationResult(errorString, new[] { "DiscountPercentage" }));
            }
            if (invoiceLine.TaxRateDescription == null)
            {
                var errorString = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.TaxRate);
                results.Add(new ValidationResult(errorString, new[] { "TaxRateDescription", "TaxRate" }));
            }
            
            return results;
        }
    }
}
