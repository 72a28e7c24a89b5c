using Android.Gms.Maps.Model;
using Android.Util;
using Java.Lang;

namespace JalneTia.Framework.Cache
{
    /// <summary>
    /// Bitmap cache.
    /// </summary>
    public class BitmapDescriptorCache : LruCache
    {
        /// <summary>
        /// There is no SizeOf override, so each descriptor counts as 1. The kilobyte figure
        /// therefore acts as a maximum entry count, for example 32768 entries.
        /// </summary>
        private static readonly int MaxMemory = (int)(Runtime.GetRuntime().MaxMemory() / 1024) / 8;

        /// <summary>
        /// Constructor
        /// </summary>
        public BitmapDescriptorCache() : base(MaxMemory)
        {
        }

        /// <summary>
        /// Add image to cache.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bitmapDescriptor"></param>
        public void AddToCache(string key, BitmapDescriptor bitmapDescriptor)
        {
            // we should ensure that a new added value doesn't already exist - otherwise the new bitmap value will not be added
            if (GetFromCache(key) == null)
                Put(key: key, value: bitmapDescriptor);
        }

        /// <summary>
        /// Get from cache.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public BitmapDescriptor GetFromCache(string key)
        {
            // Returns null on a miss.
            return (BitmapDescriptor)Get(key: key);
        }
    }
}
