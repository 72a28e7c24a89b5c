namespace JalneTia
{
    /// <summary>
    /// Event arguments carrying a single item, such as a new location or a flag.
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; }
    }
}
