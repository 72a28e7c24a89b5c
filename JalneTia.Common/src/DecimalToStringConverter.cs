using System.Globalization;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

/// <summary>
/// Formats a decimal for display with the format string given as the converter parameter (for
/// example "{0:#,##0.00}"); without a parameter the number is shown as it is. Null gives an empty
/// string.
/// </summary>
public class DecimalToStringConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is null)
        {
            return string.Empty;
        }

        return string.Format(culture ?? CultureInfo.CurrentCulture, parameter as string ?? "{0}", System.Convert.ToDecimal(value));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return decimal.TryParse(value as string, NumberStyles.Number, culture ?? CultureInfo.CurrentCulture, out var result) ? result : null;
    }

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
