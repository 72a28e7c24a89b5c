using Android.Graphics;
using Android.Util;
using Java.Lang;
using System;

namespace JalneTia.Framework.Cache
{
    /// <summary>
    /// Bitmap cache.
    /// </summary>
    public class BitmapCache : LruCache
    {
        /// <summary>
        /// Budget in kilobytes, one eighth of the maximum heap. For example, 256 MB gives 262144 KB
        /// / 8 = 32768 KB.
        /// </summary>
        private static readonly int MaxMemory = (int)(Runtime.GetRuntime().MaxMemory() / 1024) / 8;

        /// <summary>
        /// Constructor
        /// </summary>
        public BitmapCache() : base(MaxMemory)
        {
        }

        protected override int SizeOf(Java.Lang.Object key, Java.Lang.Object value)
        {
            var bitmap = (Bitmap)value;

            // A null value falls back to the default entry size.
            if (bitmap == null)
                return base.SizeOf(key, value);

            // Measured in KB to match the budget units. A bitmap under 1024 bytes counts as 0.
            var byteCount = bitmap.ByteCount / 1024;

            return byteCount;
        }

        /// <summary>
        /// Add image to cache.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bitmap"></param>
        public void AddToCache(string key, Bitmap bitmap)
        {
            // we should ensure that a new added value doesn't already exist - otherwise the new bitmap value will not be added
            if (GetFromCache(key) == null)
                Put(key: key, value: bitmap);
        }

        /// <summary>
        /// Get from cache.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Bitmap GetFromCache(string key)
        {
            // Returns null on a miss.
            return (Bitmap)Get(key: key);
        }
    }
}
