using Mellatra.Core.Application.GeoLocation.Models;

namespace Mellatra.Core.Application.GeoLocation.Constants;

/// <summary>
/// Default map centres keyed by country id. The USA entry must stay, because the fallback lookup
/// indexes it directly and would throw without it.
/// </summary>
public class CommonCountryCoordinates
{
    /// <summary>
    /// Shared mutable instances: a caller that changes a returned Coordinates changes the default
    /// for every later lookup.
    /// </summary>
    public static readonly Dictionary<int, Coordinates> Coordinates = new()
    {
        {Constants.Country.NEWZEALAND,new Coordinates(){Latitude = -41.2865,Longitude = 174.7762}},
        {Constants.Country.AUSTRALIA,new Coordinates(){Latitude = -35.2809,Longitude = 149.1300 }},
        {Constants.Country.UNITED_KINGDOM,new Coordinates(){Latitude = 51.5074,Longitude = -0.1278 }},
        {Constants.Country.USA,new Coordinates(){Latitude = 38.9072,Longitude = -77.0369 }},
        {Constants.Country.CANADA,new Coordinates(){Latitude = 45.4215,Longitude = -75.6972 }},
        {Constants.Country.SOUTH_AFRICA,new Coordinates(){Latitude = -25.7461,Longitude = 28.1881 }},
        {Constants.Country.FRANCE,new Coordinates(){Latitude = 48.8566,Longitude = 2.3522} },
        {Constants.Country.IRELAND,new Coordinates(){Latitude = 53.3498,Longitude = -6.2603} }
    };
}
