using System.Timers;
using Timer = System.Timers.Timer;

namespace JalneTia.Common.Framework.Helpers;

/// <summary>
///     Helper to delay an action for a certain time. Each time OnInvoked is called the waiting time will be delayed.
///     Once the system stops calling OnInvoked for the waiting time provided in the constructor of this class, the 'action' will be executed.
///     All calls to OnInvoked made until then will be discarded.
/// </summary>
public class TimerDelayedAction<T> : IDisposable
{
    /// <summary>
    /// Milliseconds between the last OnInvoked and the run of the action.
    /// </summary>
    private readonly int _waitTime;
    private readonly Func<T, Task> _action;

    private bool _timerIsRunning;
    private bool _invokingProcess;

    private Timer _actionTimer;
    private T _parameter;
    private readonly object _operationLock = new object();

    public TimerDelayedAction(Func<T, Task> action, int waitTime = 300)
    {
        _action = action;
        _waitTime = waitTime;

        CreateTimer();
    }

    private void CreateTimer()
    {
        _actionTimer = new Timer();
        _actionTimer.AutoReset = true;
        _timerIsRunning = false;
        _invokingProcess = false;
    }

    public void OnInvoked(T parameter)
    {
        // Calls made while the action runs are dropped entirely, not queued for another run.
        lock (_operationLock)
        {
            //If invoking process is running then the current invocation will be ignored
            if (_invokingProcess)
            {
                return;
            }

            _parameter = parameter;

            // The handler is detached before it is attached again so it stays subscribed only once
            // and one elapse fires one run.
            if (_timerIsRunning)
            {
                _actionTimer.Elapsed -= TimerElapsed;
            }

            _actionTimer.Stop();
            _actionTimer.Interval = _waitTime;
            _actionTimer.Elapsed += TimerElapsed;
            _actionTimer.Start();

            _timerIsRunning = true;
        }
    }

    /// <summary>
    /// Runs on a thread-pool thread, outside the lock. It is async void, so an exception from the
    /// action is reported here, and the flags are reset, so later invocations run again.
    /// </summary>
    public async void TimerElapsed(object sender, ElapsedEventArgs e)
    {
        // The timer auto-resets, so it is stopped first to keep the action from firing again while
        // the previous run is in progress.
        _actionTimer.Stop();

        _invokingProcess = true;

        try
        {
            var actionTask = _action?.Invoke(_parameter);

            if (actionTask != null)
            {
                await actionTask.ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            ex.HandleException();
        }
        finally
        {
            _actionTimer.Elapsed -= TimerElapsed;
            _timerIsRunning = false;
            _invokingProcess = false;
        }
    }

    public void Dispose()
    {
        _actionTimer?.Dispose();
    }
}
