using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    public class EstimateEntityValidator
    {
        public static IEnumerable<ValidationResult> Validate(EstimateEntity estimate, ValidationContext validationContext)
        {
            List<ValidationResult> results = new List<ValidationResult>();

            // If Estimate Date = March 1, 2018, then the Expiry Date must be 'on or after' that date.
            if (estimate.ExpiryDate < estimate.EstimateDate)
            {
                var message = AppStrings.ExpiryDateBeforeEstimateDateMessage;
                // The member name attaches the error to the ExpiryDate field, so it must match the
                // property name.
                results.Add(new ValidationResult(message, new[] { "ExpiryDate" }));
            }

            // An empty list means valid; equal dates pass because only a strictly earlier expiry
            // fails.
            return results;
        }
    }
}
