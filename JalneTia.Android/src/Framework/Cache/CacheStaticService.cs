using Android.Gms.Maps.Model;

namespace JalneTia.Framework.Cache
{
    /// <summary>
    /// Cache static service.
    /// </summary>
    public static class CacheStaticService
    {
        /// <summary>
        /// Bitmap cache.
        /// </summary>
        public static readonly BitmapCache BitmapCache = new BitmapCache();

        /// <summary>
        /// BitmapDescriptor cache.
        /// </summary>
        public static readonly BitmapDescriptorCache BitmapDescriptorCache = new BitmapDescriptorCache();
    }
}
