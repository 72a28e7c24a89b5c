using System;
using System.Linq;
using System.Runtime.Serialization;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    /// <summary>
    /// Provides ability to copy an object through reflection.
    /// </summary>
    /// <remarks>
    /// If an object has properties which are complex types (i.e. Lists Etc)
    /// then it will only copy a reference to that complex object. This is not
    /// recommended to be used on complex objects.
    /// </remarks>
    public class ObjectCopierHelper
    {
        /// <summary>
        /// Takes an object and clones it using reflection.
        /// Values of properties marked as data members are copied across to the cloned object.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <typeparam name="T">The type of the object to clone.</typeparam>
        /// <returns>The fresh cloned object.</returns>
        public static T CloneObject<T>(T source)
        {
            // Null sources are rejected before Activator.CreateInstance is reached. The copy needs
            // a public parameterless constructor on the runtime type.
            if (source?.GetType() == null)
            {
                throw new ArgumentException("source");
            }

            // The instance is built from the runtime type rather than T, so a derived object
            // passed as its base type is cloned as the derived type.
            var returnInstance = (T)Activator.CreateInstance(source.GetType());
            var cachedObjects = InsureDataMembersPopulated(source);

            // If a getter or setter throws, the error is handled and the copy is still returned,
            // part-filled. Properties that come after the failing one keep their defaults.
            try
            {
                foreach (var propInfo in cachedObjects[source.GetType()].Values)
                {
                    var objectValue = propInfo.GetValue(source, null);
                    propInfo.SetValue(returnInstance, objectValue, null);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            return returnInstance;
        }

        private static System.Collections.Generic.Dictionary<Type, System.Collections.Generic.Dictionary<string, System.Reflection.PropertyInfo>> InsureDataMembersPopulated<T>(T source)
        {
            // This dictionary is new on every call, so nothing is cached between clones and the
            // ContainsKey check below is always true.
            var cachedObjects = new System.Collections.Generic.Dictionary<Type, System.Collections.Generic.Dictionary<string, System.Reflection.PropertyInfo>>();
            if (!cachedObjects.ContainsKey(source.GetType()))
            {
                // Only properties with [DataMember] are copied. Values are assigned as they are,
                // so reference-type members end up shared with the source.
                var dataMembers = TypeInfoCache.Default.GetTypeInfo(source.GetType()).PropertyInfo.Values.Where(propInfo =>
                    AttributeHelper.GetAttribute<DataMemberAttribute>(propInfo) != null).ToDictionary(propInfo => propInfo.Name);
                cachedObjects.Add(source.GetType(), dataMembers);
            }
            return cachedObjects;
        }
    }
}
