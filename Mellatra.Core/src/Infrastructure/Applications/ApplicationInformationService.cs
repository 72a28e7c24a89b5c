/*
 * Reports the running app's version and build strings as read from MAUI VersionTracking, passing
 * them through unchanged.
 */
using Microsoft.Maui.ApplicationModel;

using Mellatra.Core.Infrastructure.Applications.Interfaces;

namespace Mellatra.Core.Infrastructure.Applications;

public class ApplicationInformationService : IApplicationInformationService
{
    public string GetApplicationVersion()
    {
        return VersionTracking.CurrentVersion;
    }

    public string GetApplicationBuild()
    {
        return VersionTracking.CurrentBuild;
    }
}
