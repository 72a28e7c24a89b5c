/*
 * Event arguments carrying a Cancel flag that starts false until a handler sets it.
 */
using System;

namespace JalneTia
{
    public class CancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }

        public CancelEventArgs()
        {
            Cancel = false;
        }
    }
}
