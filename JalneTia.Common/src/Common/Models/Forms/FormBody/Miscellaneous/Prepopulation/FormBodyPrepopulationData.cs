using System.Globalization;

namespace JalneTia.Common.Models.Forms.FormBody.Miscellaneous.Prepopulation;

/// <summary>
/// Looks up the values a new form is prefilled with. A prepopulation key is a dotted property path
/// read from the form first (for example "Job.JobNumber" or "Job.Customer.Name") and, when the form
/// has no property of that first name, from the app context (for example "StaffMember.FullName").
/// A key that names nothing, or a path that meets null, gives null.
/// </summary>
public class FormBodyPrepopulationData
{
    private readonly FormEntity _form;

    public FormBodyPrepopulationData(FormEntity form)
    {
        _form = form;
    }

    public string GetPrepopulationData(string key)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            return null;
        }

        var path = key.Split('.', StringSplitOptions.TrimEntries);
        var value = FindProperty(_form, path[0]) != null ? ReadPath(_form, path) : ReadPath(AppContext.Current, path);

        return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.CurrentCulture) : value?.ToString();
    }

    private static object ReadPath(object source, string[] path)
    {
        var current = source;
        foreach (var name in path)
        {
            var property = FindProperty(current, name);
            if (property == null)
            {
                return null;
            }

            current = property.GetValue(current);
        }

        return current;
    }

    private static PropertyInfo FindProperty(object source, string name)
    {
        return source?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
    }
}
