/*
 * Converts a Google Places Place into the app's GeoAddress by picking address components by type
 * name. Region, city, country, postal code and street all go through one lookup helper, which
 * returns an empty string when the place or the component is missing. City and postal code fall
 * back through alternative component types in a fixed order. The street line is built from the
 * route, street number and subpremise.
 */
using System;
using System.Linq;
using Android.Gms.Common.Apis;
using Android.Gms.Tasks;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Google.Places;
using Java.Lang;
using Android.Gms.Common;
using Android.Gms.Location;

namespace JalneTia
{
    public class GeoAddressHelper
    {
        /// <summary>
        /// Component type names, matched case-insensitively against each component's list of types.
        /// </summary>
        private const string AdministrativeAreaLevel1 = "ADMINISTRATIVE_AREA_LEVEL_1";
        private const string SublocalityLevel1 = "SUBLOCALITY_LEVEL_1";
        private const string Locality = "LOCALITY";
        private const string PostalTown = "POSTAL_TOWN";
        private const string Country = "COUNTRY";
        private const string PostalCode = "POSTAL_CODE";
        private const string PostalCodePrefix = "POSTAL_CODE_PREFIX";
        private const string Route = "ROUTE";
        private const string Subpremise = "SUBPREMISE";
        private const string StreetNumber = "STREET_NUMBER";
        
      public GeoAddress ToGeoAddress(Google.Places.Place place)
      {
          var region = GetElementFromPlaceAddressComponent(place, AdministrativeAreaLevel1);
          // City prefers the sublocality, then the locality, then the postal town; the first
          // non-empty value wins.
          var city = GetElementFromPlaceAddressComponent(place, SublocalityLevel1);

          if (string.IsNullOrEmpty(city))
          {
              city = GetElementFromPlaceAddressComponent(place, Locality);
          }

          if (string.IsNullOrEmpty(city))
          {
              city = GetElementFromPlaceAddressComponent(place, PostalTown);
          }

          var country = GetElementFromPlaceAddressComponent(place, Country);
          var postalCode = GetElementFromPlaceAddressComponent(place, PostalCode);
          // The postal code prefix is used only when there is no full postal code.
          if (string.IsNullOrEmpty(postalCode))
          {
              postalCode = GetElementFromPlaceAddressComponent(place, PostalCodePrefix);
          }
          var route = GetElementFromPlaceAddressComponent(place, Route);
          var location = new GeoLocation
          {
              Longitude = place.LatLng.Longitude,
              Latitude = place.LatLng.Latitude
          };

          var shouldReplaceStreetName = false;
          try
          {
              // The flag is set when the place itself is a route, or when it is a street address
              // that also has a route component.
              shouldReplaceStreetName = place.Types.Contains(Google.Places.Place.Type.Route) ||
                                        (place.Types.Contains(Google.Places.Place.Type.StreetAddress) &&
                                         !string.IsNullOrEmpty(route));
          }
          catch
          {
              shouldReplaceStreetName = false;
          }
          
          var address = new GeoAddress
          {
              City = city,
              Country = country,
              FormattedAddress = place.Address,
              PostalCode = postalCode,
              Region = region,
              Street = GetStreetName(place),
              Location = location,
              ShouldReplaceStreetName = shouldReplaceStreetName
          };
          return address;
      }

      public string GetElementFromPlaceAddressComponent(Place place, string placeType)
      {
          if (place == null)
          {
              return string.Empty;
          }
          // The first component whose types include the given name is used, and its Name is
          // returned. For example, a lookup for LOCALITY matches a component typed "locality",
          // since case is ignored.
          var element = place.AddressComponents.AsList().FirstOrDefault(component =>
              component.Types.Any(t => t.Equals(placeType, StringComparison.InvariantCultureIgnoreCase)));

          if (element == null)
          {
              return string.Empty;
          }

          return element.Name;
      }

      /// <summary>
      /// Builds the street line. For example, route "Main St", number "12" and subpremise "3" give
      /// "3/12 Main St". Without a route the result is empty. A subpremise is added only when there
      /// is a street number, so "3" with no number gives just "Main St".
      /// </summary>
      public string GetStreetName(Place place)
      {
          if (place == null)
          {
              return string.Empty;
          }
          var route = GetElementFromPlaceAddressComponent(place, Route);
          if (string.IsNullOrEmpty(route))
          {
              return string.Empty;
          }

          var subpremise = GetElementFromPlaceAddressComponent(place, Subpremise);
          var streetNumber = GetElementFromPlaceAddressComponent(place, StreetNumber);
          var street = route;
          if (!string.IsNullOrEmpty(streetNumber))
          {
              street = streetNumber + " " + route;
          }

          if (!string.IsNullOrEmpty(subpremise) && !string.IsNullOrEmpty(streetNumber))
          {
              street = subpremise + "/" + street;
          }

          return street;
      }
    }
}
