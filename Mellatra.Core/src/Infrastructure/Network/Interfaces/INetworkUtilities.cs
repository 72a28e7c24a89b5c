/*
 * Reports connectivity as a yes or no check, a status string, and the connection types.
 */
using Mellatra.Core.Infrastructure.Network.Models.Enumerations;

namespace Mellatra.Core.Infrastructure.Network.Interfaces;

public interface INetworkUtilities
{
    bool CheckConnection();

    string GetConnectionStatus();

    NetworkConnectionType[] GetConnectionTypes();
}
