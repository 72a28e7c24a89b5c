using System.Globalization;

namespace JalneTia;

/// <summary>
/// Shows the sell price a pricing level (the bound PriceGroupEntity) gives the product of the
/// price list item page passed as the parameter, worked out as ProductPriceHelper prices it, in
/// the product's own tax method. Without a level, page product or tax rate it shows nothing.
/// </summary>
public class ProductMarkupPriceConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var product = (parameter as PriceListItemView)?.ViewModel?.Product;
        if (value is not PriceGroupEntity priceGroup || product?.TaxRate == null)
        {
            return string.Empty;
        }

        return CurrencyHelper.Format(ProductPriceHelper.GetProductPrice(product, priceGroup, product.TaxRate.Rate, product.TaxCalculationMethodId));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
