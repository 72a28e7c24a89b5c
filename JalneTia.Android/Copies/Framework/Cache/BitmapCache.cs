/*
 * Holds bitmaps in an Android LruCache whose limit and entry sizes are both counted in kilobytes;
 * adding a key that is already cached keeps the existing bitmap.
 */
using Android.Graphics;
using Android.Util;
using Java.Lang;

namespace JalneTia.Framework.Cache
{
	public class BitmapCache : LruCache
	{
		/// <summary>
		/// One eighth of the runtime's heap limit in KB, for example a 256 MB limit gives 262144 /
		/// 8 = 32768 KB.
		/// </summary>
		private static readonly int MaxMemory = (int) (Runtime.GetRuntime().MaxMemory()/1024) / 8;

		public BitmapCache() : base(MaxMemory)
		{}

		protected override int SizeOf(Object key, Object value)
		{
			var bitmap = (Bitmap)value;
			if (bitmap == null)
				return base.SizeOf(key, value);

			return bitmap.ByteCount/1024;
		}

		public void AddToCache(string key, Bitmap bitmap)
		{
			if (GetFromCache(key) == null)
			{
				base.Put(key, bitmap);
			}
		}

		public Bitmap GetFromCache(string key)
		{
			return (Bitmap) base.Get(key);
		}
	}
}
