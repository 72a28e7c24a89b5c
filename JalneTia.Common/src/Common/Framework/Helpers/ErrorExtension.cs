/*
 * Replaces the contents of a validation result collection with one ValidationResult per error,
 * keeping member names only when the error is a ValidationError.
 */
using Mellatra.Core.Data.Repositories.Common.Errors;

namespace JalneTia.Common.Framework.Helpers;

public static class ErrorExtension
{
    public static void SetValidationResults(this IEnumerable<IError> errors, ICollection<ValidationResult> validationResults)
    {
        // Clearing first means a null or empty error list leaves the collection empty; a null
        // collection is skipped throughout.
        validationResults?.Clear();

        var appErrors = errors == null
            ? []
            : errors
                .Select(e =>
                {
                    var validationError = e as ValidationError;

                    var validationResult = validationError != null
                        ? new ValidationResult(validationError.ErrorMessage, validationError.MemberNames)
                        : new ValidationResult(e.ErrorMessage);

                    return validationResult;
                })
                .ToArray();

        foreach (var error in appErrors)
        {
            validationResults?.Add(error);
        }
    }
}
