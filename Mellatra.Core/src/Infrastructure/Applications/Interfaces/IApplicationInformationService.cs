/*
 * Reports the app's version and build number as separate strings.
 */
namespace Mellatra.Core.Infrastructure.Applications.Interfaces;

public interface IApplicationInformationService
{
    string GetApplicationVersion();

    string GetApplicationBuild();
}
