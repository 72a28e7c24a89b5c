/*
 * Limits the length of a property's value, measured on its ToString text, between an inclusive
 * minimum and maximum.
 */
namespace JalneTia;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class LengthAttribute : ValidationAttribute
{
    private int _maximum;
    private int _minimum;

    /// <summary>
    /// Single-bound form: the minimum is 0, so only the maximum is enforced.
    /// </summary>
    public LengthAttribute(int maximum)
    {
        _minimum = 0;
        _maximum = maximum;
    }

    public LengthAttribute(int minimum, int maximum)
    {
        _maximum = maximum;
        _minimum = minimum;
    }

    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        if (value != null)
        {
            // Null and empty text pass, so an optional field is only measured once filled in; with
            // a minimum of 3, "" passes but "ab" fails with the too-short message naming 3.
            if (string.IsNullOrEmpty(value.ToString()))
            {
                return ValidationResult.Success;
            }

            if (value.ToString().Length < _minimum)
            {
                return new ValidationResult(
                    String.Format(AppStrings.LengthTooShortErrorMessage, validationContext.DisplayName, _minimum), validationContext.DataMemberNames);
            }

            if (value.ToString().Length > _maximum)
            {
                return new ValidationResult(
                    String.Format(AppStrings.LengthTooLongErrorMessage, validationContext.DisplayName, _maximum), validationContext.DataMemberNames);
            }
        }
        return ValidationResult.Success;
    }
}
