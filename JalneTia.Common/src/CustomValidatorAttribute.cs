/*
 * Stores a validator type and method name for a class, and on Validate creates that type through
 * its parameterless constructor and calls the named method by reflection.
 */
namespace JalneTia;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public class CustomValidatorAttribute : Attribute
{
    private Type _customValidatorType;
    private string _customValidatorMethodName;

    public CustomValidatorAttribute(Type customValidatorType, string customValidatorMethodName)
    {
        this._customValidatorType = customValidatorType;
        this._customValidatorMethodName = customValidatorMethodName;
    }

    public IEnumerable<ValidationResult> Validate(object value, ValidationContext validationContext)
    {
        var instance = Activator.CreateInstance(this._customValidatorType);

        // The named public method must accept (value, validationContext) and return
        // IEnumerable<ValidationResult>, or the invoke or the cast throws.
        var result = this._customValidatorType.GetMethod(this._customValidatorMethodName).Invoke(instance, new object[] { value, validationContext });
        return (IEnumerable<ValidationResult>)result;
    }
}
