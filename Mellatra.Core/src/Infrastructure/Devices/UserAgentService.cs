/*
 * Builds a user agent string from device and app details once and caches it for later reads.
 */
using Mellatra.Core.Infrastructure.Applications.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Interfaces;

namespace Mellatra.Core.Infrastructure.Devices;

public class UserAgentService : IUserAgentService
{
    /// <summary>
    /// Generated on first read only; later changes to device or app values are not reflected.
    /// </summary>
    public string UserAgent => _userAgent ??= GenerateUserAgent();

    private readonly IDeviceInfoService _deviceInfoService;
    private readonly IApplicationInformationService _applicationInformationService;
    private string? _userAgent;

    public UserAgentService(IDeviceInfoService deviceInfoService, IApplicationInformationService applicationInformationService)
    {
        _deviceInfoService = deviceInfoService;
        _applicationInformationService = applicationInformationService;
    }

    /// <summary>
    /// The OS name is the OperatingSystems member name, so an unmapped platform appears as Unknown,
    /// e.g. "Mellatra/2.3.1 Model Unknown/10.0".
    /// </summary>
    private string GenerateUserAgent()
    {
        var operatingSystemName = _deviceInfoService.GetOperatingSystemName();
        var operatingSystemVersion = _deviceInfoService.GetOperatingSystemVersion().ToString();
        var applicationVersion = _applicationInformationService.GetApplicationVersion();
        var modelName = _deviceInfoService.GetModelName();

        // Example result: "Mellatra/2.3.1 Pixel 7 Android/14.0".
        return $"Mellatra/{applicationVersion} {modelName} {operatingSystemName}/{operatingSystemVersion}";
    }
}
