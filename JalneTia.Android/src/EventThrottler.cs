/*
 * Runs an action at most once per wait period, one second by default, and rejects calls that
 * arrive sooner.
 */
namespace JalneTia;

public class EventThrottler
{
        private DateTime? _lastEventOccurredAt;
        private readonly TimeSpan _waitPeriod;
        private readonly object _lock = new object();

        public EventThrottler()
        {
            _waitPeriod = TimeSpan.FromSeconds(1);
        }

        public EventThrottler(TimeSpan waitPeriod)
        {
            _waitPeriod = waitPeriod;
        }

        public bool TryToExecuteEvent(Action action)
        {
            lock (_lock)
            {
                // Only accepted calls stamp the time, before the action runs. The action itself
                // runs outside the lock.
                if (_lastEventOccurredAt.HasValue && DateTime.UtcNow - _lastEventOccurredAt < _waitPeriod)
                {
                    return false;
                }
                else
                {
                    _lastEventOccurredAt = DateTime.UtcNow;
                }
            }

            action();

            return true;
        }
    }
