using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class TaxRateEntityValidator
    {
        /// <summary>
        /// Lines show a tax rate by its description, so it must be unique among the company's tax
        /// rates, the rate itself excluded by Id. An empty list means valid.
        /// </summary>
        public static IEnumerable<ValidationResult> Validate(TaxRateEntity taxRate, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            if (MellatraDomainContext.Default.TaxRates.Any(t => t.Id != taxRate.Id && t.Description == taxRate.Description))
            {
                var message = string.Format(AppStrings.ValueForPropertyExistsMessage, AppStrings.DisplayName, taxRate.Description);
                results.Add(new ValidationResult(message, new[] { nameof(TaxRateEntity.Description) }));
            }

            return results;
        }
    }
}
