/*
 * Holds the device id, which may be null until set.
 */
namespace Mellatra.Core.Application.Authentication.Interfaces;

public interface IMellatraDeviceIdProvider
{
    string? DeviceId { get; set; }
}
