/*
 * Walks a dotted property path from a root object by reflection, recording for each link its name,
 * its PropertyInfo and the value read. Property lookups go through TypeInfoCache.Default. Once a
 * value is null, every later link gets null for both info and value, so the three lists keep one
 * entry per path part.
 */
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Text;

namespace JalneTia;

public class PropertyPath
{
    string _path;

    public List<string> PropertyNames { get; private set; }
    public List<PropertyInfo> PropertyInfo { get; private set; }
    public List<object> PropertyValues { get; private set; }

    public PropertyPath(object obj, string path)
    {
        string[] pathParts = path.Split(new char[] { '.' });

        Initialize(obj, pathParts);
    }

    public PropertyPath(object obj, string[] pathParts)
    {
        Initialize(obj, pathParts);
    }

    void Initialize(object obj, string[] pathParts)
    {
        PropertyNames = new List<string>();
        PropertyInfo = new List<PropertyInfo>();
        PropertyValues = new List<object>();

        var currentPath = new StringBuilder();

        foreach (string propertyName in pathParts)
        {
            if (currentPath.Length > 0)
            {
                currentPath.Append(".");
            }

            currentPath.Append(propertyName);

            if (obj is null)
            {
                PropertyNames.Add(propertyName);
                PropertyInfo.Add(null);
                PropertyValues.Add(null);
                continue;
            }

            // An unknown name, such as a misspelled property, throws at once with the property and
            // type named.
            if (!TypeInfoCache.Default.GetTypeInfo(obj.GetType()).PropertyInfo.
                    TryGetValue(propertyName, out var propInfo))
            {
                throw new Exception("Invalid property " + propertyName + " for type " + obj.GetType().Name);
            }

            try
            {
                obj = propInfo.GetValue(obj, null);
            }
            catch (Exception ex)
            {
                // Reflection wraps exceptions thrown by a getter, so the getter's own exception is
                // rethrown here.
                throw ex.InnerException;
            }

            PropertyNames.Add(propertyName);
            PropertyInfo.Add(propInfo);
            PropertyValues.Add(obj);
            // Holds the path up to the last link read from a non-null object. For "A.B.C" where A
            // is null, ToString gives "A"; it gives null when the root itself is null.
            _path = currentPath.ToString();
        }
    }

    public override string ToString()
    {
        return _path;
    }
}
