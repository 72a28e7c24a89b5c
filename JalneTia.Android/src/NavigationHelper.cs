/*
 * Opens directions in the Google Maps app to either an address or a coordinate pair. When no app
 * handles the intent, the user is told through an alert.
 */
using System.Web;
using Android.Content;
using Android.Net;

namespace JalneTia;

public class NavigationHelper
{
    private readonly Context _context;
    private const string BaseUrl = "http://maps.google.com/maps?daddr=";

    public NavigationHelper(Context context)
    {
        _context = context;
    }
        

    public void GetDirectionsToLocation(GeoLocation location, string address)
    {
        // A non-empty address wins over the location; with neither, nothing happens.
        if (!string.IsNullOrEmpty(address))
        {
            GetDirectionsToLocation(address);
        }
        else if (location != null)
        {
            // Invariant formatting keeps a dot as the decimal separator whatever the device
            // culture, giving for example 51.5,-0.12.
            StartNavigationActivity(FormattableString.Invariant($"{location.Latitude},{location.Longitude}"));
        }
    }


    public void GetDirectionsToLocation(string address)
    {
        if (string.IsNullOrEmpty(address)) return;

        // The address is URL-encoded, so "1 Main St" becomes 1+Main+St.
        StartNavigationActivity(HttpUtility.UrlEncode(address));
    }


    private void StartNavigationActivity(string urlPart)
    {
        var uri = global::Android.Net.Uri.Parse(BaseUrl + urlPart);
        var intent = new Intent(Intent.ActionView, uri);
        intent.SetClassName("com.google.android.apps.maps", "com.google.android.maps.MapsActivity");
        intent.SetFlags(ActivityFlags.ClearTop);

        try
        {
            _context.StartActivity(intent);
        }
        catch (ActivityNotFoundException)
        {
            ServiceManager.UserInterfaceService.Alert(Mellatra.Core.Data.Resources.AppStrings.NavigationNotFound);
        }
    }
}
