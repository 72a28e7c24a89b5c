/*
 * Copies every entry from one dictionary into another, doing nothing when the source is null.
 */
using System.Collections;

namespace Mellatra.Core.Application.Common.Helpers.Dictionary;

public static class DictionaryExtensions
{
    public static void AddRange<TKey,TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue>? items)
    {
        if(items is null)
        {
            return;
        }

        foreach (var item in items)
        {
            // TryAdd skips keys that are already present, so existing values are kept.
            dictionary.TryAdd(item.Key, item.Value);
        }
    }

    public static void AddRange(this IDictionary dictionary, IDictionary? items)
    {
        if (items is null)
        {
            return;
        }

        foreach (var key in items.Keys)
        {
            // The non-generic overload uses Add, which throws on a duplicate key instead of
            // skipping it.
            dictionary.Add(key, items[key]);
        }
    }
}
