/*
 * Shows messages through a single lazily created toast that is reused on each call, creating and
 * updating it inside InvokeOnMainThread.
 */
using System;

using Android.Content;
using Android.Widget;


namespace JalneTia
{
    public class ToastHelper
    {
        private Context _context;
        private Toast _instance;

        public ToastHelper(Context context)
        {
            _context = context;
        }

        public void Show(string infoText, TimeSpan duration)
        {
            ServiceManager.ThreadingService.InvokeOnMainThread(() =>
            {
                if (_instance == null)
                    _instance = Toast.MakeText(_context, "", ToastLength.Short);

                _instance.SetText(infoText);
                // Below two seconds maps to Short, anything else to Long; the default 2-second
                // overload therefore shows a Long toast.
                _instance.Duration = duration.TotalSeconds < 2 ? ToastLength.Short : ToastLength.Long;
                _instance.Show();
            });
        }

        public void Show(string infoText) => Show(infoText, TimeSpan.FromSeconds(2));
    }
}
