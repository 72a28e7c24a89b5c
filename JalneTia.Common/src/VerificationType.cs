/*
 * Verification kinds with explicit values 1 and 2, so 0 is unnamed.
 */
namespace JalneTia;

public enum VerificationType
{
	DeviceAuthentication = 1,

	MobileNumberVerification = 2
}
