/*
 * Creates the in-app browser view up front, starts loading the given URL in it, and turns the
 * view's callbacks into view-model events: first successful page load, JavaScript messages and
 * closing. A page failure closes the browser and shows a network-error alert once, and suppresses
 * any later first-load report. Disposal raises OnWebViewClosed and unhooks the view's callbacks.
 */
using System;
using JalneTia.Framework.Controls.InAppBrowser;
using Uri = System.Uri;

namespace JalneTia;

public class InAppWebBrowserViewModel : ViewModel
{
    #region Class Variables

    private readonly EventHandler<InAppWebBrowserView> _onAppBrowserCreated;
    private bool _hasLoadedFirstPage;

    private bool _hasReceivedError;
    private InAppWebBrowserView _inAppBrowser;

    #endregion

    #region Properties

    public EventHandler<string> OnJsMessageReceived;
    public Action OnFirstPageLoaded;
    public Action OnWebViewClosed;

    #endregion

    #region Constructors

    public InAppWebBrowserViewModel(IWorkspace workspace,
        Uri url) : base(workspace)
    {
        // The URL is captured here and loaded when Initialize raises this event with the created
        // view; a null view skips loading.
        _onAppBrowserCreated += (s,
            browser) => { browser?.LoadUrl(url); };
        Initialize();
    }

    private void Initialize()
    {
        _hasLoadedFirstPage = false;
        _hasReceivedError = false;
        _inAppBrowser = CreateInAppBrowser();
        _onAppBrowserCreated?.Invoke(this,
            _inAppBrowser);
    }

    #endregion

    #region Methods

    protected override IView CreateView()
    {
        return _inAppBrowser;
    }

    private InAppWebBrowserView CreateInAppBrowser()
    {
        IView view = base.CreateView();
        if (view is not InAppWebBrowserView browserView)
        {
            // A null result leaves the view model without a browser, and CreateView then returns
            // null.
            return null;
        }

        browserView.OnPageLoaded += HandleFirstPageLoaded;
        browserView.OnPageFailedToLoad += HandlePageFailedToLoad;
        browserView.OnJsMessageReceived += HandleOnJsMessageReceived;
        return browserView;
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        // Notify in case we've closed the app before the web page was closed and the OnWebViewClosed 
        // gets called 
        HandleWebPageClosed();
        _inAppBrowser.OnPageLoaded -= HandleFirstPageLoaded;
        _inAppBrowser.OnPageFailedToLoad -= HandlePageFailedToLoad;
        _inAppBrowser.OnJsMessageReceived -= HandleOnJsMessageReceived;
    }

    #endregion

    #region Event Handlers

    private void HandleFirstPageLoaded()
    {
        // Reports only once, and never after an error, so later successful loads are ignored.
        if (_hasLoadedFirstPage
            || _hasReceivedError)
        {
            return;
        }

        _hasLoadedFirstPage = true;
        OnFirstPageLoaded?.Invoke();
    }

    private void HandleOnJsMessageReceived(object sender,
        string e)
    {
        OnJsMessageReceived?.Invoke(this,
            e);
    }

    private void HandleWebPageClosed()
    {
        OnWebViewClosed?.Invoke();
    }

    private void HandlePageFailedToLoad()
    {
        if (_hasReceivedError)
        {
            return;
        }

        // The flag is set before notifying, so repeated failures close the browser and show the
        // alert only once.
        _hasReceivedError = true;
        OnWebViewClosed?.Invoke();
        Alert(AppStrings.NetworkError,
            AppStrings.NetworkErrorMessage,
            false);
    }

    #endregion
}
