/*
 * An exception type that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace JalneTia.Common.Presentation.Memory.Exceptions
{
    public class MemoryTearDownException : Exception
    {
        public MemoryTearDownException(string message) : base(message) { }

        /// <summary>
        /// Passes the cause to the base class, so callers can read it through InnerException.
        /// </summary>
        public MemoryTearDownException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
