/*
 * Opens web pages either in an external app through an Android view intent, or inside the app
 * through an in-app browser view model. That view model is pushed onto a workspace only after its
 * first page loads. JavaScript messages and the close event are forwarded through this service's
 * own delegates.
 */
using System;
using Android.Content;
using JalneTia.Common;

namespace JalneTia
{
    public class MonoDroidWebBrowserService : IWebBrowserService
    {
        private readonly Context _context;

        public EventHandler<string> OnJsMessageReceived;
        public Action OnWebViewClosed;

        private InAppWebBrowserViewModel _viewModel;

        public MonoDroidWebBrowserService(Context context)
        {
            _context = context;
        }

        public void OpenUrl(Uri url)
        {
            var uri = Android.Net.Uri.Parse(url.OriginalString);
            var intent = new Intent(Intent.ActionView, uri);

            // NewTask lets the activity be started from a context that is not an activity.
            intent.AddFlags(ActivityFlags.NewTask);

            _context.StartActivity(intent);
        }

        public void OpenUrlInApp(IWorkspace workspace, Uri url)
        {
            // Each call replaces the view model, so ShowWebView and Close act on the latest one.
            // OpenUrlInApp must run before either of them.
            _viewModel = new InAppWebBrowserViewModel(workspace, url);
            _viewModel.OnJsMessageReceived += (s, e) =>
            {
                OnJsMessageReceived?.Invoke(this, e);
            };
            _viewModel.OnWebViewClosed += Close;
            _viewModel.OnFirstPageLoaded += ShowWebView;
        }

        public void ShowWebView()
        {
            _viewModel.PushViewOnToWorkspace(TransitionAnimation.LeftToRight);
        }

        public void Close()
        {
            _viewModel.PopViewFromWorkspace(TransitionAnimation.LeftToRight);
            OnWebViewClosed?.Invoke();
        }
    }
}
