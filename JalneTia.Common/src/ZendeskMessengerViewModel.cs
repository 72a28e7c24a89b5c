using Microsoft.Maui.Controls;

namespace JalneTia;

/// <summary>
/// Help and support through the support site's messaging page in a web view.
/// </summary>
public class ZendeskMessengerViewModel : ViewModel
{
    public WebViewSource WebViewSource { get; } = new UrlWebViewSource { Url = SupportHelper.HelpCentreUrl };
}
