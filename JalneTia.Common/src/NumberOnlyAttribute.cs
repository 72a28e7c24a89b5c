/*
 * Requires a non-empty value's text to be made only of characters that char.IsNumber accepts, so
 * "-5" and "1.5" fail; null and empty pass.
 */
namespace JalneTia;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class NumberOnlyAttribute : ValidationAttribute
{
    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        if (value != null && value.ToString().Any())
        {
            if (!value.ToString().All(char.IsNumber))
            {
                return new ValidationResult(String.Format(AppStrings.ValueShouldBeNumber, validationContext.DisplayName), validationContext.DataMemberNames);
            }
        }
        return ValidationResult.Success;
    }
}
