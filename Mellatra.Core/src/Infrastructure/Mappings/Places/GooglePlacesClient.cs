/*
 * Turns typed address text into place predictions and a chosen prediction into a structured
 * address, using the injected autocomplete and details API clients. SearchForAddressAsync builds
 * an autocomplete request from the request's query, country, language and session token, then maps
 * each prediction to an AutoCompleteAddressResult whose Reference holds the place id.
 * GetAddressDetailRequestAsync sends that Reference back as the PlaceId of a details request and
 * flattens the returned address components into a PlaceGeoAddress by component type. Both paths
 * share the language conversion and the session token fallback, and the class keeps no state
 * between calls beyond its injected dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GoogleApi;
using GoogleApi.Entities.Common;
using GoogleApi.Entities.Common.Enums;
using GoogleApi.Entities.Places.AutoComplete.Request;
using GoogleApi.Entities.Places.Details.Request;
using GoogleApi.Interfaces.Places;
using Mellatra.Core.Extensions;
using Mellatra.Core.Infrastructure.Configurations.Interfaces;
using Mellatra.Core.Infrastructure.Mappings.Places.Interfaces;
using Mellatra.Core.Infrastructure.Mappings.Places.Requests;
using JalneTia.Common.Infrastructure.Mappings.Places.Models;

namespace Mellatra.Core.Infrastructure.Mappings.Places
{
    /// <summary>
    /// Wraps the Places autocomplete and details endpoints and maps their results into the app's
    /// own address models.
    /// </summary>
    public class GooglePlacesClient : IGooglePlacesClient
    {
        /// <summary>
        /// The map key is read from this provider on every request rather than cached at
        /// construction.
        /// </summary>
        private readonly ISettingsProvider _settingsProvider;
        private readonly IAutoCompleteApi _autoCompleteApi;
        private readonly IDetailsApi _placeDetailsApi;

        /// <summary>
        /// No argument is checked here, so a null dependency only surfaces as an exception on the
        /// first call that uses it.
        /// </summary>
        public GooglePlacesClient(ISettingsProvider settingsProvider,
            IAutoCompleteApi autoCompleteApi,
            IDetailsApi placeDetailsApi)
        {
            _settingsProvider = settingsProvider;
            _autoCompleteApi = autoCompleteApi;
            _placeDetailsApi = placeDetailsApi;
        }

        /// <summary>
        /// A fresh token is used whenever the caller supplies none, so such calls are never grouped
        /// into one shared session.
        /// </summary>
        public string GenerateSessionToken() => Guid.NewGuid().ToString();

        /// <summary>
        /// Any code that fails to parse as a Language value falls back to English instead of
        /// throwing.
        /// </summary>
        public Language ConvertLanguageCodeToGoogleLanguage(string languageCode)
        {
            try
            {
                // Parsing is left to the ToEnum extension; any exception it throws, for whatever
                // input, is swallowed by the bare catch below.
                return languageCode.ToEnum<Language>();
            }
            catch
            {
                return Language.English;
            }
        }

        /// <summary>
        /// Results are restricted to the single country in the request; the prediction's main text
        /// becomes the short address.
        /// </summary>
        public async Task<List<AutoCompleteAddressResult>> SearchForAddressAsync(SearchForAddressRequest request)
        {
            var languageCode = request.LanguageCode;
            // When the code cannot be converted, the request still goes out, but in English rather
            // than failing.
            var googleLanguageCode = ConvertLanguageCodeToGoogleLanguage(languageCode);

            // Components holds exactly one pair, so CountryCode is passed through as given and
            // only one country can be targeted per search.
            var googlePlacesRequest = new PlacesAutoCompleteRequest
            {
                Key = _settingsProvider.GoogleMapKey,
                Input = request.QueryText,
                Components = new KeyValuePair<Component, string>[] { new KeyValuePair<Component, string>(Component.Country, request.CountryCode) },
                SessionToken = request.QuerySessionToken ?? GenerateSessionToken(),
                Language = googleLanguageCode
            };

            // Autocomplete needs the caller to reuse the same QuerySessionToken across keystrokes
            // and the later details call for them to share one session; leaving it null gives each
            // call its own new token.
            var queryResult = await QueryAutoCompleteAsync(googlePlacesRequest);
            // StructuredFormatting may be absent, in which case ShortAddress is null while
            // FormattedAddress still carries the full Description; Reference keeps the place id
            // needed later by GetAddressDetailRequestAsync.
            return queryResult
                .Select(r =>
                    new AutoCompleteAddressResult
                    {
                        ShortAddress = r.StructuredFormatting?.MainText,
                        FormattedAddress = r.Description,
                        Reference = r.PlaceId
                    })
                .ToList();
        }

        /// <summary>
        /// Returns null when the service gives no result; a missing geometry yields 0,0 coordinates
        /// rather than null.
        /// </summary>
        public async Task<PlaceGeoAddress> GetAddressDetailRequestAsync(GetAddressDetailRequest request)
        {
            var languageCode = request.LanguageCode;
            var googleLanguageCode = ConvertLanguageCodeToGoogleLanguage(languageCode);

            // PlaceId comes from request.Reference, so callers are expected to pass the Reference
            // taken from a SearchForAddressAsync result.
            var googleDetailsRequest = new PlacesDetailsRequest
            {
                Key = _settingsProvider.GoogleMapKey,
                PlaceId = request.Reference,
                SessionToken = request.QuerySessionToken ?? GenerateSessionToken(),
                Language = googleLanguageCode
            };

            // The response object itself must be non-null; only its Result may be missing, and
            // that case is handled just below.
            var detailResult = await QueryDetailAsync(googleDetailsRequest);
            // Read with null-propagation before the null check, so this line is safe even when the
            // result is absent.
            var geoLocation = detailResult?.Geometry?.Location;
            // Returning here skips all component parsing, so callers must check for null before
            // reading any address field.
            if (detailResult == null) return null;

            // A missing component list becomes empty, so each lookup below just yields null.
            var addressComponents = detailResult.AddressComponents?.ToArray() ?? Array.Empty<AddressComponent>();

            // Each field takes the first component carrying that type; a component with several
            // types can fill several fields.
            var postalCode = GetAddressComponentWithType(addressComponents, AddressComponentType.PostalCode);
            // Each lookup scans the whole component array on its own, so the order of these lines
            // has no effect on the result.
            var postalCodePrefix = GetAddressComponentWithType(addressComponents, AddressComponentType.PostalCodePrefix);
            var postalCodeSuffix = GetAddressComponentWithType(addressComponents, AddressComponentType.PostalCodeSuffix);
            var country = GetAddressComponentWithType(addressComponents, AddressComponentType.Country);
            var administrativeAreaLevel1 = GetAddressComponentWithType(addressComponents, AddressComponentType.AdministrativeAreaLevel1);
            var administrativeAreaLevel2 = GetAddressComponentWithType(addressComponents, AddressComponentType.AdministrativeAreaLevel2);
            var administrativeAreaLevel3 = GetAddressComponentWithType(addressComponents, AddressComponentType.AdministrativeAreaLevel3);
            var administrativeAreaLevel4 = GetAddressComponentWithType(addressComponents, AddressComponentType.AdministrativeAreaLevel4);
            var administrativeAreaLevel5 = GetAddressComponentWithType(addressComponents, AddressComponentType.AdministrativeAreaLevel5);
            var sublocalityLevel1 = GetAddressComponentWithType(addressComponents, AddressComponentType.SubLocalityLevel1);
            var sublocalityLevel2 = GetAddressComponentWithType(addressComponents, AddressComponentType.SubLocalityLevel2);
            var sublocalityLevel3 = GetAddressComponentWithType(addressComponents, AddressComponentType.SubLocalityLevel3);
            var sublocalityLevel4 = GetAddressComponentWithType(addressComponents, AddressComponentType.SubLocalityLevel4);
            var sublocalityLevel5 = GetAddressComponentWithType(addressComponents, AddressComponentType.SubLocalityLevel5);
            // Locality and PostalTown are looked up separately; a component tagged with both types
            // fills both fields with the same name.
            var locality = GetAddressComponentWithType(addressComponents, AddressComponentType.Locality);
            var subpremise = GetAddressComponentWithType(addressComponents, AddressComponentType.SubPremise);
            var postalTown = GetAddressComponentWithType(addressComponents, AddressComponentType.PostalTown);
            var route = GetAddressComponentWithType(addressComponents, AddressComponentType.Route);
            var streetNumber = GetAddressComponentWithType(addressComponents, AddressComponentType.StreetNumber);
            var streetAddress = GetAddressComponentWithType(addressComponents, AddressComponentType.StreetAddress);

            // Only LongName is copied from each component; ShortName is not used, and
            // FormattedAddress and Vicinity are copied as returned, possibly null.
            return new PlaceGeoAddress
            {
                FormattedAddress = detailResult.FormattedAddress,
                Longitude = geoLocation?.Longitude ?? 0,
                Latitude = geoLocation?.Latitude ?? 0,
                PostalCode = postalCode?.LongName,
                PostalCodePrefix = postalCodePrefix?.LongName,
                PostalCodeSuffix = postalCodeSuffix?.LongName,
                Country = country?.LongName,
                AdministrativeAreaLevel1 = administrativeAreaLevel1?.LongName,
                AdministrativeAreaLevel2 = administrativeAreaLevel2?.LongName,
                AdministrativeAreaLevel3 = administrativeAreaLevel3?.LongName,
                AdministrativeAreaLevel4 = administrativeAreaLevel4?.LongName,
                AdministrativeAreaLevel5 = administrativeAreaLevel5?.LongName,
                SubLocalityLevel1 = sublocalityLevel1?.LongName,
                SubLocalityLevel2 = sublocalityLevel2?.LongName,
                SubLocalityLevel3 = sublocalityLevel3?.LongName,
                SubLocalityLevel4 = sublocalityLevel4?.LongName,
                SubLocalityLevel5 = sublocalityLevel5?.LongName,
                Locality = locality?.LongName,
                Subpremise = subpremise?.LongName,
                PostalTown = postalTown?.LongName,
                Route = route?.LongName,
                StreetNumber = streetNumber?.LongName,
                StreetAddress = streetAddress?.LongName,
                Vicinity = detailResult.Vicinity
            };
        }

        /// <summary>
        /// Assumes a non-null response; a null response would throw when reading Predictions.
        /// </summary>
        private async Task<IEnumerable<GoogleApi.Entities.Places.Common.Prediction>> QueryAutoCompleteAsync(PlacesAutoCompleteRequest placesAutoCompleteRequest)
        {
            // The request object is passed to the library unchanged, including the key and the
            // session token set by the caller method.
            var predictionsResponse = await _autoCompleteApi.QueryAsync(placesAutoCompleteRequest);
            // Predictions is returned as is; if it were null, the Select in SearchForAddressAsync
            // would throw.
            return predictionsResponse.Predictions;
        }

        private async Task<GoogleApi.Entities.Places.Common.PlaceResult> QueryDetailAsync(PlacesDetailsRequest detailsRequest)
        {
            // As with the autocomplete call, a null response here would throw when reading Result.
            var placeDetailsResponse = await _placeDetailsApi.QueryAsync(detailsRequest);
            return placeDetailsResponse.Result;
        }

        /// <summary>
        /// Components whose type list is null never match.
        /// </summary>
        private AddressComponent GetAddressComponentWithType(AddressComponent[] components, AddressComponentType componentType)
        {
            // For example, a component with types Locality and Political matches a Locality
            // lookup; when nothing matches, FirstOrDefault yields null and the caller's ?.LongName
            // turns that field into null.
            return components.FirstOrDefault(component => component.Types?.Any(type => type == componentType) ?? false);
        }
    }
}
