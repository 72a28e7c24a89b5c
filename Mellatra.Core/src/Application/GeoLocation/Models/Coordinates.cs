/*
 * Mutable latitude and longitude pair shared by the location, job and map models.
 */
namespace Mellatra.Core.Application.GeoLocation.Models;

public class Coordinates
{
    public double Latitude { get; set; }
    
    public double Longitude { get; set; }
}
