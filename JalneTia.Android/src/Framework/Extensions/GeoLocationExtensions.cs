/*
 * Converts a GeoLocation to a Google Maps LatLng with the same latitude and longitude.
 */
using Android.Gms.Maps.Model;

namespace JalneTia.Framework.Extensions
{
	public static class GeoLocationExtensions
	{
		public static LatLng ToLatLng(this GeoLocation loc)
		{
			return new LatLng(loc.Latitude, loc.Longitude);
		}
	}
}
