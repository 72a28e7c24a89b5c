using System.Globalization;
using Android.Content;
using Android.Net;
using Android.Webkit;

namespace JalneTia {
	public class NavigationHelper {
    	private Context _context;
    	public NavigationHelper(Context context) {
    		_context = context;	
    	}

		public void GetDirectonsToLocation(GeoLocation location, string title) {
			// The coordinates are formatted with the invariant culture, so the decimal
			// separator is always a point whatever the device locale.
			var uriString = string.Format(CultureInfo.InvariantCulture, "http://maps.google.com/maps?daddr={0},{1}", location.Latitude, location.Longitude);
			if (!string.IsNullOrEmpty(title)) {
				// The title is added in parentheses as a label for the destination.
				uriString += $" ({title})";
			}
			var uri = Android.Net.Uri.Parse(uriString);
			var intent = new Intent(Intent.ActionView, uri);
			// Sends the intent straight to the maps app; if that app is not installed, the catch
			// below shows an alert.
			intent.SetClassName("com.google.android.apps.maps",
				"com.google.android.maps.MapsActivity");
			intent.SetFlags(ActivityFlags.ClearTop);
			try {
				_context.StartActivity(intent);
			} catch (ActivityNotFoundException) {
				ServiceManager.UserInterfaceService.Alert(AppStrings.NavigationNotFound);
			}
		}

		/// <summary>
		/// Passes the address as given and trusts Google to figure out the location
		/// </summary>
		public void GetDirectionsToLocation(string location) {
			// The address is URI-encoded before it is added to the query.
			var uri = Uri.Parse($"http://maps.google.com/maps?daddr={Uri.Encode(location)}");
			var intent = new Intent(Intent.ActionView, uri);
			intent.SetClassName("com.google.android.apps.maps",
				"com.google.android.maps.MapsActivity");
			intent.SetFlags(ActivityFlags.ClearTop);
			try {
				_context.StartActivity(intent);
			} catch (ActivityNotFoundException) {
				ServiceManager.UserInterfaceService.Alert(AppStrings.NavigationNotFound);
			}
		}
    }
}
