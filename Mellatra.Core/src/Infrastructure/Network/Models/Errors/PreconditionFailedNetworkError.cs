namespace Mellatra.Core.Infrastructure.Network.Models.Errors;

/// <summary>
/// class PreconditionFailedNetworkError.
/// </summary>
public class PreconditionFailedNetworkError
{
    /// <summary>
    /// Gets or sets the error code.
    /// </summary>
    /// <value>The error code.</value>
    public string Error { get; set; }

    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    /// <value>The error message.</value>
    public string Message { get; set; }

    /// <summary>
    /// Gets or sets the custom modal data.
    /// </summary>
    /// <value>The custom data.</value>
    public Dictionary<string, string>? CustomData { get; set; }
}
