/*
 * Exception for unreadable files; a missing inner exception is replaced with an
 * ArgumentNullException.
 */
using System;

namespace JalneTia
{
    public class CouldNotReadFileException : Exception
    {
        public CouldNotReadFileException(string message, Exception exception) : base(message, exception ?? new ArgumentNullException("No exception was provided for CouldNotReadFileException.")) { }
    }
}
