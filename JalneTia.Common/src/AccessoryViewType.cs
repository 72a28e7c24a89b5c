/*
 * Accessory view choices: a disclosure indicator or none at all.
 */
namespace JalneTia;

public enum AccessoryViewType
{
    Disclosure,
    None
}
