/*
 * Shared fields for address lookups: a query session token, a country code and a language code.
 */
namespace Mellatra.Core.Infrastructure.Mappings.Places.Requests.Base
{
    public class BaseAddressQueryRequest
    {
        public string QuerySessionToken { get; set; }

        public string CountryCode { get; set; }

        public string LanguageCode { get; set; }
    }
}
