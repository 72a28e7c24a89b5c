/*
 * Requires that at least one of two properties holds a value, using the same emptiness rules as
 * ValueRequiredAttribute. The other property is checked only when this one is empty, and a message
 * from AppStrings can replace the default one.
 */
using System.ComponentModel.DataAnnotations;

namespace JalneTia;

[AttributeUsage(AttributeTargets.Property)]
public class EitherValueRequiredAttribute : ValueRequiredAttribute
{
    private readonly string _otherProperty;
    private readonly string _validationText;

    public EitherValueRequiredAttribute(string otherPropertyName, string validationTextProperty = null!)
    {
        _otherProperty = otherPropertyName;
        // Reads a public static AppStrings property with the given name; a missing name or a
        // non-string value leaves the custom text null, so the default message is kept.
        _validationText = (validationTextProperty is not null) ? typeof(AppStrings).GetProperty(validationTextProperty, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)?.GetValue(null) as string : null;
    }

    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        ValidationResult thisResult = base.Validate(value, validationContext);
        // Starts as Success so a filled-in value passes without looking at the other property.
        ValidationResult otherResult = ValidationResult.Success;
        if (thisResult != ValidationResult.Success)
        {
            System.Reflection.PropertyInfo otherPropInfo = validationContext.ObjectInstance.GetType().GetProperty(_otherProperty);
            // A missing other property reads as null and so fails too; the context is still this
            // property's, so a default failure names this property.
            otherResult = base.Validate(otherPropInfo?.GetValue(validationContext.ObjectInstance), validationContext);
        }

        if (otherResult != ValidationResult.Success && !string.IsNullOrEmpty(_validationText))
        {
            return new ValidationResult(_validationText, validationContext.DataMemberNames);
        }

        return otherResult;
    }
}
