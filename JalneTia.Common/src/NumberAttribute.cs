/*
 * Checks that a value's text, read as an int, lies within an inclusive minimum and maximum.
 */
namespace JalneTia;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class NumberAttribute : ValidationAttribute
{
    private int _minimum;
    private int _maximum;

    public NumberAttribute(int minimum, int maximum)
    {
        _maximum = maximum;
        _minimum = minimum;
    }

    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        // Null and empty text pass.
        if (value != null && value.ToString().Any())
        {
            int theValue;
            // The parse result is not checked: text that is not a whole number, such as "abc" or
            // "2.5", becomes 0 and is then compared, so with bounds 1 and 5 it fails as below the
            // minimum.
            int.TryParse(value.ToString(), out theValue);
            if (theValue < _minimum)
            {
                return new ValidationResult(String.Format(AppStrings.NumberMustNotBeLessErrorMessage, validationContext.DisplayName, _minimum), validationContext.DataMemberNames);
            }
            if (theValue > _maximum)
            {
                return new ValidationResult(String.Format(AppStrings.NumberMustNotBeMoreErrorMessage, validationContext.DisplayName, _maximum), validationContext.DataMemberNames);
            }
        }
        return ValidationResult.Success;
    }
}
