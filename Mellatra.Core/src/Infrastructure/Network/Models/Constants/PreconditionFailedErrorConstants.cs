/*
 * String constants for the precondition-failed error about an unsupported app version. They cover
 * the error code, a message for each store and an upgrade link for each store, and each value
 * equals its constant name.
 */
namespace Mellatra.Core.Infrastructure.Network.Models.Constants;

public static class PreconditionFailedErrorConstants
{
    public const string UnsupportedClientAppVersion = "UnsupportedClientAppVersion";

    public const string UnsupportedClientAppVersionAppleMessage = "UnsupportedClientAppVersionAppleMessage";

    public const string UnsupportedClientAppVersionGoogleMessage = "UnsupportedClientAppVersionGoogleMessage";

    public const string UpgradeViaAppleAppStoreUrl = "UpgradeViaAppleAppStoreUrl";

    public const string UpgradeViaGooglePlayUrl = "UpgradeViaGooglePlayUrl";
}
