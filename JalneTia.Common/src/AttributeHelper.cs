/*
 * Looks up one custom attribute of type T declared directly on a type or property; inherited
 * attributes are not searched.
 */
using System;
using System.Linq;
using System.Reflection;

namespace JalneTia
{
    public class AttributeHelper
    {
        public static T GetAttribute<T>(Type type)
        {
            // get type attributes
            var attributes = type.GetCustomAttributes(typeof(T), false);
            // SingleOrDefault gives null when the attribute is absent and throws when more than
            // one is applied.
            return (T)(attributes.SingleOrDefault());
        }
        
        public static T GetAttribute<T>(PropertyInfo propInfo)
        {
            // get property attributes
            var attributes = propInfo.GetCustomAttributes(typeof(T), false);
            return (T)(attributes.SingleOrDefault());
        }
    }
}
