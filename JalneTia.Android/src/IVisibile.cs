/*
 * Exposes a visibility flag plus an event for changes to that flag.
 */
using System;

namespace JalneTia
{
    public interface IVisibile
    {
        #region Properties
        bool IsVisible { get; set; }
        #endregion

        #region Events
        event EventHandler IsVisibleChanged;
        #endregion
    }
}
