/*
 * Reads device details from MAUI DeviceInfo, translating platform and idiom into the app's own
 * enums and passing version, manufacturer and model through.
 */
using Microsoft.Maui.Devices;
using Mellatra.Core.Infrastructure.Devices.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Models.Enumerations;

namespace Mellatra.Core.Infrastructure.Devices;

public class DeviceInfoService : IDeviceInfoService
{
    public OperatingSystems GetOperatingSystemName()
    {
        var systemName = OperatingSystems.Unknown;
        // Matches the platform's string form exactly; any platform other than Android or iOS, such
        // as WinUI, stays Unknown.
        switch (DeviceInfo.Platform.ToString())
        {
            case "Android":
                systemName = OperatingSystems.Android;
                break;
            case "iOS":
                systemName = OperatingSystems.iOS;
                break;
        }

        return systemName;
    }

    public Version GetOperatingSystemVersion()
    {
        return DeviceInfo.Version;
    }

    public string GetManufacturerName()
    {
        return DeviceInfo.Manufacturer;
    }

    public string GetModelName()
    {
        return DeviceInfo.Model;
    }

    public DeviceFormFactors GetFormFactor()
    {
        var formFactor = DeviceFormFactors.Unknown;
        // Likewise only Tablet and Phone are mapped; desktop, TV, watch and other idioms return
        // Unknown.
        switch (DeviceInfo.Idiom.ToString())
        {
            case "Tablet":
                formFactor = DeviceFormFactors.Tablet;
                break;
            case "Phone":
                formFactor = DeviceFormFactors.Phone;
                break;
        }

        return formFactor;
    }
}
