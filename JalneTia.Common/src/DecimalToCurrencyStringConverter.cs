using System.Globalization;

namespace JalneTia;

/// <summary>
/// Shows an amount of money in the app's currency format (CurrencyHelper.Format).
/// </summary>
public class DecimalToCurrencyStringConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is decimal amount ? CurrencyHelper.Format(amount) : string.Empty;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
