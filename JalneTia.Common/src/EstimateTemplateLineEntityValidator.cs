/*
 * Checks an estimate template line and returns one ValidationResult per failed rule, each tied to
 * the member names that a form can highlight. Which reference must be set depends on the cost
 * type. The discount range is checked on every line. A tax rate is required on every line except
 * BOM lines.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    public class EstimateTemplateLineEntityValidator
    {
        /// <summary>
        /// All failures are collected rather than stopping at the first one, so an empty list means
        /// the line passed.
        /// </summary>
        public static IEnumerable<ValidationResult> Validate(EstimateTemplateLineEntity estimateLine, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();
            // CostType is an int compared with enum casts, so a value that matches none of the
            // three cases adds no required-reference error.
            switch (estimateLine.CostType)
            {
                case (int)EstimateLineCostType.Product:
                    if (estimateLine.Product == null)
                    {
                        var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.Product);
                        results.Add(new ValidationResult(message, new string[] { "Product" }));
                    }
                    break;
                case (int)EstimateLineCostType.Labour:
                    if (estimateLine.WorkType == null)
                    {
                        var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.WorkType);
                        results.Add(new ValidationResult(message, new string[] { "WorkType" }));
                    }
                    break;
                case (int)EstimateLineCostType.BOM:
                    if (estimateLine.BOM == null)
                    {
                        var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.BOM);
                        results.Add(new ValidationResult(message, new string[] { "BOM" }));
                    }
                    break;
            }
            // validate DiscountPercentage
            if (estimateLine.DiscountPercentage < 0 || estimateLine.DiscountPercentage > 1)
            {
                // The discount is a fraction, so 0.15 passes and 15 fails, and both bounds, 0 and
                // 1, pass.
                var message = AppStrings.DiscountPercentageRangeError;
                results.Add(new ValidationResult(message, new string[] { "DiscountPercentage" }));
            }
            // validate TaxRate
            if (estimateLine.CostType != (int)EstimateLineCostType.BOM
                && estimateLine.TaxRateDescription == null)
            {
                // BOM lines skip this check. Both member names are given so the error can appear
                // against either the description or the rate field.
                var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.TaxRate);
                results.Add(new ValidationResult(message, new string[] { "TaxRateDescription", "TaxRate" }));
            }
            return results;
        }
    }
}
