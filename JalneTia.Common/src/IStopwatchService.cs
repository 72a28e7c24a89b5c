/*
 * Records named timing events between StartCapture and StopCapture and exposes whether recording
 * is on, plus the elapsed time paired with each event description.
 */
using System;
using System.Collections.Generic;

namespace JalneTia
{
    public interface IStopwatchService
    {
        void StartCapture();

        void RecordEvent(string description);

        void StopCapture();

        bool IsRecording { get; }

        IEnumerable<(string, TimeSpan)> ElapsedTime { get; }
    }
}
