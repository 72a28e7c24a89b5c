namespace JalneTia
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on each item in order; a null sequence does nothing.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
                return;

            foreach (var item in items)
                action(item);
        }

        public static T ItemAtIndex<T>(this IEnumerable<T> items, int index)
        {
            return items.ElementAt(index);
        }

        /// <summary>
        /// Gets the item at the index of an untyped sequence, such as a list's items source.
        /// </summary>
        public static object ItemAtIndex(this System.Collections.IEnumerable items, int index)
        {
            return items.Cast<object>().ElementAt(index);
        }

        /// <summary>
        /// Gets the item at the index as a T; default when it is not a T.
        /// </summary>
        public static T ItemAtIndex<T>(this System.Collections.IEnumerable items, int index)
        {
            return items.Cast<object>().ElementAt(index) is T item ? item : default;
        }

        /// <summary>
        /// Counts the items of an untyped sequence, such as a value under validation.
        /// </summary>
        public static int Count(this System.Collections.IEnumerable items)
        {
            int count = 0;
            foreach (var item in items)
                count++;
            return count;
        }
    }
}
