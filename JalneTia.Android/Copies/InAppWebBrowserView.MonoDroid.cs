/*
 * Wraps an Android WebView with JavaScript turned on and a JsInterface bridge attached. It relays
 * three kinds of notice to its public callbacks: page-loaded and page-failed notices from a
 * WebBrowserView client, and string messages posted by page scripts. Setup runs once from the
 * constructor, and the handlers are detached when the view leaves the window. LoadUrl starts
 * navigation in the wrapped browser.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Android.Views;
using JalneTia.Framework.Controls.InAppBrowser;
using Uri = System.Uri;

namespace JalneTia
{
	public class InAppWebBrowserView : MonoDroidView<InAppWebBrowserViewModel>
	{
		private WebView _browser;
        private JsInterface _jsInterface;
		private WebBrowserView _webBrowserView;
        public Action OnWebViewClosed;
		public Action OnPageLoaded;
		public Action OnPageFailedToLoad;
		/// <summary>
		/// Raised with this view as sender and the script's message string as payload.
		/// </summary>
		public EventHandler<string> OnJsMessageReceived;

        public InAppWebBrowserView(MainActivity mainActivity, InAppWebBrowserViewModel viewModel) : base(mainActivity, viewModel)
		{
			Initialize();
		}

		private void Initialize()
        {
            _browser = new WebView(Context);
            _browser.SetBackgroundColor(ColorHelper.Blueprint);
            _webBrowserView = CreateWebBrowserView();
			// The WebBrowserView is installed as the WebView's client, so its load and failure
			// notices are what drive OnPageLoaded and OnPageFailedToLoad.
			_browser.SetWebViewClient(_webBrowserView);
            AddView(_browser);

            _jsInterface = new JsInterface(Context);
            _jsInterface.OnJsMessageReceived += HandleOnJsMessageReceived;

            // Required so page scripts run and can call the interface object added on the next
            // line.
            _browser.Settings.JavaScriptEnabled = true;
		    _browser.AddJavascriptInterface(_jsInterface, "mellatraMobileAndroidGateway");
            // This switch is static in Android and applies to every WebView in the process, not
            // only this one.
            WebView.SetWebContentsDebuggingEnabled(ConfigurationHelper.IsDebug);
		}
        private WebBrowserView CreateWebBrowserView()
		{
			var webBrowserView = new WebBrowserView();
			webBrowserView.OnPageLoaded += HandlePageLoaded;
			webBrowserView.OnPageFailedToLoad += HandlePageFailedToLoad;

			return webBrowserView;
		}

		/// <summary>
		/// Subscriptions are made only in the constructor, so after a detach and re-attach, no
		/// load, failure or JS events are relayed any more.
		/// </summary>
		protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
			_webBrowserView.OnPageLoaded -= HandlePageLoaded;
			_webBrowserView.OnPageFailedToLoad -= HandlePageFailedToLoad;
            _jsInterface.OnJsMessageReceived -= HandleOnJsMessageReceived;
		}

		private void HandleOnJsMessageReceived(object sender, string e)
		{
			OnJsMessageReceived?.Invoke(this, e);
		}

		private void HandlePageLoaded()
		{
			OnPageLoaded?.Invoke();
		}

		private void HandlePageFailedToLoad()
		{
			OnPageFailedToLoad?.Invoke();
		}

		public void LoadUrl(Uri url)
		{
			_browser.LoadUrl(url.ToString());
		}
	}
}
