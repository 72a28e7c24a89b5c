/*
 * Runs attribute-based validation on any object. On first use of a class type it collects, from
 * the class or its metadata type, each property carrying ValidationAttribute subclasses and caches
 * them; each call then runs every cached attribute on the current property values, runs a
 * class-level CustomValidatorAttribute when no property failed or when forced, and, unless silent,
 * copies the errors into the object's IValidationResultInfo.ValidationErrors. The overloads differ
 * only in what they return.
 */
using System.Reflection;

namespace JalneTia;

public class Validator
{
    /// <summary>
    /// Per class type: properties of the instance type mapped to their validation attributes;
    /// properties without any are left out.
    /// </summary>
    static Dictionary<Type, Dictionary<PropertyInfo, List<ValidationAttribute>>> _validationInfoStore = new Dictionary<Type, Dictionary<PropertyInfo, List<ValidationAttribute>>>();
    /// <summary>
    /// Per class type: its CustomValidatorAttribute, or null when it has none, so the lookup runs
    /// once per type.
    /// </summary>
    static Dictionary<Type, CustomValidatorAttribute> _customValidaionAttribs = new Dictionary<Type, CustomValidatorAttribute>();

    public static bool Validate(object instance, List<ValidationResult> errors, bool silent, bool alwaysTriggerCustomValidation = false)
    {
        // The caller's list is cleared first, so it holds only this run's errors.
        errors.Clear();

        Type classType = instance.GetType();
        Type metadataType = classType;

        MetadataAttribute metadataAttribute = AttributeHelper.GetAttribute<MetadataAttribute>(classType);
        if (metadataAttribute is not null)
        {
            metadataType = metadataAttribute.MetadataType;
        }

        if (!_validationInfoStore.TryGetValue(classType, out var storedPropertyValidation))
        {
            storedPropertyValidation = new Dictionary<PropertyInfo, List<ValidationAttribute>>();
            _validationInfoStore.Add(classType, storedPropertyValidation);
            foreach (PropertyInfo metadataProp in metadataType.GetProperties())
            {
                // IsSubclassOf leaves out the abstract base itself and matches subclasses at any
                // depth; GetCustomAttributes(true) also includes inherited attributes where the
                // attribute usage allows it.
                List<ValidationAttribute> attribs = metadataProp.GetCustomAttributes(true)
                                                              .Cast<Attribute>()
                                                              .Where(a => a.GetType().IsSubclassOf(typeof(ValidationAttribute)))
                                                              .Cast<ValidationAttribute>()
                                                              .ToList();
                if (attribs.Count > 0)
                {
                    var validationProperty = metadataProp;
                    // Attributes come from the metadata type but values are read from the instance
                    // type, so each metadata property needs a same-named instance property or an
                    // exception is thrown.
                    if (metadataType != classType)
                    {
                        validationProperty = classType.GetProperty(metadataProp.Name);
                        if (validationProperty == null)
                        {
                            throw new Exception("Property " + metadataProp.Name + " declared in metadata type does not exist in instance type");
                        }
                    }
                    storedPropertyValidation.Add(validationProperty, attribs);
                }
            }
        }

        foreach (var kvPair in storedPropertyValidation)
        {
            foreach (ValidationAttribute attrib in kvPair.Value)
            {
                // A new context for each attribute; one property can give several errors, one per
                // failing attribute.
                ValidationContext context = new ValidationContext(instance, kvPair.Key);
                object value = kvPair.Key.GetValue(instance, null);
                ValidationResult error = attrib.Validate(value, context);
                if (error != ValidationResult.Success)
                {
                    errors.Add(error);
                }
            }
        }

        // Class-level rules run only after all property rules pass, unless
        // alwaysTriggerCustomValidation is set.
        if ((errors.Count == 0) || alwaysTriggerCustomValidation)
        {
            if (!_customValidaionAttribs.TryGetValue(classType, out var storedCustomVal))
            {
                storedCustomVal = AttributeHelper.GetAttribute<CustomValidatorAttribute>(classType);
                _customValidaionAttribs.Add(classType, storedCustomVal);
            }
            if (storedCustomVal is not null)
            {
                ValidationContext context = new ValidationContext(instance, null);
                foreach (ValidationResult error in storedCustomVal.Validate(instance, context))
                {
                    if (error != ValidationResult.Success)
                    {
                        errors.Add(error);
                    }
                }
            }
        }

        // The object's list is replaced rather than merged, so a passing run leaves it empty.
        if (!silent)
        {
            IValidationResultInfo resultInfo = instance as IValidationResultInfo;
            if (resultInfo is not null)
            {
                if (resultInfo.ValidationErrors.Count > 0)
                {
                    resultInfo.ValidationErrors.Clear();
                }
                foreach (ValidationResult error in errors)
                {
                    resultInfo.ValidationErrors.Add(error);
                }
            }
        }

        return errors.Count == 0;
    }

    public static bool Validate(object instance, bool silent)
    {
        List<ValidationResult> errors = new List<ValidationResult>();
        if (!Validate(instance, errors, silent))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null on success and the error list on failure, and takes the non-silent path that
    /// updates the object's error list.
    /// </summary>
    public static List<ValidationResult> ValidateWithReasons(object instance, bool alwaysTriggerCustomValidation = false)
    {
        List<ValidationResult> errors = new List<ValidationResult>();
        if (!Validate(instance, errors, false, alwaysTriggerCustomValidation))
        {
            return errors;
        }
        return null;
    }

    public static bool Validate(object instance)
    {
        return Validate(instance, false);
    }
}
