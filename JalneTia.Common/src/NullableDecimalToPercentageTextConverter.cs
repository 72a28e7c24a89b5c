/*
 * Formats a decimal as a percentage number without a sign: 0.125 gives "12.5" and 0.5 gives "50".
 * A value that is not a decimal gives null.
 */
using System;

namespace JalneTia;

public class NullableDecimalToPercentageTextConverter : ITypeConverter
{
    public object Convert(object value)
    {
        int multiplier = 100;

        decimal? nullableValue = value as decimal?;
        if (nullableValue.HasValue)
            return string.Format("{0:0.##}", nullableValue * multiplier);

        return null;
    }

    public object ConvertBack(object value)
    {
        throw new NotSupportedException();
    }
}
