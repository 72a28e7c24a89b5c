/*
 * Opens a URL string in the device's default browser.
 */
namespace JalneTia
{
	public interface IDefaultBrowser
	{
		void OpenUrl(string url);
	}
}
