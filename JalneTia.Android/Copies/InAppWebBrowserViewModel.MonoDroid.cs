/*
 * View model that creates its browser view once at construction and loads the given URL into it
 * straight away. It reports the first successful page load once through OnFirstPageLoaded. On the
 * first load failure it calls OnWebViewClosed and shows a network error alert. Two flags make both
 * of these one-shot, and a failure blocks any later first-load report. JS messages from the view
 * are re-raised with this model as sender.
 */
using System;

namespace JalneTia
{
	public class InAppWebBrowserViewModel : ViewModel
	{
		public EventHandler<string> OnJsMessageReceived;
		public Action OnFirstPageLoaded;
        public Action OnWebViewClosed;
		/// <summary>
		/// Readonly, so it can only be subscribed here in the constructor; it carries the initial
		/// navigation.
		/// </summary>
		private readonly EventHandler<InAppWebBrowserView> _onAppBrowserCreated;
		private bool _hasLoadedFirstPage;
		private bool _hasReceivedError;
		private InAppWebBrowserView _inAppBrowser;


		public InAppWebBrowserViewModel(IWorkspace workspace, Uri url) : base(workspace)
		{
			// The URL is captured by this lambda and loaded when Initialize reports the created
			// view.
			_onAppBrowserCreated += (s, browser) =>
			{
				browser?.LoadUrl(url);
			};

			// Must run after the handler above is attached, otherwise the new view would never
			// receive the URL.
			Initialize();
		}

		private void Initialize()
		{
			_hasLoadedFirstPage = false;
			_hasReceivedError = false;
			// base.CreateView builds the view; the override below returns this cached instance, so
			// one view serves for the model's lifetime.
			_inAppBrowser = CreateInAppBrowser();
			_onAppBrowserCreated?.Invoke(this, _inAppBrowser);
		}

		protected override IView CreateView()
		{
			return _inAppBrowser;
		}

		private InAppWebBrowserView CreateInAppBrowser()
		{
			var view = base.CreateView();
			var displayBrowser = view as InAppWebBrowserView;
			if (view == null)
			{
				return null;
			}

			displayBrowser.OnPageLoaded += HandleFirstPageLoaded;
			displayBrowser.OnPageFailedToLoad += HandlePageFailedToLoad;
			displayBrowser.OnJsMessageReceived += HandleOnJsMessageReceived;
			return displayBrowser;
		}

		/// <summary>
		/// OnWebViewClosed is called before the view handlers are unhooked.
		/// </summary>
		protected override void OnDispose()
		{
			base.OnDispose();
            HandleWebPageClosed();
			_inAppBrowser.OnPageLoaded -= HandleFirstPageLoaded;
			_inAppBrowser.OnPageFailedToLoad -= HandlePageFailedToLoad;
			_inAppBrowser.OnJsMessageReceived -= HandleOnJsMessageReceived;
		}

		private void HandleFirstPageLoaded()
		{
			// Example: a failure followed by a successful load never fires OnFirstPageLoaded; two
			// successful loads fire it only for the first.
			if (_hasLoadedFirstPage || _hasReceivedError)
            {
                return;
            }
			_hasLoadedFirstPage = true;
            OnFirstPageLoaded?.Invoke();
		}

		private void HandleOnJsMessageReceived(object sender, string e)
		{
			OnJsMessageReceived?.Invoke(this, e);
		}

        private void HandleWebPageClosed()
        {
            OnWebViewClosed?.Invoke();
        }

		private void HandlePageFailedToLoad()
		{
            // Later failures are ignored, so the alert and OnWebViewClosed happen at most once.
            if (_hasReceivedError)
            {
                return;
            }

			_hasReceivedError = true;
            OnWebViewClosed?.Invoke();
			Alert(AppStrings.NetworkError, AppStrings.NetworkErrorMessage);
		}
	}
}
