/*
 * Provides a user agent string as a read-only property.
 */
namespace Mellatra.Core.Infrastructure.Devices.Interfaces;

public interface IUserAgentService
{
    string UserAgent { get; }
}
