/*
 * Forwards page-load outcomes to two optional callbacks: one when any page finishes, one when the
 * main frame fails to load; link navigation is routed back through the same WebView.
 */
using System;
using Android.Webkit;

namespace JalneTia
{
    public class WebBrowserView : WebViewClient
	{
        public Action OnPageLoaded;
        public Action OnPageFailedToLoad;

        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            view.LoadUrl(request.Url.ToString());
            return false;
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
            // Only main-frame errors count as failure, so a failed image or script does not
            // trigger OnPageFailedToLoad.
            if (request.IsForMainFrame)
                OnPageFailedToLoad?.Invoke();
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            OnPageLoaded?.Invoke();
        }
	}
}
