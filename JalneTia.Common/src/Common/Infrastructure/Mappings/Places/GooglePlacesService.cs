/*
 * Backs address autocomplete and lookup with a Google Places client. Start creates a session token
 * and Stop clears it; while set, the token is attached to every prediction, search and detail
 * request, so calls between Start and Stop share one token. Each request takes the country and
 * language codes from the system options. Failures are reported through the exception service and
 * become an empty list or null instead of propagating.
 */
using System.Text;
using Mellatra.Core;
using Mellatra.Core.Application.SystemOptions.Interfaces;
using Mellatra.Core.Infrastructure.Mappings.Places.Interfaces;
using Mellatra.Core.Infrastructure.Mappings.Places.Requests;

namespace JalneTia.Common.Infrastructure.Mappings.Places;

public class GooglePlacesService : IGooglePlacesService
{
    /// <summary>
    /// Queries shorter than this many characters return an empty list without contacting the
    /// service.
    /// </summary>
    private const int MinimumQueryLength = 3;

    private readonly IGooglePlacesClient _placesClient;
    private readonly ISystemOptionsService _systemOptionsService;

    private readonly IExceptionService _exceptionService;

    /// <summary>
    /// Null before Start is called and again after Stop; requests sent then carry a null token.
    /// </summary>
    private string QuerySessionToken { get; set; }

    public GooglePlacesService(
        IGooglePlacesClient placesClient,
        ISystemOptionsService systemOptionsService,
        IExceptionService exceptionService
    )
    {
        _placesClient = placesClient;
        _systemOptionsService = systemOptionsService;
        _exceptionService = exceptionService;
    }

    public void Start()
    {
        QuerySessionToken = _placesClient.GenerateSessionToken();
    }

    public void Stop()
    {
        QuerySessionToken = null;
    }

    /// <summary>
    /// Returns only the formatted address strings of the matches, suited to a plain suggestion
    /// list.
    /// </summary>
    public async Task<List<string>> GetPlacesPredictionListAsync(string text)
    {
        try
        {
            // E.g. "ab" (length 2) or "   " returns [] at once; "abc" is the shortest text that is
            // sent.
            if (string.IsNullOrWhiteSpace(text) || text.Length < MinimumQueryLength)
            {
                return [];
            }

            // System options are fetched on every call; a response with null Data throws here and
            // ends in the catch block with an empty list.
            var systemOptionsResponse = await _systemOptionsService.GetSystemOptionsAsync();

            var countryCode = systemOptionsResponse.Data.CountryCode;
            var languageCode = systemOptionsResponse.Data.SystemLanguageCode;

            var addresses = await _placesClient.SearchForAddressAsync(new SearchForAddressRequest
            {
                CountryCode = countryCode,
                LanguageCode = languageCode,
                QueryText = text,
                QuerySessionToken = QuerySessionToken
            });

            var addressStrings = addresses.Select(r => r.FormattedAddress).ToList();

            return addressStrings;
        }
        catch (Exception ex)
        {
            _exceptionService.SendExceptionInBackground(ex);
            return [];
        }
    }

    public async Task<List<GeoAddress>> SearchForAddressAsync(string text)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(text) || text.Length < MinimumQueryLength)
            {
                return [];
            }

            var systemOptionsResponse = await _systemOptionsService.GetSystemOptionsAsync();

            var countryCode = systemOptionsResponse.Data.CountryCode;
            var languageCode = systemOptionsResponse.Data.SystemLanguageCode;

            var addresses = await _placesClient.SearchForAddressAsync(new SearchForAddressRequest
            {
                CountryCode = countryCode,
                LanguageCode = languageCode,
                QueryText = text,
                QuerySessionToken = QuerySessionToken
            });

            // Results carry only the reference and address text; country, city, postal code and
            // location stay unset, and ShouldRetrievePlaceInfo is set to true on each.
            var geoAddresses = addresses
                .Select(r => new GeoAddress
                {
                    PlaceId = r.Reference,
                    ShortAddress = r.ShortAddress,
                    FormattedAddress = r.FormattedAddress,
                    ShouldRetrievePlaceInfo = true
                })
                .ToList();

            return geoAddresses;
        }
        catch (Exception ex)
        {
            _exceptionService.SendExceptionInBackground(ex);
            return [];
        }
    }

    /// <summary>
    /// placeId is sent as the request's Reference, matching the PlaceId that SearchForAddressAsync
    /// fills from each result's Reference.
    /// </summary>
    public async Task<GeoAddress> GetPlaceAsync(string placeId, string formattedAddress)
    {
        try
        {
            var systemOptionsResponse = await _systemOptionsService.GetSystemOptionsAsync();

            var countryCode = systemOptionsResponse.Data.CountryCode;
            var languageCode = systemOptionsResponse.Data.SystemLanguageCode;

            var place = await _placesClient.GetAddressDetailRequestAsync(new GetAddressDetailRequest
            {
                CountryCode = countryCode,
                LanguageCode = languageCode,
                Reference = placeId,
                QuerySessionToken = QuerySessionToken
            });

            // A missing place returns null rather than a partially filled address.
            if (place == null)
            {
                return null;
            }

            var geoAddress = MapToGeoAddress(placeId, formattedAddress, place);

            return geoAddress;
        }
        catch (Exception ex)
        {
            _exceptionService.SendExceptionInBackground(ex);
            return null;
        }
    }

    /// <summary>
    /// City takes the first non-null of sub-locality, locality and postal town, and the postal code
    /// falls back to its prefix; the caller's formatted address wins over the place's unless it is
    /// null or empty.
    /// </summary>
    private GeoAddress MapToGeoAddress(string placeId, string originalFormattedAddress, Models.PlaceGeoAddress place)
    {
        var country = place.Country;
        var region = place.AdministrativeAreaLevel1;
        var city = place.SubLocalityLevel1 ?? place.Locality ?? place.PostalTown;
        var postalCode = place.PostalCode ?? place.PostalCodePrefix;
        var street = GetStreetName(place);

        var geoAddress = new GeoAddress
        {
            PlaceId = placeId,
            ShortAddress = place.Vicinity,
            FormattedAddress = string.IsNullOrEmpty(originalFormattedAddress)
                ? place.FormattedAddress
                : originalFormattedAddress,
            Country = country,
            Region = region,
            City = city,
            PostalCode = postalCode,
            Street = street,
            Location = new GeoLocation
            {
                Latitude = place.Latitude,
                Longitude = place.Longitude
            }
        };

        return geoAddress;
    }

    /// <summary>
    /// Builds "subpremise/number route", dropping empty parts, and returns an empty string when
    /// there is no route. E.g. subpremise 4, number 12, route Main St gives "4/12 Main St"; with no
    /// number it gives "4/Main St".
    /// </summary>
    private string GetStreetName(Models.PlaceGeoAddress place)
    {
        if (place == null)
        {
            return string.Empty;
        }

        var route = place.Route;

        if (string.IsNullOrEmpty(route))
        {
            return string.Empty;
        }

        var stringBuilder = new StringBuilder();

        var finalStreetNameAndNumber = string.IsNullOrEmpty(place.StreetNumber) ? route : $"{place.StreetNumber} {route}";

        if (!string.IsNullOrEmpty(place.Subpremise))
        {
            stringBuilder.Append($"{place.Subpremise}/");
        }

        stringBuilder.Append($"{finalStreetNameAndNumber}");

        var streetName = stringBuilder.ToString();

        return streetName;
    }
}
