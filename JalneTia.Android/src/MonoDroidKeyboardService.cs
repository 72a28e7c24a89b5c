using System;
using Android.Views;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Utilities;

namespace JalneTia
{
    /// <summary>
    /// Hides the soft keyboard of the activity in front, and while subscribed tells the app when the
    /// keyboard opens or closes over it (KeyboardNotificationMessage), from the window's layout passes.
    /// </summary>
    public class MonoDroidKeyboardService : IKeyboardService
    {
        private readonly IMessagingService _messagingService;
        private View _decorView;
        private bool _keyboardShown;

        public MonoDroidKeyboardService(IMessagingService messagingService)
        {
            _messagingService = messagingService;
        }

        public void Subscribe()
        {
            _decorView = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity?.Window?.DecorView;
            if (_decorView != null)
            {
                _decorView.ViewTreeObserver.GlobalLayout += OnGlobalLayout;
            }
        }

        public void Unsubscribe()
        {
            if (_decorView != null)
            {
                _decorView.ViewTreeObserver.GlobalLayout -= OnGlobalLayout;
                _decorView = null;
            }
        }

        /// <summary>
        /// The focused view, or the window itself when nothing has focus, hides the keyboard and loses focus.
        /// </summary>
        public void HideKeyboard()
        {
            var activity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
            (activity?.CurrentFocus ?? activity?.Window?.DecorView)?.HideKeyboard();
        }

        private void OnGlobalLayout(object sender, EventArgs e)
        {
            var keyboardShown = _decorView?.RootWindowInsets?.IsVisible(WindowInsets.Type.Ime()) == true;
            if (keyboardShown == _keyboardShown)
            {
                return;
            }

            _keyboardShown = keyboardShown;
            _messagingService.Send(new KeyboardNotificationMessage { KeyboardShown = keyboardShown });
        }
    }
}
