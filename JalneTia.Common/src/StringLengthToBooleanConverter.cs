using System.Globalization;

namespace JalneTia;

/// <summary>
/// True when the bound text holds at least MinimumLength characters.
/// </summary>
public class StringLengthToBooleanConverter : IValueConverter
{
    public int MinimumLength { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return ((value as string)?.Length ?? 0) >= MinimumLength;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
