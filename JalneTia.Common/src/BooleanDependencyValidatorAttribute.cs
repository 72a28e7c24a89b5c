namespace JalneTia;

/// <summary>
/// Makes the property required while the named boolean property of the same object is true, such
/// as an email address when the email is to be sent; with the flag off any value passes.
/// </summary>
[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class BooleanDependencyValidatorAttribute : ValueRequiredAttribute
{
    private readonly string _booleanPropertyName;

    public BooleanDependencyValidatorAttribute(string booleanPropertyName)
    {
        _booleanPropertyName = booleanPropertyName;
    }

    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        var dependency = validationContext.ObjectInstance.GetType().GetProperty(_booleanPropertyName)?.GetValue(validationContext.ObjectInstance);
        return dependency is true ? base.Validate(value, validationContext) : ValidationResult.Success;
    }
}
