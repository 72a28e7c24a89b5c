/*
 * Shows text in one reused Toast on the main thread. A requested duration of 2 seconds or more,
 * including the 2-second default, maps to ToastLength.Long, and anything shorter maps to Short.
 */
using Android;
using Android.Content;
using Android.Widget;
using System;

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
					_instance.Duration = duration.TotalSeconds >= 2 ? ToastLength.Long : ToastLength.Short;
					_instance.Show();
				}
			);
		}

		public void Show(string infoText)
		{
			Show(infoText, TimeSpan.FromSeconds(2));
		}
	}
}
