using Android.Webkit;
using System;

namespace JalneTia;

/// <summary>
/// Android WebView client to catch web view state changes. It is used by the
/// InAppWebBrowserView class.
/// </summary>
public class WebBrowserView : WebViewClient
{
    #region Properties

    public Action OnPageLoaded;
    public Action OnPageFailedToLoad;

    private volatile string _currentUrl;

    /// <summary>
    /// URL of the page currently shown in the main frame.
    /// </summary>
    public string CurrentUrl => _currentUrl;

    #endregion

    #region Overrides

    /// <summary>
    /// Reloads the requested URL in the same WebView and returns false, so navigation stays in this
    /// view rather than an external app.
    /// </summary>
    public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view,
        IWebResourceRequest request)
    {
        view.LoadUrl(request.Url.ToString());
        return false;
    }

    public override void OnPageStarted(Android.Webkit.WebView view,
        string url,
        Android.Graphics.Bitmap favicon)
    {
        // Captured at start, so origin checks already see the new page while it loads.
        _currentUrl = url;
        base.OnPageStarted(view,
            url,
            favicon);
    }

    /// <summary>
    /// Only a failed main-frame request reports the page as failed.
    /// </summary>
    public override void OnReceivedError(Android.Webkit.WebView view,
        IWebResourceRequest request,
        WebResourceError error)
    {
        base.OnReceivedError(view,
            request,
            error);
        if (request.IsForMainFrame)
            OnPageFailedToLoad?.Invoke();
    }

    /// <summary>
    /// Also fires after an error, which is why the view model checks its error flag.
    /// </summary>
    public override void OnPageFinished(Android.Webkit.WebView view,
        string url)
    {
        base.OnPageFinished(view,
            url);
        OnPageLoaded?.Invoke();
    }

    #endregion
}
