/*
 * Picks one of two colours set on the converter from a bound value, so a view can colour itself by
 * a flag; converting back is not supported.
 */
using System.Globalization;

namespace JalneTia;

/// <summary>
/// EnabledColor for true, DisabledColor for anything else.
/// </summary>
public class BooleanToColorConverter : IValueConverter
{
    /// <summary>
    /// Both colours stay null until set, so an unset one gives null.
    /// </summary>
    public Color EnabledColor { get; set; }
    public Color DisabledColor { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool b && b ? EnabledColor : DisabledColor;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
