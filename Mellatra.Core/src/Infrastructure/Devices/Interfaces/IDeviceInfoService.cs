/*
 * Describes the device: its operating system and version, manufacturer, model and form factor,
 * using the shared enumerations.
 */
using Mellatra.Core.Infrastructure.Devices.Models.Enumerations;

namespace Mellatra.Core.Infrastructure.Devices.Interfaces;

public interface IDeviceInfoService
{
    OperatingSystems GetOperatingSystemName();

    System.Version GetOperatingSystemVersion();

    string GetManufacturerName();

    string GetModelName();

    DeviceFormFactors GetFormFactor();
}
