using System.Globalization;

namespace JalneTia;

/// <summary>
/// True when at least one bound value is true; false when there are no values.
/// </summary>
public class EitherTrueMultiConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        return values is { Length: > 0 } && values.Any(value => value is bool b && b);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
