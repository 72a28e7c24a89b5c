/*
 * Header name strings used as keys for the User-Agent and version headers.
 */
namespace Mellatra.Core.Infrastructure.Network.Constants;

public class NetworkClientHeaderConstants
{
    public const string UserAgentKey = "User-Agent";
    public const string AppVersionKey = "version";
}
