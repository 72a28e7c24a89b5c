/*
 * Treats a value as missing when it is null, blank text, an int or decimal zero,
 * DateTime.MinValue, Guid.Empty or an empty collection, and reports it with the display name.
 */
namespace JalneTia;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class ValueRequiredAttribute : ValidationAttribute
{
    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        bool isValid = true;

        // Zero counts as missing, so an int property holding 0 fails; other numeric types such as
        // long or double are not checked for zero.
        if (value == null)
            isValid = false;
        else if (value is string && ((string)value).Trim() == "")
            isValid = false;
        else if ((value is int || value is decimal) && Convert.ToDecimal(value) == 0)
            isValid = false;
        else if (value is DateTime && ((DateTime)value) == DateTime.MinValue)
            isValid = false;
        else if (value is Guid && ((Guid)value) == Guid.Empty)
            isValid = false;
        else if (value is System.Collections.IEnumerable && ((System.Collections.IEnumerable)value).Count() == 0)
            isValid = false;

        if (isValid)
            return ValidationResult.Success;

        return new ValidationResult(string.Format(AppStrings.ValueRequiredErrorMessage, validationContext.DisplayName), validationContext.DataMemberNames);
    }
}
