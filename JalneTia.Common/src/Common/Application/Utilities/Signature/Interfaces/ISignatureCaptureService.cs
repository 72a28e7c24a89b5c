namespace JalneTia.Common.Application.Utilities.Signature.Interfaces;

using Models.Requests;

/// <summary>
/// Interface for handling signature capture and various signature-related operations.
/// </summary>
public interface ISignatureCaptureService
{
	/// <summary>
	/// Capture signature
	/// </summary>
	void CaptureSignature(SignatureCaptureRequest request);
}
