/*
 * Supplies the API address as a read-only configuration value.
 */
namespace Mellatra.Core.Infrastructure.Configurations.Interfaces;

public interface IAppConfigurationProvider
{
    string ApiUrl { get; }
}
