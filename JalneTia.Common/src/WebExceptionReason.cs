/*
 * Web failure reasons; Unknown comes first, so it is the default value 0.
 */
namespace JalneTia;

public enum WebExceptionReason
{
	Unknown,
	AuthenticationError,
	ServerError,
	Forbidden,
	BadRequest,
	NotFound,
	UnsupportedClientAppVersion
}
