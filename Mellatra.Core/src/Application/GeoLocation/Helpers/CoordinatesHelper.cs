/*
 * Picks a default coordinate for a country, and checks or builds coordinates, treating null or NaN
 * values as missing.
 */
using Mellatra.Core.Domain.Countries;
using Mellatra.Core.Application.GeoLocation.Models;
using Mellatra.Core.Application.GeoLocation.Constants;

namespace Mellatra.Core.Application.GeoLocation.Helpers;

public static class CoordinatesHelper
{
    public static Coordinates GetDefaultCoordinates(int countryId)
    {
        if (CommonCountryCoordinates.Coordinates.TryGetValue(countryId, out var coordinates))
        {
            return coordinates;
        }

        // Any id not in the table, such as a country missing from CommonCountryCoordinates, gets
        // the United States entry.
        return CommonCountryCoordinates.Coordinates[CommonCountries.UnitedStates];
    }

    public static bool HasValue(this Coordinates coordinates)
    {
        // double.NaN.Equals(double.NaN) is true, so Equals detects NaN here where == would not.
        return coordinates is not null && !coordinates.Latitude.Equals(double.NaN) && !coordinates.Longitude.Equals(double.NaN);
    }

    public static Coordinates? GetCoordinates(double? latitude, double? longitude)
    {
        // If either value is null or NaN the result is null, so a coordinate is never built from
        // only one usable value.
        if(latitude is null || (latitude is not null && double.IsNaN(latitude.Value)) || longitude is null || (longitude is not null && double.IsNaN(longitude.Value)))
        {
            return null;
        }

        return new Coordinates()
        {
            Latitude = latitude.Value,
            Longitude = longitude.Value
        };
    }
}
