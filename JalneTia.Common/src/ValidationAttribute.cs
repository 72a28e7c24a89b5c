/*
 * Abstract base that Validator finds on properties and calls with each property's current value.
 */
namespace JalneTia;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
public abstract class ValidationAttribute : Attribute
{
    public abstract ValidationResult Validate(object value, ValidationContext validationContext);
}
