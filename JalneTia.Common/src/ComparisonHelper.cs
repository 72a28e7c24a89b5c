/*
 * Extension that treats null, or a boxed value equal to its type's default such as 0 or false, as
 * empty.
 */
using System;

namespace JalneTia;

public static class ComparisonHelper 
{
    public static bool IsNullOrDefault(this object obj)
    {
        if (obj is ValueType)
        {
            return Activator.CreateInstance(obj.GetType()).Equals(obj);
        }
        

        return obj is null;
    }
}
