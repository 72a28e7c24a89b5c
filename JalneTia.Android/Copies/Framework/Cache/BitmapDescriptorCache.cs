/*
 * Keeps map marker descriptors in an Android LruCache; adding a key that is already cached keeps
 * the existing entry.
 */
using Android.Gms.Maps.Model;
using Android.Util;
using Java.Lang;

namespace JalneTia.Framework.Cache
{
	public class BitmapDescriptorCache : LruCache
	{
		/// <summary>
		/// With no SizeOf override each entry counts as one unit, so this KB-derived figure acts as
		/// an entry limit.
		/// </summary>
		private static readonly int MaxMemory = (int)(Runtime.GetRuntime().MaxMemory() / 1024) / 8;

		public BitmapDescriptorCache() : base(MaxMemory)
		{ }

		public void AddToCache(string key, BitmapDescriptor bitmapDescriptor)
		{
			if (GetFromCache(key) == null)
			{
				base.Put(key, bitmapDescriptor);
			}
		}

		public BitmapDescriptor GetFromCache(string key)
		{
			return (BitmapDescriptor)base.Get(key);
		}
	}
}
