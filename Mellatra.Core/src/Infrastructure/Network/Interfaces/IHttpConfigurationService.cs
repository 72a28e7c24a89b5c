/*
 * Supplies the base URL for HTTP calls as a read-only value.
 */
namespace Mellatra.Core.Infrastructure.Network.Interfaces;

public interface IHttpConfigurationService
{
    string BaseUrl { get; }
}
