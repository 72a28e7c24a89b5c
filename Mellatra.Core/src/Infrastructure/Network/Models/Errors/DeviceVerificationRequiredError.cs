namespace Mellatra.Core.Infrastructure.Network.Models.Errors;

/// <summary>
/// This class is used to catch `DeviceVerificationRequired` error response from a server
/// </summary>
public class DeviceVerificationRequiredError
{
    /// <summary>
    /// Flag read from the error body.
    /// </summary>
    public bool RequireDeviceVerification { get; set; }
}
