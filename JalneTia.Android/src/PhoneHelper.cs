/*
 * Opens the messaging or dialer app for a phone number, after stripping everything but digits and
 * plus signs.
 */
using System.Text;
using Android.Content;
using Android.Net;

namespace JalneTia;

public class PhoneHelper
{
    Context _context;

    public PhoneHelper(Context context)
    {
        _context = context;
    }

    public bool SendTextMessage(string phoneNumber, string message = null)
    {
        var cleanPhoneNumber = CleanPhoneNumber(phoneNumber);
        // Without a message, the URI is just sms: and the number, for example sms:+15550100.
        var uri = global::Android.Net.Uri.Parse("sms:" + cleanPhoneNumber + (string.IsNullOrEmpty(message) ? string.Empty : "?body=" + message));

        var intent = new Intent(Intent.ActionView, uri);
        intent.SetFlags(ActivityFlags.ClearTop);

        try
        {
            _context.StartActivity(intent);
        }
        catch (ActivityNotFoundException)
        {
            ServiceManager.UserInterfaceService.Alert(Mellatra.Core.Data.Resources.AppStrings.PhoneNotFound);
        }

        // True is returned even when no app could handle the intent; that case is only reported
        // through the alert.
        return true;
    }

    public bool MakePhoneCall(string phoneNumber)
    {
        var cleanPhoneNumber = CleanPhoneNumber(phoneNumber);
        
        var uri = global::Android.Net.Uri.Parse("tel:" + cleanPhoneNumber);

        // ActionView with a tel URI opens the dialer with the number filled in rather than calling
        // directly.
        var intent = new Intent(Intent.ActionView, uri);
        intent.SetFlags(ActivityFlags.ClearTop);
        
        try
        {
            _context.StartActivity(intent);
        }
        catch (ActivityNotFoundException)
        {
            ServiceManager.UserInterfaceService.Alert(Mellatra.Core.Data.Resources.AppStrings.PhoneNotFound);
        }

        return true;
    }


    string CleanPhoneNumber(string number)
    {
        var cleanedNumber = new StringBuilder();

        // For example, "+44 (20) 7946-0000" becomes +442079460000.
        foreach (var c in number.Where(c => char.IsDigit(c) || c == '+'))
        {
            cleanedNumber.Append(c);
        }

        return cleanedNumber.ToString();
    }
}
