/*
 * Returns the resource under a key as a Style, or null when missing or not a Style.
 */
namespace JalneTia.Common.Framework.Helpers;

public static class ResourceDictionaryExtensions
{
    public static Style GetStyle(this ResourceDictionary resourceDictionary, string key)
    {
        if (resourceDictionary.TryGetValue(key, out var style) && style is Style castStyle)
        {
            return castStyle;
        }

        return null;
    }
}
