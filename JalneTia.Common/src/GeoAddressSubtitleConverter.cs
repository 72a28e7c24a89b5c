using System.Globalization;

namespace JalneTia;

/// <summary>
/// Subtitle of an address search result: the rest of the address after its short form, taken
/// from the formatted address, else built from city, region, postal code and country.
/// </summary>
public class GeoAddressSubtitleConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not GeoAddress address)
            return string.Empty;

        var formatted = address.FormattedAddress ?? string.Empty;
        if (!string.IsNullOrEmpty(address.ShortAddress) && formatted.StartsWith(address.ShortAddress, StringComparison.Ordinal))
        {
            formatted = formatted.Substring(address.ShortAddress.Length).TrimStart(',', ' ');
        }

        return formatted.Length > 0
            ? formatted
            : string.Join(", ", new[] { address.City, address.Region, address.PostalCode, address.Country }.Where(part => !string.IsNullOrWhiteSpace(part)));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
