namespace JalneTia;

/// <summary>
/// Builds the one-line address text shown in lists and handed to maps for directions, such as
/// "1 Main St, Springfield NSW 2000, Australia". Empty parts are left out.
/// </summary>
public static class AddressHelper
{
    public static string GetFormattedStreetAddress(string street, string city, string region, string postalCode, string country)
    {
        return Join(", ", street, city, Join(" ", region, postalCode), country);
    }

    public static string GetFormattedPostalAddress(string street, string city, string region, string postalCode, string country)
    {
        return GetFormattedStreetAddress(street, city, region, postalCode, country);
    }

    /// <summary>
    /// Looks the place up first when the address asks for it; the text found wins over the parts.
    /// </summary>
    public static async Task<string> GetFormattedAddressAsync(GeoAddress geoAddress)
    {
        var address = await geoAddress.GetUpdatedGeoAddress();
        return string.IsNullOrWhiteSpace(address.FormattedAddress)
            ? GetFormattedStreetAddress(address.Street, address.City, address.Region, address.PostalCode, address.Country)
            : address.FormattedAddress;
    }

    private static string Join(string separator, params string[] parts)
    {
        return string.Join(separator, parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
    }
}
