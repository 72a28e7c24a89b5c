using System;
using System.Globalization;

namespace JalneTia;

/// <summary>
/// Formats a decimal with FormatString (set by the derived converters); null becomes an empty
/// string. ConvertBack parses the text in the current culture, giving null when it is no number.
/// </summary>
public class DecimalToStringTypeConverter : ITypeConverter
{
    public string FormatString { get; set; } = "{0}";

    public object Convert(object value)
    {
        if (value is null)
        {
            return "";
        }

        return string.Format(CultureInfo.CurrentCulture, FormatString, System.Convert.ToDecimal(value));
    }

    public object ConvertBack(object value)
    {
        return decimal.TryParse(value as string, NumberStyles.Number, CultureInfo.CurrentCulture, out var result) ? result : null;
    }
}
