/*
 * Exposes an enabled flag plus an event for changes to that flag.
 */
using System;

namespace JalneTia
{
    public interface IEnable
    {
        #region Properties
        bool IsEnabled { get; set; }
        #endregion

        #region Events
        event EventHandler IsEnabledChanged;
        #endregion
    }
}
