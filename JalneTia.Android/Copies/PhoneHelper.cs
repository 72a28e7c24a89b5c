/*
 * Opens the SMS and dialer screens for a phone number after stripping everything but digits and
 * '+'. When no app can handle the intent, an alert is shown instead.
 */
using System;
using System.Linq;
using System.Text;
using Android.Media;
using Android.Net;
using Android.Content;
using JalneTia.Services;
using Uri = Android.Net.Uri;

namespace JalneTia
{
	public class PhoneHelper
	{
		private Context _context;

		public PhoneHelper(Context context)
		{
			_context = context;
		}

		public bool SendTextMessage(string phoneNumber, string message = null)
		{
			string cleanNumber = CleanPhoneNumber(phoneNumber);
			// A non-empty message is appended as the body query parameter.
			Uri number = Uri.Parse("sms:" + cleanNumber + (String.IsNullOrEmpty(message) == true ? String.Empty : "?body=" + message));
			Intent intent = new Intent(Intent.ActionView, number);
			intent.SetFlags(activityFlags: ActivityFlags.ClearTop);

			try
			{
				_context.StartActivity(intent);
			}
			catch (ActivityNotFoundException)
			{
				ServiceManager.UserInterfaceService.Alert(AppStrings.PhoneNotFound);
			}

			// Returns true whether or not an activity was found.
			return true;
		}

		public bool MakePhoneCall(string phoneNumber)
		{
			string cleanNumber = CleanPhoneNumber(phoneNumber);
			Uri number = Uri.Parse("tel:" + cleanNumber);
			Intent intent = new Intent(Intent.ActionView, number);
			intent.SetFlags(activityFlags: ActivityFlags.ClearTop);

			try
			{
				_context.StartActivity(intent);
			}
			catch (ActivityNotFoundException)
			{
				ServiceManager.UserInterfaceService.Alert(AppStrings.PhoneNotFound);
			}

			return true;
		}

		/// <summary>
		/// Keeps only digits and plus signs, in their original order: "(01) 23-45" becomes
		/// "012345".
		/// </summary>
		private string CleanPhoneNumber(string number)
		{
			var sb = new StringBuilder();
			foreach (char c in number.Where(c => Char.IsDigit(c) || c == '+'))
			{
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
