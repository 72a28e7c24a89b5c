using System.Globalization;

namespace JalneTia;

/// <summary>
/// Under a billing rate's range: how many pricing levels it has ("1 Pricing level",
/// "3 Pricing levels"); none shows nothing.
/// </summary>
public class WorkTypeRateCountToStringConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
    {
        int count when count > 1 => $"{count} {AppStrings.BillingRatePricingLevels}",
        1 => $"1 {AppStrings.PricingLevel}",
        _ => string.Empty
    };

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
