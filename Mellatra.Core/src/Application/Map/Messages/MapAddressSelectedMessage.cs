/*
 * Message carrying a selected map address together with its coordinates.
 */
using Mellatra.Core.Application.GeoLocation.Models;
using Mellatra.Core.Application.Messaging.Models;

namespace Mellatra.Core.Application.Map.Messages;

public class MapAddressSelectedMessage : BaseMessage
{
    public string Address { get; set; }
    
    public Coordinates Position { get; set; }
}
