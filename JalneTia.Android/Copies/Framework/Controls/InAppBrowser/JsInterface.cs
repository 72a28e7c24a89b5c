using System;
using Android.Content;
using Android.Webkit;
using Java.Interop;



namespace JalneTia.Framework.Controls.InAppBrowser
{
    // This simple JavaScript interface allows JavaScript code to send messages
    // directly to the app.

    public class JsInterface : Java.Lang.Object
    {
        public EventHandler<string> OnJsMessageReceived;
        private readonly Context _context;

        public JsInterface(Context context)
        {
            _context = context;
        }
        
        /// <summary>
        /// Page script calls this as PostMessage on a WebView background thread, not the UI thread,
        /// so handlers must switch threads for UI work.
        /// </summary>
        [Export]
        [JavascriptInterface]
        public void PostMessage(string data)
        {   
            if (OnJsMessageReceived != null)
               OnJsMessageReceived(this, data);
        }
    }
}
