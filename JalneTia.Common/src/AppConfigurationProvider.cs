/*
 * Exposes the configured API URL through IAppConfigurationProvider, read from ConfigurationHelper
 * on each access.
 */
using Mellatra.Core.Infrastructure.Configurations.Interfaces;

namespace JalneTia
{
    public class AppConfigurationProvider : IAppConfigurationProvider
    {
        public string ApiUrl => ConfigurationHelper.ApiUrl;
    }
}
