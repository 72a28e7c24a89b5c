/*
 * Two map navigation options, numbered 0 and 1 in declaration order.
 */
namespace JalneTia.Common.Models;

public enum MapNavigationOptionTypes
{
    GoogleMap,
    AppleMap
}
