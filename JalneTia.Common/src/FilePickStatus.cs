/*
 * Result of picking a file: success, error, cancellation, or a file over the size limit.
 */
namespace JalneTia
{
	public enum FilePickStatus
	{
		Ok,
		Error,
		Cancelled,
		MaxSizeExceeded
	}
}
