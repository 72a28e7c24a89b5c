/*
 * Plain data holder for a place's details. Every member is a settable property with no logic, so
 * whatever fills it decides which parts are set, and the rest keep their defaults: null for the
 * strings and 0 for the numbers.
 */
namespace JalneTia.Common.Infrastructure.Mappings.Places.Models;

/// <summary>
/// A place's details: its position and each address part the places service named.
/// </summary>
public class PlaceGeoAddress
{
    public string FormattedAddress { get; set; }
    /// <summary>
    /// Latitude and Longitude are 0 when never set, and 0 is also a real coordinate, so a 0 alone
    /// does not show whether a position came back.
    /// </summary>
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string PostalCode { get; set; }
    public string PostalCodePrefix { get; set; }
    public string PostalCodeSuffix { get; set; }
    public string Country { get; set; }
    public string AdministrativeAreaLevel1 { get; set; }
    public string AdministrativeAreaLevel2 { get; set; }
    public string AdministrativeAreaLevel3 { get; set; }
    public string AdministrativeAreaLevel4 { get; set; }
    public string AdministrativeAreaLevel5 { get; set; }
    public string SubLocalityLevel1 { get; set; }
    public string SubLocalityLevel2 { get; set; }
    public string SubLocalityLevel3 { get; set; }
    public string SubLocalityLevel4 { get; set; }
    public string SubLocalityLevel5 { get; set; }
    public string Locality { get; set; }
    public string Subpremise { get; set; }
    public string PostalTown { get; set; }
    public string Route { get; set; }
    public string StreetNumber { get; set; }
    public string StreetAddress { get; set; }
    public string Vicinity { get; set; }
}
