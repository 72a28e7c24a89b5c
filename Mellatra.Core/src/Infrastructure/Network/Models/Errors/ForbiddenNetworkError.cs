namespace Mellatra.Core.Infrastructure.Network.Models.Errors;

/// <summary>
/// class ForbiddenNetworkError.
/// </summary>
public class ForbiddenNetworkError 
{
    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    /// <value>The error message.</value>
    public string ErrorMessage { get; set; }
}
