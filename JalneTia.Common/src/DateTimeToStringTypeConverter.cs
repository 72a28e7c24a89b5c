using System.Globalization;

namespace JalneTia;

/// <summary>
/// Formats a date with DateTimeHelper in the DateTimeFormat given as converter parameter (Date when
/// none is given); null becomes an empty string.
/// </summary>
public class DateTimeToStringTypeConverter : IValueConverter, ITypeConverter
{
    public DateTimeFormat Format { get; set; } = DateTimeFormat.Date;

    public DateTimeToStringTypeConverter()
    {
    }

    public DateTimeToStringTypeConverter(DateTimeFormat format)
    {
        Format = format;
    }

    public object Convert(object value) => Convert(value, Format);

    public object ConvertBack(object value) => throw new NotSupportedException();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Convert(value, parameter is DateTimeFormat format ? format : Format);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    private static object Convert(object value, DateTimeFormat format)
    {
        return value is DateTime dateTime ? DateTimeHelper.Format(dateTime, format) : "";
    }
}
