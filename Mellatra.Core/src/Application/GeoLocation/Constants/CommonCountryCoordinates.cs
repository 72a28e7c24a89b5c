/*
 * Maps CommonCountries ids to one fallback coordinate for each of eight countries.
 * CoordinatesHelper.GetDefaultCoordinates reads it when it needs a default position for a country.
 */
using Mellatra.Core.Domain.Countries;
using Mellatra.Core.Application.GeoLocation.Models;

namespace Mellatra.Core.Application.GeoLocation.Constants;

public class CommonCountryCoordinates
{
    /// <summary>
    /// GetDefaultCoordinates falls back to the UnitedStates entry for any id not listed here, so
    /// that entry must stay present or lookups of unknown countries throw.
    /// </summary>
    public static readonly Dictionary<int, Coordinates> Coordinates = new()
    {
        {CommonCountries.NewZealand,new Coordinates(){Latitude = -41.2865,Longitude = 174.7762}},
        {CommonCountries.Australia,new Coordinates(){Latitude = -35.2809,Longitude = 149.1300 }},
        {CommonCountries.UnitedKingdom,new Coordinates(){Latitude = 51.5074,Longitude = -0.1278 }},
        {CommonCountries.UnitedStates,new Coordinates(){Latitude = 38.9072,Longitude = -77.0369 }},
        {CommonCountries.Canada,new Coordinates(){Latitude = 45.4215,Longitude = -75.6972 }},
        {CommonCountries.SouthAfrica,new Coordinates(){Latitude = -25.7461,Longitude = 28.1881 }},
        {CommonCountries.France,new Coordinates(){Latitude = 48.8566,Longitude = 2.3522} },
        {CommonCountries.Ireland,new Coordinates(){Latitude = 53.3498,Longitude = -6.2603} }
    };
}
