/*
 * Reports a failed shared preference read; its single constructor takes both a message and the
 * exception that caused it.
 */
using System;

namespace JalneTia.Common.Framework.Helpers.Exceptions
{
    public class SharedPreferenceGetValueException : Exception
    {
        public SharedPreferenceGetValueException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
