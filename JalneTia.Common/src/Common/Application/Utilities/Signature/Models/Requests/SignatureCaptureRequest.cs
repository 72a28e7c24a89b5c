using JalneTia.Common.Models.Signatures;

namespace JalneTia.Common.Application.Utilities.Signature.Models.Requests;

/// <summary>
/// Caller-supplied settings for one signature capture; every member may be left null.
/// </summary>
public class SignatureCaptureRequest
{
    /// <summary>
    /// Invoked when the signature pad is cancelled
    /// </summary>
    public Func<Task> CancelledFunc { get; set; }

    /// <summary>
    /// Invoked after successfully capturing a signature
    /// Takes SignatureActionResponse as the only parameter
    /// </summary>
    public Func<SignatureActionResponse, Task> SignedFunc { get; set; }
    
    /// <summary>
    /// Shows as the default name when the signature pad is loaded.
    /// </summary>
    public string DefaultName { get; set; }
}
