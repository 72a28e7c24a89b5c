/*
 * Numbering starts at one, so the default zero matches no named mode.
 */
namespace JalneTia;

public enum SubscriptionSeatsManagementMode
{
    Manual = 1,
    Automatic = 2
}
