using System.Globalization;

namespace JalneTia;

/// <summary>
/// Shows a product's pricing method number (ProductEntity.PricingMethod) as its name from
/// PricingMethod.PricingMethods; an unknown number shows nothing.
/// </summary>
public class PricingMethodConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        PricingMethod.PricingMethods.FirstOrDefault(pm => Equals(pm.Id, value))?.Description ?? string.Empty;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
