/*
 * Lets an action run at most once per wait period (one second by default); a blocked call returns
 * false.
 */
using System;

namespace JalneTia {
	public class EventThrottler {
		TimeSpan _waitPeriod;
		DateTime? _lastEventOccurredAt;

		public EventThrottler() : this(TimeSpan.FromMilliseconds(1000)) {
		}
		
		public EventThrottler(TimeSpan waitPeriod) {
			_waitPeriod = waitPeriod;
		}

		public bool TryToExecuteEvent(Action action) {
			DateTime eventTime = DateTime.UtcNow;
			if (_lastEventOccurredAt.HasValue && eventTime.Subtract(_lastEventOccurredAt.Value) < _waitPeriod)
				return false;
			
			action.Invoke();

			// Only runs that went through update the time, so blocked calls don't extend the wait.
			_lastEventOccurredAt = eventTime;
			return true;
		}
	}
}
