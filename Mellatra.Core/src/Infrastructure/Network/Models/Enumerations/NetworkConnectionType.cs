/*
 * Kinds of network connection, with Unknown as the zero default.
 */
namespace Mellatra.Core.Infrastructure.Network.Models.Enumerations;

public enum NetworkConnectionType
{
    Unknown,
    Wifi,
    Cellular,
    Ethernet,
    Bluetooth
}
