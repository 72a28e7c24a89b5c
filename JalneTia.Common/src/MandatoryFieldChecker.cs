namespace JalneTia;

/// <summary>
/// Finds the members a screen must mark as required: the public properties of the validated object
/// (or of its metadata type) that carry ValueRequiredAttribute.
/// </summary>
public static class MandatoryFieldChecker
{
    public static IEnumerable<string> GetMandatoryFields(object objectToValidate)
    {
        if (objectToValidate is null)
        {
            return Enumerable.Empty<string>();
        }

        // The rules stand where Validator reads them: on the metadata type when one is declared.
        var type = objectToValidate.GetType();
        return (AttributeHelper.GetAttribute<MetadataAttribute>(type)?.MetadataType ?? type)
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(property => property.IsDefined(typeof(ValueRequiredAttribute), true))
            .Select(property => property.Name)
            .ToList();
    }
}
