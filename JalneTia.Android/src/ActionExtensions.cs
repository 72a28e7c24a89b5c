namespace JalneTia
{
    /// <summary>
    /// Fluent set-up for a newly created object: runs the action on it and hands the same object back.
    /// </summary>
    public static class ActionExtensions
    {
        public static T Action<T>(this T obj, System.Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}
