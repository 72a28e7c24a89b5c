/*
 * Exposes a settable visibility flag plus an event for observing its changes.
 */
using System;

namespace JalneTia
{
    public interface IVisibile
    {
        bool IsVisible { get; set; }
        event EventHandler IsVisibleChanged;
    }
}
