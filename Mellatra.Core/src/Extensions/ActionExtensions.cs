/*
 * Debounces an action so only the last of a burst of calls runs, after the delay, on the caller's
 * synchronization context.
 */
#nullable enable
namespace Mellatra.Core.Extensions;

public static class ActionExtensions
{
    public static void Run(
        this Action action,
        ref CancellationTokenSource cancellationToken,
        int throttleDelay = 1_000)
    {
        try
        {
            var delay = TimeSpan.FromMilliseconds(throttleDelay);

            // Swapping in a new source and cancelling the old one stops the previous wait, so
            // callers must pass the same field each time; calls at 0 and 400 ms run the action
            // once, near 1400 ms.
            Interlocked
                .Exchange(ref cancellationToken, new())
                .Cancel();

            Task
                .Delay(delay, cancellationToken.Token)
                .ContinueWith(_ =>
                {
                    action?.Invoke();
                },
                  CancellationToken.None,
                  TaskContinuationOptions.OnlyOnRanToCompletion,
#pragma warning disable CA1416,CA1508
                  TaskScheduler.FromCurrentSynchronizationContext());
#pragma warning restore CA1416,CA1508
        }
        catch { }
    }
}
