using System.Collections.Generic;

namespace JalneTia
{
    public class PurchaseOrderLineEntityValidator
    {
        /// <summary>
        /// Collects every failing rule, so one pass can flag several fields. An empty list means
        /// the line is valid.
        /// </summary>
        public static IEnumerable<ValidationResult> Validate(PurchaseOrderLineEntity line, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            // A product line needs its product; miscellaneous lines carry only a description.
            if (line.CostType == EstimateLineCostType.Product && line.Product == null)
            {
                var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.Product);
                results.Add(new ValidationResult(message, new[] { "Product" }));
            }

            // The discount is a fraction, not a percent: 0.15 means 15%.
            if (line.DiscountPercentage < 0.0m || line.DiscountPercentage > 1.0m)
            {
                results.Add(new ValidationResult(AppStrings.DiscountPercentageRangeError, new[] { "DiscountPercentage" }));
            }

            if (line.TaxRateDescription == null)
            {
                var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.TaxRate);
                results.Add(new ValidationResult(message, new[] { "TaxRateDescription", "TaxRate" }));
            }

            return results;
        }
    }
}
