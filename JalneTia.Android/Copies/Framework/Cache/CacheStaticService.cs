/*
 * Exposes one shared bitmap cache and one descriptor cache, created once when the class
 * initializes.
 */
using Android.Gms.Maps.Model;

namespace JalneTia.Framework.Cache
{
	public static class CacheStaticService
	{
		public static readonly BitmapCache BitmapCache = new BitmapCache();
		public static readonly BitmapDescriptorCache BitmapDescriptorCache = new BitmapDescriptorCache();
	}
}
