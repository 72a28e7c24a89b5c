/*
 * Turns a value into its ToString text, with an empty string for null; converting back is
 * unsupported.
 */
using System;

namespace JalneTia;

public class ObjectToStringTypeConverter : ITypeConverter
{
    public object Convert(object value)
    {
        if (value is null)
        {
            return "";
        }

        return value.ToString();
    }

    public object ConvertBack(object value)
    {
        throw new NotSupportedException();
    }
}
