/*
 * Checks one estimate line and returns every problem found as a validation result, each pairing a
 * message with the member names it concerns; an empty list means the line passed. The cost type
 * decides whether a product, work type or BOM is required. The discount must lie between 0 and 1
 * inclusive, and every line that is not a BOM line needs a tax rate description.
 */
using System.Collections.Generic;

namespace JalneTia
{
	public class EstimateLineEntityValidator
	{
		public static IEnumerable<ValidationResult> Validate(EstimateLineEntity estimateLine,
			ValidationContext validationContext)
		{
			// Results build up rather than stopping at the first failure, so one line can report a
			// cost-type error, a discount error and a tax error together.
			var results = new List<ValidationResult>();

			//validate the cost type
			if (estimateLine.CostType == EstimateLineCostType.Product && estimateLine.Product == null)
			{
				string message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.Product);
				results.Add(new ValidationResult(message, new[] { "Product" }));
			}
			else if (estimateLine.CostType == EstimateLineCostType.Labour && estimateLine.WorkType == null)
			{
				string message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.WorkType);
				results.Add(new ValidationResult(message, new[] { "WorkType" }));
			}
			else if (estimateLine.CostType == EstimateLineCostType.BOM && estimateLine.BOM == null)
			{
				string message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.BOM);
				results.Add(new ValidationResult(message, new[] { "BOM" }));
			}

			//validate the discount percentage
			if (estimateLine.DiscountPercentage < 0 || estimateLine.DiscountPercentage > 1)
			{
				// The bounds treat the value as a fraction: for example 0.15 passes, while 15 or
				// -0.1 fails.
				string message = AppStrings.DiscountPercentageRangeError;
				results.Add(new ValidationResult(message, new[] { "DiscountPercentage" }));
			}

			//validate the tax rate - BOM lines are excluded
			if (estimateLine.CostType != EstimateLineCostType.BOM && estimateLine.TaxRateDescription == null)
			{
				string message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.TaxRate);
				results.Add(new ValidationResult(message, new[] { "TaxRateDescription", "TaxRate" }));
			}

			return results;
		}
			
	}
}
