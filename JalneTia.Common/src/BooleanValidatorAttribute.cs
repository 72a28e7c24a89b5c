namespace JalneTia;

/// <summary>
/// Passes only when the boolean property holds the expected value, such as a box that must be
/// ticked. Non-boolean values pass.
/// </summary>
[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class BooleanValidatorAttribute : ValidationAttribute
{
    private readonly bool _expectedValue;

    public BooleanValidatorAttribute(bool expectedValue)
    {
        _expectedValue = expectedValue;
    }

    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        if (value is not bool boolValue || boolValue == _expectedValue)
            return ValidationResult.Success;

        return new ValidationResult(string.Format(AppStrings.ValueRequiredErrorMessage, validationContext.DisplayName), validationContext.DataMemberNames);
    }
}
