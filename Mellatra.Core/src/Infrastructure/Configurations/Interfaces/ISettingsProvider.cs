/*
 * Exposes the map service key as a read-only setting.
 */
namespace Mellatra.Core.Infrastructure.Configurations.Interfaces;

public interface ISettingsProvider
{
    string GoogleMapKey { get; }
}
