/*
 * Returns one DisplayName error when another group of the same estimate already uses this
 * DisplayName; otherwise it returns an empty list.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
	public class EstimateLineGroupEntityValidator
	{
		public static IEnumerable<ValidationResult> Validate(EstimateLineGroupEntity estimateLineGroup, ValidationContext validationContext)
		{
			var errors = new List<ValidationResult>();

			// The match is exact and case-sensitive, and it needs Estimate to be non-null.
			if (estimateLineGroup.Estimate.EstimateLineGroups.Any(elg => elg != estimateLineGroup && elg.DisplayName == estimateLineGroup.DisplayName))
			{
				var message = string.Format(AppStrings.ValueExistsMessage, estimateLineGroup.DisplayName);
				errors.Add(new ValidationResult(message, new[] { "DisplayName" }));
			}

			return errors;
		}
	}

}
