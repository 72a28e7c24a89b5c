namespace JalneTia;

/// <summary>
/// A web view whose Android renderer (CustomWebViewRenderer) sets up the native view the app needs.
/// </summary>
public class CustomWebView : WebView
{
}
