/*
 * Device kinds: Tablet at zero and the default, Phone at one.
 */
namespace JalneTia;

public enum DeviceType
{
    Tablet = 0, 
    Phone = 1,
}
