/*
 * A map pin: where it sits and the IMapData item it represents.
 */
using Mellatra.Core.Application.GeoLocation.Models;

namespace Mellatra.Core.Application.Map.Models;

public class MapPinData
{
    public Coordinates Position { get; set; }
    
    public IMapData MapData { get; set; }
}
