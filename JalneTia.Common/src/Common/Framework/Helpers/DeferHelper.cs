namespace JalneTia.Common.Framework.Helpers;

public class DeferHelper
{
    /// <summary>
    ///     Executes the action right away and returns a task that completes after the given delay.
    /// </summary>
    /// <param name="action">Code to execute.</param>
    /// <param name="seconds">Amount of milliseconds to wait after executing action</param>
    public static Task DeferActionAsync(Action action, int seconds = 1000)
    {
        // The action runs synchronously before the delay starts; only the wait is asynchronous.
        action.Invoke();

        return Task.Delay(seconds);
    }
}
