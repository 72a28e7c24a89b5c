/*
 * Rejects a newly added customer location whose name, ignoring case, appears more than once among
 * its customer's locations. Returns one LocationName error, or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia;

public class CustomerLocationEntityValidator
{
    public static IEnumerable<ValidationResult> Validate(CustomerLocationEntity customerLocation, ValidationContext validationContext)
    {
        var validationResults = new List<ValidationResult>();
        if (customerLocation.EntityState == EntityState.Added)
        {
            var count = customerLocation.Customer.CustomerLocations
                .Where(cl => cl.LocationName.ToLower() == customerLocation.LocationName.ToLower()).Count();

            // For example, 'Main' and 'MAIN' both listed give a count of 2 and one error, while a
            // single match gives none.
            if (count > 1)
            {
                var message = string.Format(AppStrings.ValueExistsMessage, customerLocation.LocationName);
                validationResults.Add(new ValidationResult(message, new[] { nameof(CustomerLocationEntity.LocationName) }));
            }
        }

        return validationResults;
    }
}
