/*
 * Checks that a numeric or numeric-text value lies within percentage bounds, where the bounds are
 * given in percent and the value is a fraction.
 */
namespace JalneTia;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class PercentageAttribute : ValidationAttribute
{
    private decimal _minimum;
    private decimal _maximum;
    private decimal _minimumToCompare;
    private decimal _maximumToCompare;

    /// <summary>
    /// Keeps the bounds as given for messages and divided by 100 for comparison: bounds 0 and 100
    /// compare against 0 and 1.
    /// </summary>
    public PercentageAttribute(double minimum, double maximum)
    {
        _maximum = (decimal)maximum;
        _maximumToCompare = _maximum / 100.00M;
        _minimum = (decimal)minimum;
        _minimumToCompare = _minimum / 100.00M;
    }

    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        if (value != null && value.ToString()?.Length > 0)
        {
            decimal decimalValue;
            // Boxed numeric types are converted directly and strings go through
            // NumberHelper.TryParseDecimal; any other type, or text that does not parse, gets the
            // invalid-value error.
            if (value is decimal || value is double || value is float || value is int || value is long)
            {
                decimalValue = Convert.ToDecimal(value);
            }
            else if (value is string valueAsString && NumberHelper.TryParseDecimal(valueAsString, out decimalValue))
            {

            }
            else
            {
                return new ValidationResult(AppStrings.InvalidValueValidationError, validationContext.DataMemberNames);
            }

            // Comparison is on the fraction, so with bounds 0 and 100 a value of 0.5 passes while
            // 50 fails with the message naming 100.
            if (decimalValue < _minimumToCompare)
            {
                return new ValidationResult(
                    String.Format(AppStrings.PercentageMustNotBeLessErrorMessage, validationContext.DisplayName, _minimum), validationContext.DataMemberNames);
            }
            if (decimalValue > _maximumToCompare)
            {
                return new ValidationResult(
                    String.Format(AppStrings.PercentageMustNotBeMoreErrorMessage, validationContext.DisplayName, _maximum), validationContext.DataMemberNames);
            }
        }
        return ValidationResult.Success;
    }
}
