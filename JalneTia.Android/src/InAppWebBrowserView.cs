/*
 * Hosts an Android WebView in a view bound to InAppWebBrowserViewModel and passes page-loaded,
 * page-failed and JavaScript-bridge messages on to public callbacks. LoadUrl records the origin of
 * the requested URL, and bridge messages are forwarded only while the page reported by the
 * WebBrowserView client has that same origin. Subscriptions made at construction are removed when
 * the view leaves its window.
 */
using Android.Content;
using Android.Runtime;
using Android.Webkit;
using System;
using JalneTia.Framework.Controls.InAppBrowser;
using Uri = System.Uri;

namespace JalneTia;

public class InAppWebBrowserView : MonoDroidView<InAppWebBrowserViewModel>
{
    #region Class Variables

    private WebView _browser;
    private JalneTia.Framework.Controls.InAppBrowser.JsInterface _jsInterface;
    private WebBrowserView _webBrowserView;
    /// <summary>
    /// Origin of the last URL given to LoadUrl; volatile so HandleOnJsMessageReceived sees the
    /// latest write from any thread.
    /// </summary>
    private volatile string _bridgeOrigin;

    #endregion

    #region Properties

    public Action OnWebViewClosed;
    public Action OnPageLoaded;
    public Action OnPageFailedToLoad;
    public EventHandler<string> OnJsMessageReceived;

    #endregion

    #region Constructors

    public InAppWebBrowserView(MainActivity mainActivity,
        InAppWebBrowserViewModel viewModel) : base(mainActivity, viewModel)
    {
        Initialize();
    }

    private void Initialize()
    {
        _browser = new WebView(Context);
        _browser.SetBackgroundColor(ColorHelper.Blueprint);
        _webBrowserView = CreateWebBrowserView();
        _browser.SetWebViewClient(_webBrowserView);
        AddView(_browser);

        // Initialize JavaScript interface
        _jsInterface = new JalneTia.Framework.Controls.InAppBrowser.JsInterface(Context);
        _jsInterface.OnJsMessageReceived += HandleOnJsMessageReceived;
        _browser.Settings.JavaScriptEnabled = true;
        // Page scripts reach the bridge by this name, and any page loaded in the WebView can call
        // it, which is why messages are checked against _bridgeOrigin.
        _browser.AddJavascriptInterface(_jsInterface, "mellatraMobileAndroidGateway");
        WebView.SetWebContentsDebuggingEnabled(ConfigurationHelper.IsDebug);
    }

    private WebBrowserView CreateWebBrowserView()
    {
        WebBrowserView view = new WebBrowserView();
        view.OnPageLoaded += HandlePageLoaded;
        view.OnPageFailedToLoad += HandlePageFailedToLoad;
        return view;
    }

    #endregion

    #region Overrides

    protected override void OnDetachedFromWindow()
    {
        base.OnDetachedFromWindow();
        // Subscriptions are made only once, in Initialize, so reattaching the view does not
        // restore these handlers.
        _webBrowserView.OnPageLoaded -= HandlePageLoaded;
        _webBrowserView.OnPageFailedToLoad -= HandlePageFailedToLoad;
        _jsInterface.OnJsMessageReceived -= HandleOnJsMessageReceived;
    }

    #endregion

    #region Event Handlers

    private void HandleOnJsMessageReceived(object sender,
        string e)
    {
        string bridgeOrigin = _bridgeOrigin;
        string pageOrigin = GetOrigin(_webBrowserView?.CurrentUrl);

        // A message passes only when the current page has the same scheme, host and port as the
        // loaded URL, compared ignoring case; after navigating to another host, or before any
        // LoadUrl, it is dropped.
        if (bridgeOrigin == null
            || !string.Equals(bridgeOrigin, pageOrigin, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        OnJsMessageReceived?.Invoke(this,
            e);
    }

    /// <summary>
    /// GetLeftPart(Authority) keeps scheme, host and any non-default port and drops path and query;
    /// null, empty or relative input gives null.
    /// </summary>
    private static string GetOrigin(string url)
    {
        return !string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out Uri uri)
            ? uri.GetLeftPart(UriPartial.Authority)
            : null;
    }

    private void HandlePageLoaded()
    {
        OnPageLoaded?.Invoke();
    }

    private void HandlePageFailedToLoad()
    {
        OnPageFailedToLoad?.Invoke();
    }

    #endregion

    #region Public Methods

    public void LoadUrl(Uri url)
    {
        // The origin is stored before loading starts, so messages from the new page are checked
        // against it.
        _bridgeOrigin = GetOrigin(url.ToString());
        _browser.LoadUrl(url.ToString());
    }

    #endregion
}
