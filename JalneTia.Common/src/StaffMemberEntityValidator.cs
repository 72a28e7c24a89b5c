/*
 * Validates a staff member and returns one ValidationResult per broken rule, each tied to the name
 * of the offending property; an empty list means it passed.
 */
using System.Collections.Generic;
using System.Linq;
using JalneTia.Common.Application.Company.Extensions;

namespace JalneTia
{
    public class StaffMemberEntityValidator
    {
        public static IEnumerable<ValidationResult> Validate(StaffMemberEntity entity, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            // The hourly rate is required only for non-freemium companies, and only for staff not
            // of type PendingConnection.
            if (!AppContext.Current.CompanyInfo.IsFreemium() && entity.Type != StaffMemberType.PendingConnection)
            {
                if (!entity.UnitCost.HasValue)
                {
                    var errorMessage = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.HourlyRate);
                    results.Add(new ValidationResult(errorMessage, new[] { nameof(entity.UnitCost) }));
                }
            }

            // Checks for a name clash against the default context's company staff, skipping the
            // entity itself by Id. Equals compares ordinally and case-sensitively, so "ana lee"
            // does not clash with "Ana Lee".
            if (MellatraDomainContext.Default.CompanyStaffMembers.Any(s => s.Id != entity.Id && s.FullName.Equals(entity.FullName)))
            {
                var errorMessage = string.Format(AppStrings.ValueForPropertyExistsMessage, AppStrings.FullName, entity.FullName);
                results.Add(new ValidationResult(errorMessage, new[] { nameof(entity.FullName) }));
            }

            return results;
        }
    }
}
