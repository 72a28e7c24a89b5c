/*
 * Keeps the latest log lines in memory in a bounded queue, oldest first, each stamped with the UTC
 * time. Log drops the oldest entry once the limit is reached, GetLatestEvents returns a copy, and
 * Clear empties the queue.
 */
using System;
using System.Collections.Generic;
using Mellatra.Core.Infrastructure.Loggers.Interfaces;

namespace Mellatra.Core.Infrastructure.Loggers.Clients
{
    public class MemoryLogClient : IMemoryLogClient
    {
        private const int MaxQueueAmount = 20;
        private readonly Queue<string> _eventLogs = new Queue<string>();

        public virtual string[] GetLatestEvents() => _eventLogs.ToArray();

        public virtual void Log(string logEvent)
        {
            // Once 20 entries are stored, the 21st call dequeues the first before adding, so the
            // count never goes above 20.
            if (_eventLogs.Count == MaxQueueAmount)
            {
                _eventLogs.Dequeue();
            }

            // "g" is the general short date and time pattern of the current culture.
            var logLine = $"{DateTime.UtcNow:g} - {logEvent}";
            _eventLogs.Enqueue(logLine);
        }

        public virtual void Clear() => _eventLogs.Clear();
    }
}
