/*
 * Captures by reflection, in the constructor, a type's public properties keyed by name and its
 * public methods in a list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace JalneTia
{
	public class TypeInfo
	{
		private Dictionary<string, PropertyInfo> _propertyInfo = new Dictionary<string, PropertyInfo>();
		private List<MethodInfo> _methodInfo = new List<MethodInfo>();

		public Dictionary<string, PropertyInfo> PropertyInfo
		{
			get { return _propertyInfo; }
		}

		public List<MethodInfo> MethodInfo
		{
			get { return _methodInfo; }
		}

		public TypeInfo(Type type)
		{
			foreach (var property in type.GetProperties())
			{
				// When several returned properties share a name, such as one hidden with new in a
				// derived type, the last one enumerated replaces the earlier one instead of Add
				// throwing.
				if (_propertyInfo.ContainsKey(property.Name))
				{
					_propertyInfo[property.Name] = property;
				}
				else
				{
					_propertyInfo.Add(property.Name, property);
				}
			}

			// Overloads each get their own entry because methods are kept in a list, not keyed by
			// name.
			foreach (var property in type.GetMethods())
			{
				_methodInfo.Add(property);
			}
		}
	}
}
