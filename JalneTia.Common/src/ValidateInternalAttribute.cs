/*
 * Validates a nested ValidationObject held in a property and reports its first error as this
 * property's error.
 */
namespace JalneTia;

public class ValidateInternalAttribute : ValidationAttribute
{
    private string _errorMessageOverride;
    public ValidateInternalAttribute(string errorMessageOverride)
    {
        _errorMessageOverride = errorMessageOverride;
    }
    public ValidateInternalAttribute()
    {
        // {0} is the nested message and {1} this property's display name: "Street is required" on
        // a property shown as Address becomes "Address: Street is required".
        _errorMessageOverride = "{1}: {0}";
    }

    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        if(value is ValidationObject validationObject)
        {
            // Uses the non-silent path, so a nested object that implements IValidationResultInfo
            // also gets its error list refreshed.
            var errors = Validator.ValidateWithReasons(validationObject);
            if(errors is not null && errors.Any())
            {
                var modifiedError = errors.First();
                if(!string.IsNullOrWhiteSpace(_errorMessageOverride))
                {
                    modifiedError.ErrorMessage = String.Format(_errorMessageOverride, modifiedError.ErrorMessage, validationContext.DisplayName);
                }
                // Adding this property's name flags the outer property as well as the nested
                // member.
                modifiedError.MemberNames = modifiedError.MemberNames.Append(validationContext.PropertyInfo.Name);
                return modifiedError;
            }
        }

        return ValidationResult.Success;
    }
}
