/*
 * Device form factor, with Unknown listed first so it is the default.
 */
namespace Mellatra.Core.Infrastructure.Devices.Models.Enumerations;

public enum DeviceFormFactors
{
    Unknown,
    Phone,
    Tablet
}
