/*
 * Checks that an address view model has at least one address part filled in, and returns the
 * problems as validation results instead of throwing.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class AddressDetailValidator
    {
        public static IEnumerable<ValidationResult> Validate(AddressDetailViewModel addressDetail, ValidationContext validationContext)
        {
            var validationResults = new List<ValidationResult>();

            GeoAddress address = addressDetail.GeoAddress;
            
            // An error is added only when all five parts are null, empty or whitespace. For
            // example, a value in Country alone gives an empty list.
            if (string.IsNullOrWhiteSpace(address.Street)
                 && string.IsNullOrWhiteSpace(address.City)
                 && string.IsNullOrWhiteSpace(address.Region)
                 && string.IsNullOrWhiteSpace(address.PostalCode)
                 && string.IsNullOrWhiteSpace(address.Country))
            {
                var message = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.Address);
                // The error is reported against Street so the message attaches to that member.
                validationResults.Add(new ValidationResult(message, new[] { "Street" }));
            }

            return validationResults;
        }
    }
}
