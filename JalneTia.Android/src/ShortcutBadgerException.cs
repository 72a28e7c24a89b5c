/*
 * Exception that wraps an inner exception along with a descriptive message.
 */
using System;

namespace JalneTia
{
    public class ShortcutBadgerException : Exception
    {
        public ShortcutBadgerException(string message, Exception exception) : base(message, exception)
        {
        }
    }
}
