/*
 * Opens a URI either directly or in-app within a given workspace.
 */
namespace JalneTia;

public interface IWebBrowserService
{
    void OpenUrl(Uri uri);
    void OpenUrlInApp(IWorkspace workspace, Uri url);
}
