/*
 * Keeps one instance per type, created on first request through Activator.CreateInstance, so the
 * type needs a public parameterless constructor, and reused afterwards. Lookup and creation run
 * under a lock on the dictionary, which the Objects property also exposes directly.
 */
using System;
using System.Collections.Generic;

namespace JalneTia
{
	public class ObjectCache
	{
		private Dictionary<Type, object> _objects = new Dictionary<Type, object>();

		public Dictionary<Type, object> Objects
		{
			get { return _objects; }
		}

		public T GetObject<T>()
		{
			return (T)GetObject(typeof(T));
		}

		public object GetObject(Type type)
		{
			lock (_objects)
			{
				object item;

				if (!_objects.TryGetValue(type, out item))
				{
					item = Activator.CreateInstance(type);
					_objects.Add(type, item);
				}

				return item;
			}
		}

		public bool IsCached(Type type)
		{
			lock (_objects)
			{
				return _objects.ContainsKey(type);
			}
		}
	}
}
