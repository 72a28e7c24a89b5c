// Stand-in for the GoogleApi package's Places autocomplete and details client, which is not served
// here and whose service is not reachable. It answers from the places it holds (PlaceStore), which
// the host fills from a JSON file named by GOOGLE_PLACES_DATA or through PlaceStore.Add.
using System.Runtime.Serialization;
using System.Text.Json;
using GoogleApi.Entities.Common;
using GoogleApi.Entities.Common.Enums;
using GoogleApi.Entities.Places.AutoComplete.Request;
using GoogleApi.Entities.Places.Common;
using GoogleApi.Entities.Places.Details.Request;
using GoogleApi.Interfaces.Places;
using Microsoft.Extensions.DependencyInjection;

namespace GoogleApi
{
    /// <summary>
    /// The places this stand-in knows; searches and detail lookups read them.
    /// </summary>
    public static class PlaceStore
    {
        private static readonly List<PlaceResult> _places = Load();

        public static IReadOnlyList<PlaceResult> Places => _places;

        public static void Add(PlaceResult place)
        {
            lock (_places)
            {
                _places.Add(place);
            }
        }

        private static List<PlaceResult> Load()
        {
            var path = Environment.GetEnvironmentVariable("GOOGLE_PLACES_DATA");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return new List<PlaceResult>();
            }

            return JsonSerializer.Deserialize<List<PlaceResult>>(File.ReadAllText(path)) ?? new List<PlaceResult>();
        }
    }
}

namespace GoogleApi.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// The useSingletons argument is ignored here: both APIs are always registered as
        /// singletons that answer from PlaceStore, and nothing goes over HTTP, unlike the package,
        /// whose clients send their requests to Google's Places service.
        /// </summary>
        public static IServiceCollection AddGoogleApiClients(this IServiceCollection services, bool useSingletons = false)
        {
            services.AddSingleton<IAutoCompleteApi, AutoCompleteApi>();
            services.AddSingleton<IDetailsApi, DetailsApi>();
            return services;
        }
    }
}

namespace GoogleApi.Entities.Common.Enums
{
    public enum Language
    {
        [EnumMember(Value = "en")] English,
        [EnumMember(Value = "en-AU")] EnglishAustralian,
        [EnumMember(Value = "en-GB")] EnglishGreatBritain,
        [EnumMember(Value = "fr")] French,
        [EnumMember(Value = "de")] German,
        [EnumMember(Value = "es")] Spanish,
        [EnumMember(Value = "nl")] Dutch
    }

    public enum Component
    {
        Country,
        PostalCode,
        Route,
        Locality,
        AdministrativeArea
    }

    public enum AddressComponentType
    {
        StreetAddress, StreetNumber, Route, SubPremise, Locality, PostalTown, Country,
        PostalCode, PostalCodePrefix, PostalCodeSuffix,
        AdministrativeAreaLevel1, AdministrativeAreaLevel2, AdministrativeAreaLevel3, AdministrativeAreaLevel4, AdministrativeAreaLevel5,
        SubLocalityLevel1, SubLocalityLevel2, SubLocalityLevel3, SubLocalityLevel4, SubLocalityLevel5
    }
}

namespace GoogleApi.Entities.Common
{
    public class AddressComponent
    {
        public string LongName { get; set; }
        public string ShortName { get; set; }
        public IEnumerable<AddressComponentType> Types { get; set; }
    }

    public class Coordinate
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Geometry
    {
        public Coordinate Location { get; set; }
    }
}

namespace GoogleApi.Entities.Places.Common
{
    public class StructuredFormatting
    {
        public string MainText { get; set; }
        public string SecondaryText { get; set; }
    }

    public class Prediction
    {
        public string PlaceId { get; set; }
        public string Description { get; set; }
        public StructuredFormatting StructuredFormatting { get; set; }
    }

