namespace JalneTia;

/// <summary>
/// Finds the members a screen must mark as required: the public properties of the validated object
/// that carry ValueRequiredAttribute.
/// </summary>
public static class MandatoryFieldChecker
{
    public static IEnumerable<string> GetMandatoryFields(object objectToValidate)
    {
        if (objectToValidate is null)
        {
            return Enumerable.Empty<string>();
        }

        return objectToValidate.GetType()
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(property => property.IsDefined(typeof(ValueRequiredAttribute), true))
            .Select(property => property.Name)
            .ToList();
    }
}
