namespace JalneTia;

/// <summary>
/// Runs asynchronous work to completion from synchronous code.
/// </summary>
public static class AsyncHelper
{
    /// <summary>
    /// Runs the work on the thread pool, so awaits inside it do not need the blocked caller's
    /// thread, and returns its result; its exception is thrown as is.
    /// </summary>
    public static T RunSync<T>(Func<Task<T>> func)
    {
        return Task.Run(func).GetAwaiter().GetResult();
    }
}
