/*
 * Opens web addresses either in an external app through an Android view intent or inside the app
 * through an InAppWebBrowserViewModel. For in-app use, the view is pushed only after its first
 * page loads, and JavaScript messages are re-raised with this service as the sender. Closing pops
 * the view and raises OnWebViewClosed.
 */
using System;
using Android.Content;

namespace JalneTia
{
    public class MonoDroidWebBrowserService : IWebBrowserService
    {
        public event EventHandler<string> OnJsMessageReceived;
        public event Action OnWebViewClosed;

        private readonly Context _context;
        private InAppWebBrowserViewModel _viewModel;

        public MonoDroidWebBrowserService(Context context)
        {
            _context = context;
        }

        public void OpenUrl(Uri url)
        {
            var uri = Android.Net.Uri.Parse(url.OriginalString);
            Intent intent = new Intent(Intent.ActionView, uri);
            // NewTask lets the activity start from a context that is not itself an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            _context.StartActivity(intent);
        }

        public void OpenUrlInApp(IWorkspace workspace, Uri url)
        {
            _viewModel = new InAppWebBrowserViewModel(workspace, url);
            _viewModel.OnJsMessageReceived += (s, e) => 
                OnJsMessageReceived?.Invoke(this, e);

            _viewModel.OnWebViewClosed += Close;
            _viewModel.OnFirstPageLoaded += ShowWebView;
        }

        public void ShowWebView()
        {
            _viewModel.PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public void Close()
        {
            _viewModel.PopViewFromWorkspace(TransitionAnimation.Slide);
            OnWebViewClosed?.Invoke();
        }
    }
}