    public class PlaceResult
    {
        public string PlaceId { get; set; }
        public string Name { get; set; }
        public string FormattedAddress { get; set; }
        public string Vicinity { get; set; }
        public Geometry Geometry { get; set; }
        public IEnumerable<AddressComponent> AddressComponents { get; set; }
    }
}

namespace GoogleApi.Entities.Places.AutoComplete.Request
{
    public class PlacesAutoCompleteRequest
    {
        public string Key { get; set; }
        public string Input { get; set; }
        public IEnumerable<KeyValuePair<Component, string>> Components { get; set; }
        public string SessionToken { get; set; }
        public Language Language { get; set; }
    }
}

namespace GoogleApi.Entities.Places.AutoComplete.Response
{
    public class PlacesAutoCompleteResponse
    {
        public IEnumerable<Prediction> Predictions { get; set; }
    }
}

namespace GoogleApi.Entities.Places.Details.Request
{
    public class PlacesDetailsRequest
    {
        public string Key { get; set; }
        public string PlaceId { get; set; }
        public string SessionToken { get; set; }
        public Language Language { get; set; }
    }
}

namespace GoogleApi.Entities.Places.Details.Response
{
    public class PlacesDetailsResponse
    {
        public PlaceResult Result { get; set; }
    }
}

namespace GoogleApi.Interfaces.Places
{
    using GoogleApi.Entities.Places.AutoComplete.Response;
    using GoogleApi.Entities.Places.Details.Response;

    public interface IAutoCompleteApi
    {
        Task<PlacesAutoCompleteResponse> QueryAsync(PlacesAutoCompleteRequest request, CancellationToken cancellationToken = default);
    }

    public interface IDetailsApi
    {
        Task<PlacesDetailsResponse> QueryAsync(PlacesDetailsRequest request, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Predicts the held places whose address contains the input, within the requested country.
    /// </summary>
    public class AutoCompleteApi : IAutoCompleteApi
    {
        /// <summary>
        /// Key, SessionToken, Language and the token are ignored in this stub. A prediction is any
        /// held place whose FormattedAddress contains Input, ignoring case: "main st" matches "12
        /// Main St, Springfield". The service, by contrast, returns ranked predictions. Only the
        /// Country component filters, by a Country address component's ShortName.
        /// </summary>
        public Task<PlacesAutoCompleteResponse> QueryAsync(PlacesAutoCompleteRequest request, CancellationToken cancellationToken = default)
        {
            var country = request.Components?.Where(c => c.Key == Component.Country).Select(c => c.Value).FirstOrDefault();
            var predictions = PlaceStore.Places
                .Where(p => p.FormattedAddress?.Contains(request.Input ?? string.Empty, StringComparison.OrdinalIgnoreCase) == true)
                .Where(p => string.IsNullOrEmpty(country) || p.AddressComponents?.Any(a => a.Types?.Contains(AddressComponentType.Country) == true
                    && string.Equals(a.ShortName, country, StringComparison.OrdinalIgnoreCase)) == true)
                .Select(p => new Prediction
                {
                    PlaceId = p.PlaceId,
                    Description = p.FormattedAddress,
                    StructuredFormatting = new StructuredFormatting { MainText = p.Vicinity ?? p.Name ?? p.FormattedAddress }
                })
                .ToList();
            return Task.FromResult(new PlacesAutoCompleteResponse { Predictions = predictions });
        }
    }

    public class DetailsApi : IDetailsApi
    {
        /// <summary>
        /// An unknown PlaceId gives a null Result in this stub, with no status or error, unlike the
        /// Places service, which reports a status such as NOT_FOUND.
        /// </summary>
        public Task<PlacesDetailsResponse> QueryAsync(PlacesDetailsRequest request, CancellationToken cancellationToken = default)
        {
            var place = PlaceStore.Places.FirstOrDefault(p => p.PlaceId == request.PlaceId);
            return Task.FromResult(new PlacesDetailsResponse { Result = place });
        }
    }
}
