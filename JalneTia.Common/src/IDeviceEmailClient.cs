/*
 * Opens the device email client with recipients, a subject and a body.
 */
namespace JalneTia
{
	public interface IDeviceEmailClient
	{
		void Open(string[] to, string subject, string body);
	}
}
