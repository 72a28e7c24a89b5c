using System.Net.Sockets;
using Microsoft.Maui.Networking;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Models.Enumerations;

namespace Mellatra.Core.Infrastructure.Network;

public class NetworkUtilities : INetworkUtilities
{
    /// <summary>
    /// This method checks the connectivity or is used to check for any active internet connection i.e., Wifi or Mobile Data; mostly used by the network services.
    /// </summary>
    /// <returns>
    /// This returns true if there's a active connection available else returns false
    /// </returns>
    public bool CheckConnection()
    {
        // True only when the platform reports full internet access; local or limited access
        // returns false.
        return Connectivity.NetworkAccess == NetworkAccess.Internet;
    }

    /// <summary>
    /// This method will return current connectivity status.
    /// </summary>
    public string GetConnectionStatus()
    {
        return Connectivity.NetworkAccess.ToString();
    }

    /// <summary>
    /// Gets the connection type.
    /// </summary>
    /// <returns>NetworkConnectionType.</returns>
    public NetworkConnectionType[] GetConnectionTypes()
    {
        // One entry for each active profile, so the array is empty when there is no connection.
        var types = Connectivity.ConnectionProfiles.Select(profile => profile switch
        {
            ConnectionProfile.Bluetooth => NetworkConnectionType.Bluetooth,
            ConnectionProfile.Cellular => NetworkConnectionType.Cellular,
            ConnectionProfile.Ethernet => NetworkConnectionType.Ethernet,
            ConnectionProfile.WiFi => NetworkConnectionType.Wifi,
            _ => NetworkConnectionType.Unknown
        });

        return types.ToArray();
    }
}
