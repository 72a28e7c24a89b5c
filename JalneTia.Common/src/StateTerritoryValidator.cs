/*
 * Requires a state or territory value only when another property, named in the constructor, holds
 * a Country whose HasStates is true.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace JalneTia;

[AttributeUsage(AttributeTargets.Property)]
public class StateTerritoryValidator : ValueRequiredAttribute
{
    private readonly string _countryFieldName;
    public StateTerritoryValidator(string countryFieldName)
    {
        _countryFieldName = countryFieldName;
    }

    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        object instance = validationContext.ObjectInstance;
        PropertyInfo countryProperty = instance.GetType().GetProperty(_countryFieldName);

        // A missing country property, a null or non-Country value, or a country without states all
        // pass without checking this value.
        if(countryProperty == null) return ValidationResult.Success;

        Country country = countryProperty.GetValue(instance, null) as Country;
        if (country == null) return ValidationResult.Success;

        if (!country.HasStates) return ValidationResult.Success;

        if(base.Validate(value, validationContext) == ValidationResult.Success) return ValidationResult.Success;

        // The required message names the country's StateDescription instead of this property's
        // display name.
        return new ValidationResult(string.Format(AppStrings.ValueRequiredErrorMessage, country.StateDescription), validationContext.DataMemberNames);
    }
}
