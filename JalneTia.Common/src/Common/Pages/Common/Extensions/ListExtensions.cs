namespace JalneTia.Common.Pages.Common.Extensions;

public static class ListExtensions
{
    /// <summary>
    /// Replaces the list's contents with the given items, in their order.
    /// </summary>
    public static void Fill<T>(this IList<T> list, IEnumerable<T> items)
    {
        list.Clear();

        foreach (var item in items)
        {
            list.Add(item);
        }
    }
}
