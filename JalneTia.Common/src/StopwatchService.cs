/*
 * Records named timing points against one Stopwatch, kept in a list as description and
 * elapsed-time pairs. StartCapture clears the list and restarts the clock, RecordEvent appends
 * only while the clock runs, and StopCapture freezes it. The pairs outlive the stop, so
 * ElapsedTime and ToString still report them until the next StartCapture.
 */
using System.Diagnostics;
using System.Text;

namespace JalneTia
{
    /// <summary>
    /// Times the start-up: each RecordEvent keeps the time since StartCapture with its description.
    /// Events recorded while not capturing are dropped.
    /// </summary>
    public class StopwatchService : IStopwatchService
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private readonly List<(string, TimeSpan)> _events = new List<(string, TimeSpan)>();

        public bool IsRecording => _stopwatch.IsRunning;

        /// <summary>
        /// Returns a copy of the list, so a caller can enumerate it while more events are recorded.
        /// </summary>
        public IEnumerable<(string, TimeSpan)> ElapsedTime => _events.ToArray();

        public void StartCapture()
        {
            _events.Clear();
            // Restart zeroes and starts the clock, so every recorded time is measured from this
            // call.
            _stopwatch.Restart();
        }

        public void RecordEvent(string description)
        {
            if (IsRecording)
            {
                _events.Add((description, _stopwatch.Elapsed));
            }
        }

        public void StopCapture()
        {
            _stopwatch.Stop();
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            foreach (var (description, elapsed) in _events)
            {
                // Rounds to whole milliseconds, e.g. 1234.6 ms prints as "1235 ms: " followed by
                // the description.
                text.AppendLine($"{elapsed.TotalMilliseconds:0} ms: {description}");
            }
            return text.ToString();
        }
    }
}
