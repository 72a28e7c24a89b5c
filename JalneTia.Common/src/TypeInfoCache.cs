/*
 * Builds one TypeInfo per type on first request and returns the same instance afterwards. Default
 * is a shared static instance.
 */
using System;
using System.Collections.Generic;

namespace JalneTia
{
	public class TypeInfoCache
	{
		public static TypeInfoCache Default = new TypeInfoCache();

		private Dictionary<Type, TypeInfo> _typeInfos = new Dictionary<Type, TypeInfo>();

		public TypeInfo GetTypeInfo(Type type)
		{
			if (!_typeInfos.TryGetValue(type, out TypeInfo typeInfo))
			{
				typeInfo = new TypeInfo(type);
				_typeInfos.Add(type, typeInfo);
			}

			return typeInfo;
		}
	}
}
