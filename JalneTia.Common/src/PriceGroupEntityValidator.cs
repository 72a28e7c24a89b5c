using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class PriceGroupEntityValidator
    {
        /// <summary>
        /// The description names the group in pickers, so it must be unique among the company's
        /// price groups, the group itself excluded by Id. An empty list means valid.
        /// </summary>
        public static IEnumerable<ValidationResult> Validate(PriceGroupEntity priceGroup, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            if (MellatraDomainContext.Default.PriceGroups.Any(p => p.Id != priceGroup.Id && p.Description == priceGroup.Description))
            {
                var message = string.Format(AppStrings.ValueForPropertyExistsMessage, AppStrings.DisplayName, priceGroup.Description);
                results.Add(new ValidationResult(message, new[] { nameof(PriceGroupEntity.Description) }));
            }

            return results;
        }
    }
}
