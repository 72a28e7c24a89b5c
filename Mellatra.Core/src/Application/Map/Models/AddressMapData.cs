/*
 * Map data for a plain address: its text and its coordinates.
 */
using Mellatra.Core.Application.GeoLocation.Models;

namespace Mellatra.Core.Application.Map.Models;

public class AddressMapData : IMapData
{
    public string Address { get; set; }
    
    public Coordinates Position { get; set; }
}
