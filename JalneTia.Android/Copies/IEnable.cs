/*
 * Exposes a settable enabled flag plus an event for observing its changes.
 */
using System;

namespace JalneTia
{
    public interface IEnable
    {
        bool IsEnabled { get; set; }
        event EventHandler IsEnabledChanged;
    }
}
