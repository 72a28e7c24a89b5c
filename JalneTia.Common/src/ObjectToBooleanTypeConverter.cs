/*
 * Turns any value into whether it is non-null; converting back is unsupported.
 */
using System;

namespace JalneTia;

public class ObjectToBooleanTypeConverter : ITypeConverter
{
    public object Convert(object value)
    {
        return value is not null;
    }

    public object ConvertBack(object value)
    {
        throw new NotSupportedException();
    }
}
